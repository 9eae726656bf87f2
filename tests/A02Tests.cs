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

        [Fact]
        public void A02_02_TappingTheCardOfTheShownShapeMarksSlot1AndAWrongCardBringsAnotherShape()
        {
            var host = Play.Start("ActivityPlay", "A02_02");
            host.Run("wait 5.5");
            string shape = Children(host, "Quiz").Single();
            string[] cards = Children(host, "QuizBoardPos", 2);
            Assert.Contains(shape, cards);

            // A wrong card flashes (off, then on), and a second later the shape is shown in full.
            int wrong = cards.ToList().FindIndex(c => c != shape) + 1;
            Assert.Contains("[sound] wrong", host.Run("tap Pos" + wrong));
            host.Run("wait 1");
            Assert.Contains("<idle_on>", host.Show("Pos" + wrong));
            host.Run("wait 7.5");
            Assert.False(Solved(host));
            string next = Children(host, "Quiz").Single();
            Assert.NotEqual(shape, next);

            // The right card dims the other two, then the point is won.
            cards = Children(host, "QuizBoardPos", 2);
            Assert.Contains("[sound] right", host.Run("tap Pos" + (cards.ToList().IndexOf(next) + 1)));
            Assert.Equal(2, Regex.Matches(host.Show("QuizBoardPos"), "\n +Image ").Count);
            host.Run("wait 3");
            Assert.True(Solved(host));
        }

        [Fact]
        public void A02_03_StackingTheStandingBlocksUpToTheFoodMarksSlot1AndRollingShapesComeBack()
        {
            var host = Play.Start("ActivityPlay", "A02_03");
            host.Run("wait 1");
            int stacked = Children(host, "DropObject").Length;

            // Rolling shapes do not stack, and nothing stays outside the drop area.
            string rolling = Children(host, "Control").First(n => n.StartsWith("Sphere") || n.StartsWith("CylinderSide"));
            Assert.Contains("[sound] back", host.Run($"drag Control/{rolling} DropObject"));
            host.Run("wait 0.6");
            string standing = Children(host, "Control").First(n => n.StartsWith("Cube") || n.StartsWith("CylinderStand"));
            Assert.Contains("[sound] back", host.Run($"drag Control/{standing} Mathmon"));
            host.Run("wait 0.6");
            Assert.Equal(stacked, Children(host, "DropObject").Length);

            while (Children(host, "Control").FirstOrDefault(n => n.StartsWith("Cube") || n.StartsWith("CylinderStand")) is string block)
                Assert.Contains("[sound] drop", host.Run($"drag Control/{block} DropObject"));
            Assert.False(Solved(host));
            host.Run("wait 4");
            Assert.True(Solved(host));
        }

        /// <summary>The tree's HP bar: its fill is HP over the round's HP.</summary>
        static float HP(Host host) => host.Find("Tree/HP/Inside").GetComponent<UnityEngine.UI.Image>().fillAmount;

        [Fact]
        public void A02_04_EachRollingShapeTappedTakesOneHPFromTheTreeAndItsFallMarksSlot1()
        {
            var host = Play.Start("ActivityPlay", "A02_04");
            host.Run("wait 1");
            Assert.Equal(4, Children(host, "Control").Count(n => n == "Sphere_1"));

            // A cube does not roll: MathMon is wrong, the tree keeps its HP and a new cube takes its place.
            int cubes = Children(host, "Control").Count(n => n == "Cube_1");
            host.Run("tap Control/Cube_1");
            host.Run("wait 0.5");
            Assert.Equal(cubes + 1, Children(host, "Control").Count(n => n == "Cube_1"));
            Assert.Contains("Black @", host.Show());
            Assert.Contains("[sound] wrong", host.Run("wait 3.5"));
            Assert.Equal(1f, HP(host));

            string log = "";
            for (int hp = 3; hp >= 0; hp--)
            {
                host.Run("tap Control/Sphere_1");
                host.Run("wait 2.5");
                Assert.Equal(hp / 4f, HP(host));
                log = host.Run("wait 3");
            }
            Assert.Contains("[sound] eat", log);
            host.Run("wait 1");
            Assert.True(Solved(host));

            // The second round adds a lying cylinder, which rolls too.
            host.Run("wait 4");
            host.Run("tap Control/CylinderSide_1");
            host.Run("wait 5");
            Assert.Equal(0.8f, HP(host));
        }
    }
}
