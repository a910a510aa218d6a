using System;
using System.Diagnostics;
using System.IO;
using System.Text;

/// <summary>
/// Runs the start (the example program) in its own working folder, as a player would launch it,
/// with typed commands; returns what it printed.
/// </summary>
static class Host
{
	public static string NewFolder () => Directory.CreateTempSubdirectory ("archery").FullName;

	/// <summary>Writes the saved prefs the next launch reads: "int key value" or "string key value" lines.</summary>
	public static void Prefs (string folder, params string[] lines)
	{
		File.WriteAllLines (Path.Combine (folder, "PlayerPrefs.txt"), Array.ConvertAll (lines, l => string.Join ("\t", l.Split (' ', 3))));
	}

	public static string Run (string input, string folder = null)
	{
		var info = new ProcessStartInfo ("dotnet", "\"" + Path.Combine (AppContext.BaseDirectory, "Example.dll") + "\"") {
			WorkingDirectory = folder ?? NewFolder (),
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			StandardOutputEncoding = Encoding.UTF8,
		};
		using var process = Process.Start (info);
		process.StandardInput.Write (input.Replace ("; ", "\n") + "\n");
		process.StandardInput.Close ();
		var output = process.StandardOutput.ReadToEnd ();
		process.WaitForExit ();
		return output;
	}

	/// <summary>What the program printed after the last command that starts with the given text.</summary>
	public static string After (string output, string command) => output.Substring (output.LastIndexOf ("> " + command));
}
