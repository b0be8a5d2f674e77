/*
 * Shows the info page of the Word 2010 backstage view, with a settings button that opens a split
 * menu. The constructor wires the button and the load and animate-out events. The menu opens below
 * the button only while it is collapsed, and it is hidden whenever the page animates out. Localize
 * loads the page's XML from the resource package into the base class.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using Infusion.Silverlight.Controls.Ribbon;
using System;
using TransitionCommon;

namespace WordTransitionHelper
{
    public partial class Word2010BackstageInfo : Office2010ControlBase
    {
        public Word2010BackstageInfo()
        {
            InitializeComponent();
            ButtonViewSync.HasHardBorder = true;
            ButtonOpenBackups.HasHardBorder = true;
            ButtonSettings.HasHardBorder = true;
            ButtonSettings.ButtonClick += new ButtonClickEventHandler(ButtonSettings_ButtonClick);
            ButtonSettings.ButtonMenuStyle = ButtonMenuStyle.SplitMenu;
            ButtonSettings2.HasHardBorder = true;
            Loaded += new RoutedEventHandler(Word2010BackstageInfo_Loaded);
            OnAnimatedOut += new EventHandler(Word2010BackstageInfo_OnAnimatedOut);
        }

        void Word2010BackstageInfo_OnAnimatedOut(object sender, EventArgs e)
        {
            // Hides the settings menu so it does not stay open after the page animates out.
            MenuSettings.Hide(false);
        }


        void Word2010BackstageInfo_Loaded(object sender, RoutedEventArgs e)
        {
            this.Visibility = Visibility.Visible;
        }

        void ButtonSettings_ButtonClick(object sender, MouseButtonEventArgs e)
        {
            // This guard prevents the menu from being shown again while it is already open.
            if (MenuSettings.Visibility == Visibility.Collapsed) ShowMenu(ButtonSettings, MenuSettings);
        }


        private void ShowMenu(FrameworkElement ele, Infusion.Silverlight.Controls.Menu.Menu menu)
        {
            // The menu sits at x 0, with y set to the button's top within MenuStackPanel plus its
            // height plus 5. For example, a button with its top at 120 and a height of 30 gives y
            // = 155.
            menu.Show(false, new Point(0, ele.TransformToVisual(MenuStackPanel).Transform(new Point()).Y + ele.ActualHeight + 5));
        }

        public override void Localize(string lang)
        {
            string relativeUri = ConfigManager.GetXMLURI("2010RibbonBackstageInfo");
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
            // Each call adds another handler, so calling this twice runs ClickMe twice per click.
            ClickRect.MouseLeftButtonUp += new MouseButtonEventHandler(ClickRect_MouseLeftButtonUp);

        }
    }
}
