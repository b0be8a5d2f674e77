using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Resources;
using TransitionCommon;

namespace WordTransitionHelper
{
    /// <summary>
    /// The users' presenter: the same views as TestPresenter with no authoring panel. A command of
    /// the old screen plays its sequence; a click on a 2010 screen brings the old screen back.
    /// </summary>
    public partial class FlipPresenter : TransitionPresenterBase
    {
        public FlipPresenter()
        {
            InitializeComponent();
        }

        public override void InitializeViews()
        {
            StreamResourceInfo xml = Application.GetResourceStream(ConfigManager.ResourceZIP, new Uri("XML/Sequences.xml", UriKind.Relative));
            base.LoadXML(xml.Stream);

            this.Views.Add(new TransitionViewMetaData(false, false, false, RibbonCtrl2010, new Point(100, 60)));
            this.Views.Add(new TransitionViewMetaData(true, false, false, MenuCtrl, new Point(100, 60)));
            Views.Add(new TransitionViewMetaData(false, true, false, OneNote2010BackstageCtrl, new Point(000, 050)));
            Views.Add(new TransitionViewMetaData(false, true, false, OneNote2010BackstageInfoCtrl, new Point(150, 050)));
            Views.Add(new TransitionViewMetaData(false, true, false, OneNote2010BackstageOpenCtrl, new Point(150, 050)));
            Views.Add(new TransitionViewMetaData(false, true, false, OneNote2010BackstageNewCtrl, new Point(150, 050)));
            Views.Add(new TransitionViewMetaData(false, true, false, OneNote2010BackstageShareCtrl, new Point(150, 050)));
            Views.Add(new TransitionViewMetaData(false, true, false, OneNote2010BackstageSaveAsCtrl, new Point(150, 050)));
            Views.Add(new TransitionViewMetaData(false, true, false, OneNote2010BackstageSendCtrl, new Point(150, 050)));
            Views.Add(new TransitionViewMetaData(false, true, false, OneNote2010BackstagePrintCtrl, new Point(150, 050)));
            Views.Add(new TransitionViewMetaData(false, true, false, OneNote2010BackstageHelpCtrl, new Point(150, 050)));
            Views.Add(new TransitionViewMetaData(false, true, false, OneNote2010BackstageOptionsCtrl, new Point(150, 050)));

            // The File pages take their ClickRect clicks only once this is called.
            OneNote2010BackstageCtrl.SetClickEvent();
            OneNote2010BackstageInfoCtrl.SetClickEvent();
            OneNote2010BackstageOpenCtrl.SetClickEvent();
            OneNote2010BackstageNewCtrl.SetClickEvent();
            OneNote2010BackstageShareCtrl.SetClickEvent();
            OneNote2010BackstageSaveAsCtrl.SetClickEvent();
            OneNote2010BackstageSendCtrl.SetClickEvent();
            OneNote2010BackstagePrintCtrl.SetClickEvent();
            OneNote2010BackstageHelpCtrl.SetClickEvent();
            OneNote2010BackstageOptionsCtrl.SetClickEvent();

            foreach (TransitionViewMetaData meta in Views)
            {
                if (meta.GetControl() is ITransitionViewInteractive)
                    (meta.GetControl() as ITransitionViewInteractive).Click += new ClickEventHandler(ViewInteractiveItem_Click);
                if (meta.GetControl() is ITransitionViewPassive)
                    (meta.GetControl() as ITransitionViewPassive).Click += new ClickEventHandler(ViewPassiveItem_Click);
            }

            foreach (TransitionViewMetaData meta in Views)
            {
                (meta.GetControl() as ITransitionView).Localize("");
            }
        }

        /// <summary>
        /// A command of the old screen plays its sequence; a command with none changes nothing.
        /// </summary>
        void ViewInteractiveItem_Click(string senderName, string pathText)
        {
            TransitionSequence sequence = GetSequence(senderName);
            if (sequence != null)
                RunSequence(sequence);
        }

        /// <summary>
        /// A click on a 2010 screen ends the sequence and brings back the old screen.
        /// </summary>
        void ViewPassiveItem_Click(string senderName, string pathText)
        {
            this.ClearAnimations();
            this.SequenceCleanup();
            this.LoadDefaultView();
        }
    }
}
