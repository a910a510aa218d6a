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

	/// <summary>
	/// Launches the start, types the commands (separated by "; ") and returns what was printed:
	/// item 0 the launch, item i what followed the i-th command.
	/// </summary>
	public static string[] Run (string commands, string folder = null)
	{
		var info = new ProcessStartInfo ("dotnet", "\"" + Path.Combine (AppContext.BaseDirectory, "Example.dll") + "\"") {
			WorkingDirectory = folder ?? NewFolder (),
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			StandardOutputEncoding = Encoding.UTF8,
		};
		using var process = Process.Start (info);
		process.StandardInput.Write (commands.Replace ("; ", "\n") + "\n");
		process.StandardInput.Close ();
		var output = process.StandardOutput.ReadToEnd ();
		process.WaitForExit ();
		return ("\n" + output).Split ("\n> ");
	}

	public static string Today => DateTime.Now.DayOfWeek.ToString ();
}
