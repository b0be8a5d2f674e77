using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Infusion.Silverlight.Controls;
using Infusion.Silverlight.Controls.Ribbon;

namespace TransitionCommon
{
	public class OfficeRibbonBase : UserControl
	{
		public Ribbon RibbonControl { get; set; }

		/// <summary>An element of that name in the ribbon's XAML.</summary>
		public DependencyObject FindObject(string name)
		{
			return RibbonControl.FindName(name) as DependencyObject;
		}
	}

	/// <summary>An entry of the File page list; one entry of a list is selected at a time.</summary>
	public class BackstageAreaItem : CaptionedPanel
	{
		public bool IsSelected { get; private set; }

		public void Select()
		{
			if (Parent is Panel list)
				foreach (BackstageAreaItem other in list.Children.OfType<BackstageAreaItem>()) other.DeSelect();
			IsSelected = true;
		}

		public void DeSelect()
		{
			IsSelected = false;
		}

		protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
		{
			Select();
		}
	}

	public class NavButton : Button { }

	public class NavHyperlink : HyperlinkButton { }
}
