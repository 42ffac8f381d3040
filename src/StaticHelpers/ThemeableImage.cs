/*
 * Recolors a monochrome image to contrast with the phone theme. The image is used as an opacity
 * mask over a filled rectangle, so only its opaque pixels show, painted in the fill color.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace DidYouLikeIt.StaticHelpers
{
    public class ThemeableImage : Grid
    {
        private Rectangle _rectangle;

        public ThemeableImage()
        {
            _rectangle = new Rectangle();
            var curBrush = Application.Current.Resources["PhoneBackgroundBrush"] as SolidColorBrush;
            // A white theme background gives a black fill; any other background gives white.
            if (curBrush.Color == Colors.White)
            {
                _rectangle.Fill = new SolidColorBrush(Colors.Black);
            }
            else
            {
                _rectangle.Fill = new SolidColorBrush(Colors.White);
            }

            Children.Add(_rectangle);
        }

        public ImageSource Source
        {
            get
            {
                if (_rectangle.OpacityMask != null)
                {
                    // Returns the source of the mask brush set by the setter, or null if no source
                    // has been set yet.
                    return (_rectangle.OpacityMask as ImageBrush).ImageSource;
                }
                return null;
            }
            set
            {
                _rectangle.OpacityMask = new ImageBrush { ImageSource = value };
            }
        }
    }
}
