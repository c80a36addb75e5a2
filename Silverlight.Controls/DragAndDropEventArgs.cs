using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace Silverlight.Controls
{
    /// <summary>

    /// Drag and drop arguments for a custom drag and drop event.

    /// Regardless of event, the _return_to_start variable is executed.

    /// Regardless of event, if _stop_dragging is true, the element is released.

    /// _mouse_args holds the mouse arguments of the event that raised it.

    /// </summary>

    public class DragAndDropEventArgs
    {
        /// <summary>
        /// Only the two-argument constructor sets this, and it may pass null, so handlers must
        /// allow for MouseArgs being null.
        /// </summary>
        private MouseEventArgs _mouse_args;
        private bool _return_to_start;
        private bool _stop_dragging;

        /// <summary>

        /// The constructor for the drag and drop event arguments.

        /// The mouse arguments will be null.

        /// </summary>

        /// <param name="return_to_start">The element at the end of a mouse event will return to its starting point.</param>

        public DragAndDropEventArgs(bool return_to_start)
            : this(null, return_to_start)
        {

        }

        /// <summary>

        /// The constructor for the drag and drop event arguments.

        /// </summary>

        /// <param name="mouse_args">The mouse arguments for calculations.</param>

        /// <param name="return_to_start">The element at the end of a mouse event will return to its starting point.</param>

        public DragAndDropEventArgs(MouseEventArgs mouse_args, bool return_to_start)
        {
            _mouse_args = mouse_args;
            _return_to_start = return_to_start;
            // Every event starts out still dragging. A handler sets StopDragging to true to
            // release the element, and the drag object reads it right after the handler returns.
            _stop_dragging = false;
        }

        /// <summary>

        /// Provides access to the current mouse arguments.

        /// </summary>

        public MouseEventArgs MouseArgs
        {
            get { return _mouse_args; }
        }

        /// <summary>

        /// Provides access to a bool to control if the element dragged will return to its starting point after being released.

        /// </summary>

        public bool ReturnToStartingPoint
        {
            get { return _return_to_start; }
            // The value left here after the handlers run becomes the drag object's return flag,
            // whether or not the handler changed it.
            set { _return_to_start = value; }
        }

        /// <summary>

        /// Provides access to a bool to control if the element dragged will be released; if true, it stops dragging.

        /// </summary>

        public bool StopDragging
        {
            get { return _stop_dragging; }
            // Setting this during a move or press ends the drag at once, before the mouse button
            // is released.
            set { _stop_dragging = value; }
        }
    }
}
