/*
 * Shows a player's picture with the name under it and an outline that marks the selected player.
 * The constructor builds the layout from embedded XAML and finds the name text, image and border
 * by their element names, and it sizes the image to 100 by 100. Setting Text centres the name and
 * resizes the canvas and border to fit. SelectPlayer and UnselectPlayer show and hide the outline.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.IO;

namespace CircularChess
{
    /// <summary>
    /// PlayerPicture
    /// </summary>
    public class PlayerPicture : Control
    {
        //Image Size
        private const int img_width = 100;
        private const int img_height = 100;
        //Border Size
        private const int border_width = 2;
        /// <summary>
        /// Drawing Canvas
        /// </summary>
        private Canvas _canvas;
        private TextBlock _player_name;
        private Image _player_img;
        private Rectangle _border;
        /// <summary>
        /// Initializes a PlayerPicture
        /// </summary>
        public PlayerPicture()
        {
            using (Stream source = base.GetType().Assembly.GetManifestResourceStream("CircularChess.PlayerPicture.xaml"))
                _canvas = (base.InitializeFromXaml(new StreamReader(source).ReadToEnd())) as Canvas;
            // These names must match the XAML, or the casts leave null and the next lines throw.
            _player_name  = _canvas.FindName("player_name") as TextBlock;
            _player_img = _canvas.FindName("player_img") as Image;
            _border = _canvas.FindName("border") as Rectangle;
            _player_img.Width  = img_width;
            _player_img.Height = img_height;
            _canvas.Height = img_height - 10;
            UpdateLayout();
        }

        public string Text
        {
            get
            {
                return _player_name.Text;
            }
            set
            {
                _player_name.Text = value;
                // Centres the name over the image: a 60-wide name gets a left offset of (100 - 60)
                // / 2 = 20.
                _player_name.SetValue(Canvas.LeftProperty, (img_width-_player_name.ActualWidth) / 2);
                UpdateLayout();
            }
        }

        private void UpdateLayout()
        {
            // Image height plus text height less 10: text 20 high gives 110.
            _canvas.Height = img_height + _player_name.ActualHeight - 10;
            _border.Width = _canvas.Width;
            _border.Height = _canvas.Height;
        }

        public void SelectPlayer()
        {
            _border.Stroke = new SolidColorBrush(Colors.Cyan);
            _border.StrokeThickness = border_width;
            
        }

        public void UnselectPlayer()
        {
            // Zero thickness hides the outline but keeps the cyan brush.
            _border.StrokeThickness = 0;
        }
    }
}
