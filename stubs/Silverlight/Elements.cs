// Stand-in for the Silverlight runtime: the element tree (plain objects, no measuring and no
// rendering). ActualWidth/ActualHeight are Width/Height; positions come from Canvas.Left/Top.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace System.Windows
{
	public class DependencyObject
	{
		internal readonly Dictionary<string, object> Attached = new Dictionary<string, object>();

		internal object GetAttached(string key, object unset)
		{
			return Attached.TryGetValue(key, out object v) ? v : unset;
		}
	}

	public enum Visibility { Visible, Collapsed }
	public enum HorizontalAlignment { Left, Center, Right, Stretch }
	public enum VerticalAlignment { Top, Center, Bottom, Stretch }
	public enum TextWrapping { NoWrap, Wrap }

	public struct Point
	{
		public Point(double x, double y) { X = x; Y = y; }
		public double X { get; set; }
		public double Y { get; set; }
	}

	public struct Thickness
	{
		public Thickness(double uniform) : this(uniform, uniform, uniform, uniform) { }
		public Thickness(double left, double top, double right, double bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
		public double Left { get; set; }
		public double Top { get; set; }
		public double Right { get; set; }
		public double Bottom { get; set; }
	}

	public struct Duration
	{
		public Duration(TimeSpan timeSpan) { TimeSpan = timeSpan; }
		public TimeSpan TimeSpan { get; }
	}

	public class PropertyPath
	{
		public PropertyPath(string path) { Path = path; }
		public string Path { get; }
	}

	public class ResourceDictionary : Dictionary<object, object> { }

	public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

	public class RoutedEventArgs : EventArgs
	{
		public object OriginalSource { get; internal set; }
	}

	public class UIElement : DependencyObject
	{
		internal UIElement VisualParent;

		public Visibility Visibility { get; set; }
		public double Opacity { get; set; } = 1;
		public bool IsHitTestVisible { get; set; } = true;

		public event MouseButtonEventHandler MouseLeftButtonDown;
		public event MouseButtonEventHandler MouseLeftButtonUp;
		public event MouseEventHandler MouseMove;

		/// <summary>The control's own part of a button release, before the handlers.</summary>
		protected virtual void OnMouseLeftButtonUp(MouseButtonEventArgs e) { }

		internal void RaiseMouse(string kind, MouseButtonEventArgs e)
		{
			if (kind == "down") MouseLeftButtonDown?.Invoke(this, e);
			else if (kind == "move") MouseMove?.Invoke(this, e);
			else
			{
				OnMouseLeftButtonUp(e);
				if (!e.Handled) MouseLeftButtonUp?.Invoke(this, e);
			}
		}

		/// <summary>
		/// Only Canvas.Left/Top of this element and its ancestors count, so transforms, margins and
		/// alignment have no effect here, unlike Silverlight.
		/// </summary>
		public GeneralTransform TransformToVisual(UIElement visual)
		{
			Point a = Offset(this), b = Offset(visual);
			return new GeneralTransform(a.X - b.X, a.Y - b.Y);
		}

		internal static Point Offset(UIElement e)
		{
			double x = 0, y = 0;
			for (; e != null; e = e.VisualParent)
			{
				x += (double)e.GetAttached("Canvas.Left", 0.0);
				y += (double)e.GetAttached("Canvas.Top", 0.0);
			}
			return new Point(x, y);
		}

		internal virtual IEnumerable<UIElement> VisualChildren { get { return Enumerable.Empty<UIElement>(); } }

		internal IEnumerable<UIElement> SelfAndDescendants()
		{
			yield return this;
			foreach (UIElement c in VisualChildren.ToList())
				foreach (UIElement d in c.SelfAndDescendants()) yield return d;
		}

		/// <summary>Makes this the child's parent: bindings refresh and Loaded comes when the tree is live.</summary>
		internal void Adopt(UIElement child)
		{
			if (child == null) return;
			child.VisualParent = this;
			FrameworkElement.RefreshBindings(child);
			UIElement top = this;
			while (top.VisualParent != null) top = top.VisualParent;
			if (Application.Current != null && top == Application.Current.RootVisual) FrameworkElement.JoinTree(child);
		}

		internal static void Orphan(UIElement child)
		{
			if (child == null) return;
			child.VisualParent = null;
			// Only IsLoaded is cleared: no Unloaded event exists here, whereas Silverlight raises
			// Unloaded on elements that leave the live tree.
			foreach (FrameworkElement fe in child.SelfAndDescendants().OfType<FrameworkElement>()) fe.IsLoaded = false;
		}
	}

	public class FrameworkElement : UIElement
	{
		internal Dictionary<string, object> NameScope;
		internal readonly List<KeyValuePair<PropertyInfo, string>> Bindings = new List<KeyValuePair<PropertyInfo, string>>();
		internal bool IsLoaded;
		private object dataContext;

		public string Name { get; set; }
		public double Width { get; set; } = double.NaN;
		public double Height { get; set; } = double.NaN;
		public double ActualWidth { get { return double.IsNaN(Width) ? 0 : Width; } }
		public double ActualHeight { get { return double.IsNaN(Height) ? 0 : Height; } }
		public Thickness Margin { get; set; }
		public HorizontalAlignment HorizontalAlignment { get; set; }
		public VerticalAlignment VerticalAlignment { get; set; }
		public ResourceDictionary Resources { get; } = new ResourceDictionary();
		public object Tag { get; set; }
		public DependencyObject Parent { get { return VisualParent; } }

		public object DataContext
		{
			get { return dataContext ?? (VisualParent as FrameworkElement)?.DataContext; }
			set { dataContext = value; RefreshBindings(this); }
		}

		public event RoutedEventHandler Loaded;

		public event EventHandler LayoutUpdated
		{
			// Handlers run after every item the dispatcher executes, whether or not anything
			// changed, rather than after a layout pass as in Silverlight.
			add { Dispatcher.Current.LayoutListeners.Add(new KeyValuePair<object, EventHandler>(this, value)); }
			remove { Dispatcher.Current.LayoutListeners.RemoveAll(l => l.Key == this && l.Value == value); }
		}

		/// <summary>Looks in the name scope of the nearest XAML component at or above this element.</summary>
		public object FindName(string name)
		{
			for (UIElement e = this; e != null; e = e.VisualParent)
			{
				Dictionary<string, object> scope = (e as FrameworkElement)?.NameScope;
				if (scope != null) return scope.TryGetValue(name, out object found) ? found : null;
			}
			return null;
		}

		internal static void JoinTree(UIElement root)
		{
			foreach (FrameworkElement fe in root.SelfAndDescendants().OfType<FrameworkElement>().Where(f => !f.IsLoaded))
			{
				fe.IsLoaded = true;
				Dispatcher.Current.Post(TimeSpan.Zero, () => fe.Loaded?.Invoke(fe, new RoutedEventArgs { OriginalSource = fe }));
			}
		}

		/// <summary>Applies each one-way {Binding} under root from its DataContext.</summary>
		internal static void RefreshBindings(UIElement root)
		{
			foreach (FrameworkElement fe in root.SelfAndDescendants().OfType<FrameworkElement>())
			{
				foreach (KeyValuePair<PropertyInfo, string> b in fe.Bindings)
				{
					object source = fe.DataContext;
					object value = source?.GetType().GetProperty(b.Value)?.GetValue(source);
					// Values are copied only when DataContext is set or the element is adopted. A
					// later change to a source property is not picked up, unlike Silverlight
					// bindings, which follow INotifyPropertyChanged.
					b.Key.SetValue(fe, b.Key.PropertyType == typeof(string) ? value?.ToString() : value);
				}
			}
		}
	}

	public class GeneralTransform
	{
		private readonly double dx, dy;

		internal GeneralTransform(double dx, double dy) { this.dx = dx; this.dy = dy; }

		public Point Transform(Point point) { return new Point(point.X + dx, point.Y + dy); }
	}
}

namespace System.Windows.Input
{
	public delegate void MouseEventHandler(object sender, MouseEventArgs e);
	public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);

	public class MouseEventArgs : RoutedEventArgs
	{
		internal Point Position;

		public Point GetPosition(UIElement relativeTo)
		{
			Point o = UIElement.Offset(relativeTo);
			return new Point(Position.X - o.X, Position.Y - o.Y);
		}
	}

	public class MouseButtonEventArgs : MouseEventArgs
	{
		public bool Handled { get; set; }
	}
}

namespace System.Windows.Media
{
	public class FontFamily
	{
		public FontFamily(string familyName) { Source = familyName; }
		public string Source { get; }
	}

	/// <summary>Holds a colour name only: nothing is painted.</summary>
	public class Brush
	{
		public Brush(string color) { Color = color; }
		public string Color { get; }
	}

	public class ImageSource { }
	public class Transform { }
}

namespace System.Windows.Media.Imaging
{
	public class BitmapSource : ImageSource { }

	public class BitmapImage : BitmapSource
	{
		/// <summary>
		/// The stream is ignored and no image is decoded, unlike Silverlight, which reads the
		/// picture from it.
		/// </summary>
		public void SetSource(IO.Stream streamSource) { }
	}

	/// <summary>Holds no pixels: there is no renderer.</summary>
	public class WriteableBitmap : BitmapSource
	{
		public WriteableBitmap(UIElement element, Transform transform) { }
	}
}

namespace System.Windows.Documents
{
	public class FontSource
	{
		/// <summary>
		/// The stream is ignored and no font is loaded from it, unlike Silverlight.
		/// </summary>
		public FontSource(IO.Stream stream) { }
	}

	public class Inline : DependencyObject
	{
		public double FontSize { get; set; }
	}

	public class Run : Inline
	{
		public string Text { get; set; }
	}

	public class InlineCollection : Collection<Inline> { }
}

namespace System.Windows.Shapes
{
	public class Shape : FrameworkElement
	{
		public Media.Brush Fill { get; set; }
	}

	public class Rectangle : Shape { }
	public class Path : Shape { }
}

namespace System.Windows.Ink
{
	public class Stroke { }
}

namespace System.Windows.Automation
{
	public static class AutomationProperties { }
}
