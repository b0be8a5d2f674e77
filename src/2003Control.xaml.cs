/*
 * Builds a Word 2003-style view whose toolbars are rebuilt for each culture. The constructor
 * records each toolbar's margin from markup. Localize then discards the current toolbars, creates
 * fresh ones with those saved margins, loads them for the culture and reattaches the base class
 * click handling. Child windows are placed on a separate popup canvas at the coordinates given.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Infusion.Silverlight.Controls;
using TransitionCommon;

namespace WordTransitionHelper
{
    public partial class Word2003Control : Office2003ControlBase
    {
        /// <summary>
        /// These margins are captured once, so each rebuilt toolbar returns to the same position
        /// however many times the culture changes.
        /// </summary>
        private Thickness rootToolbarMargin;
        private Thickness questionToolbarMargin;
        private Thickness standardToolbarMargin;
        private Thickness formatToolbarMargin;
        
        public Word2003Control()
        {
            InitializeComponent();
            // This runs after InitializeComponent, because the named toolbar fields are only set
            // by it.
            rootToolbarMargin = RootMenuToolbar.Margin;
            questionToolbarMargin = QuestionToolbar.Margin;
            standardToolbarMargin = StandardToolbar.Margin;
            formatToolbarMargin = FormattingToolbar.Margin;
        }

        public override void AddChildWindow(System.Windows.FrameworkElement ele, System.Windows.Point point)
        {
            // The point is read in ChildPopupCanvas coordinates, since Canvas.Left and Canvas.Top
            // only apply to children of a Canvas.
            ChildPopupCanvas.Children.Add(ele);
            Canvas.SetLeft(ele, point.X);
            Canvas.SetTop(ele, point.Y);
        }

        public override void Localize(string culture)
        {
            ImageBackground.Source = ConfigManager.GetIcon("Images/Large/2007OneNoteBackground.jpg");
            //Reset the root menu toolbar
            base.RemoveToolBarClickHandling(RootMenuToolbar);
            // Click handling is detached before the old toolbar leaves the tree, so the discarded
            // instance is not left wired to the base class.
            this.Word2003.Children.Remove(RootMenuToolbar);
            RootMenuToolbar = new Office2003RootMenuToolBar();
            RootMenuToolbar.VerticalAlignment = VerticalAlignment.Top;
            RootMenuToolbar.HorizontalAlignment = HorizontalAlignment.Left;
            RootMenuToolbar.Margin = rootToolbarMargin;
            // A Z index of 100 draws the root menu above siblings in Word2003 that have a lower Z
            // index.
            Canvas.SetZIndex(RootMenuToolbar, 100);

            this.Word2003.Children.Add(RootMenuToolbar);
            // Init receives the bar name and culture before Load runs, and click handling is
            // attached only after the new bar has loaded.
            RootMenuToolbar.Init("RootMenuToolbar", culture);
            RootMenuToolbar.Load();
            base.AddToolBarClickHandling(RootMenuToolbar);

            //Reset the toolbars
            UpdateButtonToolBar(ref StandardToolbar, "StandardToolbar", culture, HorizontalAlignment.Left, standardToolbarMargin);
            UpdateButtonToolBar(ref FormattingToolbar, "FormattingToolbar", culture, HorizontalAlignment.Left, formatToolbarMargin);
            // Right alignment pins this bar to the opposite side. BackgroundOff is set after this
            // call because the rebuild replaces the instance, so a flag set earlier would be lost.
            UpdateButtonToolBar(ref QuestionToolbar, "QuestionToolbar", culture, HorizontalAlignment.Right, questionToolbarMargin);

            //Remove background from right aligned toolbar
            QuestionToolbar.BackgroundOff = true;

            // These texts are looked up by name in the current string set.
            tbHowToUse.Text = LibraryStringManager.GetStringByName("HowToUse");
            tbHowToUse.FontSource = FontManager.FontSource;
            NewPage2003.FontSource = FontManager.FontSource;
            NewPage2003.Text = LibraryStringManager.GetStringByName("NewPage2003");
        }

        /// <summary>
        /// This method deliberately does nothing.
        /// </summary>
        public void ClickMe()
        {
            // Do nothing.
        }

        /// <summary>
        /// The toolbar is passed by ref because the method replaces the instance. Without ref, the
        /// caller's field would still point at the removed toolbar.
        /// </summary>
        private void UpdateButtonToolBar(ref Office2003ButtonMenuToolbar toolbar, string barName, string culture, System.Windows.HorizontalAlignment hortAlign, System.Windows.Thickness margin)
        {
            //Reset the given toolbar
            base.RemoveToolBarClickHandling(toolbar);
            this.Word2003.Children.Remove(toolbar);
            toolbar = new Office2003ButtonMenuToolbar();
            toolbar.VerticalAlignment = VerticalAlignment.Top;
            toolbar.HorizontalAlignment = hortAlign;
            toolbar.Margin = margin;
            this.Word2003.Children.Add(toolbar);
            toolbar.Init(barName, culture);
            toolbar.Load();
            base.AddToolBarClickHandling(toolbar);
        }
    }
}
