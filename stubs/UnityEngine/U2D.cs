// Stands in for UnityEngine.U2D.SpriteAtlas: GetSprite returns a blank placeholder sprite by name.
using System.Collections.Generic;

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
        public SpriteAtlas() { }
        public SpriteAtlas(string name) { this.name = name; }   // stand-in API
        public string tag => name;
        public Sprite GetSprite(string name)
        {
            if (name == null) return null;
            if (!sprites.TryGetValue(name, out var s)) sprites[name] = s = Sprite.Placeholder(name);
            return s;
        }
    }
}
