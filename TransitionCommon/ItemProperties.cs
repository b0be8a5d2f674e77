/*
 * Loads the authoring panel's XAML at construction and copies its named elements into public
 * fields, so that an owner can read them and wire their events.
 */
using System;
using System.Windows.Controls;

namespace TransitionCommon
{
	/// <summary>The authoring panel: the sequence of the last old command clicked, and the last 2010 item's name.</summary>
	public class ItemProperties : UserControl
	{
		public TextBlock SequenceName;
		public TextBox TextBoxItemName;
		public TextBox ItemBreadCrumbText;
		public Button ButtonSequenceAddBC;
		public Button ButtonSequenceTest;
		public Button ButtonSequenceStop;

		public ItemProperties()
		{
			// LoadComponent must run before the FindName calls, or they find nothing. A missing
			// name leaves its field null, and an element of another type throws
			// InvalidCastException.
			System.Windows.Application.LoadComponent(this, new Uri("/TransitionCommon;component/ItemProperties.xaml", UriKind.Relative));
			SequenceName = (TextBlock)FindName("SequenceName");
			TextBoxItemName = (TextBox)FindName("TextBoxItemName");
			ItemBreadCrumbText = (TextBox)FindName("ItemBreadCrumbText");
			ButtonSequenceAddBC = (Button)FindName("ButtonSequenceAddBC");
			ButtonSequenceTest = (Button)FindName("ButtonSequenceTest");
			ButtonSequenceStop = (Button)FindName("ButtonSequenceStop");
		}
	}
}
