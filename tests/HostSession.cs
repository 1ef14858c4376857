using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

/// <summary>Runs the start (host/) as a user does: typed commands in, printed lines out.</summary>
public sealed class HostSession
{
	public string DataPath;
	public string Output;

	public static string NewDataPath()
	{
		string root = Path.Combine(Path.GetTempPath(), "arena-tests", Guid.NewGuid().ToString("N"));
		return Path.Combine(root, "Data");
	}

	/// <summary>Starts the start on that data folder, its input and output redirected.</summary>
	public static Process Start(string dataPath, string options = "")
	{
		ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\" \"" + dataPath + "\" " + options)
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			UseShellExecute = false,
		};
		return Process.Start(start);
	}

	public static HostSession Run(string commands, string dataPath = null, string options = "")
	{
		dataPath = dataPath ?? NewDataPath();
		using (Process host = Start(dataPath, options))
		{
			host.StandardInput.Write(commands.Replace("; ", "\n") + "\n");
			host.StandardInput.Close();
			string output = host.StandardOutput.ReadToEnd();
			if (!host.WaitForExit(300000)) host.Kill();
			return new HostSession { DataPath = dataPath, Output = output };
		}
	}

	public string SaveFile { get { return Path.Combine(DataPath, "User", "Data", "savedata.dat"); } }

	/// <summary>What each `show` printed, in order.</summary>
	public List<string> Shows { get { return Regex.Split(Output.Replace("\r", ""), "^> ", RegexOptions.Multiline).Where(b => b.StartsWith("show\n")).ToList(); } }

	/// <summary>The output after the last `show`.</summary>
	public string LastShow { get { int i = Output.LastIndexOf("> show"); return i < 0 ? "" : Output.Substring(i); } }
}
