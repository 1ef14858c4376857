using System;
using System.Diagnostics;
using System.IO;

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

	public static HostSession Run(string commands, string dataPath = null, string options = "")
	{
		dataPath = dataPath ?? NewDataPath();
		ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\" \"" + dataPath + "\" " + options)
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			UseShellExecute = false,
		};
		using (Process host = Process.Start(start))
		{
			host.StandardInput.Write(commands.Replace("; ", "\n") + "\n");
			host.StandardInput.Close();
			string output = host.StandardOutput.ReadToEnd();
			if (!host.WaitForExit(300000)) host.Kill();
			return new HostSession { DataPath = dataPath, Output = output };
		}
	}

	public string SaveFile { get { return Path.Combine(DataPath, "User", "Data", "savedata.dat"); } }

	/// <summary>The output after the last `show`.</summary>
	public string LastShow { get { int i = Output.LastIndexOf("> show"); return i < 0 ? "" : Output.Substring(i); } }
}
