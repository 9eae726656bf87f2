using System.Linq;
using System.Text.RegularExpressions;
using Example;
using Xunit;

namespace Tests
{
    /// <summary>The 3D shape activities A02_01 to A02_04, played from the activity player.</summary>
    public class A02Tests
    {
        static bool Solved(Host host) => Regex.IsMatch(host.Show("CorrectQuizGroup"), @"Toggle \(1\) [^\n]*\[on\]");

        /// <summary>The names of the shown children of PATH (one level down).</summary>
        static string[] Children(Host host, string path, int depth = 1) => host.Show(path).Split('\n')
            .Where(l => l.Length - l.TrimStart().Length == depth * 2).Select(l => l.Trim().Split(' ')[0]).ToArray();

        [Fact]
        public void A02_01_DraggingEachPieceOntoItsSilhouetteBuildsTheCarAndMarksSlot1()
        {
            var host = Play.Start("ActivityPlay", "A02_01");
            host.Run("wait 3");
            Assert.Equal(new[] { "Cuboid", "Cylinder_Wheel_1", "Cylinder_Wheel_2" }, Children(host, "SilhouettePos/Car"));

            // A wheel dropped on the body's place goes back with the BACK sound.
            Assert.Contains("[sound] back", host.Run("drag Controal/Cylinder_Wheel_1 SilhouettePos/Car/Cuboid"));
            host.Run("wait 0.6");
            Assert.Contains("Cylinder_Wheel_1 @(640,100)", host.Show("Controal"));
            Assert.Empty(Children(host, "AniPos/Car"));

            // The two wheels are alike: either fits either wheel's place.
            host.Run("drag Controal/Cuboid SilhouettePos/Car/Cuboid");
            host.Run("drag Controal/Cylinder_Wheel_1 SilhouettePos/Car/Cylinder_Wheel_2");
            Assert.Contains("[sound] success", host.Run("drag Controal/Cylinder_Wheel_2 SilhouettePos/Car/Cylinder_Wheel_1"));
            Assert.Equal(3, Children(host, "AniPos/Car").Length);
            Assert.False(Solved(host));
            host.Run("wait 5.5");
            Assert.True(Solved(host));

            // The next figure in order is the human.
            host.Run("wait 4");
            Assert.Equal(new[] { "Human" }, Children(host, "Base"));
        }
    }
}
