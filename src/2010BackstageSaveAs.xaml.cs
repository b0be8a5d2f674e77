/*
 * The Save As page of the File area. Localize reads the package entry that Config names
 * "2010RibbonBackstageSaveAs", applies its texts and hooks clicks on the items found. ClickRect
 * clicks report the whole view once SetClickEvent has been called.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Infusion.Silverlight.Controls.Menu;
using System.Windows.Browser;
using System.Windows.Resources;
using TransitionCommon;

namespace WordTransitionHelper
{
    public partial class Word2010BackstageSaveAs : Office2010ControlBase
    {
        public Word2010BackstageSaveAs()
        {
            InitializeComponent();

        }

		public override void Localize(string lang)
		{
			// Throws KeyNotFoundException if Config has no entry of this name.
			string configXML = ConfigManager.GetXMLURI("2010RibbonBackstageSaveAs");
			StreamResourceInfo xaml = Application.GetResourceStream(ConfigManager.ResourceZIP, new Uri(configXML, UriKind.Relative));
			base.Localize(xaml.Stream);
			// Hooks only the items that Localize found and kept, so it must run after Localize.
			base.ApplyRibbonMetaData();
		}

        private void ClickRect_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            base.ClickMe();
        }

        public void SetClickEvent()
        {
            // Each call adds another handler, so calling twice reports each click twice.
            ClickRect.MouseLeftButtonUp += new MouseButtonEventHandler(ClickRect_MouseLeftButtonUp);
        }
    }
}
