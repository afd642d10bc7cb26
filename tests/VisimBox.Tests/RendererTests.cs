/*
 * Renderer tests that run inside Ui.Run on the shared engine from Ui.Engine, draw a frame into the
 * main render context and check pixels of its screenshot. Each saves the context settings it
 * changes (background colour, camera, render flags) and puts them back in a finally block, and
 * deletes any temporary files it writes. They cover drawing a textured, lit mesh, saving and
 * reloading a material library, and 2D text, strips, index slices and skybox lighting, plus text
 * paging and sprite batches that follow replaced or disposed textures.
 */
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
using OpenTK.Graphics.OpenGL;
using Xunit;

namespace VisimBox.Tests
{
    public class RendererTests
    {
        [Fact]
        public void Renderer_DrawsATexturedLitSphereOverTheBackground()
        {
            // A GUID in the file name keeps separate runs from writing to the same temporary file.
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
                        // A pure blue background lets background pixels be compared exactly
                        // against (0,0,255).
                        rc.Settings.BackgroundColor = new ColorByte(0, 0, 255);
                        IRenderMaterial mat = r.MaterialMan.Add("checker", png, new StandardColorValues(ColorByte.White, false));
                        Assert.NotNull(mat);
                        // Reading the diffuse texture back as a bitmap shows the PNG was loaded
                        // pixel for pixel.
                        using (Bitmap back = mat.GetTextureElement(MaterialElement.Diffuse).GetBitmap())
                        {
                            Assert.Equal(Color.Red.ToArgb(), back.GetPixel(0, 0).ToArgb());
                            Assert.Equal(Color.Yellow.ToArgb(), back.GetPixel(8, 0).ToArgb());
                        }

                        Mesh mesh = r.MeshMan.Add(GeoFactory.CreateSphere<TexturedVertex>(Vector3.Zero, 1, 0.5f), "sphere", 1);
                        Assert.Equal(PrimitiveTypes.IndexedTriangleList, mesh.PrimitiveType);
                        ILight light = r.LightMan.AddDirectional("sun", new Vector3(0, -1, 0), new ColorByte(40, 40, 40), ColorByte.White);
                        // The light is added as a node so that rendering the scene applies it.
                        engine.MainScene.AddNode(new LightNode(light), "sun");
                        engine.MainScene.AddNode(new NodeMesh(mesh, mat), "sphere");

                        StandardCamera cam = new StandardCamera();
                        cam.Position = new Vector3(0, -5, 0);
                        cam.LookAt(Vector3.Zero);
                        // A camera on the −Y axis looking at the origin puts the sphere in the
                        // middle of the screen.
                        rc.MainCamera = cam;
                        // Only the nodes themselves, without bounding volumes or light markers.
                        rc.RenderFlags = (ulong)RenderFlags.Normal;

                        // The screenshot is only read after the whole StartFrame, RenderNodes,
                        // EndFrame sequence.
                        rc.StartFrame();
                        rc.RenderNodes(engine.MainScene);
                        rc.EndFrame();

                        using (Bitmap shot = rc.GetScreenShot())
                        {
                            Assert.Equal(rc.Settings.Window.ClientSize, shot.Size);
                            // A pixel near the corner lies outside the sphere and must show the
                            // background exactly.
                            Assert.Equal(Color.FromArgb(0, 0, 255).ToArgb(), shot.GetPixel(2, 2).ToArgb());
                            // The sphere fills the middle with the red and yellow of its texture.
                            Color middle = shot.GetPixel(shot.Width / 2, shot.Height / 2);
                            // Red and yellow both have full red and no blue, so a lit texel of
                            // either colour passes, while the blue background fails.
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
        public void MaterialLibrary_ReadsBackATexturedMaterialWithItsTextureAndAlpha()
        {
            string png = Path.Combine(Path.GetTempPath(), "glass" + Guid.NewGuid().ToString("N") + ".png");
            // The library XML sits next to the PNG with the same base name, so both are deleted in
            // the finally block.
            string lib = Path.ChangeExtension(png, ".xml");
            using (Bitmap bmp = new Bitmap(4, 4))
                bmp.Save(png, ImageFormat.Png);
            try
            {
                Ui.Run(() =>
                {
                    VisimBox.Renderer.Renderer r = Ui.Engine().Renderer;
                    IRenderMaterial glass = r.MaterialMan.Add("glass", png);
                    // The texture's name is kept so the texture can be removed after its material
                    // is gone.
                    string texture = glass.GetTextureElement(MaterialElement.Diffuse).Name;
                    Assert.True(r.MaterialMan.SaveLibrary(lib));
                    r.MaterialMan.Remove(glass.Name);
                    // With both the material and its texture removed, loading the library must
                    // recreate them from the saved XML and the PNG.
                    r.TextureMan.Remove(texture);

                    Assert.True(r.MaterialMan.LoadLibrary(lib));
                    IRenderMaterial back = r.MaterialMan[glass.Name];
                    Assert.Equal(RenderMaterialType.SimpleTextured, back.MaterialType);
                    Assert.NotNull(back.GetTextureElement(MaterialElement.Diffuse));
                    Assert.True(back.HasAlpha);
                    // Removed again so the shared engine doesn't keep the reloaded material.
                    r.MaterialMan.Remove(back.Name);
                });
            }
            finally { File.Delete(png); File.Delete(lib); }
        }

        [Fact]
        public void Renderer_DrawsTextStripsAndIndexSlicesOverTheBackground_AndLeavesLightingAsItWas()
        {
            // Capitals, a descender, a bar and brackets make the glyphs reach over most of the
            // line's height.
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
                    // The line's pixel width bounds the box scanned in the screenshot.
                    int width = font.GetLineWidth(text);

                    rc.StartFrame();
                    // The default material is plain white and unlit.
                    IRenderMaterial plain = engine.Renderer.MaterialMan["default"];
                    RendererEventArgs args = new RendererEventArgs(engine.Renderer, rc, rc.MainCamera, 0);
                    plain.Activate(args);
                    rc.Start2DRender();
                    rc.DrawText(10, 40, text, ColorByte.White);
                    // Activated again after the text, so the shapes that follow are drawn with the
                    // plain white material.
                    plain.Activate(args);
                    // A square at 100..160 as a strip of four corners.
                    var strip = new VertexArray<PositionVertex>(new[] { new PositionVertex(100, 100, 0), new PositionVertex(160, 100, 0),
                        new PositionVertex(100, 160, 0), new PositionVertex(160, 160, 0) });
                    // A strip of four corners gives triangles (0,1,2) and (1,2,3), which cover the
                    // square from 100 to 160; (110,150) and (150,110), one in each, are checked
                    // below.
                    rc.RenderIndexedMesh(strip, new[] { 0, 1, 2, 3 }, PrimitiveTypes.TriangleStrip);
                    // A square at 200..260 of four triangles round its centre, of which the last
                    // two (bottom and left) are drawn.
                    var square = new VertexArray<PositionVertex>(new[] { new PositionVertex(200, 200, 0), new PositionVertex(260, 200, 0),
                        new PositionVertex(260, 260, 0), new PositionVertex(200, 260, 0), new PositionVertex(230, 230, 0) });
                    // Drawing from the seventh index, six indices, gives triangles (2,3,4) and
                    // (3,0,4); (230,250) lies in the bottom one, (210,230) in the left one, and
                    // (230,210) in the undrawn top one (0,1,4), which must stay blue.
                    rc.RenderIndexedMesh(square, new[] { 0, 1, 4, 1, 2, 4, 2, 3, 4, 3, 0, 4 }, PrimitiveTypes.IndexedTriangleList, 6, 6);
                    rc.Stop2DRender();
                    // Lighting must be off once the 2D rendering has stopped.
                    Assert.False(GL.IsEnabled(EnableCap.Lighting));

                    engine.Renderer.LightMan.EnableLighting(true);
                    SkyboxData sky = new SkyboxData(new string[6], new Vector3(100));
                    rc.DrawSkybox(ref sky);
                    // Drawing the skybox, here with six null texture names, must leave lighting
                    // enabled as it was before.
                    Assert.True(GL.IsEnabled(EnableCap.Lighting));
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
                        // More than half of the text's box must still be background, so glyphs are
                        // blended and don't fill their cells.
                        Assert.True(background > width * font.Height / 2, "background pixels " + background);
                        Assert.Equal(0, black);
                        // Caps, descenders and brackets reach over most of the font's line, not a
                        // squashed part of it.
                        Assert.True(top >= 0 && bottom - top + 1 >= font.Height * 3 / 4,
                            "ink rows " + top + ".." + bottom + " of height " + font.Height);

                        int white = Color.White.ToArgb(), blue = Color.FromArgb(0, 0, 255).ToArgb();
                        // Each square is drawn in plain white, so inside pixels must be pure
                        // white.
                        Assert.Equal(white, shot.GetPixel(110, 150).ToArgb());
                        Assert.Equal(white, shot.GetPixel(150, 110).ToArgb());
                        Assert.Equal(white, shot.GetPixel(230, 250).ToArgb());
                        Assert.Equal(white, shot.GetPixel(210, 230).ToArgb());
                        Assert.Equal(blue, shot.GetPixel(230, 210).ToArgb());
                    }

                    // Text wrapped to a width keeps a break between the lines of a page.
                    string[] pages = font.Repage(font.GetLineWidth("Mars Mars "), font.Height * 2, "Mars Mars Mars Mars");
                    // The width fits "Mars Mars " and the height two lines, so the first page
                    // holds two lines joined by a line break.
                    Assert.Equal("Mars Mars \nMars Mars", pages[0]);

                    // A batch of sprites follows its texture when that is replaced or disposed.
                    using (Bitmap pixel = new Bitmap(1, 1))
                    {
                        Texture first = engine.Renderer.TextureMan.CreateTexture(pixel, "first");
                        Texture second = engine.Renderer.TextureMan.CreateTexture(pixel, "second");
                        SpriteBatch batch = new SpriteBatch(first, new List<Vertex2D>());
                        // Replacing the first texture's references switches the batch over to the
                        // second texture.
                        first.ReplaceReferences(second);
                        Assert.Same(second, batch.Texture);
                        second.Dispose();
                        // Disposing the texture a batch uses leaves the batch with no texture.
                        Assert.Null(batch.Texture);
                        first.Dispose();
                    }
                }
                finally
                {
                    // Only the background colour was changed, so only it is restored.
                    rc.Settings.BackgroundColor = oldBack;
                }
            });
        }
    }
}
