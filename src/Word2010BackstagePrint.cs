/*
 * Hosts the backstage print page, loading its layout from a packed XAML resource and binding the
 * title, two menu items and ClickRect to fields. Localize sets fonts on PrintTitle, then hands the
 * print resource stream to the base class and applies ribbon metadata. Clicks reach ClickMe only
 * after SetClickEvent is called.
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
using Infusion.Silverlight.Controls;
using System.Windows.Resources;

namespace WordTransitionHelper
{
	public class Word2010BackstagePrint : Office2010ControlBase
	{
		internal System.Windows.Controls.Canvas LayoutRoot;
		internal System.Windows.Controls.TextBlock PrintTitle;
		internal Infusion.Silverlight.Controls.Menu.MenuItem Print;
		internal Infusion.Silverlight.Controls.Menu.MenuItem PrintPreview;
		internal System.Windows.Shapes.Rectangle ClickRect;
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
			System.Windows.Application.LoadComponent(this, new Uri("/TransitionHelper;component/Backstage/2010BackstagePrint.xaml", UriKind.Relative));

			this.LayoutRoot = ((System.Windows.Controls.Canvas)(this.FindName("LayoutRoot")));
			this.PrintTitle = ((System.Windows.Controls.TextBlock)(this.FindName("PrintTitle")));
			this.Print = ((Infusion.Silverlight.Controls.Menu.MenuItem)(this.FindName("Print")));
			this.PrintPreview = ((Infusion.Silverlight.Controls.Menu.MenuItem)(this.FindName("PrintPreview")));
			this.ClickRect = ((System.Windows.Shapes.Rectangle)(this.FindName("ClickRect")));

		}

		public Word2010BackstagePrint()
		{
			InitializeComponent();
		}

		private void Word2010BackstagePrint_Loaded(object sender, RoutedEventArgs e)
		{
			this.Visibility = System.Windows.Visibility.Visible;
		}

		public override void Localize(string lang)
		{
			// PrintTitle gets its fonts before the base class reads the stream, which needs
			// InitializeComponent to have bound the field already.
			FontManager.SetTextBlockFonts(PrintTitle);

			string url = ConfigManager.GetXMLURI("2010RibbonBackstagePrint");
			StreamResourceInfo info = System.Windows.Application.GetResourceStream(ConfigManager.ResourceZIP, new Uri(url, UriKind.Relative));
				
			base.Localize(info.Stream);

			base.ApplyRibbonMetaData();
		}

		private void ClickRect_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			base.ClickMe();
		}

		/// <summary>
		/// Repeated calls stack handlers, giving one ClickMe call per handler on each click.
		/// </summary>
		public void SetClickEvent()
		{
			// set the click event
			ClickRect.MouseLeftButtonUp += new MouseButtonEventHandler(ClickRect_MouseLeftButtonUp);
		}
	}
}
