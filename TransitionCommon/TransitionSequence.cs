using System.Collections.Generic;
using System.Windows;
using System.Xml.Serialization;

namespace TransitionCommon
{
	/// <summary>What a command of the old screen shows on the 2010 screens, and its breadcrumb.</summary>
	public class TransitionSequence
	{
		[XmlAttribute]
		public string Name { get; set; }

		[XmlAttribute]
		public string MenuItemText { get; set; }

		[XmlElement("Step")]
		public List<TransitionStep> Steps { get; set; } = new List<TransitionStep>();
	}

	/// <summary>One view brought up, with one of its items highlighted.</summary>
	public class TransitionStep
	{
		[XmlAttribute]
		public string View { get; set; }

		[XmlAttribute]
		public string Item { get; set; }
	}

	public class TransitionViewMetaData
	{
		private readonly FrameworkElement control;

		public TransitionViewMetaData(bool isDefault, bool isBackstage, bool isPopup, FrameworkElement control, Point position)
		{
			IsDefault = isDefault;
			IsBackstage = isBackstage;
			IsPopup = isPopup;
			this.control = control;
			Position = position;
		}

		public bool IsDefault { get; }
		public bool IsBackstage { get; }
		public bool IsPopup { get; }
		public Point Position { get; }

		public FrameworkElement GetControl()
		{
			return control;
		}

		public override string ToString()
		{
			return control.Name;
		}
	}
}
