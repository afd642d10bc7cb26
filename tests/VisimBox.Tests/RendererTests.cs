using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

using VisiMath;
using VisiMath.Geometry;
using VisimBox.Renderer;
using VisimBox.Renderer.Render2D;
using VisimBox.Renderer.RenderObjects;
using VisimBox.Scene;
using Xunit;

namespace VisimBox.Tests
{
    public class RendererTests
    {
        [Fact]
        public void Renderer_DrawsATexturedLitSphereOverTheBackground()
        {
            string png = Path.Combine(Path.GetTempPath(), "checker" + Guid.NewGuid().ToString("N") + ".png");
            using (Bitmap bmp = new Bitmap(64, 64))
            {
                for (int y = 0; y < 64; y++)
                    for (int x = 0; x < 64; x++)
                        bmp.SetPixel(x, y, (x / 8 + y / 8) % 2 == 0 ? Color.Red : Color.Yellow);
                bmp.Save(png, ImageFormat.Png);
            }
            try
            {
                Ui.Run(() =>
                {
                    VisimEngine engine = Ui.Engine();
                    VisimBox.Renderer.Renderer r = engine.Renderer;
                    IRenderContext rc = r.MainContext;
                    ICamera oldCamera = rc.MainCamera;
                    ulong oldFlags = rc.RenderFlags;
                    ColorByte oldBack = rc.Settings.BackgroundColor;
                    try
                    {
                        rc.Settings.BackgroundColor = new ColorByte(0, 0, 255);
                        IRenderMaterial mat = r.MaterialMan.Add("checker", png, new StandardColorValues(ColorByte.White, false));
                        Assert.NotNull(mat);
                        using (Bitmap back = mat.GetTextureElement(MaterialElement.Diffuse).GetBitmap())
                        {
                            Assert.Equal(Color.Red.ToArgb(), back.GetPixel(0, 0).ToArgb());
                            Assert.Equal(Color.Yellow.ToArgb(), back.GetPixel(8, 0).ToArgb());
                        }

                        Mesh mesh = r.MeshMan.Add(GeoFactory.CreateSphere<TexturedVertex>(Vector3.Zero, 1, 0.5f), "sphere", 1);
                        Assert.Equal(PrimitiveTypes.IndexedTriangleList, mesh.PrimitiveType);
                        ILight light = r.LightMan.AddDirectional("sun", new Vector3(0, -1, 0), new ColorByte(40, 40, 40), ColorByte.White);
                        engine.MainScene.AddNode(new LightNode(light), "sun");
                        engine.MainScene.AddNode(new NodeMesh(mesh, mat), "sphere");

                        StandardCamera cam = new StandardCamera();
                        cam.Position = new Vector3(0, -5, 0);
                        cam.LookAt(Vector3.Zero);
                        rc.MainCamera = cam;
                        // Only the nodes themselves, without bounding volumes or light markers.
                        rc.RenderFlags = (ulong)RenderFlags.Normal;

                        rc.StartFrame();
                        rc.RenderNodes(engine.MainScene);
                        rc.EndFrame();

                        using (Bitmap shot = rc.GetScreenShot())
                        {
                            Assert.Equal(rc.Settings.Window.ClientSize, shot.Size);
                            Assert.Equal(Color.FromArgb(0, 0, 255).ToArgb(), shot.GetPixel(2, 2).ToArgb());
                            // The sphere fills the middle with the red and yellow of its texture.
                            Color middle = shot.GetPixel(shot.Width / 2, shot.Height / 2);
                            Assert.True(middle.R > 32 && middle.B < 32, "middle pixel " + middle);
                        }
                    }
                    finally
                    {
                        rc.MainCamera = oldCamera;
                        rc.RenderFlags = oldFlags;
                        rc.Settings.BackgroundColor = oldBack;
                    }
                });
            }
            finally { File.Delete(png); }
        }

        [Fact]
        public void Renderer_DrawsTextOverTheBackgroundAtTheFontsHeight()
        {
            const string text = "Hg|(Mars)";
            Ui.Run(() =>
            {
                VisimEngine engine = Ui.Engine();
                IRenderContext rc = engine.Renderer.MainContext;
                ColorByte oldBack = rc.Settings.BackgroundColor;
                try
                {
                    rc.Settings.BackgroundColor = new ColorByte(0, 0, 255);
                    var font = engine.Renderer.FontMan.GetDefault();
                    int width = font.GetLineWidth(text);

                    rc.StartFrame();
                    rc.Start2DRender();
                    rc.DrawText(10, 40, text, ColorByte.White);
                    rc.Stop2DRender();
                    rc.EndFrame();

                    using (Bitmap shot = rc.GetScreenShot())
                    {
                        // The glyphs are blended over the background: it shows between them and
                        // nothing in the text's box is left black.
                        int background = 0, black = 0, top = -1, bottom = -1;
                        for (int y = 40; y < 40 + font.Height; y++)
                            for (int x = 10; x < 10 + width; x++)
                            {
                                Color c = shot.GetPixel(x, y);
                                if (c.ToArgb() == Color.FromArgb(0, 0, 255).ToArgb()) background++;
                                if (c.R < 16 && c.G < 16 && c.B < 16) black++;
                                if (c.R > 128 && c.G > 128)
                                {
                                    if (top < 0) top = y;
                                    bottom = y;
                                }
                            }
                        Assert.True(background > width * font.Height / 2, "background pixels " + background);
                        Assert.Equal(0, black);
                        // Caps, descenders and brackets reach over most of the font's line, not a
                        // squashed part of it.
                        Assert.True(top >= 0 && bottom - top + 1 >= font.Height * 3 / 4,
                            "ink rows " + top + ".." + bottom + " of height " + font.Height);
                    }

                    // Text wrapped to a width keeps a break between the lines of a page.
                    string[] pages = font.Repage(font.GetLineWidth("Mars Mars "), font.Height * 2, "Mars Mars Mars Mars");
                    Assert.Equal("Mars Mars \nMars Mars", pages[0]);

                    // A batch of sprites follows its texture when that is replaced or disposed.
                    using (Bitmap pixel = new Bitmap(1, 1))
                    {
                        Texture first = engine.Renderer.TextureMan.CreateTexture(pixel, "first");
                        Texture second = engine.Renderer.TextureMan.CreateTexture(pixel, "second");
                        SpriteBatch batch = new SpriteBatch(first, new List<Vertex2D>());
                        first.ReplaceReferences(second);
                        Assert.Same(second, batch.Texture);
                        second.Dispose();
                        Assert.Null(batch.Texture);
                        first.Dispose();
                    }
                }
                finally
                {
                    rc.Settings.BackgroundColor = oldBack;
                }
            });
        }
    }
}
