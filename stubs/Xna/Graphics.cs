// Stand-in for XNA Framework 3.1 graphics: a renderer is not rebuilt, so nothing is drawn. Objects
// keep only the state that the show reads back.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum ShaderProfile { PS_2_0, VS_2_0 }
    public enum SurfaceFormat { Color }
    public enum TextureUsage { None }
    public enum RenderTargetUsage { DiscardContents, PreserveContents }
    public enum SaveStateMode { None }
    public enum SpriteBlendMode { None }
    public enum SpriteSortMode { Deferred }
    public enum SpriteEffects { None }
    public enum PrimitiveType { TriangleList }

    public struct Viewport
    {
        public int Width { get; set; }
        public int Height { get; set; }
    }

    public class PresentationParameters
    {
        public int BackBufferWidth { get; set; }
        public int BackBufferHeight { get; set; }
        public SurfaceFormat BackBufferFormat { get; set; }
    }

    public class GraphicsDevice
    {
        internal GraphicsDevice(int backBufferWidth, int backBufferHeight)
        {
            Viewport = new Viewport { Width = backBufferWidth, Height = backBufferHeight };
            PresentationParameters = new PresentationParameters { BackBufferWidth = backBufferWidth, BackBufferHeight = backBufferHeight };
            Textures = new Texture2D[16];
            Vertices = new[] { new VertexStream() };
        }

        public Viewport Viewport { get; private set; }
        public PresentationParameters PresentationParameters { get; private set; }
        public Texture2D[] Textures { get; private set; }
        public VertexStream[] Vertices { get; private set; }
        public VertexDeclaration VertexDeclaration { get; set; }
        public IndexBuffer Indices { get; set; }

        /// <summary>
        /// Clear and the draw calls do nothing, so no target or back buffer ever gets pixels,
        /// unlike XNA.
        /// </summary>
        public void Clear(Color color) { }
        public void ResolveBackBuffer(ResolveTexture2D destination) { }
        public void SetRenderTarget(int renderTargetIndex, RenderTarget2D renderTarget) { }
        public void DrawIndexedPrimitives(PrimitiveType primitiveType, int baseVertex, int minVertexIndex, int numVertices, int startIndex, int primitiveCount) { }
    }

    public class VertexStream
    {
        public void SetSource(VertexBuffer vertexBuffer, int offsetInBytes, int vertexStride) { }
    }

    public class VertexBuffer { }
    public class IndexBuffer { }
    public class VertexDeclaration { }

    public class Texture2D
    {
        public Texture2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, TextureUsage usage, SurfaceFormat format)
            : this(width, height) { }

        internal Texture2D(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }

        public void SetData<T>(T[] data) where T : struct { }

        public void Dispose() { }
    }

    public class ResolveTexture2D : Texture2D
    {
        public ResolveTexture2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
            : base(width, height) { }
    }

    public class RenderTarget2D
    {
        private readonly Texture2D texture;

        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
            : this(graphicsDevice, width, height, numberLevels, format, RenderTargetUsage.DiscardContents) { }

        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format, RenderTargetUsage usage)
        {
            texture = new Texture2D(width, height);
        }

        public int Width { get { return texture.Width; } }
        public int Height { get { return texture.Height; } }

        public Texture2D GetTexture() { return texture; }
    }

    public class SpriteBatch
    {
        public SpriteBatch(GraphicsDevice graphicsDevice) { }

        public void Begin() { }
        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode) { }
        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color) { }
        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth) { }
        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth) { }
        public void End() { }
    }

    /// <summary>A font made from a .spritefont description and measured through System.Drawing.</summary>
    public class SpriteFont
    {
        private static readonly System.Drawing.Graphics measure = System.Drawing.Graphics.FromImage(new Bitmap(1, 1));
        private readonly Font font;

        internal SpriteFont(string description)
        {
            XElement asset = XDocument.Parse(description).Root.Element("Asset");
            font = new Font((string)asset.Element("FontName"), (float)asset.Element("Size"));
            Spacing = (float)asset.Element("Spacing");
        }

        public float Spacing { get; set; }

        public Vector2 MeasureString(string text)
        {
            // Measures with the GDI+ font named in the description, not with the glyphs of a
            // compiled font as XNA does, so sizes can differ from XNA's.
            SizeF size = measure.MeasureString(text, font);
            return new Vector2(size.Width + Spacing * Math.Max(text.Length - 1, 0), size.Height);
        }
    }

    public class BasicEffect
    {
        public BasicEffect(GraphicsDevice device, object effectPool) { }

        public Vector3 DiffuseColor { get; set; }
    }

    /// <summary>A model made from Wavefront OBJ text: one bone, one mesh, one part.</summary>
    public class Model
    {
        internal Model(string obj)
        {
            string[] lines = obj.Split('\n').Select(line => line.Trim()).ToArray();
            ModelBone root = new ModelBone();
            Bones = new List<ModelBone> { root };
            ModelMeshPart part = new ModelMeshPart
            {
                VertexStride = 24,
                VertexDeclaration = new VertexDeclaration(),
                NumVertices = lines.Count(line => line.StartsWith("v ")),
                PrimitiveCount = lines.Where(line => line.StartsWith("f ")).Sum(line => line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Length - 3)
            };
            Meshes = new List<ModelMesh> { new ModelMesh { ParentBone = root, MeshParts = new List<ModelMeshPart> { part }, VertexBuffer = new VertexBuffer(), IndexBuffer = new IndexBuffer() } };
        }

        public List<ModelBone> Bones { get; private set; }
        public List<ModelMesh> Meshes { get; private set; }

        public void CopyAbsoluteBoneTransformsTo(Matrix[] destinationBoneTransforms)
        {
            // Writes identity for every bone, while XNA composes each bone's Transform with the
            // transforms of its parents.
            for (int i = 0; i < Bones.Count; i++) destinationBoneTransforms[i] = Matrix.Identity;
        }
    }

    public class ModelBone
    {
        public int Index { get; internal set; }
    }

    public class ModelMesh
    {
        public ModelBone ParentBone { get; internal set; }
        public List<ModelMeshPart> MeshParts { get; internal set; }
        public VertexBuffer VertexBuffer { get; internal set; }
        public IndexBuffer IndexBuffer { get; internal set; }
    }

    public class ModelMeshPart
    {
        public int StreamOffset { get; internal set; }
        public int VertexStride { get; internal set; }
        public VertexDeclaration VertexDeclaration { get; internal set; }
        public int BaseVertex { get; internal set; }
        public int NumVertices { get; internal set; }
        public int StartIndex { get; internal set; }
        public int PrimitiveCount { get; internal set; }
    }
}
