// Stands in for Unity's Animator: triggers and rebinds are taken and nothing moves.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public static int StringToHash(string name) { unchecked { int h = 17; foreach (var c in name) h = h * 31 + c; return h; } }
        public void SetTrigger(string name) { }
        public void Rebind() { }
        public void Update(float deltaTime) { }
    }
}
