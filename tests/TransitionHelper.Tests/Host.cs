using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using Silverlight;
using WordTransitionHelper;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TransitionHelper.Tests
{
	/// <summary>Starts the app through the plug-in driver, as stubs/Browser does.</summary>
	static class Host
	{
		public static byte[] Package { get { return File.ReadAllBytes("WordResources.zip"); } }

		public static void Start(string zip = "WordResources.zip", bool oob = false, Uri source = null)
		{
			Dictionary<string, string> initParams = new Dictionary<string, string>();
			if (zip != null) initParams["ResourceZIP"] = zip;
			Driver.Start(typeof(App), initParams, oob, source);
		}

		/// <summary>The old screen after Start on the welcome panel.</summary>
		public static void StartFlip()
		{
			Start();
			Driver.Run(3000);
			Driver.Click("buttonRun");
			Driver.Run(3000);
		}

		/// <summary>The authoring presenter shown as the root, as LoadingPresenter would join it.</summary>
		public static TestPresenter StartTest()
		{
			Start();
			Driver.Run(3000);
			TestPresenter presenter = new TestPresenter();
			Driver.Show(presenter);
			Driver.Run(100);
			presenter.InitializeViews();
			presenter.LoadDefaultView();
			Driver.Run(1000);
			return presenter;
		}

		public static T Named<T>(FrameworkElement scope, string name) { return (T)scope.FindName(name); }

		public static List<string> LogSince(int count) { return Driver.Log.Skip(count).ToList(); }

		public static void ClearStore()
		{
			IsolatedStorageSettings.ApplicationSettings.Remove("ResourceURI");
			using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
				if (store.FileExists(App.oobFile)) store.DeleteFile(App.oobFile);
		}
	}
}
