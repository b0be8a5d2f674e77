// Stand-in for the Silverlight runtime: the application object, the dispatcher on a virtual
// clock, timers, storyboards, package resources, isolated-storage settings and the page.
// What would reach the browser page (script, message boxes, the clipboard) goes to the host's log.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using System.Windows.Threading;

namespace System.Windows
{
	public enum InstallState { NotInstalled, Installing, Installed, InstallFailed }

	public delegate void StartupEventHandler(object sender, StartupEventArgs e);

	public class StartupEventArgs : EventArgs
	{
		internal StartupEventArgs(IDictionary<string, string> initParams) { InitParams = initParams; }
		public IDictionary<string, string> InitParams { get; }
	}

	public class ApplicationUnhandledExceptionEventArgs : EventArgs
	{
		internal ApplicationUnhandledExceptionEventArgs(Exception e) { ExceptionObject = e; }
		public Exception ExceptionObject { get; }
		public bool Handled { get; set; }
	}

	public delegate void CheckAndDownloadUpdateCompletedEventHandler(object sender, CheckAndDownloadUpdateCompletedEventArgs e);

	/// <summary>There is no update server: no update is ever available.</summary>
	public class CheckAndDownloadUpdateCompletedEventArgs : EventArgs { }

	public class SilverlightHost
	{
		public Uri Source { get; internal set; }
	}

	public class Deployment
	{
		public static Deployment Current { get; } = new Deployment();
		public Dispatcher Dispatcher { get { return Dispatcher.Current; } }
	}

	public class Application
	{
		private UIElement rootVisual;

		public Application() { Current = this; }

		public static Application Current { get; private set; }
		public SilverlightHost Host { get; } = new SilverlightHost();
		public bool IsRunningOutOfBrowser { get; internal set; }
		public InstallState InstallState { get; internal set; }

		public UIElement RootVisual
		{
			get { return rootVisual; }
			// RootVisual may be set any number of times and each new root is loaded, whereas
			// Silverlight allows RootVisual to be set only once.
			set { rootVisual = value; FrameworkElement.JoinTree(value); }
		}

		public event StartupEventHandler Startup;
		public event EventHandler Exit;
		public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;
		public event EventHandler InstallStateChanged;
		public event CheckAndDownloadUpdateCompletedEventHandler CheckAndDownloadUpdateCompleted;

		internal void RaiseStartup(IDictionary<string, string> initParams) { Startup?.Invoke(this, new StartupEventArgs(initParams)); }
		internal void RaiseExit() { Exit?.Invoke(this, EventArgs.Empty); }

		/// <summary>Where the plug-in keeps the install state from one start to the next: beside the application.</summary>
		internal string InstalledMark { get { return Path.ChangeExtension(GetType().Assembly.Location, ".installed"); } }

		internal void ChangeInstallState(InstallState state)
		{
			InstallState = state;
			if (state == InstallState.Installed) File.WriteAllText(InstalledMark, ""); else File.Delete(InstalledMark);
			InstallStateChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>Gives an error to UnhandledException; true when a handler marked it handled.</summary>
		internal bool Report(Exception e)
		{
			ApplicationUnhandledExceptionEventArgs args = new ApplicationUnhandledExceptionEventArgs(e);
			UnhandledException?.Invoke(this, args);
			return args.Handled;
		}

		public bool Install()
		{
			if (InstallState == InstallState.Installed) throw new InvalidOperationException("The application is already installed.");
			// No consent prompt is shown and Installing is never entered: the state becomes
			// Installed on the next dispatcher turn and the call returns true.
			Dispatcher.Current.Post(TimeSpan.Zero, () => ChangeInstallState(InstallState.Installed));
			return true;
		}

		/// <summary>There is no update server: it completes with no update.</summary>
		public void CheckAndDownloadUpdateAsync()
		{
			Dispatcher.Current.Post(TimeSpan.Zero, () => CheckAndDownloadUpdateCompleted?.Invoke(this, new CheckAndDownloadUpdateCompletedEventArgs()));
		}

		/// <summary>A file of the application package: the folder that holds the application's assembly.</summary>
		public static StreamResourceInfo GetResourceStream(Uri uriResource)
		{
			string path = Path.Combine(Path.GetDirectoryName(Current.GetType().Assembly.Location), uriResource.OriginalString.TrimStart('/'));
			return File.Exists(path) ? new StreamResourceInfo(new MemoryStream(File.ReadAllBytes(path)), null) : null;
		}

		/// <summary>An entry of a zip package, or null when it has none of that name.</summary>
		public static StreamResourceInfo GetResourceStream(StreamResourceInfo zipPackageStreamResourceInfo, Uri uriResource)
		{
			using (ZipArchive zip = new ZipArchive(zipPackageStreamResourceInfo.Stream, ZipArchiveMode.Read, true))
			{
				ZipArchiveEntry entry = zip.GetEntry(uriResource.OriginalString.TrimStart('/'));
				if (entry == null) return null;
				MemoryStream copy = new MemoryStream();
				using (Stream s = entry.Open()) s.CopyTo(copy);
				copy.Position = 0;
				return new StreamResourceInfo(copy, null);
			}
		}

		/// <summary>Reads "/Assembly;component/path.xaml", embedded under that path, onto the component.</summary>
		public static void LoadComponent(object component, Uri resourceLocator)
		{
			string uri = resourceLocator.OriginalString;
			int split = uri.IndexOf(";component/", StringComparison.Ordinal);
			Assembly assembly = Assembly.Load(uri.Substring(1, split - 1));
			using (Stream s = assembly.GetManifestResourceStream(uri.Substring(split + 11)))
			{
				if (s == null) throw new IOException("No XAML resource " + uri);
				new Silverlight.XamlReader(component, assembly).Load(s);
			}
		}
	}

	public enum MessageBoxResult { None, OK }

	public static class MessageBox
	{
		public static MessageBoxResult Show(string messageBoxText)
		{
			// Returns OK at once with nothing waiting for a user, unlike Silverlight, whose
			// message box blocks until it is dismissed.
			Silverlight.Driver.Write("MessageBox: " + messageBoxText);
			return MessageBoxResult.OK;
		}
	}

	public static class Clipboard
	{
		public static void SetText(string text) { Silverlight.Driver.Write("Clipboard: " + text); }
	}
}

namespace System.Windows.Resources
{
	public class StreamResourceInfo
	{
		/// <summary>
		/// The content type is dropped, and there is no ContentType property like the one
		/// Silverlight's class has.
		/// </summary>
		public StreamResourceInfo(Stream stream, string contentType) { Stream = stream; }
		public Stream Stream { get; }
	}
}

namespace System.Windows.Browser
{
	public static class HtmlPage
	{
		public static HtmlWindow Window { get; } = new HtmlWindow();
	}

	/// <summary>No script runs: each call is written to the host's log.</summary>
	public class HtmlWindow
	{
		public object Invoke(string name, params object[] args)
		{
			Silverlight.Driver.Write("HtmlPage.Window.Invoke: " + name + "(" + string.Join(", ", args) + ")");
			return null;
		}

		public object Eval(string code)
		{
			Silverlight.Driver.Write("HtmlPage.Window.Eval: " + code);
			return null;
		}
	}
}

namespace System.Windows.Threading
{
	/// <summary>One queue on a virtual clock; the driver runs it for spans of virtual time.</summary>
	public class Dispatcher
	{
		private readonly List<Tuple<TimeSpan, long, Action>> queue = new List<Tuple<TimeSpan, long, Action>>();
		private long sequence;

		internal static Dispatcher Current = new Dispatcher();
		internal readonly List<KeyValuePair<object, EventHandler>> LayoutListeners = new List<KeyValuePair<object, EventHandler>>();
		internal TimeSpan Now;
		internal int InFlight;

		public void BeginInvoke(Action a) { Post(TimeSpan.Zero, a); }

		internal void Post(TimeSpan delay, Action a)
		{
			lock (queue)
			{
				queue.Add(Tuple.Create(Now + delay, sequence++, a));
				Monitor.PulseAll(queue);
			}
		}

		/// <summary>
		/// Runs what falls due in the span. While a download is in flight the clock keeps pace with
		/// real time, so a span is also the longest real wait for it.
		/// </summary>
		internal void Run(TimeSpan span)
		{
			TimeSpan end = Now + span;
			while (true)
			{
				Tuple<TimeSpan, long, Action> next;
				lock (queue)
				{
					next = queue.OrderBy(q => q.Item1).ThenBy(q => q.Item2).FirstOrDefault();
					TimeSpan until = next == null || next.Item1 > end ? end : next.Item1;
					if (InFlight > 0 && until > Now)
					{
						DateTime started = DateTime.UtcNow;
						Monitor.Wait(queue, until - Now);
						TimeSpan passed = DateTime.UtcNow - started;
						Now += passed < until - Now ? passed : until - Now;
						continue;
					}
					if (next == null || next.Item1 > end)
					{
						Now = end;
						return;
					}
					queue.Remove(next);
					if (next.Item1 > Now) Now = next.Item1;
				}
				Silverlight.Driver.Guard(next.Item3);
				foreach (KeyValuePair<object, EventHandler> l in LayoutListeners.ToList())
					Silverlight.Driver.Guard(() => l.Value(l.Key, EventArgs.Empty));
			}
		}
	}

	/// <summary>Posts into the dispatcher's queue, so asynchronous completions (WebClient) come on it.</summary>
	internal class DispatcherSynchronizationContext : SynchronizationContext
	{
		public override void Post(SendOrPostCallback d, object state) { Dispatcher.Current.Post(TimeSpan.Zero, () => d(state)); }
		public override void OperationStarted() { Interlocked.Increment(ref Dispatcher.Current.InFlight); }
		public override void OperationCompleted() { Interlocked.Decrement(ref Dispatcher.Current.InFlight); }
	}

	public class DispatcherTimer
	{
		private int generation;

		public TimeSpan Interval { get; set; }
		public event EventHandler Tick;

		public void Start()
		{
			Stop();
			Schedule(generation);
		}

		/// <summary>A tick already queued for an earlier start is dropped.</summary>
		public void Stop()
		{
			generation++;
		}

		private void Schedule(int g)
		{
			TimeSpan wait = Interval > TimeSpan.FromMilliseconds(1) ? Interval : TimeSpan.FromMilliseconds(1);
			Dispatcher.Current.Post(wait, () =>
			{
				if (g != generation) return;
				Schedule(g);
				Tick?.Invoke(this, EventArgs.Empty);
			});
		}
	}
}

namespace System.Windows.Media.Animation
{
	public class Timeline : DependencyObject
	{
		internal Dictionary<string, object> NameScope;

		public Duration Duration { get; set; } = new Duration(TimeSpan.FromSeconds(1));
		public event EventHandler Completed;

		internal void RaiseCompleted() { Completed?.Invoke(this, EventArgs.Empty); }
	}

	public class DoubleAnimation : Timeline
	{
		public double? From { get; set; }
		public double? To { get; set; }
	}

	/// <summary>Completes after its longest child, then sets each animation's To on its target.</summary>
	public class Storyboard : Timeline
	{
		private int generation;

		public List<Timeline> Children { get; } = new List<Timeline>();

		public static void SetTarget(Timeline timeline, DependencyObject target) { timeline.Attached["Storyboard.Target"] = target; }
		public static void SetTargetName(Timeline element, string name) { element.Attached["Storyboard.TargetName"] = name; }
		public static void SetTargetProperty(Timeline element, PropertyPath path) { element.Attached["Storyboard.TargetProperty"] = path; }

		public void Begin()
		{
			int g = ++generation;
			TimeSpan longest = Children.Select(c => c.Duration.TimeSpan).DefaultIfEmpty(Duration.TimeSpan).Max();
			Dispatcher.Current.Post(longest, () =>
			{
				if (g != generation) return;
				// Each target jumps straight to To when the storyboard completes. From is ignored
				// and no values in between are set, unlike Silverlight, which animates over the
				// duration.
				foreach (DoubleAnimation a in Children.OfType<DoubleAnimation>().Where(a => a.To.HasValue))
				{
					object target = a.GetAttached("Storyboard.Target", null);
					string name = (string)a.GetAttached("Storyboard.TargetName", null);
					if (target == null && name != null) (a.NameScope ?? NameScope).TryGetValue(name, out target);
					PropertyPath path = (PropertyPath)a.GetAttached("Storyboard.TargetProperty", null);
					target.GetType().GetProperty(path.Path).SetValue(target, a.To.Value);
				}
				RaiseCompleted();
			});
		}

		/// <summary>
		/// Only a completion still queued is dropped and values already set stay, whereas
		/// Silverlight's Stop returns animated properties to their base values.
		/// </summary>
		public void Stop() { generation++; }
	}
}

namespace System.IO.IsolatedStorage
{
	/// <summary>A string-keyed dictionary kept in a file of the user's isolated store.</summary>
	public sealed class IsolatedStorageSettings
	{
		private const string FileName = "__ApplicationSettings";
		private static IsolatedStorageSettings applicationSettings;
		private readonly Dictionary<string, object> values = new Dictionary<string, object>();

		private IsolatedStorageSettings()
		{
			using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
			{
				if (!store.FileExists(FileName)) return;
				using (StreamReader r = new StreamReader(store.OpenFile(FileName, FileMode.Open)))
					for (string line; (line = r.ReadLine()) != null;)
						values[line.Substring(0, line.IndexOf('\t'))] = line.Substring(line.IndexOf('\t') + 1);
			}
		}

		public static IsolatedStorageSettings ApplicationSettings
		{
			get { return applicationSettings ?? (applicationSettings = new IsolatedStorageSettings()); }
		}

		public object this[string key]
		{
			get { return values[key]; }
			// Each change is written to the store at once. There is no public Save like the one in
			// Silverlight's class, which writes only on Save or at exit.
			set { values[key] = value; Save(); }
		}

		public bool Contains(string key) { return values.ContainsKey(key); }

		public void Add(string key, object value)
		{
			values.Add(key, value);
			Save();
		}

		public bool Remove(string key)
		{
			bool removed = values.Remove(key);
			Save();
			return removed;
		}

		private void Save()
		{
			using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
			{
				if (values.Count == 0 && store.FileExists(FileName)) store.DeleteFile(FileName);
				if (values.Count == 0) return;
				using (StreamWriter w = new StreamWriter(store.OpenFile(FileName, FileMode.Create)))
					foreach (KeyValuePair<string, object> v in values) w.WriteLine(v.Key + "\t" + v.Value);
			}
		}
	}
}
