using UnityEngine;

namespace Example
{
    /// <summary>A04_02 (many and few): a stub in the game, so only the two objects it finds.</summary>
    public static class A04_02Prefab
    {
        [Prefab("Activities/A04_02")]
        static GameObject A04_02()
        {
            var root = Build.Activity<A04_02_manyfew.A04_02_manyfew>("A04_02", 0, out _).gameObject;
            Build.SoundManager(root);
            return root;
        }
    }
}
