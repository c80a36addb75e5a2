// Stand-in for the Silverlight 1.1 plug-in runtime (System.Windows.Media, .Animation, .Shapes and
// .Input): only the members the project calls. Nothing is drawn.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace System.Windows.Media
{
    public record struct Color(byte A, byte R, byte G, byte B)
    {
        public static Color FromRgb(byte r, byte g, byte b)
        {
            return new Color(255, r, g, b);
        }
    }

    public static class Colors
    {
        public static Color Black { get { return Color.FromRgb(0, 0, 0); } }
        public static Color White { get { return Color.FromRgb(255, 255, 255); } }
        public static Color Green { get { return Color.FromRgb(0, 128, 0); } }
        public static Color Cyan { get { return Color.FromRgb(0, 255, 255); } }
    }

    public class Brush
    {
    }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; private set; }
    }

    public enum Stretch
    {
        /// <summary>
        /// The only member here; the platform's Stretch also has Fill, Uniform and UniformToFill.
        /// </summary>
        None
    }

    public enum SweepDirection
    {
        Counterclockwise,
        Clockwise
    }

    public class PathGeometry
    {
        public PathFigureCollection Figures { get; set; }
    }

    public class PathFigureCollection : List<PathFigure>
    {
    }

    public class PathFigure
    {
        public Point StartPoint { get; set; }
        public bool IsClosed { get; set; }
        public PathSegmentCollection Segments { get; set; }
    }

    public class PathSegment
    {
    }

    public class PathSegmentCollection : List<PathSegment>
    {
    }

    public class ArcSegment : PathSegment
    {
        public Point Size { get; set; }
        public Point Point { get; set; }
        public SweepDirection SweepDirection { get; set; }
    }

    public class LineSegment : PathSegment
    {
        public Point Point { get; set; }
    }
}

namespace System.Windows.Media.Animation
{
    public class DoubleAnimation : DependencyObject
    {
        public double To { get; set; }
    }

    /// <summary>
    /// Begin sets each animation's To on the target at once; Completed comes from the clock.
    /// </summary>
    public class Storyboard : DependencyObject
    {
        public static readonly DependencyProperty TargetNameProperty = new DependencyProperty(typeof(string), null);
        public static readonly DependencyProperty TargetPropertyProperty = new DependencyProperty(typeof(string), null);
        internal FrameworkElement Owner;
        private int _run;

        public Storyboard()
        {
            Children = new Collection<DoubleAnimation>();
        }

        public Collection<DoubleAnimation> Children { get; private set; }

        public event EventHandler Completed;

        public void Begin()
        {
            DependencyObject target = (DependencyObject)Owner.FindName((string)GetValue(TargetNameProperty));
            foreach (DoubleAnimation animation in Children)
                target.SetValue(XamlReader.AttachedProperty(((string)animation.GetValue(TargetPropertyProperty)).Trim('(', ')')), animation.To);
            int run = ++_run;
            PluginClock.Post(0, delegate
            {
                if (run == _run && Completed != null)
                    Completed(this, EventArgs.Empty);
            });
        }

        /// <summary>
        /// This only drops the pending Completed and leaves every To value set on the target,
        /// unlike the platform's Stop, which returns the animated properties to their values from
        /// before Begin.
        /// </summary>
        public void Stop()
        {
            _run++;
        }

        internal override IEnumerable<DependencyObject> LogicalChildren
        {
            get { return Children; }
        }
    }
}

namespace System.Windows.Shapes
{
    public class Shape : FrameworkElement
    {
        public Brush Fill { get; set; }
        public Brush Stroke { get; set; }
        public double StrokeThickness { get; set; }
    }

    public class Rectangle : Shape
    {
    }

    public class Path : Shape
    {
        public PathGeometry Data { get; set; }
    }
}

namespace System.Windows.Input
{
    public delegate void MouseEventHandler(object sender, MouseEventArgs e);

    public class MouseEventArgs : EventArgs
    {
        private readonly Point _page_point;

        internal MouseEventArgs(Point page_point)
        {
            _page_point = page_point;
        }

        /// <summary>
        /// The page point less the element's offset on the page.
        /// </summary>
        public Point GetPosition(FrameworkElement relative_to)
        {
            // A null element throws here, unlike the platform's GetPosition(null), which gives the
            // point relative to the plug-in's root.
            Point offset = relative_to.PageOffset();
            return new Point(_page_point.X - offset.X, _page_point.Y - offset.Y);
        }
    }
}

namespace System.Windows.Ink
{
    // The project's files name this namespace in their using lines; nothing in it is called.
    internal static class NamespaceHolder
    {
    }
}
