/*
 * Loads the packed sprites under a Resources folder once and keeps them by folder and name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CommonWorkFlow
{
    public delegate void Callback();

    public class PPTextureManage : MonoBehaviour
    {
        /// <summary>
        /// Cache keyed by the Resources path given by the caller; each inner dictionary maps a
        /// sprite's name to the sprite, and nothing is ever removed from it.
        /// </summary>
        private Dictionary<string, Dictionary<string, Sprite>> m_Atlases = new Dictionary<string, Dictionary<string, Sprite>>();

        public Dictionary<string, Sprite> LoadAtlasSprite(string atlasPath)
        {
            Dictionary<string, Sprite> atlas;
            // Resources.LoadAll runs only the first time a path is asked for; later calls hand
            // back the same cached dictionary, so a caller that changes it changes the cache. A
            // path with no sprites caches an empty dictionary.
            if (!m_Atlases.TryGetValue(atlasPath, out atlas))
            {
                atlas = new Dictionary<string, Sprite>();
                foreach (Sprite sprite in Resources.LoadAll<Sprite>(atlasPath))
                {
                    // When two sprites under the path share a name, the one loaded last wins.
                    atlas[sprite.name] = sprite;
                }
                m_Atlases[atlasPath] = atlas;
            }
            return atlas;
        }

        public Sprite LoadAtlasSprite(string atlasPath, string spriteName)
        {
            Sprite sprite;
            // A name the folder lacks leaves sprite at null, and null is returned.
            LoadAtlasSprite(atlasPath).TryGetValue(spriteName, out sprite);
            return sprite;
        }
    }
}
