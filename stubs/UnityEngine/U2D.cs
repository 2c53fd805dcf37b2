// Stands in for UnityEngine.U2D.SpriteAtlas: GetSprite returns a blank placeholder sprite by name.
using System.Collections.Generic;

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
        public SpriteAtlas() { }
        public Sprite GetSprite(string name)
        {
            if (name == null) return null;
            if (!sprites.TryGetValue(name, out var s)) sprites[name] = s = Sprite.Placeholder(name);
            return s;
        }
    }
}
