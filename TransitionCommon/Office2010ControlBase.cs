using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Linq;
using Infusion.Silverlight.Controls;
using Infusion.Silverlight.Controls.Ribbon;

namespace TransitionCommon
{
	/// <summary>
	/// A 2010 view. Its texts come from a package entry of Items; each item found reports its
	/// clicks, and a click on the whole view (ClickMe) reports the view's own name.
	/// </summary>
	public abstract class Office2010ControlBase : UserControl, ITransitionView, ITransitionViewPassive
	{
		private readonly Dictionary<FrameworkElement, string> items = new Dictionary<FrameworkElement, string>();
		private readonly HashSet<FrameworkElement> hooked = new HashSet<FrameworkElement>();

		public event ClickEventHandler Click;
		public event EventHandler OnAnimatedOut;

		/// <summary>Authoring: a click on a ribbon tab also selects it.</summary>
		public bool IsAdminMode { get; set; }

		public abstract void Localize(string lang);

		/// <summary>Gives each Item's Text to the element FindItem finds under its Name, and keeps the item.</summary>
		protected void Localize(Stream xml)
		{
			foreach (XElement x in XElement.Load(xml).Descendants("Item"))
			{
				FrameworkElement item = FindItem((string)x.Attribute("Name")) as FrameworkElement;
				if (item == null) continue;
				string text = (string)x.Attribute("Text");
				items[item] = text;
				if (item is TextBlock block)
				{
					FontManager.SetTextBlockFonts(block);
					block.Text = text;
				}
				else if (item is CaptionedPanel captioned) captioned.Caption = text;
				else if (item is ContentControl content) content.Content = text;
			}
		}

		/// <summary>Hooks the clicks of each kept item, once however often Localize runs.</summary>
		protected void ApplyRibbonMetaData()
		{
			foreach (FrameworkElement item in items.Keys.Where(i => hooked.Add(i)).ToList())
				item.MouseLeftButtonUp += Item_MouseLeftButtonUp;
		}

		private void Item_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			FrameworkElement item = (FrameworkElement)sender;
			e.Handled = true;
			if (IsAdminMode && item is RibbonTab tab) tab.IsSelected = true;
			Click?.Invoke(item.Name, items[item]);
		}

		public virtual DependencyObject FindItem(string findName)
		{
			return FindName(findName) as DependencyObject;
		}

		/// <summary>The whole view was clicked.</summary>
		public void ClickMe()
		{
			Click?.Invoke(Name, null);
		}

		internal void RaiseAnimatedOut()
		{
			OnAnimatedOut?.Invoke(this, EventArgs.Empty);
		}
	}
}
