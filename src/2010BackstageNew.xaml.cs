/*
 * Provides the backstage "New" view, which has a hard-bordered create button and a localized
 * browse button. Localize reads this view's XML from the resource ZIP using the view's config key.
 * It also fills NewButtonBrowse with a font-styled TextBlock holding the localized text. Then it
 * passes the stream to the base Localize before ApplyRibbonMetaData. Clicks on ClickRect reach
 * ClickMe only after SetClickEvent has attached the handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using TransitionCommon;
using Infusion.Silverlight.Controls;

namespace WordTransitionHelper
{
    public partial class Word2010BackstageNew : Office2010ControlBase
    {
        public Word2010BackstageNew()
        {
            InitializeComponent();
            ButtonCreateNotebook.HasHardBorder = true;
        }

        private void Word2010BackstageNew_Loaded(object sender, RoutedEventArgs e)
        {
            Visibility = Visibility.Visible;
        }

        public override void Localize(string lang)
        {
           
                string path = ConfigManager.GetXMLURI("2010RibbonBackstageNew");
                StreamResourceInfo sr = Application.GetResourceStream(ConfigManager.ResourceZIP, new Uri(path, UriKind.Relative));


                // The button gets a fresh TextBlock so FontManager's fonts apply to the localized
                // text rather than to plain string content.
                TextBlock NewButtonBrowse_TextBlock = new TextBlock();
                FontManager.SetTextBlockFonts(NewButtonBrowse_TextBlock);
                NewButtonBrowse_TextBlock.Text = LibraryStringManager.GetStringByName("NewButtonBrowse");
                NewButtonBrowse.Content = NewButtonBrowse_TextBlock;

                base.Localize(sr.Stream);
                base.ApplyRibbonMetaData();
            
        }

        private void ClickRect_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ClickMe();
        }
        public void SetClickEvent()
        {
            // Each call adds another handler, so calling this twice makes one click run ClickMe
            // twice.
            ClickRect.MouseLeftButtonUp += new MouseButtonEventHandler(ClickRect_MouseLeftButtonUp);
        }

    }
}
