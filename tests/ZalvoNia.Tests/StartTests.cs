/*
 * Checks that a fresh app with no session opens on ExploreScreenPage showing the log in, register
 * and explore options.
 */
using Xunit;

namespace ZalvoNia.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartWithoutSessionShowsExplore()
        {
            using (var app = new AppRun())
            {
                var screen = app.Screen.Text;

                Assert.Contains("== ExploreScreenPage", screen);
                Assert.Contains("LOG IN", screen);
                Assert.Contains("REGISTER", screen);
                Assert.Contains("EXPLORE THE APP", screen);
            }
        }
    }
}
