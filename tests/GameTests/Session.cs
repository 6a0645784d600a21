using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the start as a player would, in its own process with its own prefs and save folders, and
/// returns what it printed.
/// </summary>
public sealed class Session : IDisposable
{
	public readonly string Home = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	public string SaveFolder
	{
		get { return Path.Combine(Home, "config", "DalvetraEntertainment/Bribefen/Caves and Castles. Underworld/Save/"); }
	}

	public string PrefsFile { get { return Path.Combine(Home, "prefs.txt"); } }

	public string Run(string commands, string scene = null)
	{
		Directory.CreateDirectory(Home);
		string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Start.exe");
		var info = new ProcessStartInfo("mono", "\"" + exe + "\"" + (scene == null ? "" : " " + scene))
		{
			UseShellExecute = false,
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			StandardOutputEncoding = Encoding.UTF8,
		};
		info.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(Home, "config");
		info.EnvironmentVariables["UNITY_PREFS_FILE"] = PrefsFile;
		using (var p = Process.Start(info))
		{
			var err = p.StandardError.ReadToEndAsync();
			var input = new StreamWriter(p.StandardInput.BaseStream, new UTF8Encoding(false));
			input.Write(commands.Replace("\r", ""));
			input.Close();
			string output = p.StandardOutput.ReadToEnd();
			Assert.True(p.WaitForExit(120000), "the start did not quit");
			output += err.Result;
			Assert.DoesNotContain("Exception:", output);
			return output;
		}
	}

	public void Dispose()
	{
		try { Directory.Delete(Home, true); } catch (IOException) { }
	}
}
