/*
 * Builds a scene subtree holding a random height-map terrain with static collision, randomly
 * placed boulders, a skybox, a directional light and fog settings. A stopwatch times each phase,
 * and the times are printed to the engine console. A few unique boulder meshes are generated
 * first, and each placed boulder reuses one of them with its own position and rotation. One Random
 * with a fixed seed feeds the height map, boulder shapes and placements in turn. The scene is
 * therefore the same on each run, but adding or reordering any draw changes everything generated
 * after it.
 */
using System;
using VisimBox;
using VisimBox.Renderer;
using VisimBox.Scene;
using VisiMath;
using VisiMath.Geometry;
using VisimBox.Renderer.RenderObjects;
using VisimBox.Physics;
using VisimBox.Resources;

namespace MarsRover
{
    public static class TerrainConstructor
    {
        public static Node ConstructTerrain()
        {
            Node n = new Node();

            System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
            sw.Start();

            bool construct_optimized_terrain = false;           // turns on/off terrain optimization
            int boulderCount = 50;
            // With 50 boulders this gives 6 unique shapes.
            int uniqueNum = boulderCount / 10 + 1;

            int terrainCounts = 256;

            IndexedMeshBuilder<TexturedVertex> MM = null;

            if (construct_optimized_terrain)
            {



                MM = new IndexedMeshBuilder<TexturedVertex>(
                           terrainCounts * terrainCounts + boulderCount * 500, 
                           1,
                           terrainCounts * terrainCounts * 4 + boulderCount * 1000);
            }


            Random rnd = new Random(10);

            var mm = Singleton<VisimEngine>.Instance.Renderer.MeshMan;
            var mtm = Singleton<VisimEngine>.Instance.Renderer.MaterialMan;

            StandardColorValues ss = StandardColorValues.Default();
            ss.Ambient = ss.Diffuse = new ColorByte(255, 89, 10);

            var r1 = mtm.Add("MarsGround", "Textures/Ground/Mars.jpg",ref ss);

            GeoHeightMap t = new GeoHeightMap(rnd, terrainCounts, terrainCounts);
            // Moves the map so it spans -128 to 128 on X and Y for 256 samples; height lookups
            // elsewhere add half the size back to get map coordinates.
            t.Position = new Vector3(-terrainCounts / 2, -terrainCounts / 2, 0);
            t.TextureScale = new Vector2(0.05f, 0.05f);

            double start1 = sw.ElapsedMilliseconds;



            IndexedMesh[] boulders = new IndexedMesh[uniqueNum];
            AABox[] boxes = new AABox[uniqueNum];
            VisimBox.Renderer.RenderObjects.Mesh[] bms = new VisimBox.Renderer.RenderObjects.Mesh[uniqueNum];
            float[] boulderSizes = new float[uniqueNum];
            {
                const float maxSize = 3;

                for (int i = 0; i < uniqueNum; i++)
                {
                    // Size is a draw in [0, 3) plus 0.5 about 30% of the time and 0.05 otherwise;
                    // e.g. a draw of 0.1 gives 0.3 + 0.05 = 0.35, which falls in the 0.1 quality
                    // band.
                    boulderSizes[i] = maxSize * (float)rnd.NextDouble();

                    if (rnd.NextDouble() > 0.7d)
                        boulderSizes[i] += 0.5f;
                    else
                        boulderSizes[i] += 0.05f;

                    // Smaller boulders get a lower quality: 0.1 below size 0.5 and 0.05 below
                    // 0.25.
                    float quality = 0.2f;

                    if (boulderSizes[i] < 0.5f)
                        quality = 0.1f;

                    if (boulderSizes[i] < 0.25f)
                        quality = 0.05f;

                    boulders[i] = GeoFactory.CreateBoulder(ColorByte.White, boulderSizes[i],quality,rnd);



                    // Each unique shape also gets a bounding box and a render mesh registered as
                    // boulder#i, which every placed instance of that shape shares.
                    if (!construct_optimized_terrain)
                    {
                        boxes[i] = GeoFactory.CreateBoundingBox(boulders[i]);
                        bms[i] = mm.Create(boulders[i]);

                        mm.Add("boulder#" + i, bms[i]);
                    }
                }



            }




            double start2 = sw.ElapsedMilliseconds;

            for (int i = 0; i < boulderCount; i++)
            {
                int q = rnd.Next(uniqueNum);

                // X and Y fall in [1, 252) for 256 samples, keeping lookups inside the map; the
                // height is read before the coordinates are shifted to world space.
                Vector2 xyz = new Vector2((float)rnd.NextDouble() * (terrainCounts - 5) + 1, (float)rnd.NextDouble() * (terrainCounts - 5) + 1);
                float Z = t.Height[xyz.X, xyz.Y];

                Vector3 pos = new Vector3(xyz.X - terrainCounts / 2, xyz.Y - terrainCounts / 2, Z);
                if (pos.IsValid())
                {
                    // Lifts the boulder by up to half its size above the ground.
                    pos.Z += (float)rnd.NextDouble() * boulderSizes[q] * 0.5f; ;
                }
                else
                {
                    throw new System.ArgumentException();
                }


                const float c3 = 3;

                // Each axis component is in [0.5, 1.5), so after normalizing, the axis stays in
                // the positive octant; the angle is in [0, 3) radians.
                Vector3 dir = new Vector3(0.5f + (float)rnd.NextDouble(), 0.5f + (float)rnd.NextDouble(), 0.5f + (float)rnd.NextDouble());
                dir.Normalize();

                Quaternion rot = Quaternion.CreateFromAxisAngle(ref dir, (float)rnd.NextDouble() * c3);

                Transformation trans = new Transformation();

                trans.Position = pos;
                trans.Rotation = rot;





                if (construct_optimized_terrain)
                {
                    MM.Add(boulders[q], trans, true);


                }
                else
                {
                    VisimBox.Renderer.RenderObjects.Mesh bm = bms[q];
                    GeometryNode gn = new GeometryNode(boulders[q], bms[q], r1);
                    gn.Trans = trans;
                    gn.BoundingObject = new Sphere(new Vector3(), 1);
                    n.AddNode(gn, "boulder#" + i);
                }

            }



            double end1 = sw.ElapsedMilliseconds;




            IndexedMesh mesh = t.GenerateTriMesh();

            if (construct_optimized_terrain)
            {
                MM.Add(mesh);
                mesh = MM.GetMesh();
            }



            var mm1 = mm.Create(mesh);

            GeometryNode gn1 = new GeometryNode(mesh, r1, 0.5f);

            // Only the terrain mesh gets a StaticCollision child here; boulder nodes get none.
            StaticCollision sc = new StaticCollision();
            sc.Material = new PhysMaterial();
            sc.StaticGeometry = mesh;

            gn1.AddNode(sc, "statcol");

            n.AddNode(gn1, "terrain");


            double end2 = sw.ElapsedMilliseconds;

            sw.Stop();

            // Stopwatch milliseconds are divided by 1000 for seconds; each phase is the difference
            // between consecutive marks, e.g. start2 - start1 for the unique boulders.
            string s = string.Format("Terrain built in {0}\nUnique boulders in {1}\nBoulder placement in {2}\nCollision build {3}\nTotal time {4}",
                 start1 / 1000,
                 (start2 - start1) / 1000,
                 (end1 - start2) / 1000,
                 (end2 - end1) / 1000,
                 end2 / 1000);

            VisimBox.Console.WriteLine(s);


            string[] edir = new string[]{
                "Textures/Skybox/Mars/desertplains_left.jpg",
                "Textures/Skybox/Mars/desertplains_right.jpg",
                "Textures/Skybox/Mars/desertplains_front.jpg",
                "Textures/Skybox/Mars/desertplains_back.jpg",
                "Textures/Skybox/Mars/desertplains_top.jpg",
                null
            };

            Node sky = new SkyBoxNode(null, edir, new Vector3(200, 200, 200));

            n.AddNode(sky, "skybox");

            
            VisimBox.Renderer.ILight lig;

            lig = Singleton<VisimEngine>.Instance.Renderer.LightMan.AddDirectional("light",
                new Vector3(0, 0, 1),
                new ColorByte(50, 50, 50),
                ColorByte.White);

            // The light node sits 100 above the origin, yawed by 1.57 radians.
            LightNode ln = new LightNode(lig);
            ln.Trans = new QTransformation();
            ln.Trans.Move(new Vector3(0, 0, 100));
            ln.Trans.Yaw(1.57f);
            
            ln.UpdateLight(0);

            n.AddNode(ln, "lightnode");

            

            // Fog settings go straight onto the renderer's main context, so they apply to the
            // whole scene, not just this node.
            Singleton<VisimEngine>.Instance.Renderer.MainContext.Fog = true;
            
            Singleton<VisimEngine>.Instance.Renderer.MainContext.FogColor = new ColorByte(128, 45, 5);
            Singleton<VisimEngine>.Instance.Renderer.MainContext.FogDensity = 0.025f;


            return n;
        }


    }
}
