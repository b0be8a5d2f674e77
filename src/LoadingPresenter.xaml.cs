/*
 * Runs the startup sequence, which is chained through storyboard Completed events and two
 * DispatcherTimers rather than direct calls. A progress display fades in, then polls loading
 * progress every 20 ms until ConfigManager reports loading is done. At that point the main
 * presenter is added hidden, localized text and buttons are filled in, and after the presenter's
 * first layout the progress display fades out to reveal a loading panel with a run button.
 * Pressing run fades that panel away, loads the presenter's default view and fades from
 * transitionImage to the live presenter. The single presenter instance uc is shared by every step.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Browser;
using System.Windows.Threading;
using TransitionCommon;
using Infusion.Silverlight.Controls.Menu;
using Infusion.Silverlight.Controls;

namespace WordTransitionHelper
{
    public partial class LoadingPresenter : UserControl
    {
        /// <summary>
        /// Built in the constructor but added to the visual tree only by LoadUI; every later step
        /// works on this one instance.
        /// </summary>
        private TransitionPresenterBase uc;

        /// <summary>
        /// Never set to true here, so the constructor always builds a FlipPresenter.
        /// </summary>
        private bool IsAdminMode = false;

        /// <summary>
        /// Polls loading progress; it starts only when the progress fade-in storyboard completes.
        /// </summary>
        private DispatcherTimer loadTimer = new DispatcherTimer();
        private DispatcherTimer displayTimer = new DispatcherTimer();
        
        /// <summary>
        /// Layout updates fire repeatedly, so this lets uc_LayoutUpdated start displayTimer just
        /// once.
        /// </summary>
        private bool firstTime = true;
        /// <summary>
        /// Counts displayTimer ticks; the fade-out starts at the fourth, roughly 4 × 222 ms = 888
        /// ms after the presenter first lays out.
        /// </summary>
        private int displayCounter = 0;

        public LoadingPresenter()
        {
            InitializeComponent();

            loadTimer.Interval = new TimeSpan(0, 0, 0, 0, 20);
            loadTimer.Tick += new EventHandler(LoadTimer_Tick);

            // Centering is redone on every layout pass, so the progress display stays centered
            // after resizes.
            LayoutUpdated += new EventHandler(LoadingPresenter_LayoutUpdated);

            buttonRun.Click += new RoutedEventHandler(Run_Click);

            stb_progressFadeOut.Completed += new EventHandler(stb_progressFadeOut_Completed);
            stb_progressFadeIn.Completed += new EventHandler(stb_progressFadeIn_Completed);
            stb_fadeLoadingPanel.Completed += new EventHandler(LoadingFadeDone);

            // Starting the fade-in begins the whole chain, because its Completed handler starts
            // loadTimer.
            stb_progressFadeIn.Begin();


            if (IsAdminMode)
                uc = new TestPresenter();
            else
                uc = new FlipPresenter();
        }

        private void LoadingPresenter_LayoutUpdated(object sender, EventArgs e)
        {
            // For example, a width of 800 and a canvas width of 200 give a left offset of 400 −
            // 100 = 300.
            Canvas.SetLeft(progressCanvas, ActualWidth / 2 - progressCanvas.ActualWidth / 2);
            Canvas.SetTop(progressCanvas, ActualHeight / 2 - progressCanvas.ActualHeight / 2);
        }

        private void LoadTimer_Tick(object sender, EventArgs e)
        {
            progress.Value = ConfigManager.ProgressPercentage;
            // F0 drops decimals with rounding, so 42.6 is shown as "43%".
            percentageText.Text = ConfigManager.ProgressPercentage.ToString("F0") + "%";

            if (ConfigManager.Loaded)
            {
                welcomeText.Text = LibraryStringManager.GetStringByName("WelcomeText");
                infoText.Text = LibraryStringManager.GetStringByName("InfoText");

                // Stopped before LoadUI so the UI is built once; another tick would otherwise call
                // LoadUI again and add uc to LayoutRoot a second time.
                loadTimer.Stop();
                LoadUI();
            }
        }

        private void LoadUI()
        {
            // Hooked before uc joins the tree so its first layout pass starts displayTimer.
            uc.LayoutUpdated += new EventHandler(uc_LayoutUpdated);
            // Kept transparent and not hit-testable until the run button's fade finishes in
            // LoadingFadeDone.
            uc.Opacity = 0;

            this.FontFamily = new FontFamily(ConfigManager.MetaData.FontFamily);
            uc.FontFamily = new FontFamily(ConfigManager.MetaData.FontFamily);
            uc.InitializeViews();
            uc.IsHitTestVisible = false;

            LayoutRoot.Children.Add(uc);

            btnClose.Content = LibraryStringManager.GetStringByName("btnCloseTxt");
            TextBlock closeToolTip = new TextBlock();
            closeToolTip.FontSource = FontManager.FontSource;
            closeToolTip.FontFamily = FontManager.FontFamily;
            closeToolTip.Text = LibraryStringManager.GetStringByName("btnCloseToolTip");
            btnCloseToolTip.Content = closeToolTip;

            btnReference.Content = LibraryStringManager.GetStringByName("btnReferneceTxt");
            btnReference.NavigateUri = new Uri(LibraryStringManager.GetStringByName("ReffLink"), UriKind.Absolute);
            TextBlock toolTip = new TextBlock();
            toolTip.FontSource = FontManager.FontSource;
            toolTip.FontFamily = FontManager.FontFamily;
            toolTip.Text = LibraryStringManager.GetStringByName("btnReferneceToolTip");
            btnReferneceToolTip.Content = toolTip;

            tbCopyright.Text = LibraryStringManager.GetStringByName("tbCopyright");
            tbCopyright.FontSource = FontManager.FontSource;
            percentageText.FontSource = FontManager.FontSource;
            welcomeText.FontSource = FontManager.FontSource;
            infoText.FontSource = FontManager.FontSource;

            StartTB.FontSource = FontManager.FontSource;

            TextBlock tooltip1 = new TextBlock();
            tooltip1.FontSource = FontManager.FontSource;
            tooltip1.FontFamily = FontManager.FontFamily;
            // Installed apps get uninstall text and, when running out of browser, no close button;
            // otherwise the install text and tooltip are shown.
            if (Application.Current.InstallState == InstallState.Installed)
            {
                if (Application.Current.IsRunningOutOfBrowser)
                {
                    btnClose.Visibility = Visibility.Collapsed;
                }
                tooltip1.Text = LibraryStringManager.GetStringByName("UninstallTxt");
                btnInstall.Content = LibraryStringManager.GetStringByName("UninstallBtnTxt");
            }
            else
            {
                btnInstall.Content = LibraryStringManager.GetStringByName("btnInstallTxt");
                tooltip1.Text = LibraryStringManager.GetStringByName("btnInstallToolTip");
            }
            btnInstallToolTip.Content = tooltip1;

            topNavButtons.Visibility = Visibility.Visible;

            // set apptitle font and superscript
            tbAppTitle.FontSource = FontManager.FontSource;
            string apptitle = LibraryStringManager.GetStringByName("AppTitleTxt");
            // Splitting on ® lets each registered sign be drawn as a smaller run; for example
            // "A®B" becomes "A", a 12-point "®" and "B".
            string[] splitTitle = apptitle.Split('®');
            if (splitTitle.Length > 1)
            {
                tbAppTitle.Inlines.Clear();
                for (int i = 0; i < splitTitle.Length; i++)
                {
                    Run r = new Run();
                    r.Text = splitTitle[i];
                    tbAppTitle.Inlines.Add(r);
                    if (i < splitTitle.Length - 1)
                    {
                        // last iteration doesn't need a superscript sym
                        Run sup = new Run();
                        sup.Text = @"®";
                        sup.FontSize = 12.0;
                        tbAppTitle.Inlines.Add(sup);
                    }
                }
            }
            else
                tbAppTitle.Text = LibraryStringManager.GetStringByName("AppTitleTxt");

            StartRun.Text = LibraryStringManager.GetStringByName("StartBtn");

            // Only the interval and handler are set here; the timer is started from
            // uc_LayoutUpdated.
            displayTimer.Interval = new TimeSpan(0, 0, 0, 0, 222);
            displayTimer.Tick += new EventHandler(DisplayTimer_Tick);            
        }

        private void uc_LayoutUpdated(object sender, EventArgs e)
        {
            if (firstTime)
            {
                firstTime = false;
                displayTimer.Start();
            }
        }

        private void DisplayTimer_Tick(object sender, EventArgs e)
        {
            displayCounter++;
            // Comparing with exactly 4 and stopping the timer means the fade-out is started once.
            if(displayCounter == 4)
            {
                displayTimer.Stop();
                stb_progressFadeOut.Begin();
            }
        }

        private void ProgressFadeDone(object sender, EventArgs e)
        {
            stb_progressFadeOut.Begin();
        }

        private void Run_Click(object sender, RoutedEventArgs e)
        {
            // Its Completed handler, LoadingFadeDone, hands the screen over to the presenter.
            stb_fadeLoadingPanel.Begin();
        }

        private void LoadingFadeDone(object sender, EventArgs e)
        {
            uc.IsHitTestVisible = true;
            tbAppTitle.Visibility = Visibility.Collapsed;
            loadingPanel.Visibility = Visibility.Collapsed;

            // The default view is loaded before RenderElement receives uc and transitionImage, and
            // transitionImage then blur-fades over 750 ms while uc is still at zero opacity.
            uc.LoadDefaultView();

            uc.RenderElement(uc, transitionImage, true);

            AnimationUtil.BlurFadeElement(transitionImage, false, 750, FadeInDone);
        }

        private void FadeInDone(object sender, EventArgs e)
        {
            // The presenter becomes visible only now; clearing Source releases the transition
            // image's content.
            uc.Opacity = 1;
            transitionImage.Visibility = Visibility.Collapsed;
            transitionImage.Source = null;
        }

        private void stb_progressFadeOut_Completed(object sender, EventArgs e)
        {
            // Swaps the progress display for the loading panel, which starts at opacity 0 for a
            // 700 ms blur fade.
            progressCanvas.Visibility = Visibility.Collapsed;

            loadingPanel.Visibility = Visibility.Visible;
            loadingPanel.Opacity = 0;

            AnimationUtil.BlurFadeElement(loadingPanel, false, 700, null);
        }

        private void stb_progressFadeIn_Completed(object sender, EventArgs e)
        {
            // Polling begins only after the fade-in completes.
            loadTimer.Start();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Calls the hosting page's CloseWindow script function through the HTML bridge.
            HtmlPage.Window.Invoke("CloseWindow");
        }

        private void btnInstall_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // An InvalidOperationException is reported with the "IsInstalled" message; any
                // other exception shows "DetachError" followed by its message.
                Application.Current.Install();
            }
            catch(InvalidOperationException ex)
            {
                MessageBox.Show(LibraryStringManager.GetStringByName("IsInstalled"));
            }
            catch (Exception exip)
            {
                MessageBox.Show(LibraryStringManager.GetStringByName("DetachError") + Environment.NewLine + exip.Message);
            }
        }
    }


}
