/*
 * Hosts the Word 2010 ribbon view, which starts fully transparent. FindItem searches the base
 * class first and falls back to the ribbon control. Localize loads the ribbon's XML from the
 * resource package and uses IsRibbonHitTestVisible to set whether the ribbon takes mouse input.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using TransitionCommon;

namespace WordTransitionHelper
{
    public partial class Word2010Control : Office2010ControlBase
    {
        /// <summary>
        /// This field is read only in Localize, so a change takes effect at the next Localize call.
        /// </summary>
        public Boolean IsRibbonHitTestVisible = false;
        
        public Word2010Control()
        {
            InitializeComponent();

            Opacity = 0;
        }

        private void ClickRect_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            base.ClickMe();
        }

        public override DependencyObject FindItem(string findName)
        {
            DependencyObject d = base.FindItem(findName);
            if (d != null) return d;
            return RibbonCtrl2010.FindObject(findName);
        }

        public override void Localize(string lang)
        {
            string relativeUri = ConfigManager.GetXMLURI("2010Ribbon");
            StreamResourceInfo sri = Application.GetResourceStream(ConfigManager.ResourceZIP, new Uri(relativeUri, UriKind.Relative));
            base.Localize(sri.Stream);
            RibbonCtrl2010.IsHitTestVisible = IsRibbonHitTestVisible;
            base.ApplyRibbonMetaData();
        }
    }
}
