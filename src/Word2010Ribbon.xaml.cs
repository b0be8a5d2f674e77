/*
 * Hooks the XAML-defined ribbon up as the base class's RibbonControl and lets callers toggle its
 * StopMouseEvents flag.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using TransitionCommon;
using WordTransitionHelper;
using Infusion.Silverlight.Controls.Ribbon;

namespace WordTransitionHelper
{
	public partial class Word2010Ribbon : OfficeRibbonBase
	{
		public Word2010Ribbon()
		{
			// Required to initialize variables
			InitializeComponent();
			// Must follow InitializeComponent, which creates RibbonCtrl.
			RibbonControl = RibbonCtrl;
		}

		public void SetMode(bool mode)
		{
			RibbonControl.StopMouseEvents = mode;
		}
	}
}
