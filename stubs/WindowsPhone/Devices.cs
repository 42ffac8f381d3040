// Stand-in for the phone's camera (Microsoft.Devices): it sees the picture that the phone's `point`
// command puts in front of it (a binary PGM file), or a blank frame.
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows;

namespace Microsoft.Devices
{
    public class CameraOperationCompletedEventArgs : EventArgs
    {
        public CameraOperationCompletedEventArgs(bool succeeded)
        {
            Succeeded = succeeded;
        }

        public bool Succeeded { get; private set; }
    }

    public static class CameraButtons
    {
        public static event EventHandler ShutterKeyHalfPressed;

        internal static void OnShutterKeyHalfPressed()
        {
            var handler = ShutterKeyHalfPressed;
            if (handler != null)
                handler(null, EventArgs.Empty);
        }
    }

    public class PhotoCamera : IDisposable
    {
        private const int BlankWidth = 640, BlankHeight = 480;
        private volatile bool initialized, disposed;

        /// <summary>
        /// The picture in front of the camera (width, height, grey levels), or null.
        /// </summary>
        private static volatile Tuple<int, int, byte[]> Picture;

        public event EventHandler<CameraOperationCompletedEventArgs> Initialized;

        /// <summary>
        /// The size of the picture in front of the camera when it started, or of a blank frame.
        /// </summary>
        public Size PreviewResolution { get; private set; }

        public double Orientation
        {
            get { return 90; }
        }

        internal void Start()
        {
            var picture = Picture;
            PreviewResolution = picture == null ? new Size(BlankWidth, BlankHeight) : new Size(picture.Item1, picture.Item2);
            ThreadPool.QueueUserWorkItem(state =>
            {
                Thread.Sleep(100);
                initialized = true;
                var handler = Initialized;
                if (!disposed && handler != null)
                    handler(this, new CameraOperationCompletedEventArgs(true));
            });
        }

        public void Focus()
        {
        }

        /// <summary>
        /// Copies the grey levels of the picture, row after row from the top left, into a frame of
        /// the preview's size; the rest is blank.
        /// </summary>
        public void GetPreviewBufferY(byte[] pixelData)
        {
            if (disposed)
                throw new ObjectDisposedException("PhotoCamera");
            if (!initialized)
                throw new InvalidOperationException("The camera is not initialized.");
            int width = (int)PreviewResolution.Width;
            for (int i = 0; i < pixelData.Length; i++)
                pixelData[i] = 255;
            var picture = Picture;
            if (picture == null)
                return;
            for (int y = 0; y < Math.Min(picture.Item2, pixelData.Length / width); y++)
                Array.Copy(picture.Item3, y * picture.Item1, pixelData, y * width, Math.Min(picture.Item1, width));
        }

        public void Dispose()
        {
            disposed = true;
        }

        /// <summary>
        /// Puts a binary PGM (P5) picture of 8-bit grey levels in front of the camera; null takes it away.
        /// </summary>
        internal static void Point(string path)
        {
            if (path == null)
            {
                Picture = null;
                return;
            }
            var data = File.ReadAllBytes(path);
            int at = 0;
            Func<string> field = () =>
            {
                while (char.IsWhiteSpace((char)data[at]))
                    at++;
                int start = at;
                while (!char.IsWhiteSpace((char)data[at]))
                    at++;
                return Encoding.ASCII.GetString(data, start, at - start);
            };
            if (field() != "P5")
                throw new InvalidDataException("Not a binary PGM: " + path);
            int width = int.Parse(field()), height = int.Parse(field());
            if (field() != "255")
                throw new InvalidDataException("Not of 8-bit grey levels: " + path);
            var pixels = new byte[width * height];
            Array.Copy(data, at + 1, pixels, 0, pixels.Length);
            Picture = Tuple.Create(width, height, pixels);
        }
    }
}
