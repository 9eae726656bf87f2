/*
 * Follows a fresh start by elapsed time: the splash logo starts transparent and turns opaque, then
 * a scene-transition cover fades, and at about 4.5 seconds the title shows its login button with
 * the cover gone.
 */
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void InitLoadsTheSplashWhichFadesInThenTheTitleOpensUncovered()
        {
            var host = Play.Start();

            host.Run("wait 0.2");
            Assert.Contains("Logo @(640,360) [logo] alpha 0", host.Show());

            host.Run("wait 1.5");
            Assert.Contains("Logo @(640,360) [logo]\n", host.Show() + "\n");

            host.Run("wait 1.5");
            Assert.Matches(@"Cover @\(640,360\) alpha 0\.\d+", host.Show("UISceneTransition(singleton)"));

            host.Run("wait 1.3");
            Assert.Contains("LoginButton", host.Show());
            Assert.DoesNotContain("Cover", host.Show());
        }
    }
}
