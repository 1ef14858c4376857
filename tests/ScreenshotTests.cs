/*
 * Runs the game with a scripted input string and checks the text dump each "show" produces, plus
 * the screenshot files written beside the data path. The same script then runs without the
 * WindowsEditor flag.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>Screenshot mode (job 22), which the game opens in a running level on the WindowsEditor platform only.</summary>
public class ScreenshotTests
{
	/// <summary>
	/// Yields three dumps: frozen on entry, after panning and toggling slow motion, and after
	/// leaving the mode; the two captures in between should write two files.
	/// </summary>
	const string Mode = "press 0 ScreenshotMode; wait 0.1; show; hold 0 ScreenshotHorizontal 1; wait 0.5; release 0 ScreenshotHorizontal; press 0 ScreenshotSlowMotion; show; "
		+ "press 0 ScreenshotCapture; press 0 ScreenshotCapture; press 0 ScreenshotMode; wait 0.1; show";

	/// <summary>
	/// Sorting puts the numbered names in capture order.
	/// </summary>
	static string[] Screenshots(HostSession run)
	{
		string folder = Path.Combine(Path.GetDirectoryName(run.DataPath), "Persistent");
		return Directory.GetFiles(folder, "Screenshot*").Select(Path.GetFileName).OrderBy(f => f).ToArray();
	}

	[Fact]
	public void ScreenshotModeFreezesMovesTheCameraAndWritesNumberedPngs()
	{
		HostSession run = HostSession.Run(LevelTests.Match() + Mode, null, "--platform WindowsEditor");
		List<string> shows = run.Shows;
		Assert.Contains("timeScale 0\n", shows[0]);
		Assert.Contains("timeScale 0.1\n", shows[1]);
		Assert.Contains("timeScale 1\n", shows[2]);
		// The horizontal hold between the first two dumps is what moves the camera.
		Assert.NotEqual(shows[0].Split('\n').First(l => l.StartsWith("camera")), shows[1].Split('\n').First(l => l.StartsWith("camera")));
		Assert.Equal(new[] { "Screenshot 000 - Akuto_ Mad World - Build 22.png", "Screenshot 001 - Akuto_ Mad World - Build 22.png" }, Screenshots(run));
		byte[] png = File.ReadAllBytes(Path.Combine(Path.GetDirectoryName(run.DataPath), "Persistent", Screenshots(run)[0]));
		// Checks the PNG signature and the IHDR width and height fields, bytes 16 to 23.
		Assert.Equal(new byte[] { 137, 80, 78, 71, 0, 0, 30, 0, 0, 0, 16, 224 }, png.Take(4).Concat(png.Skip(16).Take(8)).ToArray());

		// Opened during a clash's hit effect and left again, the camera's aberration is back at 0.
		List<string> hit = HostSession.Run(LevelTests.Match() + LevelTests.Duel("4.43") + "hold 0 Attack; hold 1 Attack; wait 0.03; release 0 Attack; release 1 Attack; wait 0.15; "
			+ "press 0 ScreenshotMode; wait 0.1; show; press 0 ScreenshotMode; wait 0.5; show", null, "--platform WindowsEditor").Shows;
		Assert.Contains("timeScale 0\n", hit[0]);
		Assert.NotEqual(0f, LevelTests.Camera(hit[0])[4]);
		Assert.Equal(0f, LevelTests.Camera(hit[1])[4]);

		HostSession linux = HostSession.Run(LevelTests.Match() + Mode);
		// Without the platform flag, time never stops and no file appears.
		Assert.All(linux.Shows, show => Assert.Contains("timeScale 1\n", show));
		Assert.Empty(Screenshots(linux));
	}
}
