/*
 * Gives Image controls a Clone method: a new Image that shares only the original's Source.
 */
using System.Windows.Controls;

namespace CChess.Controls
{
    public static class Extensions
    {
        public static Image Clone(this Image img)
        {
            Image newimg = new Image();
            newimg.Source = img.Source;
            return newimg;
        }
    }
}
