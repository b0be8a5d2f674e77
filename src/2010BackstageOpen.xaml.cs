/*
 * Provides the backstage "Open" view, with a hard-bordered ButtonOpen. Localize first applies the
 * font settings to the two title text blocks. It then reads this view's XML from the resource ZIP
 * by its config key and passes the stream to the base Localize before ApplyRibbonMetaData.
 * ClickRect forwards left-button releases to ClickMe only once SetClickEvent has been called.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using TransitionCommon;
using Infusion.Silverlight.Controls;
using Infusion.Silverlight.Controls.Ribbon;
using Infusion.Silverlight.Controls.Menu;
using System.Windows.Resources;

namespace WordTransitionHelper
{
    public partial class Word2010BackstageOpen : Office2010ControlBase
    {
        public Word2010BackstageOpen()
        {
            InitializeComponent();
            ButtonOpen.HasHardBorder = true;
        }

        private void Word2010BackstageOpen_Loaded(object sender, RoutedEventArgs e)
        {
            Visibility = Visibility.Visible;
        }


        public override void Localize(string lang)
        {
            FontManager.SetTextBlockFonts(OpenTitle);
            FontManager.SetTextBlockFonts(RecentTitle);
            
                string path = ConfigManager.GetXMLURI("2010RibbonBackstageOpen");
                StreamResourceInfo sr = Application.GetResourceStream(ConfigManager.ResourceZIP, new Uri(path, UriKind.Relative));
                base.Localize(sr.Stream);
                base.ApplyRibbonMetaData();
            
        }

        private void ClickRect_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ClickMe();
        }
        public void SetClickEvent()
        {
            // Each call attaches another handler, so repeated calls make a single click invoke
            // ClickMe repeatedly.
            ClickRect.MouseLeftButtonUp += new MouseButtonEventHandler(ClickRect_MouseLeftButtonUp);
        }
    }
}
