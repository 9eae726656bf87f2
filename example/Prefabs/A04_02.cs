using UnityEngine;

namespace Example
{
    /// <summary>A04_02 (many and few): a stub in the game, so only the two objects it finds.</summary>
    public static class A04_02Prefab
    {
        [Prefab("Activities/A04_02")]
        static GameObject A04_02()
        {
            var root = Build.Object("A04_02");
            root.Add<A04_02_manyfew.A04_02_manyfew>();
            Build.Canvas("Activity Canvas").transform.SetParent(root.transform, false);
            var sound = Build.Object("SoundManager", root.transform);
            sound.Add<AudioSource>().playOnAwake = false;
            sound.Add<SoundManager>();
            return root;
        }
    }
}
