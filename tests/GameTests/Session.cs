using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using UnityEngine;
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

	/// <summary>Runs the start inside the test, with the session's folders, to look into the scene.</summary>
	public void InProcess(Action body)
	{
		Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Home, "config"));
		Environment.SetEnvironmentVariable("UNITY_PREFS_FILE", PrefsFile);
		PlayerPrefs.Reload();
		try
		{
			Program.Load(GameScene.Name);
			body();
			Assert.Empty(Engine.exceptions);
		}
		finally
		{
			Engine.Shutdown();
			Engine.exceptions.Clear();
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
			Environment.SetEnvironmentVariable("UNITY_PREFS_FILE", null);
			PlayerPrefs.Reload();
		}
	}

	/// <summary>Gives the start running inside the test its commands, a line each.</summary>
	public static void Commands(string commands)
	{
		foreach (var line in commands.Split('\n')) if (line.Length > 0) Program.Run(line);
	}

	/// <summary>A file of the player Ann's save folder, by default her progress.</summary>
	public string Ann(string file = "ProgressAnn.dat") { return Path.Combine(SaveFolder, "Ann", file); }

	public static T Read<T>(string file)
	{
		using (var f = File.OpenRead(file)) return (T)new BinaryFormatter().Deserialize(f);
	}

	public static void Write(string file, object data)
	{
		using (var f = File.Create(file)) new BinaryFormatter().Serialize(f, data);
	}

	/// <summary>Ann's saved progress.</summary>
	public PlayerEntity Save() { return Read<PlayerEntity>(Ann()); }

	public void EditSave(Action<PlayerEntity> change)
	{
		var p = Save();
		change(p);
		Write(Ann(), p);
	}

	public void Dispose()
	{
		try { Directory.Delete(Home, true); } catch (IOException) { }
	}
}
