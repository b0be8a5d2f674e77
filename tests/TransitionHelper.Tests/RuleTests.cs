using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using Infusion.Silverlight.Controls;
using Infusion.Silverlight.Controls.Ribbon;
using Silverlight;
using TransitionCommon;
using WordTransitionHelper;
using Xunit;

namespace TransitionHelper.Tests
{
	/// <summary>The rules, branches and error paths the jobs rest on.</summary>
	public class RuleTests
	{
		[Fact]
		public void ConfigManagerAndStringsReadThePackage()
		{
			Host.ClearStore();
			Host.Start();
			Driver.Run(10);
			// Loading from the package must not store ResourceURI in isolated settings.
			Assert.False(IsolatedStorageSettings.ApplicationSettings.Contains("ResourceURI"));
			Assert.True(ConfigManager.Loaded);
			Assert.Equal(100, ConfigManager.ProgressPercentage);
			Assert.Equal("Segoe UI", FontManager.FontFamily.Source);
			Assert.Equal("XML/2010RibbonBackstageSaveAs.xml", ConfigManager.GetXMLURI("2010RibbonBackstageSaveAs"));
			Assert.Throws<KeyNotFoundException>(() => ConfigManager.GetXMLURI("NoSuchView"));
			Assert.Equal("Start", LibraryStringManager.GetStringByName("StartBtn"));
			// An unknown string name comes back unchanged as its own text.
			Assert.Equal("NoSuchString", LibraryStringManager.GetStringByName("NoSuchString"));
			// Three arbitrary bytes are not a readable package; ThrowsAny also accepts exceptions
			// derived from InvalidDataException.
			Assert.ThrowsAny<InvalidDataException>(() => ConfigManager.ReadCompleted(new MemoryStream(new byte[] { 1, 2, 3 })));
		}

		[Fact]
		public void A2010ViewTakesItsTextsAndReportsEachClickOnce()
		{
			Host.Start();
			Driver.Run(10);
			Word2010BackstageSend send = new Word2010BackstageSend { Name = "SendView" };
			List<string> clicks = new List<string>();
			send.Click += (name, path) => clicks.Add(name + "|" + path);
			send.SetClickEvent();
			// Localize runs twice so the test shows that repeating it adds no duplicate texts or
			// second click report.
			send.Localize("");
			send.Localize("");
			Driver.Show(send);
			Assert.Equal("E-mail Page", Host.Named<CaptionedPanel>(send, "MenuEMailPage").Caption);
			TextBlock title = Host.Named<TextBlock>(send, "SendTitle");
			Assert.Equal("Send", title.Text);
			Assert.Equal("Segoe UI", title.FontFamily.Source);

			Driver.Click("MenuEMailPage");
			Driver.Click("ClickRect");
			Assert.Equal(new[] { "MenuEMailPage|E-mail Page", "SendView|" }, clicks);

			Word2010Control ribbon = new Word2010Control { IsRibbonHitTestVisible = true };
			ribbon.Click += (name, path) => clicks.Add(name);
			ribbon.Localize("");
			Driver.Show(ribbon);
			Driver.Click("Insert");
			// Without admin mode a tab click is still reported but does not select the tab.
			Assert.False(((RibbonTab)ribbon.FindItem("Insert")).IsSelected);
			ribbon.IsAdminMode = true;
			Driver.Click("Insert");
			Assert.True(((RibbonTab)ribbon.FindItem("Insert")).IsSelected);
			Assert.False(((RibbonTab)ribbon.FindItem("Home")).IsSelected);
			Driver.Click("Table");
			// Skips the two clicks from the send view; Insert appears once per click, selected or
			// not.
			Assert.Equal(new[] { "Insert", "Insert", "Table" }, clicks.GetRange(2, 3));
		}

		[Fact]
		public void OldBarsBuildFromThePackageAndReportPaths()
		{
			Host.Start();
			Driver.Run(10);
			Word2003Control old = new Word2003Control();
			List<string> clicks = new List<string>();
			old.Click += (name, path) => clicks.Add(name + "|" + path);
			old.Localize("");
			old.Localize("");
			Driver.Show(old);

			Driver.Click("MenuFile");
			// Opening Edit closes the File drop-down, so only one menu is open at a time.
			Driver.Click("MenuEdit");
			string screen = Driver.Screen();
			Assert.DoesNotContain("#MenuFileDropDown", screen);
			Assert.Contains("StackPanel #MenuEditDropDown @60,22", screen);
			// Clicking an open menu again closes it.
			Driver.Click("MenuEdit");
			Assert.DoesNotContain("#MenuEditDropDown", Driver.Screen());
			Driver.Click("MenuEdit");
			Driver.Click("EditPaste");
			// Choosing an item closes every drop-down.
			Assert.DoesNotContain("DropDown", Driver.Screen());
			Driver.Click("StandardCopy");
			Driver.Click("QuestionHelp");
			Assert.Equal(new[] { "EditPaste|Edit > Paste", "StandardCopy|Copy", "QuestionHelp|Type a question for help" }, clicks);
		}

		[Fact]
		public void SequencesRoundTripAndAreFoundByExactName()
		{
			Host.Start();
			Driver.Run(10);
			FlipPresenter presenter = new FlipPresenter();
			string text = new StreamReader(Application.GetResourceStream(ConfigManager.ResourceZIP, new Uri("XML/Sequences.xml", UriKind.Relative)).Stream).ReadToEnd();
			presenter.LoadXML(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(text)));
			// Serializing the loaded sequences must give back the package text exactly.
			Assert.Equal(text, Utility.SerializeToString(presenter.Sequences));
			TransitionSequence paste = presenter.GetSequence("EditPaste");
			Assert.Equal("Home > Clipboard > Paste", paste.MenuItemText);
			Assert.Equal(new[] { "Home", "Paste" }, paste.Steps.ConvertAll(s => s.Item));
			// Lookup is case-sensitive and never matches a prefix.
			Assert.Null(presenter.GetSequence("editpaste"));
			Assert.Null(presenter.GetSequence("Edit"));
		}

		[Fact]
		public void PresenterBringsUpOneViewAtATimeAndStopsASequence()
		{
			Host.Start();
			Driver.Run(10);
			FlipPresenter presenter = new FlipPresenter();
			Driver.Show(presenter);
			Driver.Run(10);
			presenter.InitializeViews();
			int leftInfo = 0;
			Word2010BackstageInfo info = Host.Named<Word2010BackstageInfo>(presenter, "OneNote2010BackstageInfoCtrl");
			info.OnAnimatedOut += (sender, e) => leftInfo++;

			presenter.LoadDefaultView();
			presenter.ActivateElement(presenter.GetElement("RibbonCtrl2010"));
			Assert.Equal(1, leftInfo);
			Assert.Null(presenter.GetElement("NoSuchView"));
			presenter.ActivateElement(info);
			// Gives the switch animation time to finish before the screen is read.
			Driver.Run(500);
			string screen = Driver.Screen();
			Assert.Contains("Word2010BackstageInfo #OneNote2010BackstageInfoCtrl @150,50", screen);
			Assert.DoesNotContain("#RibbonCtrl2010", screen);
			presenter.LoadDefaultView();
			Assert.Equal(2, leftInfo);
			Assert.Equal(Visibility.Visible, presenter.GetElement("MenuCtrl").Visibility);

			presenter.RunSequence(presenter.GetSequence("FilePrint"));
			// Stopping the animations removes the callout but leaves the highlight until
			// SequenceCleanup runs.
			presenter.ClearAnimations();
			Driver.Run(5000);
			screen = Driver.Screen();
			Assert.Contains("over #RibbonButtonMenuPrint", screen);
			Assert.DoesNotContain("#SequenceCallout", screen);
			presenter.SequenceCleanup();
			Assert.DoesNotContain("#SequenceHighlight", Driver.Screen());
		}
	}
}
