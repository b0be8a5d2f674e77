// Stand-in for the third-party Infusion.Silverlight.Controls library: the ribbon, menu and input
// types the app's XAML and code use, as plain panels with a caption. Nothing is drawn.
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Infusion.Silverlight.Controls
{
	/// <summary>The shared base: a panel with a caption.</summary>
	public class CaptionedPanel : Panel
	{
		public string Caption { get; set; }
	}
}

namespace Infusion.Silverlight.Controls.Ribbon
{
	public enum ButtonMenuStyle { None, DropDown, SplitMenu }

	public delegate void ButtonClickEventHandler(object sender, MouseButtonEventArgs e);

	/// <summary>Its first tab starts selected.</summary>
	public class Ribbon : CaptionedPanel
	{
		/// <summary>True: the ribbon takes no mouse input.</summary>
		public bool StopMouseEvents
		{
			get { return !IsHitTestVisible; }
			set { IsHitTestVisible = !value; }
		}

		protected override void OnChildAdded(UIElement child)
		{
			if (child is RibbonTab tab && !Children.OfType<RibbonTab>().Any(t => t != tab && t.IsSelected)) tab.IsSelected = true;
		}
	}

	/// <summary>Shows its groups only while selected; selecting it clears the other tabs.</summary>
	public class RibbonTab : CaptionedPanel
	{
		private bool isSelected;

		public bool IsSelected
		{
			get { return isSelected; }
			set
			{
				isSelected = value;
				foreach (UIElement group in Children) OnChildAdded(group);
				if (value && Parent is Panel bar)
					foreach (RibbonTab other in bar.Children.OfType<RibbonTab>().Where(t => t != this)) other.IsSelected = false;
			}
		}

		protected override void OnChildAdded(UIElement child)
		{
			child.Visibility = isSelected ? Visibility.Visible : Visibility.Collapsed;
		}
	}

	public class RibbonTabGroup : CaptionedPanel { }

	public class RibbonButton : CaptionedPanel
	{
		public bool HasHardBorder { get; set; }
		public ButtonMenuStyle ButtonMenuStyle { get; set; }
		public event ButtonClickEventHandler ButtonClick;

		protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
		{
			ButtonClick?.Invoke(this, e);
		}
	}

	public class RibbonButtonGroupButton : RibbonButton { }
}

namespace Infusion.Silverlight.Controls.Menu
{
	public class Menu : CaptionedPanel
	{
		public void Show(bool animate, Point point)
		{
			Canvas.SetLeft(this, point.X);
			Canvas.SetTop(this, point.Y);
			Visibility = Visibility.Visible;
		}

		public void Hide(bool animate)
		{
			Visibility = Visibility.Collapsed;
		}
	}

	public class MenuItem : CaptionedPanel { }
	public class MenuTitleItem : MenuItem { }
	public class SingleImageMenuItem : MenuItem { }
	public class ButtonGroupMenuItem : MenuItem { }
	public class LargeButtonGroupMenuItem : MenuItem { }
	public class MenuButton : CaptionedPanel { }
	public class LargeMenuButton : MenuButton { }
}

namespace Infusion.Silverlight.Controls.Input
{
	public class DropDownList : CaptionedPanel { }
}
