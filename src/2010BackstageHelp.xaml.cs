/*
 * Shows the help page of the Word 2010 backstage view. Localize sets fonts and titles, reads the
 * page's XML from the resource package and hands it to the base class before applying ribbon
 * metadata. Clicks on ClickRect reach the base ClickMe only after SetClickEvent has been called.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using System;
using TransitionCommon;
using Infusion.Silverlight.Controls;

namespace WordTransitionHelper
{
    public partial class Word2010BackstageHelp : Office2010ControlBase
    {
        public Word2010BackstageHelp()
        {
            InitializeComponent();
        }

        public override void Localize(string lang)
        {
            FontManager.SetTextBlockFonts(HelpTitle);
            FontManager.SetTextBlockFonts(ToolsTitle);
            HelpTitle.Text = LibraryStringManager.GetStringByName("HelpTitle");
            ToolsTitle.Text = LibraryStringManager.GetStringByName("ToolsTitle");
            string relativeUri = ConfigManager.GetXMLURI("2010RibbonBackstageHelp");
            // The relative URI is resolved inside ConfigManager.ResourceZIP, not inside the
            // application's own package.
            StreamResourceInfo sri = Application.GetResourceStream(ConfigManager.ResourceZIP, new Uri(relativeUri, UriKind.Relative));
            base.Localize(sri.Stream);
            base.ApplyRibbonMetaData();
        }

        private void ClickRect_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            base.ClickMe();
        }

        public void SetClickEvent()
        {
            ClickRect.MouseLeftButtonUp += new MouseButtonEventHandler(ClickRect_MouseLeftButtonUp);

        }
    }
}
