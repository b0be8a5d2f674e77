// Stand-in for the Silverlight runtime: the controls the app uses, as plain objects. A button
// does its own part of a click in OnMouseLeftButtonUp; navigation is written to the host's log.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace System.Windows.Controls
{
	public enum Orientation { Vertical, Horizontal }

	public class UIElementCollection : Collection<UIElement>
	{
		private readonly Panel owner;

		internal UIElementCollection(Panel owner) { this.owner = owner; }

		protected override void InsertItem(int index, UIElement item)
		{
			base.InsertItem(index, item);
			owner.Adopt(item);
			owner.OnChildAdded(item);
		}

		protected override void RemoveItem(int index)
		{
			UIElement.Orphan(this[index]);
			base.RemoveItem(index);
		}

		protected override void ClearItems()
		{
			foreach (UIElement e in this) UIElement.Orphan(e);
			base.ClearItems();
		}
	}

	public class Panel : FrameworkElement
	{
		public Panel() { Children = new UIElementCollection(this); }

		public UIElementCollection Children { get; }

		protected internal virtual void OnChildAdded(UIElement child) { }

		internal override IEnumerable<UIElement> VisualChildren { get { return Children; } }
	}

	public class Canvas : Panel
	{
		public static void SetLeft(UIElement element, double length) { element.Attached["Canvas.Left"] = length; }
		public static double GetLeft(UIElement element) { return (double)element.GetAttached("Canvas.Left", 0.0); }
		public static void SetTop(UIElement element, double length) { element.Attached["Canvas.Top"] = length; }
		public static double GetTop(UIElement element) { return (double)element.GetAttached("Canvas.Top", 0.0); }
		public static void SetZIndex(UIElement element, int value) { element.Attached["Canvas.ZIndex"] = value; }
	}

	public class StackPanel : Panel
	{
		public Orientation Orientation { get; set; }
	}

	public class Grid : Panel { }

	public class Border : FrameworkElement
	{
		private UIElement child;

		public UIElement Child
		{
			get { return child; }
			set { Orphan(child); child = value; Adopt(value); }
		}

		internal override IEnumerable<UIElement> VisualChildren { get { return child == null ? base.VisualChildren : new[] { child }; } }
	}

	public class Control : FrameworkElement
	{
		public FontFamily FontFamily { get; set; }
	}

	public class ContentControl : Control
	{
		private object content;

		public object Content
		{
			get { return content; }
			set { Orphan(content as UIElement); content = value; Adopt(value as UIElement); }
		}

		internal override IEnumerable<UIElement> VisualChildren { get { return content is UIElement e ? new[] { e } : base.VisualChildren; } }
	}

	public class UserControl : Control
	{
		private UIElement content;

		public UIElement Content
		{
			get { return content; }
			set { Orphan(content); content = value; Adopt(value); }
		}

		internal override IEnumerable<UIElement> VisualChildren { get { return content == null ? base.VisualChildren : new[] { content }; } }
	}

	public class Button : ButtonBase { }

	public class HyperlinkButton : ButtonBase
	{
		public Uri NavigateUri { get; set; }
		public string TargetName { get; set; }

		protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonUp(e);
			if (NavigateUri != null) Silverlight.Driver.Write("Navigate: " + NavigateUri + " in " + TargetName);
		}
	}

	public class ToolTip : ContentControl { }

	public static class ToolTipService
	{
		public static void SetToolTip(DependencyObject element, object value) { element.Attached["ToolTipService.ToolTip"] = value; }
	}

	public class TextBlock : FrameworkElement
	{
		public InlineCollection Inlines { get; } = new InlineCollection();
		public FontFamily FontFamily { get; set; }
		public FontSource FontSource { get; set; }
		public TextWrapping TextWrapping { get; set; }

		/// <summary>The text of all runs; setting it leaves one run.</summary>
		public string Text
		{
			get { return string.Concat(Inlines.OfType<Run>().Select(r => r.Text)); }
			set { Inlines.Clear(); Inlines.Add(new Run { Text = value }); }
		}
	}

	public class TextBox : Control
	{
		public string Text { get; set; } = "";
	}

	public class Image : FrameworkElement
	{
		public ImageSource Source { get; set; }
	}

	public class ProgressBar : Control
	{
		public double Minimum { get; set; }
		public double Maximum { get; set; } = 100;
		public double Value { get; set; }
	}

	public class ItemsControl : Control
	{
		private IEnumerable itemsSource;

		public List<object> Items { get; } = new List<object>();

		public IEnumerable ItemsSource
		{
			get { return itemsSource; }
			// Items are copied once, so a later change to the source collection is not seen,
			// unlike Silverlight, which follows INotifyCollectionChanged sources. A null value
			// throws here, where Silverlight accepts null to clear the items.
			set { itemsSource = value; Items.Clear(); Items.AddRange(value.Cast<object>()); }
		}
	}

	public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

	public class SelectionChangedEventArgs : RoutedEventArgs { }

	public class ComboBox : ItemsControl
	{
		private int selectedIndex = -1;

		public event SelectionChangedEventHandler SelectionChanged;

		/// <summary>
		/// SelectedItem has no setter here, unlike Silverlight's, so a selection can only be made
		/// through SelectedIndex.
		/// </summary>
		public object SelectedItem { get { return selectedIndex < 0 ? null : Items[selectedIndex]; } }

		public int SelectedIndex
		{
			get { return selectedIndex; }
			set
			{
				if (value == selectedIndex) return;
				selectedIndex = value;
				SelectionChanged?.Invoke(this, new SelectionChangedEventArgs { OriginalSource = this });
			}
		}
	}
}

namespace System.Windows.Controls.Primitives
{
	public class ButtonBase : ContentControl
	{
		public event RoutedEventHandler Click;

		protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
		{
			// Any release over the button raises Click. No press or mouse capture is tracked and
			// ClickMode is absent, unlike Silverlight, where by default a press on the button must
			// come first.
			Click?.Invoke(this, new RoutedEventArgs { OriginalSource = this });
		}
	}
}
