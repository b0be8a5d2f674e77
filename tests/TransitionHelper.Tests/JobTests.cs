using System;
using System.Diagnostics;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Silverlight;
using TransitionCommon;
using WordTransitionHelper;
using Xunit;

namespace TransitionHelper.Tests
{
	/// <summary>One test for each job of the program, from its start.</summary>
	public class JobTests
	{
		[Fact]
		public void Job1_StartShowsProgressThenTheWelcomePanel()
		{
			Host.Start();
			Driver.Run(600);
			Assert.Contains("ProgressBar #progress \"100\"", Driver.Screen());
			Driver.Run(3000);
			string screen = Driver.Screen();
			Assert.DoesNotContain("#progress", screen);
			Assert.Contains("TextBlock #welcomeText \"Welcome to the interactive guide.\"", screen);
			Assert.Contains("TextBlock #tbCopyright \"Copyright 2026. All rights reserved.\"", screen);
			Assert.Contains("TextBlock #StartTB \"Start\"", screen);
			Assert.Contains("NavButton #btnInstall \"Install\"", screen);
			Assert.Contains("NavHyperlink #btnReference \"Reference\"", screen);

			LoadingPresenter loading = (LoadingPresenter)Application.Current.RootVisual;
			Run[] title = Host.Named<TextBlock>(loading, "tbAppTitle").Inlines.Cast<Run>().ToArray();
			Assert.Equal(new[] { "Menu", "®", " to Ribbon", "®", " Guide" }, title.Select(r => r.Text));
			Assert.Equal(new[] { 12.0, 12.0 }, title.Where(r => r.Text == "®").Select(r => r.FontSize));
			Assert.Equal("Close the guide", ((TextBlock)Host.Named<ToolTip>(loading, "btnCloseToolTip").Content).Text);
			Assert.Equal("Install the guide on this computer", ((TextBlock)Host.Named<ToolTip>(loading, "btnInstallToolTip").Content).Text);
		}

		/// <summary>Serves the package on loopback: half of it, then the rest once released.</summary>
		sealed class Site : IDisposable
		{
			readonly HttpListener listener = new HttpListener();
			public readonly ManualResetEventSlim Rest = new ManualResetEventSlim();
			public int Requests;
			public Uri Source;

			public Site(byte[] package)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				int port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
				Source = new Uri("http://127.0.0.1:" + port + "/ClientBin/TransitionHelper.xap");
				listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
				listener.Start();
				new Thread(() =>
				{
					while (listener.IsListening)
					{
						HttpListenerContext c;
						try { c = listener.GetContext(); } catch (HttpListenerException) { return; }
						Interlocked.Increment(ref Requests);
						c.Response.ContentLength64 = package.Length;
						c.Response.OutputStream.Write(package, 0, package.Length / 2);
						c.Response.OutputStream.Flush();
						Rest.Wait(10000);
						c.Response.OutputStream.Write(package, package.Length / 2, package.Length - package.Length / 2);
						c.Response.Close();
					}
				}) { IsBackground = true }.Start();
			}

			public void Dispose() { listener.Close(); }
		}

		[Fact]
		public void Job2_StartOnAPackageDownloadedFromTheSite()
		{
			Host.ClearStore();
			try
			{
				using (Site site = new Site(Host.Package))
				{
					Host.Start("Remote.zip", source: site.Source);
					Driver.Run(1500);
					double progress = Host.Named<ProgressBar>((FrameworkElement)Application.Current.RootVisual, "progress").Value;
					Assert.InRange(progress, 1, 99);
					site.Rest.Set();
					Driver.Run(3000);
					Assert.Contains("#welcomeText \"Welcome", Driver.Screen());
					Assert.Equal("Remote.zip", IsolatedStorageSettings.ApplicationSettings["ResourceURI"]);

					Host.Start(null, source: site.Source);
					Driver.Run(3000);
					Assert.Contains("#welcomeText \"Welcome", Driver.Screen());
					Assert.Equal(2, site.Requests);
				}

				Host.ClearStore();
				int logged = Driver.Log.Count;
				Host.Start(null);
				Driver.Run(100);
				Assert.Contains(Host.LogSince(logged), l => l.StartsWith("HtmlPage.Window.Eval: throw new Error(\"Unhandled Error in Silverlight Application"));
			}
			finally { Host.ClearStore(); }
		}

		static string Browser(string arguments, string commands, bool offline = false)
		{
			string root = AppContext.BaseDirectory;
			while (!File.Exists(Path.Combine(root, "TransitionHelper.sln"))) root = Path.GetDirectoryName(root);
			string run = "run --no-build --project " + Path.Combine(root, "stubs", "Browser") + " -- " + arguments;
			ProcessStartInfo start = offline ? new ProcessStartInfo("unshare", "-n dotnet " + run) : new ProcessStartInfo("dotnet", run);
			start.RedirectStandardInput = start.RedirectStandardOutput = true;
			using (Process p = Process.Start(start))
			{
				p.StandardInput.Write(commands);
				p.StandardInput.Close();
				string output = p.StandardOutput.ReadToEnd();
				p.WaitForExit();
				return output;
			}
		}

		[Fact]
		public void Job3_OutOfBrowserWithNoNetworkStartsFromTheInstalledCopy()
		{
			Browser("ResourceZIP=WordResources.zip", "wait 3000\nclick btnInstall\nwait 100\nexit\n");
			string offline = Browser("--oob", "wait 3000\nscreen\nuninstall\nexit\n", offline: true);
			Assert.Contains("#welcomeText \"Welcome to the interactive guide.\"", offline);
			Assert.Contains("NavButton #btnInstall \"Uninstall\"", offline);
			Assert.DoesNotContain("error:", offline);
		}

		[Fact]
		public void Job4_InstallCopiesThePackageAndUninstallDeletesIt()
		{
			Host.ClearStore();
			Host.Start();
			Driver.Run(3000);
			Driver.Click("btnInstall");
			Driver.Run(100);
			using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
			{
				using (Stream copy = store.OpenFile(App.oobFile, FileMode.Open))
				using (MemoryStream bytes = new MemoryStream())
				{
					copy.CopyTo(bytes);
					Assert.Equal(Host.Package, bytes.ToArray());
				}
				Host.Start(null, oob: true);
				Driver.Run(3000);
				Assert.Contains("#welcomeText \"Welcome", Driver.Screen());
				Host.Start();
				Driver.Run(3000);
				string again = Driver.Screen();
				Assert.Contains("NavButton #btnInstall \"Uninstall\"", again);
				Assert.Contains("NavButton #btnClose \"Close\"", again);
				int logged = Driver.Log.Count;
				Driver.Click("btnInstall");
				Assert.Equal(new[] { "MessageBox: The guide is already installed." }, Host.LogSince(logged));
				Driver.Uninstall();
				Assert.False(store.FileExists(App.oobFile));
			}

			Host.Start(oob: true);
			Driver.Run(3000);
			string screen = Driver.Screen();
			Assert.Contains("NavButton #btnInstall \"Uninstall\"", screen);
			Assert.DoesNotContain("#btnClose", screen);
			Assert.Equal("Remove the guide with the plug-in's menu", ((TextBlock)Host.Named<ToolTip>((FrameworkElement)Application.Current.RootVisual, "btnInstallToolTip").Content).Text);
		}

		[Fact]
		public void Job5_CloseAndReference()
		{
			Host.Start();
			Driver.Run(3000);
			int logged = Driver.Log.Count;
			Driver.Click("btnClose");
			Driver.Click("btnReference");
			Assert.Equal(new[] { "HtmlPage.Window.Invoke: CloseWindow()", "Navigate: https://example.com/reference in _blank" }, Host.LogSince(logged));
		}

		[Fact]
		public void Job6_StartShowsTheOldScreen()
		{
			Host.StartFlip();
			string screen = Driver.Screen();
			Assert.DoesNotContain("#loadingPanel", screen);
			Assert.Contains("Word2003Control #MenuCtrl @100,60", screen);
			Assert.Contains("Image #ImageBackground \"[BitmapImage]\"", screen);
			Assert.Contains("TextBlock #NewPage2003 \"New page\"", screen);
			Assert.Contains("TextBlock #tbHowToUse \"Click a menu", screen);
			foreach (string command in new[] { "MenuFile", "MenuHelp", "StandardPrint", "FormattingBold", "QuestionHelp" })
				Assert.Contains("Button #" + command, screen);
			Assert.Equal(3, screen.Split('\n').Count(l => l.Contains("Rectangle #ToolbarBackground")));
		}

		[Fact]
		public void Job7_AnOldCommandPlaysItsSequence()
		{
			Host.StartFlip();
			Driver.Click("MenuEdit");
			Driver.Click("EditPaste");
			Driver.Run(1000);
			string screen = Driver.Screen();
			Assert.Contains("Word2010Control #RibbonCtrl2010 @100,60", screen);
			Assert.DoesNotContain("#MenuCtrl", screen);
			Assert.Contains("RibbonTab #Home \"Home\" [selected]", screen);
			Assert.Contains("Rectangle #SequenceHighlight over #Home", screen);
			Driver.Run(5000);
			screen = Driver.Screen();
			Assert.Contains("Rectangle #SequenceHighlight over #Paste", screen);
			Assert.Contains("TextBlock #SequenceCallout \"Home > Clipboard > Paste\"", screen);

			Driver.Click("ClickRect");
			Driver.Run(1000);
			screen = Driver.Screen();
			Assert.Contains("Word2003Control #MenuCtrl", screen);
			Assert.DoesNotContain("Sequence", screen);

			Driver.Click("StandardPrint");
			Driver.Run(1000);
			Assert.Contains("BackstageAreaItem #RibbonButtonMenuPrint \"Print\" [selected]", Driver.Screen());
			Driver.Run(5000);
			screen = Driver.Screen();
			Assert.Contains("Word2010BackstagePrint #OneNote2010BackstagePrintCtrl @150,50", screen);
			Assert.Contains("Rectangle #SequenceHighlight over #Print", screen);
			Assert.Contains("TextBlock #SequenceCallout \"File > Print\"", screen);
			Driver.Click("ClickRect");
			Driver.Run(1000);

			screen = Driver.Screen();
			Driver.Click("StandardUndo");
			Driver.Run(5000);
			Assert.Equal(screen, Driver.Screen());
		}

		[Fact]
		public void Job8_InfoSettingsMenuOpensAndHidesWhenThePageLeaves()
		{
			TestPresenter presenter = Host.StartTest();
			Driver.Select("ComboView", 3);
			Driver.Run(500);
			Driver.Click("ButtonSettings");
			Assert.Contains("Menu #MenuSettings @0,65", Driver.Screen());
			Driver.Select("ComboView", 1);
			FrameworkElement info = Host.Named<FrameworkElement>(presenter, "OneNote2010BackstageInfoCtrl");
			Assert.Equal(Visibility.Collapsed, Host.Named<UIElement>(info, "MenuSettings").Visibility);
		}

		[Fact]
		public void Job9_AuthoringWithTestPresenter()
		{
			TestPresenter presenter = Host.StartTest();
			Driver.Click("MenuEdit");
			Driver.Click("EditPaste");
			string screen = Driver.Screen();
			Assert.Contains("TextBlock #SequenceName \"EditPaste\"", screen);
			Assert.Contains("TextBox #ItemBreadCrumbText \"Home > Clipboard > Paste\"", screen);

			Driver.Select("ComboView", 0);
			Driver.Run(500);
			Driver.Click("Insert");
			Assert.Contains("RibbonTab #Insert \"Insert\" [selected]", Driver.Screen());
			Driver.Click("Table");
			Assert.Contains("TextBox #TextBoxItemName \"Table\"", Driver.Screen());

			Driver.Type("ItemBreadCrumbText", "Insert > Table");
			Driver.Click("ButtonSequenceAddBC");
			Assert.Equal("Insert > Table", presenter.GetSequence("EditPaste").MenuItemText);
			Driver.Click("ButtonSequenceTest");
			Driver.Run(5000);
			Assert.Contains("TextBlock #SequenceCallout \"Insert > Table\"", Driver.Screen());
			Driver.Click("ButtonSequenceStop");
			Driver.Run(500);
			screen = Driver.Screen();
			Assert.Contains("Word2003Control #MenuCtrl", screen);
			Assert.DoesNotContain("#SequenceCallout", screen);

			int logged = Driver.Log.Count;
			Driver.Click("ButtonCopy");
			string xml = Host.LogSince(logged).Single().Substring("Clipboard: ".Length);
			TestPresenter reader = new TestPresenter();
			reader.LoadXML(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xml)));
			Assert.Equal(xml, Utility.SerializeToString(reader.Sequences));
			Assert.Equal("Insert > Table", reader.GetSequence("EditPaste").MenuItemText);

			Driver.Select("ComboView", 9);
			Driver.Run(500);
			Assert.Contains("Word2010BackstagePrint #OneNote2010BackstagePrintCtrl @150,50", Driver.Screen());

			int clicks = 0;
			Host.Named<Word2010Control>(presenter, "RibbonCtrl2010").Click += (name, path) => clicks++;
			Driver.Click("ButtonLoad");
			Driver.Select("ComboView", 0);
			Driver.Click("Paste");
			Assert.Equal(1, clicks);

			Driver.Drag("ItemProps", 610, 310, 660, 340);
			Assert.Contains("ItemProperties #ItemProps @650,330", Driver.Screen());
		}

		[Fact]
		public void Job10_AnUnhandledErrorIsReportedToThePage()
		{
			Host.StartTest();
			Driver.Click("StandardUndo");
			int logged = Driver.Log.Count;
			Driver.Click("ButtonSequenceAddBC");
			Driver.Run(100);
			string report = Host.LogSince(logged).Single();
			Assert.StartsWith("HtmlPage.Window.Eval: throw new Error(\"Unhandled Error in Silverlight Application Object reference not set", report);
		}
	}
}
