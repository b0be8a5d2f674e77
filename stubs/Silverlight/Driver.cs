// Stand-in for the Silverlight runtime: the driver that plays the browser plug-in around an
// application, for stubs/Browser and the tests. It starts the application, runs its dispatcher
// for spans of virtual time, gives it input by element name, and shows the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;

namespace Silverlight
{
	public static class Driver
	{
		private static readonly List<string> log = new List<string>();

		/// <summary>What reached the page, the clipboard or message boxes, in order.</summary>
		public static IReadOnlyList<string> Log { get { lock (log) return log.ToList(); } }

		internal static void Write(string line) { lock (log) log.Add(line); }

		/// <summary>Creates the application as the plug-in would and queues its Startup.</summary>
		public static Application Start(Type appType, IDictionary<string, string> initParams, bool outOfBrowser, Uri source)
		{
			Dispatcher.Current = new Dispatcher();
			SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext());
			Application app = (Application)Activator.CreateInstance(appType);
			app.Host.Source = source ?? new Uri(Path.Combine(Path.GetDirectoryName(appType.Assembly.Location), "ClientBin", appType.Assembly.GetName().Name + ".xap"));
			app.IsRunningOutOfBrowser = outOfBrowser;
			app.InstallState = outOfBrowser || File.Exists(app.InstalledMark) ? InstallState.Installed : InstallState.NotInstalled;
			Dispatcher.Current.Post(TimeSpan.Zero, () => app.RaiseStartup(initParams));
			return app;
		}

		public static void Run(int milliseconds) { Dispatcher.Current.Run(TimeSpan.FromMilliseconds(milliseconds)); }

		/// <summary>Shows an element as the root, as the application does with RootVisual.</summary>
		public static void Show(UIElement root) { Application.Current.RootVisual = root; }

		/// <summary>The plug-in's own uninstall menu.</summary>
		public static void Uninstall()
		{
			if (Application.Current.InstallState != InstallState.Installed) throw new InvalidOperationException("not installed");
			Guard(() => Application.Current.ChangeInstallState(InstallState.NotInstalled));
		}

		public static void Exit() { Guard(Application.Current.RaiseExit); }

		/// <summary>Runs application code as the plug-in would: an error goes to UnhandledException first.</summary>
		internal static void Guard(Action a)
		{
			try { a(); }
			catch (Exception e) when (Application.Current != null && Application.Current.Report(e)) { }
		}

		/// <summary>The first element of that name that could take the mouse; it refuses one that can't.</summary>
		public static FrameworkElement Find(string name)
		{
			List<FrameworkElement> all = Tree().OfType<FrameworkElement>().Where(e => e.Name == name).ToList();
			if (all.Count == 0) throw new InvalidOperationException("no element named " + name);
			FrameworkElement ready = all.FirstOrDefault(e => WhyNot(e) == null);
			return ready ?? throw new InvalidOperationException(name + " is " + WhyNot(all[0]));
		}

		private static string WhyNot(UIElement e)
		{
			for (; e != null; e = e.VisualParent)
			{
				if (e.Visibility == Visibility.Collapsed) return "collapsed" + (e is FrameworkElement f && f.Name != null ? " (" + f.Name + ")" : "");
				if (!e.IsHitTestVisible) return "not hit-test visible" + (e is FrameworkElement f && f.Name != null ? " (" + f.Name + ")" : "");
			}
			return null;
		}

		public static void Click(string name)
		{
			FrameworkElement e = Find(name);
			Point at = UIElement.Offset(e);
			Mouse(e, "down", at.X + 1, at.Y + 1);
			Mouse(e, "up", at.X + 1, at.Y + 1);
		}

		public static void Drag(string name, double x1, double y1, double x2, double y2)
		{
			FrameworkElement e = Find(name);
			Mouse(e, "down", x1, y1);
			Mouse(e, "move", x2, y2);
			Mouse(e, "up", x2, y2);
		}

		/// <summary>Raises a mouse event on the element and up its ancestors until one handles it.</summary>
		private static void Mouse(UIElement target, string kind, double x, double y)
		{
			MouseButtonEventArgs args = new MouseButtonEventArgs { OriginalSource = target, Position = new Point(x, y) };
			Guard(() =>
			{
				for (UIElement e = target; e != null && !args.Handled; e = e.VisualParent) e.RaiseMouse(kind, args);
			});
		}

		public static void Select(string name, int index)
		{
			ComboBox box = (ComboBox)Find(name);
			Guard(() => box.SelectedIndex = index);
		}

		public static void Type(string name, string text)
		{
			TextBox box = (TextBox)Find(name);
			Guard(() => box.Text = text);
		}

		private static IEnumerable<UIElement> Tree()
		{
			UIElement root = Application.Current?.RootVisual;
			return root == null ? Enumerable.Empty<UIElement>() : root.SelfAndDescendants();
		}

		/// <summary>One line for each visible element: type, name, its text or caption, Canvas position.</summary>
		public static string Screen()
		{
			List<string> lines = new List<string>();
			if (Application.Current?.RootVisual != null) Describe(Application.Current.RootVisual, 0, lines);
			return string.Join(Environment.NewLine, lines);
		}

		private static void Describe(UIElement e, int depth, List<string> lines)
		{
			if (e.Visibility == Visibility.Collapsed || e.Opacity == 0) return;
			string line = new string(' ', depth * 2) + e.GetType().Name;
			if (e is FrameworkElement fe && fe.Name != null) line += " #" + fe.Name;
			string text = TextOf(e);
			if (!string.IsNullOrEmpty(text)) line += " \"" + text.Replace("\n", " ") + "\"";
			if (e is FrameworkElement tagged && tagged.Tag is FrameworkElement over) line += " over #" + over.Name;
			if (e.GetType().GetProperty("IsSelected")?.GetValue(e) is bool selected && selected) line += " [selected]";
			if (e.Attached.ContainsKey("Canvas.Left") || e.Attached.ContainsKey("Canvas.Top"))
				line += string.Format(CultureInfo.InvariantCulture, " @{0},{1}", Canvas.GetLeft(e), Canvas.GetTop(e));
			lines.Add(line);
			foreach (UIElement c in e.VisualChildren) Describe(c, depth + 1, lines);
		}

		private static string TextOf(UIElement e)
		{
			switch (e)
			{
				case TextBlock t: return t.Text;
				case TextBox t: return t.Text;
				case ProgressBar p: return p.Value.ToString("F0", CultureInfo.InvariantCulture);
				case ComboBox c: return c.SelectedItem?.ToString();
				case Image i: return i.Source == null ? null : "[" + i.Source.GetType().Name + "]";
				case ContentControl c: return c.Content as string;
				default: return e.GetType().GetProperty("Caption")?.GetValue(e) as string;
			}
		}
	}
}
