// Stand-in for XNA Framework 3.1 content loading: textures are placeholder PNG files, and a
// ResourceContentManager reads .spritefont descriptions and OBJ models from its resources.
using System;
using System.Drawing;
using System.IO;
using System.Resources;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentManager
    {
        public ContentManager(IServiceProvider serviceProvider) { }

        public string RootDirectory { get; set; }

        /// <summary>Reads the texture &lt;RootDirectory&gt;/&lt;assetName&gt;.png.</summary>
        public virtual T Load<T>(string assetName)
        {
            // Builds a new texture from a PNG on each call and keeps no cache, unlike XNA, which
            // reads compiled .xnb assets and returns the same object when an asset is loaded
            // again.
            using (Stream file = File.OpenRead(Path.Combine(RootDirectory, assetName + ".png")))
            using (Image image = Image.FromStream(file))
            {
                return (T)(object)new Texture2D(image.Width, image.Height);
            }
        }
    }

    public class ResourceContentManager : ContentManager
    {
        private readonly ResourceManager resourceManager;

        public ResourceContentManager(IServiceProvider serviceProvider, ResourceManager resourceManager)
            : base(serviceProvider)
        {
            this.resourceManager = resourceManager;
        }

        public override T Load<T>(string assetName)
        {
            string asset = resourceManager.GetString(assetName);
            if (asset == null) throw new ArgumentException("No resource named " + assetName + ".");
            if (typeof(T) == typeof(SpriteFont)) return (T)(object)new SpriteFont(asset);
            return (T)(object)new Model(asset);
        }
    }
}
