/*
 * Hosts a backstage panel. InitializeComponent loads its layout from a packed XAML resource and
 * binds each named element to a field. Localize reads a resource stream from the
 * ConfigManager.ResourceZIP archive, passes it to the base class and then applies ribbon metadata.
 * Clicks do nothing until SetClickEvent hooks ClickRect. After that, each left-button release
 * calls the base ClickMe and then clears the selection on the eight BackstageAreaItem entries.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.IO;
using TransitionCommon;
using System.Windows.Resources;

namespace WordTransitionHelper
{
	public class Word2010Backstage : Office2010ControlBase
	{
		internal System.Windows.Controls.Canvas LayoutRoot;
		internal System.Windows.Controls.Image BackstageBackground;
		internal System.Windows.Shapes.Rectangle MenuBackground;
		internal System.Windows.Controls.StackPanel MenuStackPanel;
		internal TransitionCommon.BackstageAreaItem RibbonButtonMenuInfo;
		internal TransitionCommon.BackstageAreaItem RibbonButtonMenuOpen;
		internal TransitionCommon.BackstageAreaItem RibbonButtonMenuNew;
		internal TransitionCommon.BackstageAreaItem RibbonButtonMenuShare;
		internal TransitionCommon.BackstageAreaItem RibbonButtonMenuSaveAs;
		internal TransitionCommon.BackstageAreaItem RibbonButtonMenuSend;
		internal TransitionCommon.BackstageAreaItem RibbonButtonMenuPrint;
		internal TransitionCommon.BackstageAreaItem RibbonButtonMenuHelp;
		internal Infusion.Silverlight.Controls.Menu.MenuItem RibbonButtonMenuOptions;
		internal Infusion.Silverlight.Controls.Menu.MenuItem RibbonButtonMenuExit;
		internal System.Windows.Shapes.Rectangle ClickRect;
		/// <summary>
		/// Set on the first InitializeComponent call, so later calls return before the layout is
		/// loaded a second time.
		/// </summary>
		private bool _contentLoaded;

		[System.Diagnostics.DebuggerNonUserCode]
		public void InitializeComponent()
		{
			if (_contentLoaded)
			{
				return;
			}
			_contentLoaded = true;

			// Load the XAML and set all the fields.
			System.Windows.Application.LoadComponent(this, new Uri("/TransitionHelper;component/Backstage/2010Backstage.xaml", UriKind.Relative));

			this.LayoutRoot = ((System.Windows.Controls.Canvas)(this.FindName("LayoutRoot")));
			this.BackstageBackground = ((System.Windows.Controls.Image)(this.FindName("BackstageBackground")));
			this.MenuBackground = ((System.Windows.Shapes.Rectangle)(this.FindName("MenuBackground")));
			this.MenuStackPanel = ((System.Windows.Controls.StackPanel)(this.FindName("MenuStackPanel")));
			this.RibbonButtonMenuInfo = ((TransitionCommon.BackstageAreaItem)(this.FindName("RibbonButtonMenuInfo")));
			this.RibbonButtonMenuOpen = ((TransitionCommon.BackstageAreaItem)(this.FindName("RibbonButtonMenuOpen")));
			this.RibbonButtonMenuNew = ((TransitionCommon.BackstageAreaItem)(this.FindName("RibbonButtonMenuNew")));
			this.RibbonButtonMenuShare = ((TransitionCommon.BackstageAreaItem)(this.FindName("RibbonButtonMenuShare")));
			this.RibbonButtonMenuSaveAs = ((TransitionCommon.BackstageAreaItem)(this.FindName("RibbonButtonMenuSaveAs")));
			this.RibbonButtonMenuSend = ((TransitionCommon.BackstageAreaItem)(this.FindName("RibbonButtonMenuSend")));
			this.RibbonButtonMenuPrint = ((TransitionCommon.BackstageAreaItem)(this.FindName("RibbonButtonMenuPrint")));
			this.RibbonButtonMenuHelp = ((TransitionCommon.BackstageAreaItem)(this.FindName("RibbonButtonMenuHelp")));
			this.RibbonButtonMenuOptions = ((Infusion.Silverlight.Controls.Menu.MenuItem)(this.FindName("RibbonButtonMenuOptions")));
			this.RibbonButtonMenuExit = ((Infusion.Silverlight.Controls.Menu.MenuItem)(this.FindName("RibbonButtonMenuExit")));
			this.ClickRect = ((System.Windows.Shapes.Rectangle)(this.FindName("ClickRect")));

		}

		public Word2010Backstage()
		{
			InitializeComponent();
		}

		public override void Localize(string lang)
		{
			// The lang argument is not read, and the URI comes from a fixed ConfigManager key. If
			// GetResourceStream finds nothing, info is null and reading its Stream throws.
			string url = ConfigManager.GetXMLURI("2010RibbonBackstage");
			StreamResourceInfo info = System.Windows.Application.GetResourceStream(ConfigManager.ResourceZIP, new Uri(url, UriKind.Relative));

			base.Localize(info.Stream);

			base.ApplyRibbonMetaData();
		}

		private void ClickRect_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			// Only the BackstageAreaItem fields are cleared below; Options and Exit are MenuItem
			// fields and keep whatever state they had.
			base.ClickMe();

			// handle option selection logic (make sure only one is selected)
			RibbonButtonMenuInfo.DeSelect();
			RibbonButtonMenuNew.DeSelect();
			RibbonButtonMenuPrint.DeSelect();
			RibbonButtonMenuHelp.DeSelect();
			RibbonButtonMenuSaveAs.DeSelect();
			RibbonButtonMenuSend.DeSelect();
			RibbonButtonMenuOpen.DeSelect();
			RibbonButtonMenuShare.DeSelect();

		}

		/// <summary>
		/// Each call adds another handler, so two calls make one click run ClickMe and the deselect
		/// pass twice.
		/// </summary>
		public void SetClickEvent()
		{
			// set the click event
			ClickRect.MouseLeftButtonUp += new MouseButtonEventHandler(ClickRect_MouseLeftButtonUp);
		}
	}
}
