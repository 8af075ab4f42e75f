using System;
using System.IO;

/// <summary>
/// The host's start: dotnet run --project example -- SCENE DATA.json, then commands on standard input.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		if (args.Length != 2)
		{
			Console.Error.WriteLine("usage: dotnet run --project example -- " + string.Join("|", Scenes.Names) + " DATA.json");
			return 2;
		}
		Host host;
		try
		{
			host = new Host(args[0], File.ReadAllText(args[1]), Console.Out);
		}
		catch (Exception e) when (e is ArgumentException || e is IOException || e is System.Text.Json.JsonException)
		{
			Console.Error.WriteLine(e.Message);
			return 2;
		}
		Console.WriteLine(Host.Help);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			host.Execute(line);
		}
		return 0;
	}
}
