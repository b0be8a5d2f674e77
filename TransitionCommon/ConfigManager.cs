/*
 * Downloads a resource package and exposes its contents to the rest of the library.
 * LoadZIPResource fetches the package asynchronously and tracks progress; ReadCompleted then keeps
 * the package in memory, reads XML/Config.xml and XML/Strings.xml, and sets the shared font in
 * FontManager. Every reader of package entries (Entry, GetIcon, GetXMLURI, the toolbars and views)
 * depends on ReadCompleted having run first, because each reads ResourceZIP or the name map it
 * fills. Utility and AnimationUtil are small helpers for XML text and opacity fades.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Resources;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Windows.Controls;

namespace TransitionCommon
{
	public class ConfigMetaData
	{
		public string FontFamily { get; set; }
	}

	/// <summary>
	/// The resource package: XML/Config.xml names the font and each view's or bar's XML entry,
	/// XML/Strings.xml holds the texts.
	/// </summary>
	public static class ConfigManager
	{
		/// <summary>
		/// Maps Config's XML Name attributes to package-relative URIs. It starts empty and each
		/// ReadCompleted replaces it whole.
		/// </summary>
		private static Dictionary<string, string> xmlUris = new Dictionary<string, string>();

		public static StreamResourceInfo ResourceZIP { get; private set; }
		public static double ProgressPercentage { get; private set; }
		public static bool Loaded { get; private set; }
		public static ConfigMetaData MetaData { get; } = new ConfigMetaData();

		/// <summary>Keeps the package, reads its configuration and strings, sets the fonts; then loading is done.</summary>
		public static void ReadCompleted(Stream stream)
		{
			// The package is copied into memory because the incoming stream is disposed just
			// below, while entries are read from ResourceZIP afterwards.
			MemoryStream package = new MemoryStream();
			stream.CopyTo(package);
			stream.Dispose();
			// Entry reads from this, so it must be set before the Entry calls that follow.
			ResourceZIP = new StreamResourceInfo(package, null);

			XElement config = XElement.Load(Entry("XML/Config.xml"));
			MetaData.FontFamily = (string)config.Attribute("FontFamily");
			// ToDictionary throws if two XML elements share a Name, or if one lacks Name, because
			// that gives a null key.
			xmlUris = config.Elements("XML").ToDictionary(x => (string)x.Attribute("Name"), x => (string)x.Attribute("Uri"));
			LibraryStringManager.Load(XElement.Load(Entry("XML/Strings.xml")));
			FontManager.FontFamily = new FontFamily(MetaData.FontFamily);
			string fontFile = (string)config.Attribute("FontFile");
			// FontFile is optional; without it the source stays null and only the family name
			// applies.
			FontManager.FontSource = fontFile == null ? null : new FontSource(Entry(fontFile));

			// Loaded is set last, so if any step above throws it stays false.
			ProgressPercentage = 100;
			Loaded = true;
		}

		/// <summary>Downloads the package from a URI relative to the application's own.</summary>
		public static void LoadZIPResource(string uri)
		{
			// Reset before the download starts, so pollers see 0 and not loaded until
			// ReadCompleted finishes.
			Loaded = false;
			ProgressPercentage = 0;
			WebClient client = new WebClient();
			client.DownloadProgressChanged += (s, e) => ProgressPercentage = e.ProgressPercentage;
			client.DownloadDataCompleted += (s, e) => ReadCompleted(new MemoryStream(e.Result));
			// Resolves against the host's source URI, e.g. "Res.zip" with a host source ending in
			// "/ClientBin/App.xap" gives ".../ClientBin/Res.zip".
			client.DownloadDataAsync(new Uri(Application.Current.Host.Source, uri));
		}

		public static string GetXMLURI(string name)
		{
			// A name that Config.xml lacks throws KeyNotFoundException, and so does any name
			// before loading.
			return xmlUris[name];
		}

		public static BitmapImage GetIcon(string path)
		{
			BitmapImage image = new BitmapImage();
			image.SetSource(Entry(path));
			return image;
		}

		private static Stream Entry(string path)
		{
			// The path is relative to the package root, e.g. "XML/Config.xml".
			return Application.GetResourceStream(ResourceZIP, new Uri(path, UriKind.Relative)).Stream;
		}
	}

	public static class LibraryStringManager
	{
		private static Dictionary<string, string> strings = new Dictionary<string, string>();

		internal static void Load(XElement root)
		{
			// Replaces the previous texts whole; duplicate Name values make ToDictionary throw.
			strings = root.Elements("String").ToDictionary(s => (string)s.Attribute("Name"), s => s.Value);
		}

		/// <summary>The package's text of that name; a name the package lacks comes back as it is.</summary>
		public static string GetStringByName(string name)
		{
			// e.g. with no "Save" entry, "Save" itself is returned.
			return strings.TryGetValue(name, out string text) ? text : name;
		}
	}

	public static class FontManager
	{
		public static FontFamily FontFamily { get; internal set; }
		public static FontSource FontSource { get; internal set; }

		public static void SetTextBlockFonts(TextBlock textBlock)
		{
			// Both values come from ReadCompleted; FontSource is null when Config has no FontFile.
			textBlock.FontFamily = FontFamily;
			textBlock.FontSource = FontSource;
		}
	}

	public static class Utility
	{
		/// <summary>XmlSerializer's form, with no declaration, so LoadXML reads the text back.</summary>
		public static string SerializeToString(object value)
		{
			XmlSerializerNamespaces none = new XmlSerializerNamespaces();
			// The empty prefix-to-namespace pair stops XmlSerializer from adding the xsi and xsd
			// namespace declarations to the root.
			none.Add("", "");
			StringBuilder text = new StringBuilder();
			// The declaration is omitted, since writing to a StringBuilder would otherwise declare
			// UTF-16 encoding.
			using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true }))
				new XmlSerializer(value.GetType()).Serialize(writer, value, none);
			return text.ToString();
		}
	}

	public static class AnimationUtil
	{
		/// <summary>Fades the element's opacity in (0 to 1) or out (1 to 0) over the given time.</summary>
		public static void BlurFadeElement(UIElement element, bool fadeOut, int milliseconds, EventHandler completed)
		{
			// fadeOut true animates 1 to 0, false animates 0 to 1, e.g. 300 gives a 0.3 s fade.
			DoubleAnimation fade = new DoubleAnimation { From = fadeOut ? 1 : 0, To = fadeOut ? 0 : 1, Duration = new Duration(TimeSpan.FromMilliseconds(milliseconds)) };
			Storyboard.SetTarget(fade, element);
			Storyboard.SetTargetProperty(fade, new PropertyPath("Opacity"));
			Storyboard storyboard = new Storyboard();
			storyboard.Children.Add(fade);
			// The handler runs when the storyboard completes, after the full duration.
			if (completed != null) storyboard.Completed += completed;
			storyboard.Begin();
		}
	}
}
