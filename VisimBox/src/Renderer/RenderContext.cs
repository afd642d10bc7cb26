using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics;


using VisiMath;
using VisiMath.Geometry;

using VisimBox.Scene;
using VisimBox.Renderer.RenderObjects;
using VisimBox.Renderer.Render2D;
using VisimBox.Resources;

namespace VisimBox.Renderer
{
  /// <summary>
  /// Der Render-Kontext ändert sich selten, er verwaltet die Render-Einstellungen und den Status der 
  /// Bildgebung sowie alle 2D-Darstellungsroutinen.
  /// </summary>
  public abstract class RenderContext : IRenderContext
  {
    #region private

    /// <summary>
    /// die aktuellen Einstellungen
    /// </summary>
    protected RenderContextSettings settings;

    /// <summary>
    /// Der zugehörige Renderer
    /// </summary>
    protected IRenderer renderer;

    /// <summary>
    /// Es existiert immer mind. ein Viewport, der den gesamten Bildschirm umfasst.
    /// </summary>
    protected Viewport mainViewport;

    /// <summary>
    /// Die aktuelle Zahl der Bilder pro Sekunde.
    /// </summary>
    protected int fps;

    /// <summary>
    /// Timer zur Berechnung der Darstellungsverzögerung
    /// </summary>
    protected Stopwatch RenderTimer;

    /// <summary>
    /// Die aktuelle Schrift,
    /// </summary>
    protected Render2D.Font _CurrentFont;

    /// <summary>
    /// Die aktuelle Textur
    /// </summary>
    protected Texture _CurrentTexture;


    // Variablen für die debug Darstellung.
    Vector3 _debugPoint;
    Vector3 _debugPoint1, _debugPoint2, _debugPoint3, _debugPoint4, _debugPoint5, _debugPoint6;

    /// <summary>
    /// Die Renderwarteschlange zum Zeichnen.
    /// </summary>
    protected RenderQueue Queue;

    #endregion

    /// <summary>
    /// Initialisiert eine Instanz von RenderContext.
    /// </summary>
    public RenderContext(IRenderer ren)
    {
      renderer = ren;
      settings = new RenderContextSettings();
      // The main viewport starts at 100 by 100 here, because no settings give a real size. The
      // second constructor takes the size from rs.Width and rs.Height instead.
      mainViewport = new Viewport(this, 0, 0, 100, 100);
      Queue = new RenderQueue(this, 100);

      RenderTimer = new Stopwatch();
      // Both constructors mark the debug marker and the debug line as unset with Vector3.Invalid.
      // EndFrame checks IsValid before it draws either one, so a new context draws no debug
      // geometry until a caller assigns a valid vector.
      DebugLine2 = DebugLine1 = DebugPoint = Vector3.Invalid;

      // The stopwatch starts in the constructor, so the first StartFrame measures the time from
      // construction rather than from a previous frame. The first FPS value can therefore be far
      // off.
      RenderTimer.Start();
    }
    /// <summary>
    /// Initialisiert eine Instanz von RenderContext.
    /// </summary>
    public RenderContext(IRenderer ren, RenderContextSettings rs)
    {
      renderer = ren;
      settings = rs;
      Queue = new RenderQueue(this, 100);
      // The viewport size comes from the settings passed in. Assigning Settings later goes through
      // ChangeSettings, which in this class only replaces the field and does not resize
      // mainViewport.
      mainViewport = new Viewport(this, 0, 0, rs.Width, rs.Height);

      RenderTimer = new Stopwatch();
      DebugLine2 = DebugLine1 = DebugPoint = Vector3.Invalid;

      RenderTimer.Start();
    }
    /// <summary>
    /// Erstellt in der Standardcamera.
    /// </summary>
    public ICamera CreateDefaultCamera()
    {
      // The view distance is read from the main viewport's quality settings. A value of zero or
      // below falls back to 300, so the camera always gets a positive far plane.
      float viewdist = mainViewport.ViewQual.Visibility;
      if (viewdist <= 0) viewdist = 300f;

      // The arguments are a quarter-pi field of view (45 degrees), 0.3 for the second value and
      // the view distance for the third. The returned camera is not assigned to MainCamera; the
      // caller has to do that.
      StandardCamera cam = new StandardCamera(MathTools.QuarterPi, 0.3f, viewdist);
      return cam;
    }

    public virtual void Dispose()
    {
    }

    /// <summary>
    /// Event fired when rendering of the frame started
    /// </summary>
    public event RendererEvent FrameStart;
    /// <summary>
    /// Event fired when frame finished, and is displayed
    /// </summary>
    public event RendererEvent FrameEnd;


    #region render options
    /// <summary>
    /// Gibt an, ob der FOG aktiviert ist.
    /// </summary>
    public abstract bool Fog { get; set; }
    /// <summary>
    /// Fogfarbe
    /// </summary>
    public abstract ColorByte FogColor { get; set; }
    /// <summary>
    /// Fogdichte
    /// <remarks>0 &lt; 1</remarks> 
    /// </summary>
    public abstract float FogDensity { get; set; }


    /// <summary>
    /// Die Berücksichtigten Szenenelemente.
    /// </summary>
    public ulong RenderFlags
    {
      get
      {
        return _RenderFlags;
      }
      set
      {
        _RenderFlags = value;
      }
    }

    #endregion

    #region GET_SET

    /// <summary>
    /// Einstellungen.
    /// </summary>
    public RenderContextSettings Settings
    {
      get { return settings; }
      set
      {
        // The setter goes through the virtual ChangeSettings, so derived contexts can apply new
        // settings to their device. The base version only stores the reference.
        ChangeSettings(ref value);
      }
    }
    /// <summary>
    /// Kann von den abgeleitenen Kontexten überschrieben werden.
    /// </summary>
    /// <param name="setts"></param>
    protected virtual void ChangeSettings(ref RenderContextSettings setts)
    {
      settings = setts;
    }
    /// <summary>
    /// Der zugehörige Renderer.
    /// </summary>
    public IRenderer Renderer
    {
      get
      {
        return renderer;
      }
    }
    /// <summary>
    /// Zugriff auf die Camera. Dies ist äquivalen mit:
    /// <c>mainViewport.Camera = changedCamera;</c>
    /// </summary>
    public ICamera MainCamera
    {
      get
      {
        // MainCamera is only a pass-through to the main viewport's camera, so it has no storage of
        // its own in this class.
        return mainViewport.Camera;
      }
      set
      {
        mainViewport.Camera = value;
      }
    }
    /// <summary>
    /// Quality settings of the main viewport; the object is shared, so changes to it take effect.
    /// </summary>
    public ViewQuality ViewQual
    {
      get { return mainViewport.ViewQual; }
    }
    /// <summary>
    /// Die Anzahl der Bilder (Frames per Second), wird für eine bestimmte 
    /// Szene mit dem aktuellen Context berechnet.
    /// </summary>
    public int CurrentFPS
    {
      get { return fps; }
    }

    /// <summary>
    /// Anzeigen der aktuellen FPS.
    /// </summary>
    public bool ShowFPS
    {
      get
      {
        return _showFPS;
      }
      set
      {
        _showFPS = value;
      }
    }

    /// <summary>
    /// Die textur, die aktuell zum Rendern verwendet wird
    /// </summary>
    public virtual Texture CurrentTexture
    {
      get
      {
        return _CurrentTexture;
      }
      set
      {
        _CurrentTexture = value;
      }
    }



    #endregion

    

    /// <summary>
    /// Sobald Rendering aktiviert oder deaktiviert wird,
    /// kann noch weiteres gesetzt werden.
    /// </summary>
    public virtual void StartFrame()
    {
      // The stopwatch measures the whole span between two StartFrame calls. That span includes
      // EndFrame, the caller's drawing and any idle time, so the FPS reflects the full frame loop
      // and not just drawing.
      RenderTimer.Stop();
      double millisecs = RenderTimer.Elapsed.TotalMilliseconds;

      // An elapsed time of zero would divide by zero below. In that case the previous fps value is
      // kept.
      if (millisecs > 0)
      {
        millisecs = millisecs / 1000.0;
        // This is the reciprocal of the frame time in seconds. For example, 16 ms becomes 0.016 s,
        // and 1 / 0.016 gives 62.5, truncated to 62. A frame longer than one second gives 0.
        fps = (int)(1.0 / millisecs);

      }
      // Reset and then Start restarts timing from zero for the next frame. Skipping the Reset
      // would make the elapsed time add up across frames.
      RenderTimer.Reset();
      RenderTimer.Start();

      if (FrameStart != null)
      {
        // Frame events pass ulong.MaxValue as the flags, meaning every element. RenderNodes
        // instead passes the current RenderFlags.
        FrameStart(this, new RendererEventArgs(renderer, this, MainCamera, ulong.MaxValue));
      }
    }
    /// <summary>
    /// Beendet die Anzeige des augenblicklichen Renderings.
    /// Ändert den Bildschirm.
    /// </summary>
    public virtual void EndFrame()
    {
      #region Debugzwang :-)

      // The marker is drawn as three lines, each one unit long, one along each axis through
      // DebugPoint. The end points were already computed in the DebugPoint setter.
      if (DebugPoint.IsValid())
      {
        // The identity transform is set so the markers are drawn in world coordinates and not
        // under whatever transform the last object left behind. The color is also left as white
        // afterwards.
        SetTransformation(Matrix4.Identitity);
        SetColor(ColorByte.White);
        DrawLine3D(ref _debugPoint1, ref _debugPoint2);
        DrawLine3D(ref _debugPoint3, ref _debugPoint4);
        DrawLine3D(ref _debugPoint5, ref _debugPoint6);
      }

      // The debug line is drawn only when both end points are valid, so setting just one of them
      // has no visible effect.
      if (DebugLine1.IsValid() && DebugLine2.IsValid())
      {
        SetTransformation(Matrix4.Identitity);
        SetColor(ColorByte.White);

        DrawLine3D(DebugLine1, DebugLine2);
      }
      #endregion

      // FrameEnd is raised after the debug geometry, so handlers run once all drawing for the
      // frame is done.
      if (FrameEnd != null)
      {
        FrameEnd(this, new RendererEventArgs(renderer, this, MainCamera, ulong.MaxValue));
      }
    }
    /// <summary>
    /// Zeichnet den aktuellen Frame auf den Schirm, der Zeitpunkt ist noch ungewiss.
    /// Am besten nicht benutzen.
    /// </summary>
    public virtual void RenderFrame()
    {
      // This only pairs the two calls, with no drawing between them. Nothing is drawn except the
      // debug geometry and whatever the event handlers draw.
      StartFrame();
      EndFrame();      
    }
    /// <summary>
    /// Zeichnet einen Szenengraphen.
    /// </summary>
    /// <param name="scene"></param>
    public void RenderNodes(Node scene)
    {
      // Order matters here: clear the queue, start it, let the hierarchy add items, then finish.
      // Finish comes last so that everything added during RenderHierarchy is included. A null
      // scene throws once the queue has already been started.
      ClearRenderingQueue();
      StartRenderingQueue();
      // The event arguments carry RenderFlags, so nodes can skip elements that are switched off.
      RendererEventArgs e = new RendererEventArgs(renderer, this, MainCamera, RenderFlags);
      scene.RenderHierarchy(e);
      FinishRenderQueue();
    }

    /// <summary>
    /// Fügt ein renderbares Item zur Renderliste hinzu.
    /// Die Liste wird solange wirklich nicht gezeichnet, bis der Schirm geleert
    /// wird.
    /// </summary>
    public virtual void AddRenderItem(RenderBufferItem item)
    {
      Queue.AddItem(item);
    }
    /// <summary>
    /// Leert die Liste, mit der auch das nächste Mal atomat gestartet wird.
    /// </summary>
    public virtual void ClearRenderingQueue()
    {
      Queue.Clear();
    }
    /// <summary>
    /// Zeichnet das RenderList und zwischengepufferte Objekte
    /// </summary>
    public virtual void StartRenderingQueue()
    {
      Queue.Start();
    }

    /// <summary>
    /// Rendert die ??? Objekte in die Renderwarteschlange
    /// </summary>
    public virtual void FinishRenderQueue()
    {
      Queue.Finish();
    }

    #region Bils

    #region Debug Values
    /// <summary>
    /// Position eines Test-Vektors.
    /// </summary>
    public Vector3 DebugPoint
    {
      get
      {
        return _debugPoint;
      }
      set
      {
        _debugPoint = value;
        // An invalid vector is still stored in _debugPoint so that EndFrame skips drawing. The six
        // end points are left as they were, because they are only read while the point is valid.
        if (value.IsValid())
        {
          _debugPoint1 = value;
          // The end points lie 0.5 on either side of the point along x, y and z. For a point at
          // (1,2,3) the x pair is (0.5,2,3) and (1.5,2,3).
          _debugPoint1.Substract(0.5f, 0, 0);
          _debugPoint2 = value;
          _debugPoint2.Add(0.5f, 0, 0);
          _debugPoint3 = value;
          _debugPoint3.Substract(0, 0.5f, 0);
          _debugPoint4 = value;
          _debugPoint4.Add(0, 0.5f, 0);
          _debugPoint5 = value;
          _debugPoint5.Substract(0, 0, 0.5f);
          _debugPoint6 = value;
          _debugPoint6.Add(0, 0, 0.5f);
        }
      }
    }
    /// <summary>
    /// Debuglinie 1
    /// </summary>
    public Vector3 DebugLine1
    {
      get;
      set;
    }
    /// <summary>
    /// Debuglinie 2
    /// </summary>
    public Vector3 DebugLine2
    {
      get;
      set;
    }

    #endregion
    /// <summary>
    /// Ändert die Zeichenfarbe.
    /// </summary>
    public abstract void SetColor(ref ColorByte col);
    /// <summary>
    /// Ändert die Zeichenfarbe.
    /// </summary>
    public void SetColor(ColorByte col)
    {
      SetColor(ref col);
    }
    /// <summary>
    /// Ändert die Zeichenfarbe.
    /// </summary>
    public void SetColor(Color col)
    {
      // A System.Drawing color is converted through its packed ARGB integer. The ColorByte
      // constructor used here determines how that integer is split into channels.
      ColorByte c = new ColorByte(col.ToArgb());
      SetColor(ref c);
    }
    /// <summary>
    /// setzt eine aktuelle Transformationstmatrix
    /// </summary>
    public abstract void SetTransformation(ref Matrix4 mat);
    /// <summary>
    /// setzt eine aktuelle Transformationstmatrix
    /// muss thread-safe sein
    /// </summary>
    public virtual void SetTransformation(Matrix4 mat)
    {
      SetTransformation(ref mat);
    }


    /// <summary>
    /// Zeichnet einen Punkt im Raum
    /// </summary>
    public abstract void DrawPoint3D(IVertex point);
    /// <summary>
    /// Zeichnet einen Punkt im Raum
    /// </summary>
    /// <param name="vec">Der Vektor mit der Position</param>
    public virtual void DrawPoint3D(ref Vector3 vec)
    {
      // Abdeckung der Implementierung:
      DrawPoint3D(new PositionVertex(ref vec));
    }
    /// <summary>
    /// Zeichnet einen Punkt im Raum.
    /// </summary>
    public virtual void DrawPoint3D(Vector3 vec)
    {
      DrawPoint3D(ref vec);
    }
    /// <summary>
    /// Zeichnet einen Linie 
    /// </summary>
    public abstract void DrawLine3D(IVertex first, IVertex second);
    /// <summary>
    /// Zeichnet einen Linie 
    /// </summary>
    /// <param name="first">Linienanfang im Raum</param>
    /// <param name="second">Linienende im Raum</param>
    public virtual void DrawLine3D(ref Vector3 first, ref Vector3 second)
    {
      // Abdeckung der Implementierung:
      DrawLine3D(new PositionVertex(ref first),new PositionVertex(ref second));
    }
    /// <summary>
    /// Zeichnet einen Linie 
    /// </summary>
    /// <param name="first">Linienanfang im Raum</param>
    /// <param name="second">Linienende im Raum</param>
    public virtual void DrawLine3D(Vector3 first, Vector3 second)
    {
      DrawLine3D(ref first,ref second);
    }
    /// <summary>
    /// Zeichnet ein Dreieck im Raum
    /// </summary>
    public abstract void DrawTriangle3D(IVertex first, IVertex second, IVertex third);
    /// <summary>
    /// Zeichnet ein Dreieck im Raum
    /// </summary>
    /// <param name="first">erster Punkt im Raum</param>
    /// <param name="second">zweiter Punkt</param>
    /// <param name="third">dritter Punkt</param>
    public virtual void DrawTriangle3D(ref Vector3 first, ref Vector3 second, ref Vector3 third)
    {
      DrawTriangle3D(new PositionVertex(ref first),new PositionVertex(ref second),new PositionVertex(ref third));
    }
    /// <summary>
    /// Zeichnet ein Dreieck im Raum
    /// </summary>
    public virtual void DrawTriangle3D(Vector3 first, Vector3 second, Vector3 third)
    {
      DrawTriangle3D(ref first, ref second, ref third);
    }
    /// <summary>
    /// Zeichnet ein Viereck anhand von vier Punkten im Raum.
    /// </summary>
    public abstract void DrawQuad3D(IVertex first, IVertex second, IVertex third, IVertex fourth);
    /// <summary>
    /// Zeichnet ein Viereck anhand von vier Punkten im Raum.
    /// </summary>
    public virtual void DrawQuad3D(ref Vector3 first, ref Vector3 second, ref Vector3 third, ref Vector3 fourth)
    {
      DrawQuad3D(new PositionVertex(ref first), new PositionVertex(ref second), new PositionVertex(ref third), new PositionVertex(ref fourth));
    }
    /// <summary>
    /// Zeichnet ein Viereck anhand von vier Punkten im Raum.
    /// </summary>
    public virtual void DrawQuad3D(Vector3 first, Vector3 second, Vector3 third, Vector3 fourth)
    {
      DrawQuad3D(ref first, ref second, ref third, ref fourth);
    }

    /// <summary>
    /// Zeichnet zufällig verstreute Punkte.
    /// </summary>
    public abstract void RenderPoints(IVertexArray varray, int startindex = 0, int count = 0);
    /// <summary>
    /// Zeichnet Linien.
    /// </summary>
    public abstract void RenderLines(IVertexArray varray, int startindex = 0, int count = 0);
    /// <summary>
    /// Zeichnet eine Linie (alle Punkte des Arrays sind verbunden).
    /// </summary>
    public abstract void RenderLine(IVertexArray varray, int startindex = 0, int count = 0);
    /// <summary>
    /// Zeichnet Dreiecke.
    /// </summary>
    public abstract void RenderTriangles(IVertexArray varray, int startindex = 0, int count = 0);
    /// <summary>
    /// Zeichnet Vierecke.
    /// </summary>
    public abstract void RenderQuads(IVertexArray varray, int startindex = 0, int count = 0);
    /// <summary>
    /// Zeichnet einen geschlossenen Polygonzug.
    /// </summary>
    public abstract void RenderPoly(IVertexArray varray, int startindex = 0, int count = 0);
    /// <summary>
    /// Zeichnet ein indiziertes Netz.
    /// </summary>
    public abstract void RenderIndexedMesh(IVertexArray varray, int[] indices, PrimitiveTypes type, int startindex = 0, int count = 0);
    /// <summary>
    /// Zeichnet einen Vertexbuffer.
    /// </summary>
    public abstract void RenderVertexBuffer(IVertexBuffer vertices, PrimitiveTypes type, int startindex = 0, int count = 0);
    /// <summary>
    /// Zeichnet einen indizierten Vertex-Buffer.
    /// </summary>
    public abstract void RenderIndexedMesh(IVertexBuffer vertices, int[] indices, PrimitiveTypes type, int startindex = 0, int count = 0);
    /// <summary>
    /// Zeichnet einen indizierten Vertex-Buffer.
    /// </summary>
    public abstract void RenderIndexedMesh(IVertexBuffer vertices, IIndexBuffer indices, PrimitiveTypes type, int startindex = 0, int count = 0);

    /// <summary>
    /// Zeichnet eine Skybox.
    /// </summary>
    public abstract void DrawSkybox(ref SkyboxData skybox);

    /// <summary>
    /// Zeichnet eine Geometrie
    /// </summary>
    public virtual void RenderGeometry(Point3DList geo)
    {
      RenderPoints(geo.Vertices);
    }

    /// <summary>
    /// Zeichnet eine Geometrie
    /// </summary>
    public virtual void RenderGeometry(LineList geo)
    {
      RenderLines(geo.Vertices);
    }

    /// <summary>
    /// Zeichnet eine Geometrie
    /// </summary>
    public virtual void RenderGeometry(PolyLine geo)
    {
      RenderLine(geo.Vertices);
    }

    /// <summary>
    /// Zeichnet eine Geometrie
    /// </summary>
    public virtual void RenderGeometry(TriangleList geo)
    {
      RenderTriangles(geo.Vertices);
    }

    /// <summary>
    /// Zeichnet eine Geometrie
    /// </summary>
    public virtual void RenderGeometry(QuadList geo)
    {
      RenderQuads(geo.Vertices);
    }

    /// <summary>
    /// Zeichnet eine Geometrie
    /// </summary>
    public virtual void RenderGeometry(IndexedGeo geo, int subset = -1)
    {
      // The subset is changed only when it is not -1. With -1 the geometry's current subset is
      // drawn and left as it is.
      int oldIndex = 0;
      if (subset != -1)
      {
        oldIndex = geo.CurrentSubset;
        geo.CurrentSubset = subset;
      }
      // No start index or count is passed, so the index-mesh overloads get their defaults of 0.
      RenderIndexedMesh(geo.Vertices, geo.CurrentIndices, geo.MeshType);
      if (subset != -1)
      {
        // The subset the geometry had before is restored, so a subset draw does not change the
        // geometry. If RenderIndexedMesh throws, this restore does not run.
        geo.CurrentSubset = oldIndex;
      }
    }

    /// <summary>
    /// Zeichnet eine Geometrie
    /// </summary>
    public virtual void RenderGeometry(IndexedMesh geo, int subset = -1)
    {
      // The cast sends the call to the IndexedGeo overload. Without it, overload resolution would
      // pick this method again and recurse.
      RenderGeometry((IndexedGeo)geo, subset);
    }

    /// <summary>
    /// Zeichnet eine Geometrie
    /// </summary>
    public virtual void RenderGeometry(IndexedQuads geo, int subset = -1)
    {
      RenderGeometry((IndexedGeo)geo, subset);
    }

    /// <summary>
    /// Zeichnet eine Geometrie
    /// </summary>
    public virtual void RenderGeometry(IndexedLines geo, int subset = -1)
    {
      RenderGeometry((IndexedGeo)geo, subset);
    }
    /// <summary>
    /// Zeichnet das Geometrie-Objekt mit dem am besten passenden Primitiv.
    /// </summary>
    public virtual void RenderGeometry(IGeometry geometry)
    {
      switch (geometry.PreferredPrimitive)
      {
        case PrimitiveTypes.IndexedTriangleList:
          RenderGeometry(geometry.ToIndexedMesh());
          break;
        case PrimitiveTypes.TriangleList:
          RenderGeometry(geometry.ToTriangles());
          break;
        case PrimitiveTypes.LineList:
          RenderGeometry(geometry.ToLines());
          break;
        case PrimitiveTypes.PointList:
          RenderGeometry(geometry.ToPoints());
          break;
        default:
          // For other primitive types, triangles are preferred. If there are none, lines and
          // points are both drawn when each exists, and points are not skipped when lines were
          // drawn. If all three conversions return null, nothing is drawn and no error is raised.
          TriangleList tris = geometry.ToTriangles();
          if (tris != null)
          {
            RenderGeometry(tris);
          }
          else
          {
            LineList lines = geometry.ToLines();
            if (lines != null)
            {
              RenderGeometry(lines);
            }
            Point3DList points = geometry.ToPoints();
            if (points != null)
            {
              RenderGeometry(points);
            }
          }
          break;
      }
    }

    #endregion

    #region Bilschirmfunktionen

    /// <summary>
    /// Setzt alle Einstellungen für einen 2D-Rendervorgang.
    /// </summary>
    public abstract void Start2DRender();
    /// <summary>
    /// Beendet einen 2D-Rendervorgang.
    /// </summary>
    public abstract void Stop2DRender();
    /// <summary>
    /// Zeichnet einen Punkt im Bild.
    /// </summary>
    public abstract void DrawPoint(int x, int y);
    /// <summary>
    /// Zeichnet eine Linie im Bild.
    /// </summary>
    public abstract void DrawLine(int x1, int y1, int x2, int y2);
    /// <summary>
    /// Zeichnet ein Rechteck.
    /// </summary>
    public abstract void DrawRectangle(int x1, int y1, int width, int height);
    /// <summary>
    /// Zeichnet ein gefülltes Rechteck.
    /// </summary>
    public abstract void DrawFilledRectangle(int x1, int y1, int width, int height);

    /// <summary>
    /// Zeichnet einen Punkt im Bild.
    /// </summary>
    public void DrawPoint(int x, int y, ColorByte Color)
    {
      // The colored 2D overloads set the shared draw color and do not restore it, so later calls
      // without a color keep using this one.
      SetColor(Color);
      DrawPoint(x, y);
    }
    /// <summary>
    /// Zeichnet einen Punkt im Bild.
    /// </summary>
    public void DrawPoint(int x, int y, Color Color)
    {
      SetColor(Color);
      DrawPoint(x, y);
    }
    /// <summary>
    /// Zeichnet eine Linie im Bild.
    /// </summary>
    public void DrawLine(int x1, int y1, int x2, int y2, ColorByte Color)
    {
      SetColor(Color);
      DrawLine(x1, y1, x2, y2);
    }
    /// <summary>
    /// Zeichnet eine Linie im Bild.
    /// </summary>
    public void DrawLine(int x1, int y1, int x2, int y2, Color Color)
    {
      SetColor(Color);
      DrawLine(x1, y1, x2, y2);
    }

    /// <summary>
    /// Zeichnet ein Rechteck
    /// </summary>
    public void DrawRectangle(int x1, int y1, int width, int height, ColorByte color)
    {
      SetColor(color);
      DrawRectangle(x1, y1, width, height);
    }
    /// <summary>
    /// Zeichnet ein Rechteck
    /// </summary>
    public void DrawRectangle(int x1, int y1, int width, int height, Color color)
    {
      SetColor(color);
      DrawRectangle(x1, y1, width, height);
    }
    /// <summary>
    /// Zeichnet ein Rechteck.
    /// </summary>
    public void DrawRectangle(Rectangle rect)
    {
      // A Rectangle is unpacked into left, top, width and height. Width and height are passed as
      // they are and not converted to a second corner.
      DrawRectangle(rect.Left, rect.Top, rect.Width, rect.Height);
    }
    /// <summary>
    /// Zeichnet ein Rechteck.
    /// </summary>
    public void DrawRectangle(Rectangle rect, ColorByte Color)
    {
      SetColor(Color);
      DrawRectangle(rect);
    }
    /// <summary>
    /// Zeichnet ein Rechteck.
    /// </summary>
    public void DrawRectangle(Rectangle rect, Color Color)
    {
      SetColor(Color);
      DrawRectangle(rect);
    }

    /// <summary>
    /// Zeichnet ein gefülltes Rechteck.
    /// </summary>
    public void DrawFilledRectangle(int x1, int y1, int width, int height, ColorByte color)
    {
      SetColor(color);
      DrawFilledRectangle(x1, y1, width, height);
    }
    /// <summary>
    /// Zeichnet ein gefülltes Rechteck.
    /// </summary>
    public void DrawFilledRectangle(int x1, int y1, int width, int height, Color color)
    {
      SetColor(color);
      DrawFilledRectangle(x1, y1, width, height);
    }
    /// <summary>
    /// Zeichnet ein gefülltes Rechteck.
    /// </summary>
    public void DrawFilledRectangle(Rectangle rect)
    {
      DrawFilledRectangle(rect.Left, rect.Top, rect.Width, rect.Height);
    }
    /// <summary>
    /// Zeichnet ein gefülltes Rechteck.
    /// </summary>
    public void DrawFilledRectangle(Rectangle rect, ColorByte Color)
    {
      SetColor(Color);
      DrawFilledRectangle(rect);
    }
    /// <summary>
    /// Zeichnet ein gefülltes Rechteck.
    /// </summary>
    public void DrawFilledRectangle(Rectangle rect, Color Color)
    {
      SetColor(Color);
      DrawFilledRectangle(rect);
    }

    /// <summary>
    /// Wechselt die Schriftart. Sind die Schriften noch aktiv, dann
    /// werden sie nicht neu berechnet.
    /// </summary>
    public void ChangeFont(string fontname)
    {
      // A font name that the font manager does not resolve leaves the current font unchanged; no
      // error is raised.
      Render2D.Font font = renderer.FontMan[fontname];
      if(font != null)  _CurrentFont =  font;
    }
    /// <summary>
    /// Wechselt die Schriftart. Sind die Schriften noch aktiv, dann
    /// werden sie nicht neu berechnet.
    /// </summary>
    public void ChangeFont(Render2D.Font font)
    {
      if (font != null) _CurrentFont = font;
    }

    /// <summary>
    /// Zeichnet ein Text an einer bestimmten Stelle.
    /// </summary>
    public void DrawText(int x, int y, string text)
    {
      // _CurrentFont has no value until ChangeFont has succeeded at least once, so every DrawText
      // overload needs a font set beforehand.
      _CurrentFont.DrawText(this, x, y, text);
    }
    /// <summary>
    /// Zeichnet ein Text an einer bestimmten Stelle in einer bestimmten Farbe.
    /// </summary>
    public void DrawText(int x, int y, string text, ColorByte color)
    {
      SetColor(color);
      _CurrentFont.DrawText(this, x, y, text);
    }
    /// <summary>
    /// Zeichnet ein Text an einer bestimmten Stelle in einer bestimmten Farbe.
    /// </summary>
    public void DrawText(int x, int y, string text, System.Drawing.Color color)
    {
      SetColor(color);
      _CurrentFont.DrawText(this, x, y, text);
    }
    /// <summary>
    /// Zeichnet ein Text an einer bestimmten Stelle.
    /// </summary>
    public void DrawText(int x, int y, int maxwidth, int maxheight, string text)
    {
      _CurrentFont.DrawText(this, x, y, maxwidth, maxheight, text);
    }
    /// <summary>
    /// Zeichnet ein Text an einer bestimmten Stelle in einer bestimmten Farbe.
    /// </summary>
    public void DrawText(int x, int y, int maxwidth, int maxheight, string text, ColorByte color)
    {
      SetColor(color);
      _CurrentFont.DrawText(this, x, y, maxwidth, maxheight, text);
    }
    /// <summary>
    /// Zeichnet ein Text an einer bestimmten Stelle in einer bestimmten Farbe.
    /// </summary>
    public void DrawText(int x, int y, int maxwidth, int maxheight, string text, System.Drawing.Color color)
    {
      SetColor(color);
      _CurrentFont.DrawText(this, x, y, maxwidth, maxheight, text); ;
    }
    /// <summary>
    /// Zeichnet ein Text an einer bestimmten Stelle.
    /// </summary>
    public void DrawText(Rectangle rect, string text)
    {
      _CurrentFont.DrawText(this, rect.Left, rect.Top, rect.Width, rect.Height, text);
    }
    /// <summary>
    /// Zeichnet ein Text an einer bestimmten Stelle in einer bestimmten Farbe.
    /// </summary>
    public void DrawText(Rectangle rect, string text, ColorByte color)
    {
      SetColor(color);
      _CurrentFont.DrawText(this, rect.Left, rect.Top, rect.Width, rect.Height, text); 
    }
    /// <summary>
    /// Zeichnet ein Text an einer bestimmten Stelle in einer bestimmten Farbe.
    /// </summary>
    public void DrawText(Rectangle rect, string text, System.Drawing.Color color)
    {
      SetColor(color);
      _CurrentFont.DrawText(this, rect.Left, rect.Top, rect.Width, rect.Height, text); ;
    }


    /// <summary>
    /// Zeichnet die aktive Textur an einer bestimmten Stelle.
    /// </summary>
    public abstract void DrawImage(int x, int y);
    /// <summary>
    /// Zeichnet die aktive Textur an einer bestimmten Stelle in einer bestimmten Größe.
    /// </summary>
    public abstract void DrawImage(int x, int y, int width, int height);

    /// <summary>
    /// Zeichnet ein Bild (im Texturformat) an einer bestimmten Stelle.
    /// </summary>
    /// <param name="x">Linke obere Ecke x-Koordinate</param>
    /// <param name="y">Linke obere Ecke y-Koordinate</param>
    /// <param name="texture">Textur, die gezeichnet wird</param>
    public void DrawImage(int x, int y, string texture)
    {
      // The texture is activated first, by name through the texture manager or by the texture
      // object itself, and then the abstract overload draws the active texture. Reversing the
      // order would draw the texture that was active before.
      renderer.TextureMan.SetTexture(texture, this);
      DrawImage(x, y);
    }
    /// <summary>
    /// Zeichnet ein Bild (im Texturformat) an einer bestimmten Stelle.
    /// </summary>
    /// <param name="x">Linke obere Ecke x-Koordinate</param>
    /// <param name="y">Linke obere Ecke y-Koordinate</param>
    /// <param name="tex">Textur, die gezeichnet wird</param>
    public void DrawImage(int x, int y, Texture tex)
    {
      tex.Activate(this);
      DrawImage(x, y);
    }
    /// <summary>
    /// Zeichnet ein Bild (im Texturformat) an einer bestimmten Stelle.
    /// </summary>
    /// <param name="x">Linke obere Ecke x-Koordinate</param>
    /// <param name="y">Linke obere Ecke y-Koordinate</param>
    /// <param name="texture">Textur, die gezeichnet wird</param>
    public void DrawImage(int x, int y, int width, int height, string texture)
    {
      renderer.TextureMan.SetTexture(texture, this);
      DrawImage(x, y, width, height);
    }
    /// <summary>
    /// Zeichnet ein Bild (im Texturformat) an einer bestimmten Stelle.
    /// </summary>
    /// <param name="x">Linke obere Ecke x-Koordinate</param>
    /// <param name="y">Linke obere Ecke y-Koordinate</param>
    /// <param name="tex">Textur, die gezeichnet wird</param>
    public void DrawImage(int x, int y, int width, int height, Texture tex)
    {
      tex.Activate(this);
      DrawImage(x, y, width, height);
    }
    /// <summary>
    /// Zeichnet ein Bild (im Texturformat) an einer bestimmten Stelle.
    /// </summary>
    public void DrawImage(Rectangle rect)
    {
      DrawImage(rect.Left, rect.Top, rect.Width, rect.Height);
    }
    /// <summary>
    /// Zeichnet ein Bild (im Texturformat) an einer bestimmten Stelle.
    /// </summary>
    /// <param name="texture">Textur, die gezeichnet wird</param>
    public void DrawImage(Rectangle rect, string texture)
    {
      renderer.TextureMan.SetTexture(texture, this);
      DrawImage(rect.Left, rect.Top, rect.Width, rect.Height);
    }
    /// <summary>
    /// Zeichnet ein Bild (im Texturformat) an einer bestimmten Stelle.
    /// </summary>
    /// <param name="tex">Textur, die gezeichnet wird</param>
    public void DrawImage(Rectangle rect, Texture tex)
    {
      tex.Activate(this);
      DrawImage(rect.Left, rect.Top, rect.Width, rect.Height);
    }


    /// <summary>
    /// Zeichnet einen bestimmten Ausschnitt aus der aktiven Textur.
    /// </summary>
    public abstract void DrawImagePart(int x, int y, int width, int height, int sourcex, int sourcey, int sourcewidth, int sourceheight);

    /// <summary>
    /// Zeichnet einen bestimmten Ausschnitt aus der aktiven Textur.
    /// </summary>
    public void DrawImagePart(int x, int y, int sourcex, int sourcey, int sourcewidth, int sourceheight)
    {
      // Without a target size, the target size is the source size, so the part is drawn at 1:1
      // scale. For example, source 32 by 16 at (64,0) is drawn as 32 by 16 at x, y.
      DrawImagePart(x, y, sourcewidth, sourceheight, sourcex, sourcey, sourcewidth, sourceheight);
    }
    /// <summary>
    /// Zeichnet einen bestimmten Ausschnitt aus der angegebenen Textur.
    /// </summary>
    public void DrawImagePart(int x, int y, int sourcex, int sourcey, int sourcewidth, int sourceheight, string texture)
    {
      renderer.TextureMan.SetTexture(texture, this);
      DrawImagePart(x, y, sourcewidth, sourceheight, sourcex, sourcey, sourcewidth, sourceheight);
    }
    /// <summary>
    /// Zeichnet einen bestimmten Ausschnitt aus der angegebenen Textur.
    /// </summary>
    public void DrawImagePart(int x, int y, int sourcex, int sourcey, int sourcewidth, int sourceheight, Texture tex)
    {
      tex.Activate(this);
      DrawImagePart(x, y, sourcewidth, sourceheight, sourcex, sourcey, sourcewidth, sourceheight);
    }
    /// <summary>
    /// Zeichnet einen bestimmten Ausschnitt aus der aktiven Textur.
    /// </summary>
    public void DrawImagePart(int x, int y, Rectangle source)
    {
      DrawImagePart(x, y, source.Width, source.Height, source.Left, source.Top, source.Width, source.Height);
    }
    /// <summary>
    /// Zeichnet einen bestimmten Ausschnitt aus der angegebenen Textur.
    /// </summary>
    public void DrawImagePart(int x, int y, Rectangle source, string texture)
    {
      renderer.TextureMan.SetTexture(texture, this);
      DrawImagePart(x, y, source.Width, source.Height, source.Left, source.Top, source.Width, source.Height);
    }
    /// <summary>
    /// Zeichnet einen bestimmten Ausschnitt aus der angegebenen Textur.
    /// </summary>
    public void DrawImagePart(int x, int y, Rectangle source, Texture tex)
    {
      tex.Activate(this);
      DrawImagePart(x, y, source.Width, source.Height, source.Left, source.Top, source.Width, source.Height);
    }
    /// <summary>
    /// Zeichnet einen bestimmten Ausschnitt aus der angegebenen Textur.
    /// </summary>
    public void DrawImagePart(int x, int y, int width, int height, int sourcex, int sourcey, int sourcewidth, int sourceheight, string texture)
    {
      renderer.TextureMan.SetTexture(texture, this);
      DrawImagePart(x, y, width, height, sourcex, sourcey, sourcewidth, sourceheight);
    }
    /// <summary>
    /// Zeichnet einen bestimmten Ausschnitt aus der angegebenen Textur.
    /// </summary>
    public void DrawImagePart(int x, int y, int width, int height, int sourcex, int sourcey, int sourcewidth, int sourceheight, Texture tex)
    {
      tex.Activate(this);
      DrawImagePart(x, y, width, height, sourcex, sourcey, sourcewidth, sourceheight);
    }
    /// <summary>
    /// Zeichnet einen bestimmten Ausschnitt aus der aktiven Textur.
    /// </summary>
    public void DrawImagePart(Rectangle target, Rectangle source)
    {
      DrawImagePart(target.Left, target.Top, target.Width, target.Height, source.Left, source.Top, source.Width, source.Height);
    }
    /// <summary>
    /// Zeichnet einen bestimmten Ausschnitt aus der angegebenen Textur.
    /// </summary>
    public void DrawImagePart(Rectangle target, Rectangle source, string texture)
    {
      renderer.TextureMan.SetTexture(texture, this);
      DrawImagePart(target.Left, target.Top, target.Width, target.Height, source.Left, source.Top, source.Width, source.Height);
    }
    /// <summary>
    /// Zeichnet einen bestimmten Ausschnitt aus der angegebenen Textur.
    /// </summary>
    public void DrawImagePart(Rectangle target, Rectangle source, Texture tex)
    {
      tex.Activate(this);
      DrawImagePart(target.Left, target.Top, target.Width, target.Height, source.Left, source.Top, source.Width, source.Height);
    }



    /// <summary>
    /// Zeichnet ein Sprite.
    /// </summary>
    public abstract void DrawSprite(int x, int y, ref SpriteInfo sprite);
    /// <summary>
    /// Zeichnet die Sprites.
    /// </summary>
    public abstract void DrawSprites(int x, int y, SpriteInfo[] sprites);
    /// <summary>
    /// Zeichnet ein Feld aus Darstellungspunkten.
    /// </summary>
    public abstract void Draw2DArray(int x, int y, Vertex2D[] vertices);

    /// <summary>
    /// Zeichnet ein Sprite.
    /// </summary>
    public void DrawSprite(int x, int y, SpriteInfo sprite)
    {
      DrawSprite(x, y, ref sprite);
    }
    /// <summary>
    /// Zeichnet ein Sprite.
    /// </summary>
    public void DrawSprite(int x, int y, SpriteInfo sprite, string texture)
    {
      renderer.TextureMan.SetTexture(texture, this);
      DrawSprite(x, y, sprite);
    }
    /// <summary>
    /// Zeichnet ein Sprite.
    /// </summary>
    public void DrawSprite(int x, int y, SpriteInfo sprite, Texture tex)
    {
      tex.Activate(this);
      DrawSprite(x, y, sprite);
    }
    /// <summary>
    /// Zeichnet die Sprites.
    /// </summary>
    public void DrawSprites(int x, int y, SpriteInfo[] sprites, string texture)
    {
      renderer.TextureMan.SetTexture(texture, this);
      DrawSprites(x, y, sprites);
    }
    /// <summary>
    /// Zeichnet die Sprites.
    /// </summary>
    public void DrawSprites(int x, int y, SpriteInfo[] sprites, Texture tex)
    {
      tex.Activate(this);
      DrawSprites(x, y, sprites);
    }
    /// <summary>
    /// Zeichnet die Sprites.
    /// </summary>
    public void DrawSprites(int x, int y, SpriteBatch sprites)
    {
      DrawSprites(x, y, ref sprites);
    }
    /// <summary>
    /// Zeichnet die Sprites.
    /// </summary>
    public void DrawSprites(int x, int y, ref SpriteBatch sprites)
    {
      // A batch always uses its own texture, and its vertices are drawn as a plain 2D array. A
      // null Texture in the batch throws here.
      sprites.Texture.Activate(this);
      Draw2DArray(x, y, sprites.Vertices);
    }
    /// <summary>
    /// Erstellt einen Screenshot. Die Basisimplementierung liefert null.
    /// </summary>
    public virtual Bitmap GetScreenShot()
    {
      // Derived contexts that capture the screen override this method. With the base version,
      // SaveScreenShot only logs a failure and writes no file.
      return null;
    }

    /// <summary>
    /// Get the matching .net formattype of the given extension.
    /// </summary>
    /// <param name="extension">Extension</param>
    public System.Drawing.Imaging.ImageFormat GetFormatType(string extension)
    {
      // Matching is exact and case-sensitive: "PNG" or "jpeg" are not recognized and throw
      // ArgumentException. Null throws as well.
      switch (extension)
      {
        case "png":
          return System.Drawing.Imaging.ImageFormat.Png;
        case "bmp":
          return System.Drawing.Imaging.ImageFormat.Bmp;
        case "jpg":
          return System.Drawing.Imaging.ImageFormat.Jpeg;
      }
      throw new ArgumentException();
    }
    /// <summary>
    /// Returns the file extension without the dot. Or null, if the given string
    /// does not contain a file extension.
    /// </summary>
    public string GetExtension(string filename)
    {
      if (filename == null)
        return null;
      // Only the last dot counts. "a.tar.gz" gives "gz", "name." gives null, and ".png" gives
      // "png".
      int i = filename.LastIndexOf('.');
      if (i < 0)
        return null;
      if (i == (filename.Length - 1))
        return null;
      return filename.Substring(i + 1);
    }

    /// <summary>
    /// Speichert einen Screenshot.
    /// </summary>
    public virtual void SaveScreenShot(string filename = null, string extension = null)
    {

      if (filename == null)
      {
        DateTime time = DateTime.Now;
        // The default name has a second-precision timestamp and a .jpg extension, so two saves
        // within the same second use the same file name.
        filename = string.Format("screenshot{0:yyyyMMdd-HHmmss}.jpg", time);
      }

      // extension parsing
      string ext = GetExtension(filename);
      System.Drawing.Imaging.ImageFormat imgformat = System.Drawing.Imaging.ImageFormat.Jpeg;

      if (extension != null)
      {
        // The extension argument is appended only when it differs from the one already in the
        // name. For example, "shot.png" with "jpg" becomes "shot.png.jpg" and is saved as JPEG.
        if (ext != extension)
        {
          filename += "." + extension;
          ext = extension;
        }
      }

      try
      {
        // An unknown or missing extension is caught here and the format stays JPEG, while the file
        // name keeps its extension. For example, "shot.tga" is written as JPEG data.
        imgformat = GetFormatType(ext);
      }
      catch
      {
      }

      Bitmap bitmap = GetScreenShot();
      if (bitmap == null)
      {
        VisimBox.Console.DebugLine("Screenshot saving failed!");
      }
      else
      {
        // Save is not guarded, so I/O errors reach the caller. If Save throws, the bitmap is not
        // disposed.
        bitmap.Save(filename, imgformat);
        bitmap.Dispose();
        VisimBox.Console.WriteLine("Screenshot " + filename + "saved.");
      }
    }

    #region Eieneinstellungen

    /// <summary>
    /// Zeigt an, ob der Z_Buffer verwendet wird.
    /// </summary>
    public virtual bool ZBufferUsing
    {
      get
      {
        // The base class only stores this flag. Derived contexts that override the property apply
        // it to the device.
        return _zBuffer;
      }
      set
      {
        _zBuffer = value;
      }
    }


    #endregion
    #endregion

    #region protected fields
    /// <summary>
    /// Alle Viewports 
    /// </summary>
    protected Dictionary<String, Viewport> viewports = new Dictionary<String, Viewport>();

    #endregion
    #region private fields
    /// <summary>
    /// anzeigen der FPS
    /// </summary>
    protected bool _showFPS = false;
    /// <summary>
    /// Alle aktiven Renderelemente
    /// </summary>
    protected ulong _RenderFlags = ulong.MaxValue;
    /// <summary>
    /// Z-Buffer verwenden ?
    /// </summary>
    protected bool _zBuffer = true;
    #endregion
  }
}
