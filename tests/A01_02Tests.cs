/*
 * Plays A01_02 on a Host and checks, from the text dumps and the sound log, which shell answers
 * each question, what a wrong tap sets off, and when the question's slot in CorrectQuizGroup turns
 * on.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Example;
using Xunit;

namespace Tests
{
    /// <summary>A01_02 (counting): tapping the shell whose number counts the fish.</summary>
    public class A01_02Tests
    {
        /// <summary>The activity after the intro, when the first question's shells can be tapped.</summary>
        static Host Start()
        {
            Host host = Play.Start("ActivityPlay", "A01_02");
            host.Run("wait 11.5");
            return host;
        }

        /// <summary>
        /// Counts the lines of the Fish Group dump that start with indentation followed by FishN @,
        /// so each listed fish counts once.
        /// </summary>
        static int FishCount(Host host) => Regex.Matches(host.Show("Activity/Fish Group"), @"^\s+Fish\d+ @", RegexOptions.Multiline).Count;

        static string Slot(Host host, int n) => Regex.Match(host.Show("CorrectQuizGroup"), $@"Toggle \({n}\) .*").Value;

        [Fact]
        public void TappingTheShellShowingTheFishCountMarksSlot1AndTheFirstTwoRoundsAsk3And4()
        {
            Host host = Start();
            int first = FishCount(host);
            Assert.Matches($@"Shell{first} @\S+ <seashell_idle> skin number_0{first}", host.Show("NumButtonGroup"));

            host.Run($"tap Shell{first}");
            host.Run("wait 5.5");
            Assert.EndsWith("[on]", Slot(host, 1));

            host.Run("wait 8");
            // Sorted, so the test passes whichever of 3 and 4 comes first.
            Assert.Equal(new[] { 3, 4 }, new[] { first, FishCount(host) }.OrderBy(n => n));
        }

        [Fact]
        public void AWrongShellRepeatsTheQuestionWithoutMarkingIt()
        {
            Host host = Start();
            int answer = FishCount(host);
            // The first question counts 3 or 4 fish, so Shell1 is always a wrong answer.
            host.Run("tap Shell1");
            host.Run("wait 1");
            Assert.Contains("Shark @(-660,360) <shark_attack>", host.Show("Activity"));
            Assert.Contains("Shell2 @(220,100) [disabled]", host.Show("NumButtonGroup"));

            host.Run("wait 2");
            Assert.EndsWith("[off]", Slot(host, 1));
            Assert.Equal(answer, FishCount(host));
            // Once when the question was first asked and once when it was repeated.
            Assert.Equal(2, host.log.Count(line => line == "[sound] question"));
            Assert.DoesNotContain("[disabled]", host.Show("NumButtonGroup"));

            host.Run($"tap Shell{answer}");
            host.Run("wait 5.5");
            Assert.EndsWith("[on]", Slot(host, 1));
        }
    }
}
