using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace Silverlight.Controls
{
    /// <summary>

    /// Drag and drop data for attaching custom events to draggable items.

    /// </summary>

    public class DragAndDrop
    {
        //a framework element for the root of the canvas
        private FrameworkElement _root;

        //a RECTANGLE (or anything) that is currently being dragged
        private FrameworkElement _current_element;

        //a bool, to give the option to center the dragged element on the mouse down event
        private bool _center_on_mouse_down;

        //a STARTING POINT to return the dragged element to when the drag is released
        private Point _starting_point;

        //an OFFSET so the rectangle follows the mouse correctly
        private Point _offset;

        //a bool to indicate whether the current element should return to its starting NODE or stay in place on mouse up
        private bool _return_to_start;

        //a bool set by the constructor or ReturnToStart, that every drag starts from
        private bool _return_to_start_setting;

        //a bool to indicate if there is something being dragged
        private bool _is_dragging;

        /// <summary>

        /// A custom event that is called when an element is clicked.

        /// </summary>

        private event DragAndDropEventHandler _custom_mouse_down;

        /// <summary>

        /// A custom event that is called when the mouse moves from a clicked element.

        /// </summary>

        private event DragAndDropEventHandler _custom_mouse_move;

        /// <summary>

        /// A custom event that is called when the mouse is released from a clicked element.

        /// </summary>

        private event DragAndDropEventHandler _custom_mouse_up;

        /// <summary>

        /// Gets and sets a bool to indicate if the element dragged should be centered on the mouse down automatically before executing anything else.

        /// </summary>

        public bool CenterOnMouseDown
        {
            set { _center_on_mouse_down = value; }
            get { return _center_on_mouse_down; }
        }

        /// <summary>

        /// Gets and sets the framework element that is the root element of the UI.

        /// </summary>

        public FrameworkElement RootElement
        {
            set { _root = value; }
            get { return _root; }
        }

        /// <summary>

        /// Adds a custom mouse down event (like DragAndDrop_MouseDown). This is called when the mouse gets pressed on the element.

        /// </summary>

        public event DragAndDropEventHandler CustomMouseDown
        {
            add { _custom_mouse_down += value; }
            remove { _custom_mouse_down -= value; }
        }

        /// <summary>

        /// Adds a custom mouse move event (like DragAndDrop_MouseMove). This is called when the mouse moves from the element.

        /// </summary>

        public event DragAndDropEventHandler CustomMouseMove
        {
            add { _custom_mouse_move += value; }
            remove { _custom_mouse_move -= value; }
        }

        /// <summary>

        /// Adds a custom mouse up event (like DragAndDrop_MouseUp). This is called when the mouse is released from the element.

        /// </summary>

        public event DragAndDropEventHandler CustomMouseUp
        {
            add { _custom_mouse_up += value; }
            remove { _custom_mouse_up -= value; }
        }

        /// <summary>

        /// Gets and sets a bool to indicate if the element should return to its starting point after its dragging operation is done.

        /// </summary>

        public bool ReturnToStart
        {
            set { _return_to_start = _return_to_start_setting = value; }
            get { return _return_to_start; }
        }

        /// <summary>

        /// Allows drag and drop capability.

        /// </summary>

        public DragAndDrop() : this(false, false)
        {
            
        }

        /// <summary>

        /// Allows drag and drop capability.

        /// </summary>

        /// <param name="center_on_mouse_down">Indicates if the element should be centered on the mouse down event automatically before anything else.</param>

        /// <param name="return_to_start">Indicates if the element should return to its starting point after the dragging operation is done.</param>

        public DragAndDrop(bool center_on_mouse_down, bool return_to_start)
        {
            _center_on_mouse_down = center_on_mouse_down;
            _return_to_start = _return_to_start_setting = return_to_start;
            _is_dragging = false;
            _current_element = null;
            _root = null;
        }

        /// <summary>

        /// Makes an element draggable, either with the ability to return, center, or not.

        /// Also sets the _root of the drag and drop data.

        /// </summary>

        /// <param name="elem">A framework element to make draggable.</param>

        public void MakeDraggable(FrameworkElement elem)
        {
            if (_root == null)
            {
                FrameworkElement parent = elem.Parent as FrameworkElement;

                // Walks up to the topmost ancestor so that move and release are still seen when
                // the pointer leaves the dragged element. This expects elem to have a parent.
                while (parent.Parent != null)
                    parent = parent.Parent as FrameworkElement;

                // The root is resolved and hooked only once. Later elements reuse it even if they
                // sit in a different tree.
                _root = parent;
                _root.MouseMove += new MouseEventHandler(MouseMove);
                _root.MouseLeftButtonUp += new MouseEventHandler(MouseLeftButtonUp);
            }

            // Only the press is hooked per element. Move and release come from the root, which
            // serves every draggable element.
            elem.MouseLeftButtonDown += new MouseEventHandler(MouseLeftButtonDown);
        }

        /// <summary>

        /// Removes an element from being draggable.

        /// </summary>

        public void RemoveDraggable(FrameworkElement elem)
        {
            // Removing a new delegate works because delegates built from the same instance method
            // compare equal.
            elem.MouseLeftButtonDown -= new MouseEventHandler(MouseLeftButtonDown);
        }

        /// <summary>

        /// Executes when one of the main elements is clicked; calls the custom event for the mouse down, if there was one attached.

        /// </summary>

        void MouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            // Only one element can be dragged at a time. Presses on other elements are ignored
            // until the drag ends.
            if (_is_dragging)
                return;

            FrameworkElement elem = (sender as FrameworkElement);

            FrameworkElement parent = (FrameworkElement)elem.Parent;

            _current_element = elem;

            //pick a starting point for the elem
            _starting_point = new Point(
                (double)elem.GetValue(Canvas.LeftProperty),
                (double)elem.GetValue(Canvas.TopProperty)
            );

            // Centering happens before the offset is taken, so the offset becomes half the size.
            // For example, with a width of 40 and the pointer at x 200, Left becomes 180 and the
            // offset X is 20.
            if (_center_on_mouse_down)
            {
                double left = e.GetPosition(parent).X - elem.ActualWidth / 2;
                double top = e.GetPosition(parent).Y - elem.ActualHeight / 2;

                elem.SetValue(Canvas.TopProperty, top);
                elem.SetValue(Canvas.LeftProperty, left);
            }

            _offset = new Point();
            // This is the distance from the element's top-left corner to the pointer. For example,
            // with Left at 100 and the pointer at 130, the offset is 30, so a move to 150 places
            // Left at 120 and keeps the same grip point.
            _offset.X = Math.Abs(Convert.ToDouble(elem.GetValue(Canvas.LeftProperty)) - e.GetPosition(parent).X);
            _offset.Y = Math.Abs(Convert.ToDouble(elem.GetValue(Canvas.TopProperty)) - e.GetPosition(parent).Y);

            _is_dragging = true;

            // Capturing the mouse keeps move and release events coming to this element even when
            // the pointer is outside it.
            _current_element.CaptureMouse();

            // A press passes the return flag this drag starts from, set by the constructor or
            // ReturnToStart; a handler may change it through ReturnToStartingPoint.
            DragAndDropEventArgs drag = new DragAndDropEventArgs(e, _return_to_start_setting);

            if (_custom_mouse_down != null)
                _custom_mouse_down(elem, drag);

            ExecuteEventArgs(drag);

        } //MouseLeftButtonDown

        /// <summary>

        /// Called on a mouse move -- moves the dragged element and executes the custom mouse move event, if any.

        /// </summary>

        void MouseMove(object sender, MouseEventArgs e)
        {
            if (_is_dragging)
            {
                FrameworkElement elem = _current_element;

                FrameworkElement parent = (FrameworkElement)elem.Parent;

                // The position is taken relative to the parent canvas because Canvas.Left and
                // Canvas.Top are measured against it.
                Point ptSlide = e.GetPosition(parent);

                elem.SetValue(Canvas.LeftProperty, ptSlide.X - _offset.X);
                elem.SetValue(Canvas.TopProperty, ptSlide.Y - _offset.Y);

                // The current return flag is passed in, so a handler's earlier choice carries over
                // unless it is changed.
                DragAndDropEventArgs drag = new DragAndDropEventArgs(e, _return_to_start);

                if (_custom_mouse_move != null)
                    _custom_mouse_move(elem, drag);

                ExecuteEventArgs(drag);
            }
        }//MouseMove

        /// <summary>

        /// Called on a mouse up -- executes the custom event, if any, for the mouse up on the current element.

        /// </summary>

        void MouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            // A release with no drag in progress, such as after a handler stopped it, is ignored.
            if (_is_dragging)
            {
                FrameworkElement elem = _current_element;

                DragAndDropEventArgs drag = new DragAndDropEventArgs(e, _return_to_start);

                if (_custom_mouse_up != null)
                    _custom_mouse_up(elem, drag);

                ExecuteEventArgs(drag);

                // A handler may already have ended the drag through StopDragging. Stopping again
                // would dereference the now-null current element.
                if (_is_dragging)
                    StopDragging();
            }
        }

        /// <summary>

        /// Called from the other bound mouse events to complete return and stop dragging variables based on drag actions.

        /// </summary>

        /// <param name="event_args">Determines if the dragging element should be affected.</param>

        private void ExecuteEventArgs(DragAndDropEventArgs event_args)
        {
            // The flag from the arguments is stored first, so stopping uses the handler's choice.
            _return_to_start = event_args.ReturnToStartingPoint;

            if (event_args.StopDragging)
                StopDragging();
        }

        /// <summary>

        /// Returns the dragged element to its starting point.

        /// </summary>

        private void ReturnToStartPoint()
        {
            _current_element.SetValue(Canvas.TopProperty, _starting_point.Y);
            _current_element.SetValue(Canvas.LeftProperty, _starting_point.X);
        }

        /// <summary>

        /// Stops dragging, on whether or not it should return to the starting point, and releases the drag bools and element data.

        /// </summary>

        private void StopDragging()
        {
            // The element is released from capture before it is moved back, and it is cleared
            // last, because ReturnToStartPoint uses it.
            _current_element.ReleaseMouseCapture();

            if (_return_to_start)
                ReturnToStartPoint();

            _is_dragging = false;
            // The flag is reset after every drag to the one set by the constructor or ReturnToStart.
            _return_to_start = _return_to_start_setting;
            _current_element = null;
        }

    } //DragAndDrop
}
