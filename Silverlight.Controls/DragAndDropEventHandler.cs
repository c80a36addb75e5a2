using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Silverlight.Controls
{
    /// <summary>

    /// The event handler for elements being dragged around.

    /// <param name="sender">The element that is being dragged or hovered over.</param>

    /// <param name="args">Drag and drop specific arguments, including the mouse arguments of the event.</param>

    /// </summary>

    public delegate void DragAndDropEventHandler(FrameworkElement sender, DragAndDropEventArgs args);
}
