/*
 * Runs an editing and test harness for transition sequences: it loads sequence definitions from
 * the resource package, registers the ribbon, a menu and the OneNote 2010 backstage controls as
 * views, and routes their clicks to the draggable ItemProps panel. Clicking an interactive view
 * stores a sequence in curSequence, which the panel's Test, Stop and breadcrumb buttons then act
 * on, while passive views only report their name. InitializeViews must run before anything else,
 * since it attaches every handler and fills the Views list that the combo box and reload button
 * walk. The three drag handlers share p and movingItemProp.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Browser;
using TransitionCommon;
using System.Windows.Resources;


namespace WordTransitionHelper
{
    public partial class TestPresenter : TransitionPresenterBase
    {

		/// <summary>
		/// Set only by ViewInteractiveItem_Click, so it stays null until an interactive view is
		/// clicked; the Test button skips running while it is null.
		/// </summary>
		TransitionSequence curSequence = null;


		public TestPresenter()
        {
            InitializeComponent();
        }

        // Methods for all presenters to do
        // Basic initialization
        public override void InitializeViews()
        {
			StreamResourceInfo xaml = Application.GetResourceStream(ConfigManager.ResourceZIP, new Uri("XML/Sequences.xml", UriKind.Relative));
            base.LoadXML(xaml.Stream);

			// Set Click Events for Test Panel
			ItemProps.ButtonSequenceTest.Click += new RoutedEventHandler(ButtonSequenceTest_Click);
			ItemProps.ButtonSequenceStop.Click += new RoutedEventHandler(ButtonSequenceStop_Click);
			ItemProps.ButtonSequenceAddBC.Click += new RoutedEventHandler(ButtonSequenceAddBC_Click);
			ItemProps.MouseLeftButtonDown += new MouseButtonEventHandler(ItemProps_MouseLeftButtonDown);
			
			// Use Mouse Events to drag the Test Panel around
			this.MouseLeftButtonUp += new MouseButtonEventHandler(TransitionPresenter_MouseLeftButtonUp);
			this.MouseMove += new MouseEventHandler(TransitionPresenter_MouseMove);

			// Load Replacement Text
			this.ButtonLoad.Click += new RoutedEventHandler(ButtonLoad_Click);

			// Switch views 
			this.ComboView.SelectionChanged += new SelectionChangedEventHandler(ComboView_SelectionChanged);

			// Button to copy XML to clipboard
			this.ButtonCopy.Click += new RoutedEventHandler(ButtonCopy_Click);

			// Use ClickRect to take clicks of Silverlight Controls
			RibbonCtrl2010.IsRibbonHitTestVisible = true;
			// With hit testing off, ClickRect stops receiving mouse input, so the ribbon's own
			// elements get the clicks here.
			RibbonCtrl2010.ClickRect.IsHitTestVisible = false;
			RibbonCtrl2010.IsAdminMode = true;								// This enables clicks to all ribbon tabs

			// Capture mouse click on every control
			// These names need to match what's in the XML file (case sensitive)
			this.Views.Add(new TransitionViewMetaData(false, false, false, RibbonCtrl2010, new Point(100, 60)));
			this.Views.Add(new TransitionViewMetaData(true, false, false, MenuCtrl, new Point(100, 60)));

			// ==== Backstage Views Start ====
			Views.Add(new TransitionViewMetaData(false, true, false, OneNote2010BackstageCtrl, new Point(000, 050)));
			// Each backstage control's ClickRect is switched off right after registration, as with
			// the ribbon, so that the page's inner items take the clicks.
			OneNote2010BackstageCtrl.ClickRect.IsHitTestVisible = false;
			Views.Add(new TransitionViewMetaData(false, true, false, OneNote2010BackstageInfoCtrl, new Point(150, 050)));
			OneNote2010BackstageInfoCtrl.ClickRect.IsHitTestVisible = false;
			Views.Add(new TransitionViewMetaData(false, true, false, OneNote2010BackstageOpenCtrl, new Point(150, 050)));
			OneNote2010BackstageOpenCtrl.ClickRect.IsHitTestVisible = false;
			Views.Add(new TransitionViewMetaData(false, true, false, OneNote2010BackstageNewCtrl, new Point(150, 050)));
			OneNote2010BackstageNewCtrl.ClickRect.IsHitTestVisible = false;
			Views.Add(new TransitionViewMetaData(false, true, false, OneNote2010BackstageShareCtrl, new Point(150, 050)));
			OneNote2010BackstageShareCtrl.ClickRect.IsHitTestVisible = false;
			Views.Add(new TransitionViewMetaData(false, true, false, OneNote2010BackstageSaveAsCtrl, new Point(150, 050)));
			OneNote2010BackstageSaveAsCtrl.ClickRect.IsHitTestVisible = false;
			Views.Add(new TransitionViewMetaData(false, true, false, OneNote2010BackstageSendCtrl, new Point(150, 050)));
			OneNote2010BackstageSendCtrl.ClickRect.IsHitTestVisible = false;
			Views.Add(new TransitionViewMetaData(false, true, false, OneNote2010BackstagePrintCtrl, new Point(150, 050)));
			OneNote2010BackstagePrintCtrl.ClickRect.IsHitTestVisible = false;
			Views.Add(new TransitionViewMetaData(false, true, false, OneNote2010BackstageHelpCtrl, new Point(150, 050)));
			OneNote2010BackstageHelpCtrl.ClickRect.IsHitTestVisible = false;
			Views.Add(new TransitionViewMetaData(false, true, false, OneNote2010BackstageOptionsCtrl, new Point(150, 050)));
			OneNote2010BackstageOptionsCtrl.ClickRect.IsHitTestVisible = false;
			
			// A control implementing both interfaces gets both handlers; one implementing neither
			// still appears in the combo box but reports no clicks.
			foreach (TransitionViewMetaData meta in Views)
			{
				if (meta.GetControl() is ITransitionViewInteractive)
				{
					ITransitionViewInteractive ctrl = meta.GetControl() as ITransitionViewInteractive;
					ctrl.Click += new ClickEventHandler(ViewInteractiveItem_Click);
				}
				if  (meta.GetControl() is ITransitionViewPassive)
				{
					ITransitionViewPassive ctrl = meta.GetControl() as ITransitionViewPassive;
					ctrl.Click += new ClickEventHandler(ViewPassiveItem_Click);
				}
			}            
			// Load List of controls to comboBox
			this.ComboView.ItemsSource = this.Views;
			
			// Call localize
			// Has to happen after we set mouse click events so that the Items that get loaded to combo box are correct
			foreach (TransitionViewMetaData meta in Views)
			{
				// Every registered control must implement ITransitionView, because the as cast
				// gives null otherwise and the Localize call then throws.
				ITransitionView ctrl = meta.GetControl() as ITransitionView;
				ctrl.Localize("");
			}
        }

		/// <summary>
		/// Repeats the localization pass from InitializeViews over every registered view, so that
		/// changed replacement text can be loaded again without a restart.
		/// </summary>
		void ButtonLoad_Click(object sender, RoutedEventArgs e)
		{
			foreach (TransitionViewMetaData meta in Views)
			{
				ITransitionView ctrl = meta.GetControl() as ITransitionView;
				ctrl.Localize("");
			}
		}

		void ComboView_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// The metadata's ToString result serves as the element name for GetElement; a cleared
			// selection leaves SelectedItem null and this line throws.
			FrameworkElement fe = GetElement((ComboView.SelectedItem as TransitionViewMetaData).ToString());
			ActivateElement(fe);            
		}

		// MOVE TEST WINDOW AROUND
		void TransitionPresenter_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			// Attached to the whole presenter, so releasing anywhere inside it ends the drag.
			movingItemProp = false;
		}

		void TransitionPresenter_MouseMove(object sender, MouseEventArgs e)
		{
			if (movingItemProp)
			{
				// Subtracting the grab offset keeps the same point of the panel under the pointer,
				// e.g. grabbed at (20,10) with the pointer at (300,200) on the presenter gives
				// Left 280, Top 190.
				Canvas.SetLeft(ItemProps, e.GetPosition(this).X - p.X);
				Canvas.SetTop(ItemProps, e.GetPosition(this).Y - p.Y);
			}
		}

		void ItemProps_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			movingItemProp = true;
			// Records where inside the panel the press happened; the move handler uses this as the
			// offset.
			p = e.GetPosition(ItemProps);
		}
		Point p = new Point();
		bool movingItemProp = false;

		void ButtonCopy_Click(object sender, RoutedEventArgs e)
		{
			// The current Sequences collection is serialized to a string before SaveXML receives
			// it, so any edits made through the panel are included.
			SaveXML(Utility.SerializeToString(this.Sequences));
		}

		void ViewPassiveItem_Click(string senderName, string pathText)
		{
			// Only fills the name box and leaves curSequence unchanged.
			this.ItemProps.TextBoxItemName.Text = senderName;
		}

		void ViewInteractiveItem_Click(string senderName, string pathText)
		{
			// The sequence is looked up by the clicked item's name, and setting DataContext lets
			// the panel's bindings show its fields.
			curSequence = GetSequence(senderName);
			ItemProps.Visibility = System.Windows.Visibility.Visible;
			ItemProps.DataContext = curSequence;
		}

		void ButtonSequenceAddBC_Click(object sender, RoutedEventArgs e)
		{
			// Copies the breadcrumb text box into the selected sequence's MenuItemText.
			curSequence.MenuItemText = ItemProps.ItemBreadCrumbText.Text;
		}

		void ButtonSequenceTest_Click(object sender, RoutedEventArgs e)
		{
			if (curSequence != null)
				RunSequence(curSequence);
		}

		void ButtonSequenceStop_Click(object sender, RoutedEventArgs e)
		{
			// Animations are cleared first, then the sequence state is cleaned up, and the default
			// view is restored last.
			this.ClearAnimations();
			this.SequenceCleanup();
			this.LoadDefaultView();
		}

    }
}
