/*
 * Plays recorded sequences over a set of views. A subclass fills Views in InitializeViews and
 * loads Sequences with LoadXML. RunSequence clears the previous run. NextStep then brings up each
 * step's view with ActivateElement, selects the step's item, draws a highlight rectangle over it
 * in the view's parent panel, and arms a timer that calls NextStep again. After the last step,
 * ShowCallout places the sequence's MenuItemText under the final highlight. The fields running,
 * nextStep, highlight and callout carry the run's state between timer ticks until SequenceCleanup
 * resets them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Xml.Serialization;
using Infusion.Silverlight.Controls.Ribbon;

namespace TransitionCommon
{
	/// <summary>
	/// Holds the views and plays sequences over them: each step brings up a view and highlights
	/// one of its items for a while; after the last step the breadcrumb stays on screen.
	/// </summary>
	public abstract class TransitionPresenterBase : UserControl
	{
		/// <summary>
		/// Time each step stays on screen, e.g. a three-step sequence shows its callout about 6 s
		/// after it starts.
		/// </summary>
		private const int StepMilliseconds = 2000;

		private readonly DispatcherTimer stepTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(StepMilliseconds) };
		private TransitionSequence running;
		private int nextStep;
		private Rectangle highlight;
		private TextBlock callout;

		protected TransitionPresenterBase()
		{
			stepTimer.Tick += (sender, e) =>
			{
				// Stopping first makes the timer one-shot; NextStep restarts it only if another
				// step follows.
				stepTimer.Stop();
				NextStep();
			};
		}

		public List<TransitionViewMetaData> Views { get; } = new List<TransitionViewMetaData>();
		public List<TransitionSequence> Sequences { get; private set; } = new List<TransitionSequence>();

		public abstract void InitializeViews();

		public void LoadXML(Stream xml)
		{
			// Replaces the whole list. The XML root must be XmlSerializer's list form, as
			// Utility.SerializeToString produces for a List of TransitionSequence.
			Sequences = (List<TransitionSequence>)new XmlSerializer(typeof(List<TransitionSequence>)).Deserialize(xml);
		}

		/// <summary>The sequence of exactly that name, or null.</summary>
		public TransitionSequence GetSequence(string name)
		{
			// Find returns the first match, so among duplicate names the earliest wins.
			return Sequences.Find(s => s.Name == name);
		}

		public FrameworkElement GetElement(string name)
		{
			// Views are matched by their control's Name, through TransitionViewMetaData.ToString.
			return Views.Find(v => v.ToString() == name)?.GetControl();
		}

		/// <summary>Shows that view at its position and fades it in; the others are collapsed.</summary>
		public void ActivateElement(FrameworkElement element)
		{
			foreach (TransitionViewMetaData view in Views)
			{
				FrameworkElement control = view.GetControl();
				if (control == element) continue;
				// OnAnimatedOut fires only for a 2010 view that was visible and is now being
				// hidden.
				if (control.Visibility == Visibility.Visible && control is Office2010ControlBase leaving) leaving.RaiseAnimatedOut();
				control.Visibility = Visibility.Collapsed;
			}
			// The element must be in Views; otherwise Find returns null and reading Position
			// throws.
			Point position = Views.Find(v => v.GetControl() == element).Position;
			Canvas.SetLeft(element, position.X);
			Canvas.SetTop(element, position.Y);
			element.Visibility = Visibility.Visible;
			AnimationUtil.BlurFadeElement(element, false, 300, null);
		}

		public void LoadDefaultView()
		{
			// The first view marked IsDefault is used; with none, this throws.
			ActivateElement(Views.Find(v => v.IsDefault).GetControl());
		}

		public void RunSequence(TransitionSequence sequence)
		{
			// Stopping the timer first keeps a pending tick of the old run from stepping through
			// the new one.
			ClearAnimations();
			SequenceCleanup();
			running = sequence;
			nextStep = 0;
			NextStep();
		}

		private void NextStep()
		{
			// Reached after the last step's timer tick, which ends the run with the callout.
			if (nextStep == running.Steps.Count)
			{
				ShowCallout();
				return;
			}
			// The post-increment moves on to the next step before this one is shown.
			TransitionStep step = running.Steps[nextStep++];
			FrameworkElement view = GetElement(step.View);
			ActivateElement(view);
			// Only 2010 views can locate items; any other view is shown with no highlight.
			FrameworkElement item = (view as Office2010ControlBase)?.FindItem(step.Item) as FrameworkElement;
			// A tab or File list entry is selected before measuring, so that its selected layout
			// is in place.
			if (item is RibbonTab tab) tab.IsSelected = true;
			if (item is BackstageAreaItem area) area.Select();

			// The previous step's highlight is removed, so at most one exists at a time.
			Remove(highlight);
			highlight = null;
			if (item != null && view.Parent is Panel host)
			{
				// Size is taken from the item's current ActualWidth and ActualHeight, and Tag
				// keeps the item it covers.
				highlight = new Rectangle { Name = "SequenceHighlight", Width = item.ActualWidth, Height = item.ActualHeight, IsHitTestVisible = false, Tag = item };
				// The item's top-left is turned into the host's coordinates and set as Canvas left
				// and top.
				Place(highlight, item.TransformToVisual(host).Transform(new Point()));
				host.Children.Add(highlight);
			}
			stepTimer.Start();
		}

		private void ShowCallout()
		{
			// The callout goes in the panel hosting the last step's view; without a Panel parent,
			// nothing is shown.
			if (!(GetElement(running.Steps[running.Steps.Count - 1].View).Parent is Panel host)) return;
			callout = new TextBlock { Name = "SequenceCallout", Text = running.MenuItemText, IsHitTestVisible = false };
			FontManager.SetTextBlockFonts(callout);
			// Placed just under the last highlight, e.g. a highlight at (150, 50) with height 24
			// puts it at (150, 74); with no highlight it goes to (0, 0).
			Place(callout, highlight == null ? new Point() : new Point(Canvas.GetLeft(highlight), Canvas.GetTop(highlight) + highlight.ActualHeight));
			host.Children.Add(callout);
		}

		private static void Place(UIElement element, Point at)
		{
			Canvas.SetLeft(element, at.X);
			Canvas.SetTop(element, at.Y);
		}

		private static void Remove(FrameworkElement element)
		{
			(element?.Parent as Panel)?.Children.Remove(element);
		}

		/// <summary>Stops the steps still to come.</summary>
		public void ClearAnimations()
		{
			// Leaves the current highlight and callout on screen; SequenceCleanup removes them.
			stepTimer.Stop();
		}

		/// <summary>Takes away the highlight and the breadcrumb and forgets the sequence.</summary>
		public void SequenceCleanup()
		{
			// Removes the elements from their panels before dropping the references, so nothing is
			// left behind on screen.
			Remove(highlight);
			Remove(callout);
			highlight = null;
			callout = null;
			running = null;
		}

		/// <summary>Copies the text (the sequences' XML) to the clipboard.</summary>
		public void SaveXML(string text)
		{
			Clipboard.SetText(text);
		}

		public void RenderElement(UIElement element, Image image, bool visible)
		{
			// Takes a snapshot of the element as it is rendered now; later changes to the element
			// do not update the image.
			image.Source = new WriteableBitmap(element, null);
			image.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
		}
	}
}
