// Plays the browser with the Silverlight plug-in, a stand-in: there is no page and nothing is
// drawn. It starts WordTransitionHelper.App with the page's InitParams through the runtime
// stand-in's driver, prints the screen as text, then takes commands from standard input and
// prints what each one wrote to the page, the clipboard or a message box.
//   dotnet run --project stubs/Browser -- [--oob] [--source URI] Key=Value ...
using System;
using System.Collections.Generic;
using System.Globalization;
using Silverlight;

Dictionary<string, string> initParams = new Dictionary<string, string>();
bool outOfBrowser = false;
Uri source = null;
for (int i = 0; i < args.Length; i++)
{
	if (args[i] == "--oob") outOfBrowser = true;
	else if (args[i] == "--source") source = new Uri(args[++i]);
	else initParams[args[i].Substring(0, args[i].IndexOf('='))] = args[i].Substring(args[i].IndexOf('=') + 1);
}

int logged = 0;
void Do(Action action)
{
	try { action(); }
	catch (Exception e) { Console.WriteLine("error: " + e.Message); }
	IReadOnlyList<string> log = Driver.Log;
	for (; logged < log.Count; logged++) Console.WriteLine("log: " + log[logged]);
}

double N(string s) => double.Parse(s, CultureInfo.InvariantCulture);

Do(() => Driver.Start(typeof(WordTransitionHelper.App), initParams, outOfBrowser, source));
Do(() => Driver.Run(100));
Console.WriteLine(Driver.Screen());
for (string line; (line = Console.ReadLine()) != null;)
{
	string[] w = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
	if (w.Length == 0) continue;
	switch (w[0])
	{
		case "click": Do(() => Driver.Click(w[1])); break;
		case "select": Do(() => Driver.Select(w[1], int.Parse(w[2]))); break;
		case "type": Do(() => Driver.Type(w[1], w.Length > 2 ? w[2] : "")); break;
		case "drag":
			string[] d = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			Do(() => Driver.Drag(d[1], N(d[2]), N(d[3]), N(d[4]), N(d[5])));
			break;
		case "wait": Do(() => Driver.Run(int.Parse(w[1]))); break;
		case "screen": Console.WriteLine(Driver.Screen()); break;
		case "uninstall": Do(Driver.Uninstall); break;
		case "exit": Do(Driver.Exit); return;
		default: Console.WriteLine("commands: click NAME, select NAME INDEX, type NAME TEXT, drag NAME X1 Y1 X2 Y2, wait MS, screen, uninstall, exit"); break;
	}
}
Do(Driver.Exit);
