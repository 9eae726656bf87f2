/*
 * Plays SampleActivity in the ActivityPlay scene. Its CorrectButton is disabled briefly and then,
 * on each tap, marks the next toggle. After three rounds a popup shows TotalPoint, and the total
 * is saved as player_point in PlayerPrefs. The exit paths Complete, Retry, Close and the escape
 * key are tested too.
 */
using Example;
using UnityEngine;
using Xunit;
using SceneManager = UnityEngine.SceneManagement.SceneManager;

namespace Tests
{
    public class ActivityPlayTests
    {
        /// <summary>
        /// The one second wait passes the time at the start when CorrectButton is still disabled.
        /// </summary>
        static Host StartSample()
        {
            var host = Play.Start("ActivityPlay", "SampleActivity");
            host.Run("wait 1");
            return host;
        }

        /// <summary>Each round: the tap, the point flying to its slot, the transition, the next quiz.</summary>
        static void PlayRounds(Host host, int rounds)
        {
            for (int i = 0; i < rounds; i++)
            {
                host.Run("tap CorrectButton");
                // Five seconds cover the point's flight, the transition and the next quiz showing.
                host.Run("wait 5");
            }
        }

        [Fact]
        public void SampleActivityMarksASlotPerRoundThenShowsTheTotal()
        {
            var host = Play.Start("ActivityPlay", "SampleActivity");
            host.Run("wait 0.3");
            Assert.Contains("CorrectButton @(640,260) [disabled]", host.Show());

            host.Run("wait 0.7");
            Assert.DoesNotContain("[disabled]", host.Show("CorrectButton"));
            PlayRounds(host, 1);
            Assert.Contains("Toggle (1) @(55,685) [on]", host.Show());
            Assert.Contains("Toggle (2) @(115,685) [off]", host.Show());

            PlayRounds(host, 2);
            Assert.Contains("Toggle (3) @(175,685) [on]", host.Show());
            Assert.Contains("TotalPoint @(640,520) \"3\"", host.Show("PopupPivot"));
            // The total is also saved, so later games in the same data folder add to it.
            Assert.Equal(3, PlayerPrefs.GetInt("player_point"));

            host.Run("tap CompleteButton");
            host.Run("wait 1.5");
            // CompleteButton leaves for the Level scene.
            Assert.Equal("Level", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void RetryPlaysAgainAndTheSecondGameAddsToTheSameTotal()
        {
            var host = StartSample();
            PlayRounds(host, 3);
            host.Run("tap RetryButton");
            host.Run("wait 2");
            // Retry turns every toggle off again, while player_point keeps its 3.
            Assert.Contains("Toggle (3) @(175,685) [off]", host.Show());

            PlayRounds(host, 3);
            Assert.Contains("TotalPoint @(640,520) \"6\"", host.Show("PopupPivot"));
            // The second game adds its 3 to the saved 3.
            Assert.Equal(6, PlayerPrefs.GetInt("player_point"));
        }

        [Fact]
        public void TheCloseButtonAndTheBackKeyLeaveForLevelDuringPlay()
        {
            var host = StartSample();
            host.Run("tap CloseButton");
            host.Run("wait 1.5");
            Assert.Equal("Level", SceneManager.GetActiveScene().name);

            // Each exit path is checked in a fresh game.
            host = StartSample();
            PlayRounds(host, 1);
            host.Run("key escape");
            host.Run("wait 1.5");
            Assert.Equal("Level", SceneManager.GetActiveScene().name);
        }
    }
}
