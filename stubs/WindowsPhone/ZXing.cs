// Stand-in for the phone's port of ZXing (com.google.zxing), handing on to the ZXing.Net package.
using System;

namespace com.google.zxing
{
    public abstract class LuminanceSource
    {
        protected LuminanceSource(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public abstract sbyte[] Matrix { get; }

        public abstract sbyte[] getRow(int y, sbyte[] row);

        /// <summary>
        /// ZXing.Net's view of this source: the same grey levels, as bytes.
        /// </summary>
        internal class Adapter : ZXing.LuminanceSource
        {
            private readonly LuminanceSource source;

            internal Adapter(LuminanceSource source) : base(source.Width, source.Height)
            {
                this.source = source;
            }

            public override byte[] Matrix
            {
                get { return (byte[])(Array)source.Matrix; }
            }

            public override byte[] getRow(int y, byte[] row)
            {
                return (byte[])(Array)source.getRow(y, (sbyte[])(Array)row);
            }
        }
    }

    public abstract class Binarizer
    {
        internal ZXing.Binarizer Inner { get; set; }
    }

    public class BinaryBitmap
    {
        internal readonly ZXing.BinaryBitmap Inner;

        public BinaryBitmap(Binarizer binarizer)
        {
            Inner = new ZXing.BinaryBitmap(binarizer.Inner);
        }
    }

    /// <summary>
    /// This Result keeps only the text; ZXing's Result also carries the raw bytes, result points
    /// and barcode format.
    /// </summary>
    public class Result
    {
        internal Result(string text)
        {
            Text = text;
        }

        public string Text { get; private set; }
    }

    public class ReaderException : Exception
    {
        internal ReaderException() : base("No code was found.")
        {
        }
    }
}

namespace com.google.zxing.common
{
    public class HybridBinarizer : Binarizer
    {
        public HybridBinarizer(LuminanceSource source)
        {
            Inner = new ZXing.Common.HybridBinarizer(new LuminanceSource.Adapter(source));
        }
    }
}

namespace com.google.zxing.qrcode
{
    public class QRCodeReader
    {
        private readonly ZXing.QrCode.QRCodeReader reader = new ZXing.QrCode.QRCodeReader();

        /// <summary>
        /// Throws ReaderException when the bitmap holds no QR code.
        /// </summary>
        public Result decode(BinaryBitmap image)
        {
            var result = reader.decode(image.Inner);
            if (result == null)
                throw new ReaderException();
            return new Result(result.Text);
        }
    }
}
