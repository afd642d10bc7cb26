using System;
using System.Collections.Generic;
using System.Linq;
using VisimBox.Renderer.RenderObjects;
using VisiMath;
using VisiMath.Geometry;

namespace VisimBox.Renderer
{
    /// <summary>
    /// Structure of settings for render queue
    /// </summary>
    public struct RenderQueueSettings
    {
        /// <summary>
        /// Alpha sorted items will me sorted as they are added
        /// to the list of alpha items to be rendered. On the 
        /// other hand, alpha objects will be sorted after static
        /// and dynamic objects are rendered.
        /// </summary>
        public bool ImmediateAlphaSort;

        /// <summary>
        /// The alpha objects will me sorted before renderering,
        /// ie. there is no immediate sorting. (Note that this works fine for a
        /// number of not so close transparent objects, but
        /// for closely gouped objects this will not work very
        /// inaccurately. Objects would intrepenetrate each other,
        /// we would note be able to see object behing fully
        /// rendered immediate (before alpha) transparent object.)
        /// </summary>
        public bool AlphaSort;

        /// <summary>
        /// Defaults sort transparent items on insert and do not sort again at draw time.
        /// </summary>
        public static RenderQueueSettings Default()
        {
            return new RenderQueueSettings()
            {
                ImmediateAlphaSort = true,
                AlphaSort = false
            };
        }
    }

    /// <summary>
    /// Holds all rendering items (including alpha of course)
    /// </summary>
    public class RenderQueue
    {
        protected List<RenderBufferItem> Items, AlphaItems;
        public int Capacity { get { return Items.Capacity; } set { Items.Capacity = value; } }
        protected int _CurrentIndex = 0;
        protected int _CurrentAlphaIndex = 0;
        public int CurrentIndex { get { return _CurrentIndex; } }
        public int CurrentAlphaIndex { get { return _CurrentAlphaIndex; } }
        protected IRenderContext Owner;
        protected RenderQueueSettings settings;

        /// <summary>
        /// Returns the number of items that are remaining to be drawn.
        /// </summary>
        public int Remaining
        {
            get
            {
                // When drawing is done, CurrentIndex counts both lists, so the remainder also
                // includes alpha items.
                if (CurrentIndex < Items.Count) return Items.Count- CurrentIndex;
                else return Items.Count + AlphaItems.Count - CurrentIndex;
            }
        }

        public RenderQueue(IRenderContext owner, int capacity = 100)
        {
            Items = new List<RenderBufferItem>(capacity);
            AlphaItems = new List<RenderBufferItem>(capacity);
            Owner = owner;
            settings = RenderQueueSettings.Default();
        }

        public void AddItem(RenderBufferItem item)
        {
            if (item.Alpha)
            {
                if (settings.ImmediateAlphaSort)
                {
                    float dist = item.CameraDistance;

                    // Insertion sort from the end keeps AlphaItems ordered by rising camera
                    // distance; items with equal distance keep the order they were added in.
                    int pos = AlphaItems.Count;
                    if (pos == 0)
                    {
                        // fisrt insert
                        AlphaItems.Add(item);
                    }
                    else
                    {
                        // find proper position
                        while (AlphaItems[pos - 1].CameraDistance > dist)
                        {
                            pos--;
                            if (pos == 0)
                            {
                                // nothing bigger found, insert on 0
                                break;
                            }
                        }
                        AlphaItems.Insert(pos, item);
                    }

                }
                else
                {
                    AlphaItems.Add(item);
                }
            }
            else
            {
                Items.Add(item);
            }
        }

        public void Clear()
        {
            AlphaItems.Clear();
            Items.Clear();
            // The alpha index is not reset here.
            _CurrentIndex = 0;
        }

        public void Start()
        {
        }

        protected void RenderItem(RenderBufferItem item, RendererEventArgs args)
        {
            // Resets to identity so an item without a valid transform does not take the previous
            // item's matrix.
            Owner.SetTransformation(Matrix4.Identitity);
            if (item.Material != null)
            {
                item.Material.Activate(args);
                LightManager lm = args.Renderer.LightMan;
                // Unlit and simple textured materials turn lighting off; the others pick lights
                // from the bounding object, or from the center when there is none.
                if (item.Material.MaterialType != RenderMaterialType.Simple &&
                    item.Material.MaterialType != RenderMaterialType.SimpleTextured)
                {
                    lm.EnableLighting(true);
                    IGeometry geometry = item.Item.GetBoundingObject();
                    if (geometry != null)
                    {
                        lm.ActivateLights(geometry);
                    }
                    else
                    {
                        lm.ActivateLights(item.Item.GetCenter());
                    }
                }
                else
                {
                    lm.EnableLighting(false);
                }
            }

            if (item.TransValid)
                Owner.SetTransformation(ref item.Trans);

            item.Item.RenderGeometry(args);
        }

        /// <summary>
        /// Renders all items in the queue and sets its mark as clear.
        /// </summary>
        public void Finish()
        {
            RendererEventArgs args = new RendererEventArgs(Owner.Renderer, Owner,
                Owner.MainCamera, ulong.MaxValue);

            if (CurrentIndex < Items.Count)
            {
                for (int i = CurrentIndex; i < Items.Count; i++)
                {
                    RenderItem(Items[i], args);
                }
            }

            // Sorting here puts the nearest alpha items first.
            if (settings.AlphaSort) AlphaItems.Sort(CompareDistances);
            for (int i = AlphaItems.Count - 1; i >= 0; i--)
            {
                RenderItem(AlphaItems[i], args);
            }

            // Marks everything as drawn, so Remaining gives 0 until Clear is called.
            _CurrentIndex = Items.Count + AlphaItems.Count;
        }

        protected static int CompareDistances(RenderBufferItem r1, RenderBufferItem r2)
        {
            float res = r1.CameraDistance - r2.CameraDistance;
            // Almost equal distances count as equal, so their order after the sort is not fixed.
            if (MathTools.IsAlmostZero(res)) return 0;
            else if (res < 0) return -1;
            else return 1;
        }
    }
}
