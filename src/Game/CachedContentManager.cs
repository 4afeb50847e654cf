using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace FreezeEverything.Game
{
    /* This class was added due to a memory leak bug related to loading Texture2D's.
     * It sounds as though there is a bug in the implementation of the ContentManager
     * with respect to how it handles loading images (specifically PNG files)
     */
    class CachedContentManager: ContentManager
    {

        private Dictionary<string, object> textureCache;
        string name;
        public CachedContentManager(IServiceProvider serviceProvider, string rootPath, string ccmName)
            : base(serviceProvider, rootPath)
        {
            textureCache = new Dictionary<string, object>();
            name = ccmName;
        }

        public override T Load<T>(string assetName)
        {

            if (textureCache.ContainsKey(assetName))
            {
                // Throws InvalidCastException if the cached object is not a T.
                return (T)textureCache[assetName];
            }

            System.Diagnostics.Debug.WriteLine(string.Format("{1}: Loading texture '{0}' from disk.", assetName, name));
            T t = base.Load<T>(assetName);
            // Entries are never removed. After Unload, cached instances that the base class has
            // disposed would still be returned.
            textureCache.Add(assetName, t);

            return t;
        }
    }
}
