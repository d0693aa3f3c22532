// Stand-in for devDept Eyeshot: devDept.Graphics render context and graphics-state enums. There is no
// renderer here: every call records nothing and draws nothing.
using System;
using System.Drawing;
using devDept.Eyeshot;
using devDept.Geometry;

namespace devDept.Graphics
{
    public enum blendStateType
    {
        NoBlend,
        Blend,
        BlendFunc,
        NormalBlending,
        EntityBlendMode,
        RGBA,
        ColorWhiteAlpha,
        ScreenSpaceOverlay,
        ZeroSourceAlphaDestination,
        AlphaBlendPreMultiplied,
        AlphaBlendSrcAlpha_InvSrcAlpha,
    }

    public enum shaderType
    {
        NoLights,
        Color,
        Text,
        Marker,
        PhongBlinn,
        PhongNoCulling,
        Reflection,
        Transparent,
        ShaderWireframe,
        GLSLContourColorII,
        Basic3DWithShadowMapTextureArray,
    }

    public enum depthStencilStateType
    {
        Normal,
        DepthLess,
        DepthTestLess,
        ZDisabled,
    }

    public enum rasterizerStateType
    {
        CCW_PolygonFill_CullBackFace,
        CullFrontFace,
        CCW_DepthOffset,
        CCW_PolygonFill_NoCullFace_NoPolygonOffset,
    }

    public enum primitiveType
    {
        Points,
        Lines,
        LineStrip,
        LineLoop,
        Triangles,
        TriangleStrip,
    }

    /// <summary>Graphics data compiled for an entity (vertex buffers); here it holds nothing.</summary>
    public class EntityGraphicsData : IDisposable
    {
        public void Dispose()
        {
        }
    }

    public class TextureBase : IDisposable
    {
        public TextureBase(Size size)
        {
            Size = size;
        }

        public Size Size { get; }

        public void Dispose()
        {
        }
    }

    public abstract class RenderContextBase
    {
        /// <summary>
        /// This is fixed to false here. In Eyeshot it is true when the context renders through
        /// Direct3D, so callers' Direct3D-only branches never run against this stub.
        /// </summary>
        public bool IsDirect3D => false;

        public Color CurrentWireColor { get; private set; } = Color.Black;

        public void SetState(blendStateType state) { }
        public void SetState(depthStencilStateType state) { }
        public void SetState(rasterizerStateType state) { }

        public void PushBlendState() { }
        public void PopBlendState() { }
        public void PushDepthStencilState() { }
        public void PopDepthStencilState() { }
        public void PushRasterizerState() { }
        public void PopRasterizerState() { }
        public void PushShader() { }
        public void PopShader() { }
        public void PushModelView() { }
        public void PopModelView() { }

        public void SetShader(shaderType shader, object parameters = null, bool tagged = false) { }

        /// <summary>
        /// Unlike the other setters, which drop their arguments, this one keeps the colour in
        /// CurrentWireColor. Eyeshot uses this colour for the wires it then draws; here nothing is
        /// drawn with it, and premultiplyAlpha is ignored.
        /// </summary>
        public void SetColorWireframe(Color color, bool premultiplyAlpha = true) => CurrentWireColor = color;
        public void SetColorMaterial(Color color) { }

        public void SetLineSize(float size, bool scaleWithDpi = true, bool isPointSize = false) { }
        public void SetLineSizeExt(float size) { }
        public void SetPointSize(float size, bool scaleWithDpi = true) { }
        public void EnableLineStipple(bool enable) { }
        public void SetLineStipple(int factor, ushort pattern, Camera camera) { }
        public void EnableXOR(bool enable) { }

        public void TranslateMatrixModelView(double x, double y, double z) { }
        public void ScaleMatrixModelView(double x, double y, double z) { }

        public void DrawLine(Point2D start, Point2D end) { }
        public void DrawLine(Point3D start, Point3D end) { }
        public void DrawLines(float[] vertices) { }
        public void DrawLines(Point3D[] vertices) { }
        public void DrawLineStrip(Point3D[] vertices) { }
        public void DrawTriangles(Point3D[] vertices) { }
        public void DrawPoints(Point3D[] points) { }
        public void DrawBufferedPoint(Point3D point) { }
        public void DrawQuad(RectangleF rectangle) { }
        public void EndDrawBufferedLines() { }

        public void ClearColor(Color color) { }

        /// <summary>No window device here: the device context of a 1 x 1 bitmap, for measuring text.</summary>
        public IntPtr DeviceContext() => MeasuringDeviceContext.Value;

        // The graphics is kept, so its device context stays valid.
        private static readonly System.Drawing.Graphics MeasuringGraphics = System.Drawing.Graphics.FromImage(new Bitmap(1, 1));
        private static readonly Lazy<IntPtr> MeasuringDeviceContext = new Lazy<IntPtr>(MeasuringGraphics.GetHdc);

        /// <summary>
        /// drawCallback is never called here and data stays empty, whereas Eyeshot's Compile runs
        /// the callback to build the entity's graphics data.
        /// </summary>
        public void Compile(EntityGraphicsData data, Action<RenderContextBase, object> drawCallback, object parameters) { }
        public void Draw(EntityGraphicsData data, primitiveType primitive) { }
    }
}
