/*
 * Hosts the backstage options page. InitializeComponent loads its layout from a packed XAML
 * resource and binds each named element, buttons and menu items included, to a field. Localize
 * gives seven buttons new TextBlock content, with fonts from FontManager and text from
 * LibraryStringManager. It then passes the options resource stream to the base class and applies
 * ribbon metadata. A click on ClickRect reaches the base ClickMe only after SetClickEvent has been
 * called, and unlike the main backstage panel, no selection is cleared here.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.IO;
using Infusion.Silverlight.Controls;
using Infusion.Silverlight.Controls.Menu;
using TransitionCommon;
using System.Windows.Resources;

namespace WordTransitionHelper
{
	public class Word2010BackstageOptions : Office2010ControlBase
	{
		internal System.Windows.Controls.Canvas LayoutRoot;
		internal System.Windows.Controls.StackPanel MenuStackPanel;
		internal System.Windows.Controls.TextBlock OptionsTitle;
		internal Infusion.Silverlight.Controls.Menu.MenuItem MenuOptionsGeneral;
		internal Infusion.Silverlight.Controls.Menu.MenuItem MenuOptionsDisplay;
		internal Infusion.Silverlight.Controls.Menu.MenuItem MenuOptionsProofing;
		internal Infusion.Silverlight.Controls.Menu.MenuItem MenuOptionsSave;
		internal Infusion.Silverlight.Controls.Menu.MenuItem MenuOptionsLanguage;
		internal Infusion.Silverlight.Controls.Menu.MenuItem MenuOptionsAdvanced;
		internal Infusion.Silverlight.Controls.Menu.MenuItem MenuOptionsCustomize;
		internal Infusion.Silverlight.Controls.Menu.MenuItem MenuOptionsQuickAccess;
		internal Infusion.Silverlight.Controls.Menu.MenuItem MenuOptionsAddIns;
		internal Infusion.Silverlight.Controls.Menu.MenuItem MenuOptionsTrustCenter;
		internal System.Windows.Controls.Image CustomizeTitleImage;
		internal System.Windows.Controls.TextBlock CustomizeTitle;
		internal Infusion.Silverlight.Controls.Menu.MenuItem ChooseFrom;
		internal System.Windows.Controls.Image BoxImage;
		internal System.Windows.Controls.Button AddButton;
		internal System.Windows.Controls.Button RemoveButton;
		internal Infusion.Silverlight.Controls.Menu.MenuItem CustomizeTheRibbon;
		internal System.Windows.Controls.Image BoxImage2;
		internal System.Windows.Controls.Button ButtonNewTab;
		internal System.Windows.Controls.Button ButtonNewGroup;
		internal System.Windows.Controls.Button ButtonRename;
		internal Infusion.Silverlight.Controls.Menu.MenuItem Customizations;
		internal System.Windows.Controls.Button ButtonReset;
		internal System.Windows.Controls.Button ImportExport;
		internal System.Windows.Shapes.Rectangle ClickRect;
		/// <summary>
		/// Guards InitializeComponent, so the layout is loaded and the fields are bound only once
		/// per instance.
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
			System.Windows.Application.LoadComponent(this, new Uri("/TransitionHelper;component/Backstage/2010BackstageOptions.xaml", UriKind.Relative));

			this.LayoutRoot = ((System.Windows.Controls.Canvas)(this.FindName("LayoutRoot")));
			this.MenuStackPanel = ((System.Windows.Controls.StackPanel)(this.FindName("MenuStackPanel")));
			this.OptionsTitle = ((System.Windows.Controls.TextBlock)(this.FindName("OptionsTitle")));
			this.MenuOptionsGeneral = ((Infusion.Silverlight.Controls.Menu.MenuItem)(this.FindName("MenuOptionsGeneral")));
			this.MenuOptionsDisplay = ((Infusion.Silverlight.Controls.Menu.MenuItem)(this.FindName("MenuOptionsDisplay")));
			this.MenuOptionsProofing = ((Infusion.Silverlight.Controls.Menu.MenuItem)(this.FindName("MenuOptionsProofing")));
			this.MenuOptionsSave = ((Infusion.Silverlight.Controls.Menu.MenuItem)(this.FindName("MenuOptionsSave")));
			this.MenuOptionsLanguage = ((Infusion.Silverlight.Controls.Menu.MenuItem)(this.FindName("MenuOptionsLanguage")));
			this.MenuOptionsAdvanced = ((Infusion.Silverlight.Controls.Menu.MenuItem)(this.FindName("MenuOptionsAdvanced")));
			this.MenuOptionsCustomize = ((Infusion.Silverlight.Controls.Menu.MenuItem)(this.FindName("MenuOptionsCustomize")));
			this.MenuOptionsQuickAccess = ((Infusion.Silverlight.Controls.Menu.MenuItem)(this.FindName("MenuOptionsQuickAccess")));
			this.MenuOptionsAddIns = ((Infusion.Silverlight.Controls.Menu.MenuItem)(this.FindName("MenuOptionsAddIns")));
			this.MenuOptionsTrustCenter = ((Infusion.Silverlight.Controls.Menu.MenuItem)(this.FindName("MenuOptionsTrustCenter")));
			this.CustomizeTitleImage = ((System.Windows.Controls.Image)(this.FindName("CustomizeTitleImage")));
			this.CustomizeTitle = ((System.Windows.Controls.TextBlock)(this.FindName("CustomizeTitle")));
			this.ChooseFrom = ((Infusion.Silverlight.Controls.Menu.MenuItem)(this.FindName("ChooseFrom")));
			this.BoxImage = ((System.Windows.Controls.Image)(this.FindName("BoxImage")));
			this.AddButton = ((System.Windows.Controls.Button)(this.FindName("AddButton")));
			this.RemoveButton = ((System.Windows.Controls.Button)(this.FindName("RemoveButton")));
			this.CustomizeTheRibbon = ((Infusion.Silverlight.Controls.Menu.MenuItem)(this.FindName("CustomizeTheRibbon")));
			this.BoxImage2 = ((System.Windows.Controls.Image)(this.FindName("BoxImage2")));
			this.ButtonNewTab = ((System.Windows.Controls.Button)(this.FindName("ButtonNewTab")));
			this.ButtonNewGroup = ((System.Windows.Controls.Button)(this.FindName("ButtonNewGroup")));
			this.ButtonRename = ((System.Windows.Controls.Button)(this.FindName("ButtonRename")));
			this.Customizations = ((Infusion.Silverlight.Controls.Menu.MenuItem)(this.FindName("Customizations")));
			this.ButtonReset = ((System.Windows.Controls.Button)(this.FindName("ButtonReset")));
			this.ImportExport = ((System.Windows.Controls.Button)(this.FindName("ImportExport")));
			this.ClickRect = ((System.Windows.Shapes.Rectangle)(this.FindName("ClickRect")));
		}

		public Word2010BackstageOptions()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The lang argument is not read. Fields such as AddButton must already be bound by the
		/// constructor, or the Content assignments below throw NullReferenceException.
		/// </summary>
		public override void Localize(string lang)
		{
			string url = ConfigManager.GetXMLURI("2010RibbonBackstageOptions");
			// The stream is fetched here but read only at the base Localize call further down,
			// after the buttons are filled. A null info from a missing resource therefore fails
			// there, when the button text is already set.
			StreamResourceInfo info = System.Windows.Application.GetResourceStream(ConfigManager.ResourceZIP, new Uri(url, UriKind.Relative));

			#region Implicit Buttons
			// Each call builds a fresh TextBlock and replaces the button's Content, so a second
			// Localize swaps in new text rather than adding to the old.
			TextBlock AddButton_TextBlock = new TextBlock();
			FontManager.SetTextBlockFonts(AddButton_TextBlock);
			// The lookup key is the same text as the field name: AddButton here, then
			// RemoveButton, ButtonNewTab, ButtonNewGroup, ButtonRename, ButtonReset and
			// ImportExport below.
			AddButton_TextBlock.Text = LibraryStringManager.GetStringByName("AddButton");
			AddButton.Content = AddButton_TextBlock;
			
			TextBlock RemoveButton_TextBlock = new TextBlock();
			FontManager.SetTextBlockFonts(RemoveButton_TextBlock);
			RemoveButton_TextBlock.Text = LibraryStringManager.GetStringByName("RemoveButton");
			RemoveButton.Content = RemoveButton_TextBlock;

			TextBlock ButtonNewTab_TextBlock = new TextBlock();
			FontManager.SetTextBlockFonts(ButtonNewTab_TextBlock);
			ButtonNewTab_TextBlock.Text = LibraryStringManager.GetStringByName("ButtonNewTab");
			ButtonNewTab.Content = ButtonNewTab_TextBlock;

			TextBlock ButtonNewGroup_TextBlock = new TextBlock();
			FontManager.SetTextBlockFonts(ButtonNewGroup_TextBlock);
			ButtonNewGroup_TextBlock.Text = LibraryStringManager.GetStringByName("ButtonNewGroup");
			ButtonNewGroup.Content = ButtonNewGroup_TextBlock;

			TextBlock ButtonRename_TextBlock = new TextBlock();
			FontManager.SetTextBlockFonts(ButtonRename_TextBlock);
			ButtonRename_TextBlock.Text = LibraryStringManager.GetStringByName("ButtonRename");
			ButtonRename.Content = ButtonRename_TextBlock;

            TextBlock ButtonReset_TextBlock = new TextBlock();
            FontManager.SetTextBlockFonts(ButtonReset_TextBlock);
            ButtonReset_TextBlock.Text = LibraryStringManager.GetStringByName("ButtonReset");
            ButtonReset.Content = ButtonReset_TextBlock;

            TextBlock ImportExport_TextBlock = new TextBlock();
            FontManager.SetTextBlockFonts(ImportExport_TextBlock);
            ImportExport_TextBlock.Text = LibraryStringManager.GetStringByName("ImportExport");
            ImportExport.Content = ImportExport_TextBlock;
			#endregion

			// Base localization and metadata run only after all seven buttons already hold their
			// TextBlocks, the same order the other backstage views use for these two calls.
			base.Localize(info.Stream);
			base.ApplyRibbonMetaData();
		}

		private void ClickRect_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			base.ClickMe();
		}

		/// <summary>
		/// Each call adds one more handler to ClickRect, so repeated calls make one click call
		/// ClickMe repeatedly.
		/// </summary>
		public void SetClickEvent()
		{
			// set the click event
			ClickRect.MouseLeftButtonUp += new MouseButtonEventHandler(ClickRect_MouseLeftButtonUp);
		}
	}
}
