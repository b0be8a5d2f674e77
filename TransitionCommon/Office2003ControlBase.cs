/*
 * Builds the old-style toolbars from package XML and routes their clicks to the owning view. Each
 * bar needs Init, which loads the XML entry that Config maps to the bar's name, before Load, which
 * builds buttons from it. A view hooks each bar with AddToolBarClickHandling: item clicks then
 * come out as the view's Click, and the menu bar's drop-downs go to the view's AddChildWindow for
 * placing. The root menu bar keeps at most one drop-down open at a time.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Xml.Linq;

namespace TransitionCommon
{
	/// <summary>The old screen: its toolbars' item clicks become the view's Click.</summary>
	public abstract class Office2003ControlBase : UserControl, ITransitionView, ITransitionViewInteractive
	{
		/// <summary>
		/// Raised with the clicked item's Name and its path text, as forwarded from any hooked
		/// toolbar.
		/// </summary>
		public event ClickEventHandler Click;

		public abstract void Localize(string culture);

		/// <summary>Shows a toolbar's drop-down at that point.</summary>
		public abstract void AddChildWindow(FrameworkElement ele, Point point);

		/// <summary>
		/// Each call adds the handlers again, so hooking a bar twice raises every click twice;
		/// RemoveToolBarClickHandling undoes one hook.
		/// </summary>
		public void AddToolBarClickHandling(Office2003ToolBarBase toolbar)
		{
			toolbar.ItemClick += ToolBar_ItemClick;
			toolbar.ChildWindowRequested += AddChildWindow;
		}

		public void RemoveToolBarClickHandling(Office2003ToolBarBase toolbar)
		{
			toolbar.ItemClick -= ToolBar_ItemClick;
			toolbar.ChildWindowRequested -= AddChildWindow;
		}

		private void ToolBar_ItemClick(string senderName, string pathText)
		{
			Click?.Invoke(senderName, pathText);
		}
	}

	/// <summary>
	/// A bar of the old screen built from the package entry that Config names for it:
	/// &lt;Toolbar&gt;&lt;Item Name="..." Text="..."/&gt;...&lt;/Toolbar&gt;.
	/// </summary>
	public abstract class Office2003ToolBarBase : UserControl
	{
		/// <summary>
		/// Sits under the buttons in the same Grid cell; BackgroundOff hides it by collapsing it.
		/// </summary>
		private readonly Rectangle background = new Rectangle { Name = "ToolbarBackground" };
		protected readonly StackPanel Buttons = new StackPanel { Orientation = Orientation.Horizontal };
		protected XElement Bar;

		public event ClickEventHandler ItemClick;
		public event Action<FrameworkElement, Point> ChildWindowRequested;

		protected Office2003ToolBarBase()
		{
			Grid root = new Grid();
			root.Children.Add(background);
			root.Children.Add(Buttons);
			Content = root;
		}

		public bool BackgroundOff
		{
			get { return background.Visibility == Visibility.Collapsed; }
			set { background.Visibility = value ? Visibility.Collapsed : Visibility.Visible; }
		}

		/// <summary>
		/// The bar's Name becomes the Config key, and GetXMLURI throws for a key Config lacks.
		/// ConfigManager must have loaded first.
		/// </summary>
		public void Init(string barName, string culture)
		{
			Name = barName;
			string uri = ConfigManager.GetXMLURI(barName);
			Bar = XElement.Load(Application.GetResourceStream(ConfigManager.ResourceZIP, new Uri(uri, UriKind.Relative)).Stream);
		}

		/// <summary>
		/// Reads Bar, so Init must have run first.
		/// </summary>
		public abstract void Load();

		protected static Button MakeButton(XElement item)
		{
			// Missing Text or Name attributes give null.
			TextBlock caption = new TextBlock { Text = (string)item.Attribute("Text") };
			FontManager.SetTextBlockFonts(caption);
			return new Button { Name = (string)item.Attribute("Name"), Content = caption };
		}

		protected void RaiseItemClick(string name, string path)
		{
			ItemClick?.Invoke(name, path);
		}

		protected void ShowChildWindow(FrameworkElement element, Point point)
		{
			ChildWindowRequested?.Invoke(element, point);
		}
	}

	/// <summary>A bar of buttons, each one a command.</summary>
	public class Office2003ButtonMenuToolbar : Office2003ToolBarBase
	{
		/// <summary>
		/// A plain button reports its own Text as the path, with no " &gt; " part.
		/// </summary>
		public override void Load()
		{
			foreach (XElement item in Bar.Elements("Item"))
			{
				Button button = MakeButton(item);
				button.Click += (sender, e) => RaiseItemClick(button.Name, (string)item.Attribute("Text"));
				Buttons.Children.Add(button);
			}
		}
	}

	/// <summary>The menu bar: each button opens its drop-down of commands through the owner.</summary>
	public class Office2003RootMenuToolBar : Office2003ToolBarBase
	{
		// No measuring: menus are taken to be this wide, and drop-downs open this far down.
		private const double MenuWidth = 60, MenuHeight = 22;

		private StackPanel openMenu;

		public override void Load()
		{
			foreach (XElement menu in Bar.Elements("Item"))
			{
				Button button = MakeButton(menu);
				// The index is captured before the add, so it equals the button's position. E.g.
				// the third menu (index 2) with Margin 10,5 opens at (10 + 2*60, 5 + 22) = (130,
				// 27).
				int index = Buttons.Children.Count;
				button.Click += (sender, e) => OpenMenu(menu, new Point(Margin.Left + index * MenuWidth, Margin.Top + MenuHeight));
				Buttons.Children.Add(button);
			}
		}

		private void OpenMenu(XElement menu, Point point)
		{
			string name = (string)menu.Attribute("Name") + "DropDown";
			// Clicking the button of the open menu only closes it; clicking any other menu button
			// closes the open one and opens its own.
			bool wasOpen = openMenu != null && openMenu.Name == name;
			CloseMenu();
			if (wasOpen) return;

			// e.g. a menu named "File" gets a drop-down named "FileDropDown", which is how the
			// toggle test above recognises it.
			openMenu = new StackPanel { Name = name };
			foreach (XElement item in menu.Elements("Item"))
			{
				Button button = MakeButton(item);
				button.Click += (sender, e) =>
				{
					// The drop-down is closed before the click is reported, so handlers never see
					// it open. The path reads like "File > Save".
					CloseMenu();
					RaiseItemClick(button.Name, (string)menu.Attribute("Text") + " > " + (string)item.Attribute("Text"));
				};
				openMenu.Children.Add(button);
			}
			// The owner decides where the panel goes; CloseMenu later removes it from whatever
			// Panel it was added to.
			ShowChildWindow(openMenu, point);
		}

		private void CloseMenu()
		{
			if (openMenu != null) (openMenu.Parent as Panel)?.Children.Remove(openMenu);
			openMenu = null;
		}
	}
}
