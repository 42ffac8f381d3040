/*
 * Drives the app end to end as a user would: each test types commands through Do, then waits with
 * Until for texts on the screen or with Printed for the message boxes the phone prints, and
 * asserts on the text returned. The base class launches the app and waits for the camera prompt
 * before each test, with web requests sent to the back end through its proxy. Tests that swap the
 * proxy leave it to Dispose to put the back end's proxy back.
 */
using System.Net;
using System.Threading;
using Xunit;

namespace DidYouLikeIt.Tests
{
    public class JobTests : PhoneTests
    {
        [Fact]
        public void LaunchShowsTheCameraPromptAndBackClosesTheApp()
        {
            // Until gives back the whole screen once every text is on it, so the page and busy
            // checks below read that same snapshot.
            var screen = Until(Prompt, "app bar: [services] menu: about");
            Assert.StartsWith("page /Pages/MainPage.xaml", screen);
            Assert.DoesNotContain("(busy)", screen);
            Do("back");
            Assert.True(Phone.Closed);
        }

        [Fact]
        public void BrowseListsThePollsOfTheBackEnd()
        {
            Do("menu services");
            Until("[1] How was the talk?", "[2] Did you like the lunch?", "[3] How was your stay?");
        }

        [Fact]
        public void OpenShowsAButtonPerOptionOrSmileys()
        {
            Do("menu services");
            Until("[3] How was your stay?");
            Do("tap 1");
            Until("How was the talk?", "[1] Great", "[2] Fine", "[3] Too long");
            Do("back");
            Do("tap 2");
            var twoSmileys = Until("Did you like the lunch?", "[1] (image /Images/happy.png)", "[2] (image /Images/sad.png)");
            Assert.DoesNotContain("[3]", twoSmileys);
            Do("back");
            Do("tap 3");
            Until("How was your stay?", "[1] (image /Images/really_happy.png)", "[2] (image /Images/happy.png)",
                "[3] (image /Images/soso.png)", "[4] (image /Images/sad.png)");
        }

        [Fact]
        public void VoteThanksAndChartsTheNewCountsAndIsShownAgain()
        {
            Do("menu services");
            Until("[3] How was your stay?");
            Do("tap 1");
            Until("[2] Fine");
            Do("tap 2");
            // The expected chart counts already include this vote for Fine.
            var screen = Until("Thanks for your vote!", "chart:\n  Great | 5\n  Fine | 4\n  Too long | 1\n");
            Assert.Contains("Thanks for your vote!\nFine\n", screen);
            Assert.DoesNotContain("[1]", screen);
            Do("back");
            Do("tap 1");
            Until("Thanks for your vote!\nFine\n");
        }

        [Fact]
        public void VoteTheBackEndAnswersUnreadablyShowsOneErrorAndNoThanks()
        {
            Do("menu services");
            Until("[3] How was your stay?");
            // The loop number picks both the body the back end answers with and the poll that is
            // tapped: poll 1 gets null, poll 2 an empty array.
            var bodies = new[] { "null", "[]" };
            for (int poll = 1; poll <= bodies.Length; poll++)
            {
                // Set before the tap, so every request from here on, the vote included, gets this
                // body; the next round replaces it.
                BackEndAnswers(bodies[poll - 1]);
                Do("tap " + poll);
                Until("[2] ");
                Do("tap 2");
                Printed("[message box] " + ResponseError);
                // Printed returns at the first message; the pause gives a repeated message time to
                // print before the count below.
                Thread.Sleep(500);
                var printed = Printed("[message box] " + ResponseError);
                // Equal first and last positions mean exactly one message box since the tap.
                Assert.Equal(printed.IndexOf("[message box]"), printed.LastIndexOf("[message box]"));
                Assert.DoesNotContain("Thanks for your vote!", Until("[2] "));
                Do("back");
                Until("[3] How was your stay?");
            }
        }

        [Fact]
        public void AboutOpensTheAboutPage()
        {
            Do("menu about");
            Until("page /AboutDyli;component/DyliAboutPage.xaml", "about");
        }

        [Fact]
        public void TombstonedAppComesBackOnThePollWithTheVote()
        {
            Do("menu services");
            Until("[3] How was your stay?");
            Do("tap 2");
            Until("[2] (image /Images/sad.png)");
            Do("tap 2");
            Until("Thanks for your vote!");
            Do("deactivate");
            Do("activate");
            // The sad option is expected as :( in both the thanks text and the chart.
            Until("Did you like the lunch?", "Thanks for your vote!\n:(\n", "  :( | 3\n");
            Do("back");
            Until("[1] How was the talk?");
        }

        [Fact]
        public void UnreachableBackEndShowsTheErrorAndTheAppGoesOn()
        {
            // Nothing is expected to listen on loopback port 1, so the request for the services
            // list cannot connect.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:1");
            Do("menu services");
            Printed("[message box] " + ResponseError);
            Assert.False(Phone.Closed);
            Do("back");
            Until(Prompt);
        }
    }
}
