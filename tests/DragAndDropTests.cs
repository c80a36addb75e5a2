/*
 * Tests DragAndDrop on one 40 by 40 rectangle in an inner canvas offset by 10,20 on the page, each
 * test with a new window and a new DragAndDrop. A press on a draggable element starts the drag,
 * each move sets Canvas.Left and Canvas.Top so the element keeps the offset at which it was
 * gripped, and the release ends it; the Custom handlers see each step and can set
 * ReturnToStartingPoint or StopDragging. The assembly attribute turns off parallel test runs for
 * the whole assembly, so the plugin and page tests run one after another.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using Silverlight.Controls;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class DragAndDropTests : System.IDisposable
    {
        // A 40x40 rectangle at 100,100 in a canvas that sits at 10,20 on the page.
        private readonly PluginWindow _window = new PluginWindow(System.AppContext.BaseDirectory);
        private readonly Rectangle _rect = new Rectangle() { Width = 40, Height = 40 };
        private readonly DragAndDrop _drag = new DragAndDrop();

        public DragAndDropTests()
        {
            Canvas root = new Canvas();
            Canvas inner = new Canvas();
            inner.SetValue(Canvas.LeftProperty, 10);
            inner.SetValue(Canvas.TopProperty, 20);
            root.Children.Add(inner);
            inner.Children.Add(_rect);
            _rect.SetValue(Canvas.LeftProperty, 100);
            _rect.SetValue(Canvas.TopProperty, 100);
            _window.Load(root);
            _drag.MakeDraggable(_rect);
        }

        public void Dispose()
        {
            _window.Close();
        }

        private Point Left_Top()
        {
            return new Point((double)_rect.GetValue(Canvas.LeftProperty), (double)_rect.GetValue(Canvas.TopProperty));
        }

        // Points given in the inner canvas, delivered as page points.
        private void Press(double x, double y) { _window.Press(_rect, new Point(x + 10, y + 20)); }
        private void Move(double x, double y) { _window.Move(new Point(x + 10, y + 20)); }
        private void Release(double x, double y) { _window.Release(new Point(x + 10, y + 20)); }

        [Fact]
        public void The_element_follows_the_pointer_at_its_grip_and_the_handlers_get_it()
        {
            List<string> calls = new List<string>();
            _drag.CustomMouseDown += (s, a) => calls.Add("down " + (s == _rect) + " " + a.MouseArgs.GetPosition(_rect.Parent).X);
            _drag.CustomMouseMove += (s, a) => calls.Add("move " + (s == _rect) + " " + a.MouseArgs.GetPosition(_rect.Parent).X);
            _drag.CustomMouseUp += (s, a) => calls.Add("up " + (s == _rect) + " " + a.MouseArgs.GetPosition(_rect.Parent).X);

            // The press at 130,110 grips the rectangle 30,10 from its corner at 100,100, so a move
            // to 150,150 puts the corner at 120,140.
            Press(130, 110);
            Move(150, 150);
            Assert.Equal(new Point(120, 140), Left_Top());
            // The release reports its point to CustomMouseUp but does not move the element, and
            // moves after it are ignored.
            Release(160, 150);

            Assert.Equal(new Point(120, 140), Left_Top());
            // Each handler gets the rectangle as sender and the pointer through MouseArgs.
            Assert.Equal(new[] { "down True 130", "move True 150", "up True 160" }, calls);
            Move(300, 300);
            Assert.Equal(new Point(120, 140), Left_Top());
        }

        [Fact]
        public void CenterOnMouseDown_centres_the_element_under_the_pointer()
        {
            _drag.CenterOnMouseDown = true;
            // The grip becomes the centre: 200 - 20 = 180 on both axes, and the next move keeps
            // that grip.
            Press(200, 200);
            Assert.Equal(new Point(180, 180), Left_Top());
            Move(210, 200);
            Assert.Equal(new Point(190, 180), Left_Top());
        }

        [Fact]
        public void ReturnToStart_sends_the_element_back_after_every_drag()
        {
            _drag.ReturnToStart = true;
            Press(130, 110);
            Move(150, 150);
            Release(150, 150);
            // The second drag starts again from 100,100 and grips anew.
            Assert.Equal(new Point(100, 100), Left_Top());

            Press(130, 110);
            Move(200, 200);
            Release(200, 200);
            Assert.Equal(new Point(100, 100), Left_Top());
        }

        [Fact]
        public void A_handler_returns_the_element_or_stops_the_drag()
        {
            // The flag set in CustomMouseUp sends the element back once the drag ends.
            _drag.CustomMouseUp += (s, a) => a.ReturnToStartingPoint = true;
            Press(130, 110);
            Move(150, 150);
            Release(150, 150);
            Assert.Equal(new Point(100, 100), Left_Top());

            // The up handler stays attached; on the first move both flags return the rectangle and
            // end the drag at once.
            _drag.CustomMouseMove += (s, a) => a.StopDragging = a.ReturnToStartingPoint = true;
            Press(130, 110);
            Move(150, 150);
            Assert.Equal(new Point(100, 100), Left_Top());

            DragAndDrop stopping = new DragAndDrop();
            Rectangle other = new Rectangle();
            ((Canvas)_rect.Parent).Children.Add(other);
            stopping.MakeDraggable(other);
            stopping.CustomMouseMove += (s, a) => a.StopDragging = true;
            // With no position set, the press at page 15,25, which is 5,5 in the canvas, and the
            // first move, to 25,25, leave it at 20,20: the move that sets StopDragging still
            // applies, and the next is ignored.
            _window.Press(other, new Point(15, 25));
            _window.Move(new Point(35, 45));
            _window.Move(new Point(95, 95));
            Assert.Equal(new Point(20, 20), new Point((double)other.GetValue(Canvas.LeftProperty), (double)other.GetValue(Canvas.TopProperty)));
        }

        [Fact]
        public void RemoveDraggable_stops_presses_from_dragging()
        {
            _drag.RemoveDraggable(_rect);
            Press(130, 110);
            Move(150, 150);
            Release(150, 150);
            Assert.Equal(new Point(100, 100), Left_Top());
        }
    }
}
