/*
 * Checks scanning: each test renders a QR code with ZXing.Net, writes it as a binary PGM picture
 * and points the phone's camera at it, then watches the screen and the printed message boxes. The
 * served polls' address with a poll number is expected to open that poll, and any other text to
 * give the not-valid message while the camera goes on.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

namespace DidYouLikeIt.Tests
{
    public class ScanTests : PhoneTests
    {
        private const string NotValid = "[message box] This is not a valid Did you like it? QR code.";

        /// <summary>
        /// Puts a QR code of the text in front of the camera, as a PGM picture made with ZXing.Net's writer.
        /// </summary>
        private void Point(string text, int width = 200, int height = 200)
        {
            var matrix = new ZXing.QrCode.QRCodeWriter().encode(text, ZXing.BarcodeFormat.QR_CODE, width, height);
            var picture = new MemoryStream();
            // P5 is binary greyscale PGM: a header with width, height and the top grey level 255,
            // then one byte per pixel, row by row; a set module becomes black 0, any other white
            // 255.
            picture.Write(Encoding.ASCII.GetBytes("P5\n" + matrix.Width + " " + matrix.Height + "\n255\n"));
            for (int y = 0; y < matrix.Height; y++)
                for (int x = 0; x < matrix.Width; x++)
                    picture.WriteByte(matrix[x, y] ? (byte)0 : (byte)255);
            var path = Path.GetTempFileName();
            File.WriteAllBytes(path, picture.ToArray());
            Do("point " + path);
            // Deleting right after Do relies on the phone having read the picture before Do
            // returns.
            File.Delete(path);
        }

        [Fact]
        public void ScanOfAServedPollsCodeOpensThePoll()
        {
            Point("http://api.polls.example:8080/api/1");
            Until("page /Pages/PollResponsePage.xaml", "How was the talk?", "[3] Too long");
        }

        [Fact]
        public void ScanOfAnyOtherCodeIsNotValidAndScanningGoesOn()
        {
            // Plain text, the address without a poll number and one with a non-numeric id are all
            // expected to be rejected.
            foreach (var text in new[] { "Did you like it?", "http://api.polls.example:8080/api/", "http://api.polls.example:8080/api/x1" })
            {
                Do("point");
                Thread.Sleep(600);
                Point(text);
                Printed(NotValid);
                Assert.StartsWith("page /Pages/MainPage.xaml", Phone.Show());
            }
            Point("http://api.polls.example:8080/api/2");
            Until("Did you like the lunch?", "[2] (image /Images/sad.png)");
        }

        [Fact]
        public void ScanOfAnUnknownPollShowsTheErrorAndStartsTheCameraAgain()
        {
            Point("http://api.polls.example:8080/api/99");
            Printed("[message box] " + ResponseError);
            Do("point");
            // A poll request still on its way fails and starts the camera again before the app closes.
            Thread.Sleep(600);
            Until(Prompt);
            Assert.StartsWith("page /Pages/MainPage.xaml", Phone.Show());
        }

        [Fact]
        public void ScanOfAPreviewTallerThanWideAndTooSmallForTheBinarizersBlocksGoesOn()
        {
            Do("menu about");
            Until("about");
            // A 37 by 39 picture is taller than wide and smaller than the 40 pixels from which
            // ZXing's HybridBinarizer works in blocks.
            Point("http://api.polls.example:8080/api/3", 37, 39);
            Do("back");
            Until(Prompt);
            Thread.Sleep(600);
            Assert.False(Phone.Closed);
            Until(Prompt);
        }
    }
}
