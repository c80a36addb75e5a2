// Stand-in for the Silverlight 1.1 browser plug-in runtime (System.Windows): only the members the
// project calls. Nothing is rendered; the element tree and its values are kept so the code runs.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Input;

namespace System.Windows
{
    public class DependencyProperty
    {
        internal readonly Type PropertyType;
        internal readonly object DefaultValue;

        internal DependencyProperty(Type property_type, object default_value)
        {
            PropertyType = property_type;
            DefaultValue = default_value;
        }
    }

    public class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> _values = new Dictionary<DependencyProperty, object>();

        public object GetValue(DependencyProperty property)
        {
            return _values.TryGetValue(property, out object value) ? value : property.DefaultValue;
        }

        /// <summary>
        /// Stores the value converted to the property's type, so an int Canvas.Left is kept as a double.
        /// </summary>
        public void SetValue(DependencyProperty property, object value)
        {
            if (value is IConvertible && !property.PropertyType.IsInstanceOfType(value))
                value = Convert.ChangeType(value, property.PropertyType, CultureInfo.InvariantCulture);
            _values[property] = value;
        }

        /// <summary>
        /// Children, inner trees and resources, as FindName and Loaded walk them.
        /// </summary>
        internal virtual IEnumerable<DependencyObject> LogicalChildren
        {
            get { return Enumerable.Empty<DependencyObject>(); }
        }
    }

    public class FrameworkElement : DependencyObject
    {
        public static readonly DependencyProperty NameProperty = new DependencyProperty(typeof(string), null);

        public FrameworkElement Parent { get; internal set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double ActualWidth { get { return Width; } }
        public double ActualHeight { get { return Height; } }
        internal bool IsLoaded;

        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        public event EventHandler Loaded;
        public event MouseEventHandler MouseLeftButtonDown;
        public event MouseEventHandler MouseMove;
        public event MouseEventHandler MouseLeftButtonUp;

        /// <summary>
        /// Searches this element's subtree and its resources.
        /// </summary>
        public object FindName(string name)
        {
            return Find(this, name);
        }

        private static DependencyObject Find(DependencyObject element, string name)
        {
            if ((string)element.GetValue(NameProperty) == name)
                return element;
            foreach (DependencyObject child in element.LogicalChildren)
            {
                DependencyObject found = Find(child, name);
                if (found != null)
                    return found;
            }
            return null;
        }

        public void CaptureMouse()
        {
            PluginWindow.Current.Captured = this;
        }

        public void ReleaseMouseCapture()
        {
            if (PluginWindow.Current.Captured == this)
                PluginWindow.Current.Captured = null;
        }

        internal void RaiseLoaded()
        {
            IsLoaded = true;
            List<FrameworkElement> children = LogicalChildren.OfType<FrameworkElement>().ToList();
            if (Loaded != null)
                Loaded(this, EventArgs.Empty);
            foreach (FrameworkElement child in children)
                child.RaiseLoaded();
        }

        /// <summary>
        /// Raises the mouse event on this element, then on each ancestor up to the root.
        /// </summary>
        internal void RaiseMouse(int kind, MouseEventArgs e)
        {
            for (FrameworkElement element = this; element != null; element = element.Parent)
            {
                MouseEventHandler handler = kind == 0 ? element.MouseLeftButtonDown : kind == 1 ? element.MouseMove : element.MouseLeftButtonUp;
                if (handler != null)
                    handler(element, e);
            }
        }

        /// <summary>
        /// The element's offset on the page: its Canvas.Left/Top and those of its ancestors.
        /// </summary>
        internal Point PageOffset()
        {
            Point offset = new Point();
            for (FrameworkElement element = this; element != null; element = element.Parent)
            {
                offset.X += (double)element.GetValue(Controls.Canvas.LeftProperty);
                offset.Y += (double)element.GetValue(Controls.Canvas.TopProperty);
            }
            return offset;
        }
    }

    /// <summary>
    /// Children of a canvas: adding sets the Parent and raises Loaded when the canvas is loaded.
    /// </summary>
    public class ElementCollection : Collection<FrameworkElement>
    {
        private readonly FrameworkElement _owner;

        internal ElementCollection(FrameworkElement owner)
        {
            _owner = owner;
        }

        protected override void InsertItem(int index, FrameworkElement item)
        {
            base.InsertItem(index, item);
            item.Parent = _owner;
            if (_owner.IsLoaded)
                item.RaiseLoaded();
        }

        protected override void RemoveItem(int index)
        {
            this[index].Parent = null;
            base.RemoveItem(index);
        }
    }

    public struct Point
    {
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }
    }

    public delegate void ErrorEventHandler(object sender, ErrorEventArgs e);

    public class ErrorEventArgs : EventArgs
    {
        internal ErrorEventArgs(string message)
        {
            ErrorMessage = message;
        }

        public string ErrorMessage { get; private set; }
    }

    /// <summary>
    /// Reads a file under the window's site folder; completion comes from the clock.
    /// </summary>
    public class Downloader
    {
        private Uri _uri;
        internal byte[] Data;

        public event EventHandler Completed;
        public event ErrorEventHandler DownloadFailed;

        public void Open(string verb, Uri uri)
        {
            _uri = uri;
        }

        public void Send()
        {
            string file = Path.Combine(PluginWindow.Current == null ? AppContext.BaseDirectory : PluginWindow.Current.SiteFolder, _uri.OriginalString);
            PluginClock.Post(0, delegate
            {
                if (!File.Exists(file))
                {
                    if (DownloadFailed != null)
                        DownloadFailed(this, new ErrorEventArgs("Download of " + _uri + " failed: not found."));
                    return;
                }
                Data = File.ReadAllBytes(file);
                if (Completed != null)
                    Completed(this, EventArgs.Empty);
            });
        }
    }

    /// <summary>
    /// The one clock of the process. Callbacks run only when the caller advances it, in the
    /// context of the window that posted them; those of a closed or reloaded page are dropped.
    /// </summary>
    public static class PluginClock
    {
        private static readonly PriorityQueue<Action, (long, long)> _queue = new PriorityQueue<Action, (long, long)>();
        private static long _posted;

        /// <summary>
        /// Milliseconds since the unix epoch.
        /// </summary>
        public static long Now { get; private set; } = 1199145600000;

        internal static void Post(long delay, Action action)
        {
            PluginWindow window = PluginWindow.Current;
            int page = window == null ? 0 : window.Page;
            _queue.Enqueue(delegate
            {
                if (window == null)
                    action();
                else if (!window.Closed && window.Page == page)
                    window.Run(action);
            }, (Now + delay, _posted++));
        }

        public static void Advance(long milliseconds)
        {
            long end = Now + milliseconds;
            while (_queue.TryPeek(out Action action, out (long due, long) key) && key.due <= end)
            {
                _queue.Dequeue();
                Now = Math.Max(Now, key.due);
                action();
            }
            Now = end;
        }
    }

    /// <summary>
    /// A plug-in window of the browser: one browser session, a loaded page and the mouse.
    /// </summary>
    public class PluginWindow
    {
        [ThreadStatic]
        private static PluginWindow _current;
        internal readonly object Session = new object();
        internal readonly string SiteFolder;
        internal int Page;
        internal bool Closed;
        internal FrameworkElement Captured;
        private FrameworkElement _pressed;

        public PluginWindow(string site_folder)
        {
            SiteFolder = site_folder;
        }

        internal static PluginWindow Current
        {
            get { return _current; }
        }

        public FrameworkElement Root { get; private set; }

        /// <summary>
        /// Runs the action as this window's code, so what it starts belongs to the window.
        /// </summary>
        public void Run(Action action)
        {
            PluginWindow previous = _current;
            _current = this;
            try
            {
                action();
            }
            finally
            {
                _current = previous;
            }
        }

        /// <summary>
        /// Loads a XAML file of the site as the page; the previous page's timers and callbacks stop.
        /// </summary>
        public void Load(string xaml_file)
        {
            Run(delegate { Load(XamlReader.Load(File.ReadAllText(Path.Combine(SiteFolder, xaml_file)))); });
        }

        public void Load(FrameworkElement root)
        {
            Run(delegate
            {
                Page++;
                Root = root;
                Captured = null;
                root.RaiseLoaded();
            });
        }

        public void Close()
        {
            Closed = true;
        }

        public void Press(FrameworkElement element, Point page_point)
        {
            _pressed = element;
            Run(delegate { element.RaiseMouse(0, new MouseEventArgs(page_point)); });
        }

        public void Move(Point page_point)
        {
            Run(delegate { (Captured ?? _pressed ?? Root).RaiseMouse(1, new MouseEventArgs(page_point)); });
        }

        public void Release(Point page_point)
        {
            Run(delegate { (Captured ?? _pressed ?? Root).RaiseMouse(2, new MouseEventArgs(page_point)); });
            _pressed = null;
        }
    }
}
