using System.Collections.Generic;
using UnityEngine;

namespace CommonWorkFlow
{
    /// <summary>
    /// Hands out the sprites of the texture atlases, folders under Resources. An atlas loaded
    /// ahead keeps its sprites by name; a sprite of an atlas not loaded ahead comes from its folder.
    /// </summary>
    public class PPTextureManage
    {
        private static PPTextureManage instance;

        private Dictionary<string, Dictionary<string, Sprite>> atlases = new Dictionary<string, Dictionary<string, Sprite>>();

        public static PPTextureManage getInstance()
        {
            if (instance == null)
            {
                instance = new PPTextureManage();
            }
            return instance;
        }

        /// <summary>
        /// Loads every sprite of an atlas folder ahead of use.
        /// </summary>
        public void LoadAtlasSprite(string atlasPath)
        {
            Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
            foreach (Sprite sprite in Resources.LoadAll<Sprite>(atlasPath))
            {
                sprites[sprite.name] = sprite;
            }
            atlases[atlasPath] = sprites;
        }

        /// <summary>
        /// The named sprite of an atlas.
        /// </summary>
        public Sprite LoadAtlasSprite(string atlasPath, string spriteName)
        {
            Dictionary<string, Sprite> sprites;
            Sprite sprite;
            if (atlases.TryGetValue(atlasPath, out sprites) && sprites.TryGetValue(spriteName, out sprite))
            {
                return sprite;
            }
            return Resources.Load<Sprite>(atlasPath + "/" + spriteName);
        }
    }
}
