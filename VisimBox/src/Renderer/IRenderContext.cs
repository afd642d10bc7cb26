using System;
using System.Drawing;



using VisiMath;
using VisiMath.Geometry;
using VisimBox.Scene;
using VisimBox.Renderer.RenderObjects;
using VisimBox.Renderer.Render2D;

namespace VisimBox.Renderer
{
  /// <summary>
  /// Basisklasse für alle Rendering Kontexte, bietet Methoden zum Zeichnen auf dem Bildschirm
  /// </summary>
  public partial interface IRenderContext : IDisposable
  {
    #region Allgemein

    /// <summary>
    /// Frame wird gestartet
    /// </summary>
    event RendererEvent FrameStart;
    /// <summary>
    /// Frame ist beendet
    /// </summary>
    event RendererEvent FrameEnd;
    /// <summary>
    /// Die aktuell verwendeten Optionen
    /// </summary>
    RenderContextSettings Settings
    {
      get;
      set;
    }
    /// <summary>
    /// Gibt an, welche Elemente bei der Darstellung überhaupt berücksichtigt werden sollen.
    /// </summary>
    ulong RenderFlags
    {
      get;
      set;
    }

    /// <summary>
    /// Renderer, mit dem der Kontext verbunden ist
    /// </summary>
    IRenderer Renderer
    {
      get;
    }

    /// <summary>
    /// Camera setzen
    /// </summary>
    ICamera MainCamera
    {
      get;
      set;
    }

    /// <summary>
    /// Quality settings of the main viewport, e.g. its view distance (Visibility)
    /// </summary>
    ViewQuality ViewQual
    {
      get;
    }

    /// <summary>
    /// Erstellt in der Standardcamera.
    /// </summary>
    ICamera CreateDefaultCamera();
    /// <summary>
    /// Aktueller FPS-Wert
    /// </summary>
    int CurrentFPS { get; }
    /// <summary>
    /// Zeigt an, wie viele Bilder pro Sekunde berechnet werden
    /// </summary>
    bool ShowFPS { get; set; }
    /// <summary>
    /// Flag zur Steuerung des Z-Buffers
    /// </summary>
    bool ZBufferUsing { get; set; }
    /// <summary>
    /// Rendering aktivieren
    /// </summary>
    void StartFrame();
    /// <summary>
    /// Frame beenden und auf den Bildschirm schreiben
    /// </summary>
    void EndFrame();
    /// <summary>
    /// Startet und beendet einen Frame.
    /// </summary>
    void RenderFrame();
    /// <summary>
    /// Zeichnet einen Szenengraphen.
    /// </summary>
    void RenderNodes(Node scene);


    /// <summary>
    /// Fügt ein RenderBufferItem zur verzögerten Darstellung in der Anzeigeliste hinzu.
    /// </summary>
    void AddRenderItem(RenderBufferItem item);
    /// <summary>
    /// Leert die Anzeigeliste
    /// </summary>
    void ClearRenderingQueue();
    /// <summary>
    /// Startet die renderung der verzögerten Objekte in der Anzeigeliste.
    /// </summary>
    void StartRenderingQueue();
    /// <summary>
    /// Rendert die ??? Objekte in die Renderwarteschlange
    /// </summary>
    void FinishRenderQueue();

    #endregion
    #region Bilschirm-Definition und Zeichenfunktionen für 3D

    // Vektor zur Positionsbestimmung und Testzwecken
    /// <summary>
    /// Position eines Vektors zur Bestimmung einer Raumposition oder zu Debug-Zwecken
    /// </summary>
    Vector3 DebugPoint
    {
      get;
      set;
    }
    /// <summary>
    /// Debuglinie 1
    /// </summary>
    Vector3 DebugLine1
    {
      get;
      set;
    }
    /// <summary>
    /// Debuglinie 2
    /// </summary>
    Vector3 DebugLine2
    {
      get;
      set;
    }
    /// <summary>
    /// Setzt eine Farbe
    /// </summary>
    void SetColor(ref ColorByte color);
    /// <summary>
    /// Setzt eine Farbe
    /// </summary>
    void SetColor(ColorByte color);
    /// <summary>
    /// Setzt eine Farbe
    /// </summary>
    void SetColor(Color color);
    /// <summary>
    /// Setzt eine Tranformationsmatrix
    /// </summary>
    void SetTransformation(ref Matrix4 mat);
    /// <summary>
    /// Setzt eine Transformationsmatrix
    /// </summary>
    void SetTransformation(Matrix4 mat);


    /// <summary>
    /// Zeichnet einen Punkt.
    /// </summary>
    void DrawPoint3D(IVertex point);
    /// <summary>
    /// Zeichnet einen Punkt
    /// </summary>
    void DrawPoint3D(ref Vector3 vec);
    /// <summary>
    /// Zeichnet einen Punkt
    /// </summary>
    void DrawPoint3D(Vector3 vec);
    /// <summary>
    /// Zeichnet eine Linie
    /// </summary>
    void DrawLine3D(IVertex first, IVertex second);
    /// <summary>
    /// Zeichnet eine Linie
    /// </summary>
    void DrawLine3D(ref Vector3 first, ref Vector3 second);
    /// <summary>
    /// Zeichnet eine Linie
    /// </summary>
    void DrawLine3D(Vector3 first, Vector3 second);
    /// <summary>
    /// Zeichnet ein Dreieck
    /// </summary>
    void DrawTriangle3D(IVertex first, IVertex second, IVertex third);
    /// <summary>
    /// Zeichnet ein Dreieck
    /// </summary>
    void DrawTriangle3D(ref Vector3 first, ref Vector3 second, ref Vector3 third);
    /// <summary>
    /// Zeichnet ein Dreieck
    /// </summary>
    void DrawTriangle3D(Vector3 first, Vector3 second, Vector3 third);
    /// <summary>
    /// Zeichnet ein Viereck
    /// </summary>
    void DrawQuad3D(IVertex first, IVertex second, IVertex third, IVertex Fourth);
    /// <summary>
    /// Zeichnet ein Viereck
    /// </summary>
    void DrawQuad3D(ref Vector3 first, ref Vector3 second, ref Vector3 third, ref Vector3 fourth);
    /// <summary>
    /// Zeichnet ein Viereck
    /// </summary>
    void DrawQuad3D(Vector3 first, Vector3 second, Vector3 third, Vector3 fourth);
    /// <summary>
    /// Zeichnet zufällig verstrewte Punkte
    /// </summary>
    void RenderPoints(IVertexArray varray, int startindex = 0, int count = 0);
    /// <summary>
    /// Zeichnet Punkte in definierter Reihenfolge
    /// </summary>
    void RenderLines(IVertexArray varray, int startindex = 0, int count = 0);
    /// <summary>
    /// Zeichnet eine Linie (alle Punkte des Arrays sind durch verbunden)
    /// </summary>
    void RenderLine(IVertexArray varray, int startindex = 0, int count = 0);
    /// <summary>
    /// Zeichnet Dreiecke (alle 3 Punkte werden als Dreieck gezeichnet
    /// </summary>
    void RenderTriangles(IVertexArray varray, int startindex = 0, int count = 0);
    /// <summary>
    /// Zeichnet Vierecke (alle 4 Punkte werden als Viereck gezeichnet)
    /// </summary>
    void RenderQuads(IVertexArray varray, int startindex = 0, int count = 0);
    /// <summary>
    /// Zeichnet einen Polygonzug (alle Punkte werden verbunden und geschlossen
    /// </summary>
    void RenderPoly(IVertexArray varray, int startindex = 0, int count = 0);
    /// <summary>
    /// Zeichnet ein indiziertes Netz
    /// </summary>
    void RenderIndexedMesh(IVertexArray varray, int[] indices, PrimitiveTypes type, int startindex = 0, int count = 0);
    /// <summary>
    /// Zeichnet einen Vertexbuffer
    /// </summary>
    void RenderVertexBuffer(IVertexBuffer vertices, PrimitiveTypes type, int startindex = 0, int count = 0);
    /// <summary>
    /// Zeichnet einen indizierte Vertex-Buffer
    /// </summary>
    void RenderIndexedMesh(IVertexBuffer vertices, int[] indices, PrimitiveTypes type, int startindex = 0, int count = 0);
    /// <summary>
    /// Zeichnet einen indizierte Vertex-Buffer
    /// </summary>
    void RenderIndexedMesh(IVertexBuffer vertices, IIndexBuffer indices, PrimitiveTypes type, int startindex = 0, int count = 0);

    /// <summary>
    /// Renderer zum Zeichnen von Geometrien
    /// </summary>
    void RenderGeometry(Point3DList geo);
    /// <summary>
    /// Renderer zum Zeichnen von Geometrien
    /// </summary>
    void RenderGeometry(LineList geo);
    /// <summary>
    /// Renderer zum Zeichnen von Geometrien
    /// </summary>
    void RenderGeometry(PolyLine geo);
    /// <summary>
    /// Renderer zum Zeichnen von Geometrien
    /// </summary>
    void RenderGeometry(TriangleList geo);
    /// <summary>
    /// Renderer zum Zeichnen von Geometrien
    /// </summary>
    void RenderGeometry(QuadList geo);
    /// <summary>
    /// Renderer zum Zeichnen von Geometrien
    /// </summary>
    void RenderGeometry(IndexedGeo geo, int subset = -1);
    /// <summary>
    /// Renderer zum Zeichnen von Geometrien
    /// </summary>
    void RenderGeometry(IndexedMesh geo, int subset = -1);
    /// <summary>
    /// Renderer zum Zeichnen von Geometrien
    /// </summary>
    void RenderGeometry(IndexedQuads geo, int subset = -1);
    /// <summary>
    /// Renderer zum Zeichnen von Geometrien
    /// </summary>
    void RenderGeometry(IndexedLines geo, int subset = -1);
    /// <summary>
    /// Renderer zum Zeichnen von Geometrien
    /// </summary>
    void RenderGeometry(IGeometry geometry);

    /// <summary>
    /// Zeichnet einen Skybox
    /// </summary>
    void DrawSkybox(ref SkyboxData skybox);

    #endregion

    #region Zeichenfunktionen für 2D

    /// <summary>
    /// Setzt alle Einstellungen für einen 2D-Rendervorgang auf OpenGL
    /// </summary>
    void Start2DRender();
    /// <summary>
    /// Beendet einen 2D-Renderv?gang
    /// </summary>
    void Stop2DRender();
    /// <summary>
    /// Zeichnet einen Punkt
    /// </summary>
    void DrawPoint(int x, int y);
    /// <summary>
    /// Zeichnet einen Punkt
    /// </summary>
    void DrawPoint(int x, int y, ColorByte Color);
    /// <summary>
    /// Zeichnet einen Punkt
    /// </summary>
    void DrawPoint(int x, int y, Color Color);
    /// <summary>
    /// Zeichnet eine Linie
    /// </summary>
    void DrawLine(int x1, int y1, int x2, int y2);
    /// <summary>
    /// Zeichnte eine Linie
    /// </summary>
    void DrawLine(int x1, int y1, int x2, int y2, ColorByte Color);
    /// <summary>
    /// Zeichnete eine Linie.
    /// </summary>
    void DrawLine(int x1, int y1, int x2, int y2, Color Color);

    /// <summary>
    /// Zeichnet ein Rechteck
    /// </summary>
    void DrawRectangle(int x1, int y1, int width, int height);
    /// <summary>
    /// Zeichnet ein Rechteck
    /// </summary>
    void DrawRectangle(int x1, int y1, int width, int height, ColorByte color);
    /// <summary>
    /// Zeichnet ein Rechteck.
    /// </summary>
    void DrawRectangle(int x1, int y1, int width, int height, Color color);
    /// <summary>
    /// Zeichnet ein Rechteck
    /// </summary>
    void DrawRectangle(Rectangle rect);
    /// <summary>
    /// Zeichnet ein Rechteck
    /// </summary>
    void DrawRectangle(Rectangle rect, ColorByte Color);
    /// <summary>
    /// Zeichnete ein Rechteck.
    /// </summary>
    void DrawRectangle(Rectangle rect, Color Color);
    
    /// <summary>
    /// Zeichnet ein gefülltes Rechteck
    /// </summary>
    void DrawFilledRectangle(int x1, int y1, int width, int height);
    /// <summary>
    /// Zeichnet ein gefülltes Rechteck
    /// </summary>
    void DrawFilledRectangle(int x1, int y1, int width, int height, ColorByte color);
    /// <summary>
    /// Zeichnet ein gefülltes Rechteck.
    /// </summary>
    void DrawFilledRectangle(int x1, int y1, int width, int height, Color color);
    /// <summary>
    /// Zeichnet ein gefülltes Rechteck
    /// </summary>
    void DrawFilledRectangle(Rectangle rect);
    /// <summary>
    /// Zeichnet ein gefülltes Rechteck
    /// </summary>
    void DrawFilledRectangle(Rectangle rect, ColorByte Color);
    /// <summary>
    /// Zeichnet ein gefülltes Rechteck.
    /// </summary>
    void DrawFilledRectangle(Rectangle rect, Color Color);

    /// <summary>
    /// Wechsel der Schrift anhand des Namens.
    /// </summary>
    void ChangeFont(string fontname);
    /// <summary>
    /// Wechsel der Schrift anhand des Objekts.
    /// </summary>
    void ChangeFont(Render2D.Font font);
    /// <summary>
    /// Zeichnet ein Text an einer bestimmten Stelle.
    /// </summary>
    void DrawText(int x, int y, string text);
    /// <summary>
    /// Zeichnet ein Text an einer bestimmten Stelle in einer bestimmten Farbe
    /// </summary>
    void DrawText(int x, int y, string text, ColorByte color);
    /// <summary>
    /// Zeichnet ein Text an einer bestimmten Stelle in einer bestimmten Farbe
    /// </summary>
    void DrawText(int x, int y, string text, System.Drawing.Color color);
    /// <summary>
    /// Zeichnet ein Text an einer bestimmten Stelle
    /// </summary>
    void DrawText(int x, int y, int maxwidth, int maxheight, string text);
    /// <summary>
    /// Zeichnet ein Text an einer bestimmten Stelle in einer bestimmten Farbe
    /// </summary>
    void DrawText(int x, int y, int maxwidth, int maxheight, string text, ColorByte color);
    /// <summary>
    /// Zeichnet ein Text an einer bestimmten Stelle in einer bestimmten Farbe
    /// </summary>
    void DrawText(int x, int y, int maxwidth, int maxheight, string text, System.Drawing.Color color);
    /// <summary>
    /// Zeichnet ein Text an einer bestimmten Stelle
    /// </summary>
    void DrawText(Rectangle rect, string text);
    /// <summary>
    /// Zeichnet ein Text an einer bestimmten Stelle in einer bestimmten Farbe
    /// </summary>
    void DrawText(Rectangle rect, string text, ColorByte color);
    /// <summary>
    /// Zeichnet ein Text an einer bestimmten Stelle in einer bestimmten Farbe
    /// </summary>
    void DrawText(Rectangle rect, string text, System.Drawing.Color color);


    /// <summary>
    /// Zeichnet ein Bild an einer bestimmten Stelle
    /// </summary>
    /// <param name="texture">Angabe der zu verwendende Textur</param>
    void DrawImage(int x, int y, string texture);
    /// <summary>
    /// Zeichnet ein Bild an einer bestimmten Stelle
    /// </summary>
    /// <param name="tex">Angabe der zu verwendende Textur</param>
    void DrawImage(int x, int y, Texture tex);
    /// <summary>
    /// Zeichnet ein Bild an einer bestimmten Stelle
    /// </summary>
    /// <param name="texture">Angabe der zu verwendende Textur</param>
    void DrawImage(int x, int y, int width, int height, string texture);
    /// <summary>
    /// Zeichnet ein Bild an einer bestimmten Stelle
    /// </summary>
    /// <param name="tex">Angabe der zu verwendende Textur</param>
    void DrawImage(int x, int y, int width, int height, Texture tex);
    /// <summary>
    /// Zeichnet ein Bild an einer bestimmten Stelle
    /// </summary>
    void DrawImage(Rectangle rect);
    /// <summary>
    /// Zeichnet ein Bild an einer bestimmten Stelle
    /// </summary>
    /// <param name="texture">Angabe der zu verwendende Textur</param>
    void DrawImage(Rectangle rect, string texture);
    /// <summary>
    /// Zeichnet ein Bild an einer bestimmten Stelle
    /// </summary>
    /// <param name="tex">Angabe der zu verwendende Textur</param>
    void DrawImage(Rectangle rect, Texture tex);


    /// <summary>
    /// Zeichnet einen bestimmten Ausschnitt aus der aktiven Textur.
    /// </summary>
    void DrawImagePart(int x, int y, int sourcex, int sourcey, int sourcewidth, int sourceheight);
    /// <summary>
    /// Zeichnet einen bestimmten Ausschnitt aus der angegebenen Textur.
    /// </summary>
    void DrawImagePart(int x, int y, int sourcex, int sourcey, int sourcewidth, int sourceheight, string texture);
    /// <summary>
    /// Zeichnet einen bestimmten Ausschnitt aus der angegebenen Textur.
    /// </summary>
    void DrawImagePart(int x, int y, int sourcex, int sourcey, int sourcewidth, int sourceheight, Texture tex);
    /// <summary>
    /// Zeichnet einen bestimmten Ausschnitt aus der aktiven Textur.
    /// </summary>
    void DrawImagePart(int x, int y, Rectangle source);
    /// <summary>
    /// Zeichnet einen bestimmten Ausschnitt aus der angegebenen Textur.
    /// </summary>
    void DrawImagePart(int x, int y, Rectangle source, string texture);
    /// <summary>
    /// Zeichnet einen bestimmten Ausschnitt aus der angegebenen Textur.
    /// </summary>
    void DrawImagePart(int x, int y, Rectangle source, Texture tex);
    /// <summary>
    /// Zeichnet einen bestimmten Ausschnitt aus der aktiven Textur.
    /// </summary>
    void DrawImagePart(int x, int y, int width, int height, int sourcex, int sourcey, int sourcewidth, int sourceheight);
    /// <summary>
    /// Zeichnet einen bestimmten Ausschnitt aus der angegebenen Textur.
    /// </summary>
    void DrawImagePart(int x, int y, int width, int height, int sourcex, int sourcey, int sourcewidth, int sourceheight, string texture);
    /// <summary>
    /// Zeichnet einen bestimmten Ausschnitt aus der angegebenen Textur.
    /// </summary>
    void DrawImagePart(int x, int y, int width, int height, int sourcex, int sourcey, int sourcewidth, int sourceheight, Texture tex);
    /// <summary>
    /// Zeichnet einen bestimmten Ausschnitt aus der aktiven Textur.
    /// </summary>
    void DrawImagePart(Rectangle target, Rectangle source);
    /// <summary>
    /// Zeichnet einen bestimmten Ausschnitt aus der angegebenen Textur.
    /// </summary>
    void DrawImagePart(Rectangle target, Rectangle source, string texture);
    /// <summary>
    /// Zeichnet einen bestimmten Ausschnitt aus der angegebenen Textur.
    /// </summary>
    void DrawImagePart(Rectangle target, Rectangle source, Texture tex);

    /// <summary>
    /// Zeichnet ein Sprite.
    /// </summary>
    void DrawSprite(int x, int y, SpriteInfo sprite);
    /// <summary>
    /// Zeichnet ein Sprite.
    /// </summary>
    void DrawSprite(int x, int y, SpriteInfo sprite, string texture);
    /// <summary>
    /// Zeichnet ein Sprite.
    /// </summary>
    void DrawSprite(int x, int y, SpriteInfo sprite, Texture tex);
    /// <summary>
    /// Zeichnet die Sprites.
    /// </summary>
    void DrawSprites(int x, int y, SpriteInfo[] sprites);
    /// <summary>
    /// Zeichnet die Sprites.
    /// </summary>
    void DrawSprites(int x, int y, SpriteInfo[] sprites, string texture);
    /// <summary>
    /// Zeichnet die Sprites.
    /// </summary>
    void DrawSprites(int x, int y, SpriteInfo[] sprites, Texture tex);
    /// <summary>
    /// Zeichnet die Sprites.
    /// </summary>
    void DrawSprites(int x, int y, SpriteBatch sprites);
    /// <summary>
    /// Zeichnet die Sprites.
    /// </summary>
    void DrawSprites(int x, int y, ref SpriteBatch sprites);

    /// <summary>
    /// Zeichnet ein Feld aus Darstellungspunkten
    /// </summary>
    void Draw2DArray(int x, int y, Vertex2D[] vertices);

    /// <summary>
    /// Gibt die Textur an, die aktuell zum Rendern verwendet wird
    /// </summary>
    Texture CurrentTexture
    {
      get;
      set;
    }
    #endregion

    #region Sonstiges

    /// <summary>
    /// Erstellt ein Screenshot 
    /// </summary>
    Bitmap GetScreenShot();

    /// <summary>
    /// Speichert einen Screenshot.
    /// </summary>
    void SaveScreenShot(string filename = null, string extension = null);
    /// <summary>
    /// Get the matching .net formattype of the given extension.
    /// </summary>
    /// <param name="extension">Extension</param>
    System.Drawing.Imaging.ImageFormat GetFormatType(string extension);
    /// <summary>
    /// Returns the file extension without the dot. Or null, if the given string
    /// does not contain a file extension.
    /// </summary>
    string GetExtension(string filename);

    #endregion

    #region render options
    /// <summary>
    /// Gibt an, ob der FOG aktiviert ist.
    /// </summary>
    bool Fog { get; set; }
    /// <summary>
    /// Fogfarbe
    /// </summary>
    ColorByte FogColor { get; set; }
    /// <summary>
    /// Fogdichte
    /// <remarks>0 &lt; 1</remarks> 
    /// </summary>
    float FogDensity { get; set; }

    #endregion
  }
  
}
