// Stand-in for the Silverlight 1.1 plug-in runtime (System.Windows.Controls): only the members the
// project calls.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace System.Windows.Controls
{
    public class Canvas : FrameworkElement
    {
        public static readonly DependencyProperty LeftProperty = new DependencyProperty(typeof(double), 0d);
        public static readonly DependencyProperty TopProperty = new DependencyProperty(typeof(double), 0d);
        public static readonly DependencyProperty ZIndexProperty = new DependencyProperty(typeof(int), 0);

        public Canvas()
        {
            Children = new ElementCollection(this);
            Resources = new ResourceCollection(this);
        }

        public ElementCollection Children { get; private set; }
        public ResourceCollection Resources { get; private set; }

        internal override IEnumerable<DependencyObject> LogicalChildren
        {
            get { return Children.Concat<DependencyObject>(Resources); }
        }
    }

    /// <summary>
    /// Resources of a canvas; a storyboard finds its target by name from the canvas that holds it.
    /// </summary>
    public class ResourceCollection : Collection<DependencyObject>
    {
        private readonly FrameworkElement _owner;

        internal ResourceCollection(FrameworkElement owner)
        {
            _owner = owner;
        }

        protected override void InsertItem(int index, DependencyObject item)
        {
            base.InsertItem(index, item);
            if (item is Storyboard)
                ((Storyboard)item).Owner = _owner;
        }
    }

    public class Control : FrameworkElement
    {
        internal FrameworkElement Root;

        /// <summary>
        /// Parses the control's XAML and makes the control the parent of the root it returns.
        /// </summary>
        protected FrameworkElement InitializeFromXaml(string xaml)
        {
            Root = XamlReader.Load(xaml);
            Root.Parent = this;
            return Root;
        }

        internal override IEnumerable<DependencyObject> LogicalChildren
        {
            get { return Root == null ? Enumerable.Empty<DependencyObject>() : new DependencyObject[] { Root }; }
        }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
    }

    public class Image : FrameworkElement
    {
        public Uri Source { get; set; }
        public Stretch Stretch { get; set; }

        /// <summary>
        /// Takes a part of a downloaded zip; a missing part throws.
        /// </summary>
        public void SetSource(Downloader downloader, string part)
        {
            using (ZipArchive zip = new ZipArchive(new MemoryStream(downloader.Data)))
                if (zip.GetEntry(part) == null)
                    throw new ArgumentException("The download has no part " + part + ".");
            Source = new Uri(part, UriKind.Relative);
        }
    }
}
