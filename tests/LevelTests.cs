using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The level jobs (11-21) and the match rules they rest on, each driven from the start menu
/// through the versus menus into a level, as a user does.
/// </summary>
public class LevelTests
{
	/// <summary>
	/// Compared as exact strings with Fighter's "at" group, so a spawn only counts if the host
	/// prints it with one decimal and these separators: the four corners at ±8 on x and ±6 on z.
	/// </summary>
	static readonly string[] SpawnPoints = { "(-8.0, 0.0, -6.0)", "(8.0, 0.0, -6.0)", "(-8.0, 0.0, 6.0)", "(8.0, 0.0, 6.0)" };

	/// <summary>
	/// From the start menu into a match: versus settings clicked, players joined (in team mode each
	/// steps Right to its team), bots added, the level stepped to; waits until the fighters spawned.
	/// </summary>
	internal static string Match(string settings = "", int players = 2, int bots = 0, int[] teams = null, int level = 0, bool untilSpawn = true)
	{
		// Every menu step is a click on a button by name, so a renamed button breaks every level
		// test at once.
		List<string> c = new List<string> { "click LoadMainMenu", "click LoadPlayMenu", "click LoadVersusModeSettingsMenu" };
		// Settings are clicked after the settings screen opens and before ApplyMatchSettings, one
		// click per comma-separated entry with blanks trimmed: "matchTypeButton, matchLimitButton"
		// gives "click matchTypeButton" then "click matchLimitButton", and an empty string adds
		// none.
		c.AddRange(settings.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(s => "click " + s.Trim()));
		c.Add("click ApplyMatchSettings");
		// Each player p joins and readies. With teams, teams[p] Right presses step it to its team
		// before a second Accept, so teams needs an entry for every player. With { 0, 1 }, player
		// 0 accepts the first team at once and player 1 presses Right once.
		for (int p = 0; p < players; p++)
		{
			c.Add("press " + p + " Join");
			c.Add("press " + p + " Accept");
			if (teams == null) continue;
			c.AddRange(Enumerable.Repeat("press " + p + " Right", teams[p]));
			c.Add("press " + p + " Accept");
		}
		// Player 0 then moves on to bot select, presses Right once per bot and accepts; in team
		// mode each bot also takes one Accept for its team. With bots 0 the Right step adds
		// nothing.
		c.Add("press 0 Accept");
		c.AddRange(Enumerable.Repeat("press 0 Right", bots));
		c.Add("press 0 Accept");
		if (teams != null) c.AddRange(Enumerable.Repeat("press 0 Accept", bots));
		// level 1 gives ABANDONED PIER in Job11, and level 0 stays on the level whose intro reads
		// SANDBOX in Job20.
		c.AddRange(Enumerable.Repeat("click changeLevelButton", level));
		c.Add("click StartLoadingLevel");
		// Job11 shows no fighter 2.5 s after StartLoadingLevel and both fighters by 6.5 s, so this
		// wait lets callers start at once with fighters in place.
		if (untilSpawn) c.Add("wait 6.5");
		// The trailing "; " lets callers append commands directly; HostSession.Run turns each "; "
		// into a newline.
		return string.Join("; ", c) + "; ";
	}

	/// <summary>
	/// Players 1 and 2 walk into the west corners (south and north), step east together, then player 2
	/// walks south toward player 1 (3.4 s leaves them 8.8 apart, 4.43 s 2.6, 4.6 s 1.6) and player 1
	/// turns north to face player 2.
	/// </summary>
	internal static string Duel(string walk)
	{
		// Both walks run together, because every hold comes before the shared wait. The tests pick
		// the final walk by the range they need: 3.4 for shooting (8.8 apart), 4.43 for a melee
		// clash or block (2.6), and 4.6 for a melee kill (1.6). The closing tap of player 0's Move
		// with no value and the 0.1 s wait let player 1 face north before the caller's next
		// command.
		return "hold 0 Strafe -1; hold 0 Move -1; hold 1 Strafe -1; hold 1 Move 1; wait 7; release 0 Strafe; release 0 Move; release 1 Strafe; release 1 Move; "
			+ "hold 0 Strafe 1; hold 1 Strafe 1; wait 1; release 0 Strafe; release 1 Strafe; hold 1 Move -1; wait " + walk + "; release 1 Move; press 0 Move; wait 0.1; ";
	}

	/// <summary>Player 2, respawned, walks back into line 8.8 in front of player 1.</summary>
	const string Return = "hold 1 Strafe -1; hold 1 Move 1; wait 7; release 1 Strafe; release 1 Move; hold 1 Strafe 1; wait 1; release 1 Strafe; hold 1 Move -1; wait 3.4; release 1 Move; ";

	/// <summary>
	/// Appends n copies, each followed by "; ". Times("wait 0.05; show", 200) gives 200 samples
	/// 0.05 s apart, which is 10 s in all.
	/// </summary>
	static string Times(string command, int n) { return string.Concat(Enumerable.Repeat(command + "; ", n)); }

	/// <summary>Versus settings: the weapon button clicked n times (pistol, then shotgun, grenade launcher, bazooka, none).</summary>
	static string Weapon(int clicks) { return string.Join(",", Enumerable.Repeat("startingRangedWeaponButton", clicks)); }

	/// <summary>
	/// Matches a whole line "text name: value" anywhere in the show. The name is escaped so its
	/// characters match literally, and the capture ends at the line end because "." never crosses
	/// "\n". A missing label gives null, which tests use to assert that a text is gone.
	/// </summary>
	static string Text(string show, string name)
	{
		Match m = Regex.Match(show, "^text " + Regex.Escape(name) + ": (.*)$", RegexOptions.Multiline);
		return m.Success ? m.Groups[1].Value : null;
	}

	/// <summary>A fighter's line ("player 0", "bot 1"): position and state, or null when it is not in the level.</summary>
	static (string at, float x, float z, string state)? Fighter(string show, string who)
	{
		// For "player 0 at (-8.0, 0.0, -6.0) stand", the groups give at "(-8.0, 0.0, -6.0)", x -8,
		// z -6 and state "stand"; y is matched but not kept. The state must be a single word that
		// ends the line. No such line (a dead or unspawned fighter) gives null.
		Match m = Regex.Match(show, "^" + who + @" at (\((\S+), \S+, (\S+)\)) (\w+)$", RegexOptions.Multiline);
		if (!m.Success) return null;
		return (m.Groups[1].Value, Number(m.Groups[2].Value), Number(m.Groups[3].Value), m.Groups[4].Value);
	}

	/// <summary>The camera's position, orthographic size and chromatic aberration.</summary>
	internal static float[] Camera(string show)
	{
		// The numbers come out in the order x, y, z, size, aberration, which Job21 compares as a
		// whole array.
		Match m = Regex.Match(show, @"^camera at \((\S+), (\S+), (\S+)\) size (\S+) aberration (\S+)$", RegexOptions.Multiline);
		return m.Groups.Cast<Group>().Skip(1).Select(g => Number(g.Value)).ToArray();
	}

	/// <summary>
	/// Parsed in the invariant culture, so "-13.6" reads the same whatever the test machine's
	/// locale.
	/// </summary>
	static float Number(string s) { return float.Parse(s.TrimEnd(','), CultureInfo.InvariantCulture); }

	static void AssertTexts(string show, params string[] pairs)
	{
		// Takes name/value pairs in turn. An expected null asserts that the label is absent, as
		// Job20 does for the winner text.
		for (int i = 0; i < pairs.Length; i += 2) Assert.Equal(pairs[i + 1], Text(show, pairs[i]));
	}

	// --- the jobs ---

	[Fact]
	public void Job11_LevelIntroThenPlayersAndBotsSpawnAtSpawnPoints()
	{
		// Match stops before its wait, so the three shows fall 2.5, 4.0 and 6.5 s after
		// StartLoadingLevel: the scene is loaded but empty, then the intro image is up, then the
		// image is gone and the fighters stand at spawn points.
		List<string> s = HostSession.Run(Match(players: 1, bots: 1, level: 1, untilSpawn: false) + "wait 2.5; show; wait 1.5; show; wait 2.5; show").Shows;
		Assert.Contains("scene Level_Abandoned_Pier", s[0]);
		Assert.DoesNotContain("image text:", s[0]);
		Assert.Null(Fighter(s[0], "player 0"));
		Assert.Contains("image text: Intro ABANDONED PIER\n", s[1]);
		Assert.DoesNotContain("image text:", s[2]);
		// A missing fighter gives a null here, which then fails Contains, since SpawnPoints holds
		// no null.
		string player = Fighter(s[2], "player 0")?.at, bot = Fighter(s[2], "bot 1")?.at;
		Assert.Contains(player, SpawnPoints);
		Assert.Contains(bot, SpawnPoints);
		Assert.NotEqual(player, bot);
		// With no weapon click, the default weapon is the pistol with 3 shots, carried beside the
		// katana.
		Assert.Contains("bot 1 holds katana pistol (3 shots)", s[2]);
	}

	[Fact]
	public void Job12_PlayerMovesRollsAttacksDefendsShootsAndThrows()
	{
		// The shows are, in order: 0 at the start, 1 after 0.5 s of Strafe east, 2 and 3 at and
		// 0.6 s after Roll, 4 at Attack, 5 right after the AdvancedAttackX tap, 6 0.6 s later, 7
		// at Defend, 8 0.05 s after Shoot, and 9 0.05 s after Throw.
		List<string> s = HostSession.Run(Match() + "show; hold 0 Strafe 1; wait 0.5; show; release 0 Strafe; press 0 Roll; show; wait 0.6; show; "
			+ "press 0 Attack; show; wait 0.6; hold 0 AdvancedAttackX -1; wait 0.05; release 0 AdvancedAttackX; show; wait 0.6; show; "
			+ "press 0 Defend; show; wait 0.6; press 0 Shoot; wait 0.05; show; wait 0.5; press 0 Throw; wait 0.05; show").Shows;
		// .Value throws if any show lacks player 0, so the player must stay alive through all ten
		// shows.
		var p = s.Select(x => Fighter(x, "player 0").Value).ToList();
		// Strafe 1 changes x only: z must stay exactly equal.
		Assert.True(p[1].x > p[0].x + 1.5f && p[1].z == p[0].z, "moves east");
		Assert.Equal("roll", p[2].state);
		Assert.True(p[3].x > p[2].x + 4f && p[3].state == "stand", "rolls on");
		Assert.Equal("attack", p[4].state);
		// The advanced attack is tapped within 0.6 s of the first attack, and show 5 still reads
		// "attack".
		Assert.Equal("attack", p[5].state);
		Assert.True(p[6].x < p[5].x - 2f, "the advanced attack lunges west");
		Assert.Equal("defend", p[7].state);
		// One shot spent takes the pistol from 3 shots to 2. Throwing then leaves only the pistol
		// in hand and the katana in flight.
		Assert.Contains("player 0 holds katana pistol (2 shots)", s[8]);
		Assert.Contains("bullet pistolBullet at", s[8]);
		Assert.Contains("player 0 holds pistol (2 shots)", s[9]);
		Assert.Matches("katana at .* thrown", s[9]);
	}

	[Fact]
	public void Job13_StartingWeaponFollowsTheSettingAndAThrownKatanaIsPickedUp()
	{
		// Weapon(2) is the grenade launcher. After the throw, the katana is "thrown" 0.05 s later
		// and "lying" 0.5 s after that. Player 0, left facing north by Duel, then walks 2.5 s
		// forward, picks it up, and no loose katana remains.
		List<string> s = HostSession.Run(Match(Weapon(2)) + Duel("3.4")
			+ "show; press 0 Throw; wait 0.05; show; wait 0.5; show; hold 0 Move 1; wait 2.5; release 0 Move; show").Shows;
		Assert.Contains("player 0 holds katana grenadeLauncher (3 shots)", s[0]);
		Assert.Contains("player 1 holds katana grenadeLauncher (3 shots)", s[0]);
		Assert.Contains("player 0 holds grenadeLauncher (3 shots)", s[1]);
		Assert.Matches("katana at .* thrown", s[1]);
		Assert.Matches("katana at .* lying", s[2]);
		Assert.Contains("player 0 holds katana grenadeLauncher (3 shots)", s[3]);
		Assert.DoesNotContain("katana at", s[3]);

		// Weapon(4) is "none", so each fighter holds only the katana. The optional group lets the
		// line match whether or not "invulnerable" is printed.
		string none = HostSession.Run(Match(Weapon(4), players: 1, bots: 1) + "show").Shows[0];
		Assert.Matches("player 0 holds katana( invulnerable)? team", none);
		Assert.Matches("bot 1 holds katana( invulnerable)? team", none);
	}

	[Fact]
	public void Job14_BotFindsATargetChasesFightsAndKills()
	{
		// 200 samples cover 10 s. A sample where the bot is absent adds a null state.
		List<string> s = HostSession.Run(Match(Weapon(4), players: 1, bots: 1) + Times("wait 0.05; show", 200)).Shows;
		List<string> states = s.Select(x => Fighter(x, "bot 1")?.state).ToList();
		Assert.Contains("chase", states);
		Assert.True(states.Contains("fight") || states.Contains("delay"), "fights");
		Assert.Contains("attack", states);
		// The score label's index follows the fighter's number, so GUI1 is bot 1's score. kill is
		// the first sample where it reads 1, and it must come after the first sample.
		int kill = s.FindIndex(x => Text(x, "characterScoresGUI1") == "1");
		Assert.True(kill > 0, "the bot scores a kill");
		Assert.Contains("ragdoll at", s[kill]);
		Assert.Null(Fighter(s[kill], "player 0"));
		// IndexOf gives the first sample in each state; both states must appear before the kill
		// sample.
		Assert.True(states.IndexOf("chase") < kill && states.IndexOf("attack") < kill);
	}

	[Theory]
	[InlineData(0, "pistolBullet", false)]
	[InlineData(1, "shotgunBullet", false)]
	[InlineData(2, "grenadeLauncherBullet", true)]
	[InlineData(3, "bazookaBullet", true)]
	public void Job15_EachGunKills(int clicks, string bullet, bool explodes)
	{
		// At 8.8 apart, the shot is seen in flight 0.05 s after it is fired, and player 1 is a
		// ragdoll with player 1's score at 1 within a second. The explosion check searches the
		// whole output, so an explosion printed at any time during the run counts.
		HostSession run = HostSession.Run(Match(Weapon(clicks)) + Duel("3.4") + "press 0 Shoot; wait 0.05; show; wait 1; show");
		List<string> s = run.Shows;
		Assert.Contains("bullet " + bullet + " at", s[0]);
		Assert.Equal("1", Text(s[1], "characterScoresGUI0"));
		Assert.Null(Fighter(s[1], "player 1"));
		Assert.Contains("ragdoll at", s[1]);
		Assert.Equal(explodes, run.Output.Contains("effect explosionParticle"));
	}

	[Fact]
	public void Job16_MeleeKillClashAndBlock()
	{
		// At 1.6 apart, one attack kills within 0.02 s.
		string kill = HostSession.Run(Match() + Duel("4.6") + "press 0 Attack; wait 0.02; show").Shows[0];
		Assert.Equal("attack", Fighter(kill, "player 0")?.state);
		Assert.Null(Fighter(kill, "player 1"));
		Assert.Equal("1", Text(kill, "characterScoresGUI0"));

		// At 2.6 apart, both players attack at once: each is thrown into "hit" with sparks, no one
		// scores, and 0.3 s later player 1 has been pushed more than 2 further north.
		List<string> clash = HostSession.Run(Match() + Duel("4.43") + "hold 0 Attack; hold 1 Attack; wait 0.03; show; release 0 Attack; release 1 Attack; wait 0.3; show").Shows;
		Assert.Equal("hit", Fighter(clash[0], "player 0")?.state);
		Assert.Equal("hit", Fighter(clash[0], "player 1")?.state);
		Assert.Contains("effect sparkParticle", clash[0]);
		Assert.True(Fighter(clash[1], "player 1").Value.z > Fighter(clash[0], "player 1").Value.z + 2f, "pushed apart");
		Assert.Equal("0", Text(clash[1], "characterScoresGUI0"));
		Assert.Equal("0", Text(clash[1], "characterScoresGUI1"));

		// Player 1 defends 0.05 s before the blow lands. The attacker, not the defender, goes into
		// "hit", and the blow scores nothing.
		string block = HostSession.Run(Match() + Duel("4.43") + "press 1 Defend; wait 0.05; press 0 Attack; wait 0.02; show").Shows[0];
		Assert.Equal("hit", Fighter(block, "player 0")?.state);
		Assert.Equal("defend", Fighter(block, "player 1")?.state);
		Assert.Contains("effect sparkParticle", block);
		Assert.Equal("0", Text(block, "characterScoresGUI0"));
	}

	[Fact]
	public void Job17_RagdollRespawnDeathScreenAndHitSlowMotion()
	{
		// Shows: 0 in the clash, 1 one second later, 2 0.45 s after the shot, and 3 1.5 s after
		// that. The victim's position is taken from show 1, so the ragdoll must lie exactly where
		// player 1 stood when hit.
		List<string> s = HostSession.Run(Match() + Duel("4.43") + "hold 0 Attack; hold 1 Attack; wait 0.03; show; release 0 Attack; release 1 Attack; wait 1; show; "
			+ "press 0 Shoot; wait 0.45; show; wait 1.5; show").Shows;
		Assert.Contains("timeScale 0.1\n", s[0]);
		Assert.Contains("timeScale 1\n", s[1]);
		var victim = Fighter(s[1], "player 1").Value;
		// The hit slow motion (0.1) and the death slow motion (0.15) differ, and both end back at
		// 1.
		Assert.Contains("timeScale 0.15\n", s[2]);
		Assert.Contains("overlay deathEffectScreen", s[2]);
		Assert.Contains("ragdoll at " + victim.at, s[2]);
		Assert.Null(Fighter(s[2], "player 1"));
		Assert.Contains("timeScale 1\n", s[3]);
		Assert.DoesNotContain("overlay deathEffectScreen", s[3]);
		Assert.Contains(Fighter(s[3], "player 1")?.at, SpawnPoints);
		// A respawned player comes back with a full pistol and printed as invulnerable, while the
		// old ragdoll stays in the level.
		Assert.Matches("player 1 holds katana pistol \\(3 shots\\) invulnerable", s[3]);
		Assert.Contains("ragdoll at " + victim.at, s[3]);
	}

	[Fact]
	public void Job18_ScoreStockAndTeamMatchesEndWithWinnerAndStats()
	{
		// One click on matchLimitButton makes a one-kill match, so a single shot ends it, and game
		// over holds timeScale at 0. Fighter index 0 prints as "PLAYER 1". Only two stats rows
		// exist for two players.
		string score = HostSession.Run(Match("matchLimitButton") + Duel("3.4") + "press 0 Shoot; wait 6; show").Shows[0];
		Assert.Contains("timeScale 0\n", score);
		AssertTexts(score, "versusModeWinnerText", "PLAYER 1 IS THE WINNER",
			"gameOverVersusModeCharacterStats0_Name", "PLAYER 1", "gameOverVersusModeCharacterStats0_Kills", "1", "gameOverVersusModeCharacterStats0_Deaths", "0", "gameOverVersusModeCharacterStats0_Difference", "1",
			"gameOverVersusModeCharacterStats1_Name", "PLAYER 2", "gameOverVersusModeCharacterStats1_Kills", "0", "gameOverVersusModeCharacterStats1_Deaths", "1", "gameOverVersusModeCharacterStats1_Difference", "-1");
		Assert.Null(Text(score, "gameOverVersusModeCharacterStats2_Name"));

		// The stock run: 2.5 s after the kill, player 1 has not come back, and the game-over
		// screen shows 4 s later.
		List<string> stock = HostSession.Run(Match("matchTypeButton, matchLimitButton") + Duel("3.4") + "press 0 Shoot; wait 2.5; show; wait 4; show").Shows;
		Assert.Equal("1", Text(stock[0], "characterScoresGUI0"));
		Assert.Equal("0", Text(stock[0], "characterScoresGUI1"));
		Assert.Null(Fighter(stock[0], "player 1"));
		AssertTexts(stock[1], "versusModeWinnerText", "PLAYER 1 IS THE WINNER", "gameOverVersusModeCharacterStats1_Deaths", "1");

		// teams { 0, 1 } puts player 0 on BLUE and sends player 1 one Right to RED.
		string team = HostSession.Run(Match("teamModeButton, matchLimitButton", teams: new[] { 0, 1 }) + Duel("3.4") + "press 0 Shoot; wait 6; show").Shows[0];
		AssertTexts(team, "versusModeWinnerText", "BLUE TEAM IS THE WINNER",
			"gameOverVersusModeTeamStats0_Name", "BLUE TEAM", "gameOverVersusModeTeamStats0_Kills", "1", "gameOverVersusModeTeamStats0_Deaths", "0",
			"gameOverVersusModeTeamStats1_Name", "RED TEAM", "gameOverVersusModeTeamStats1_Kills", "0", "gameOverVersusModeTeamStats1_Deaths", "1",
			"teamScoresGUI0", "1", "teamScoresGUI1", "0");
		Assert.Null(Text(team, "gameOverVersusModeTeamStats2_Name"));
	}

	[Fact]
	public void Job19_PauseShowsStatsItsOptionsAndResumes()
	{
		// Player index 1 pauses, so the title names PLAYER 2. One Left takes music from 100% to
		// 90%, and the save stores it as 9, in tenths. ExitOptionsMenu returns to the pause menu,
		// not the main menu.
		HostSession run = HostSession.Run(Match() + Duel("3.4") + "press 0 Shoot; wait 2.5; press 1 Pause; show; click LoadOptionsMenu; show; click LoadGameplaySettingsMenu; show; "
			+ "click deathEffectButton; show; click OptionsGameplay.ApplySettings; click LoadAudioLanguageSettingsMenu; select musicVolumeButton; press 0 Left; show; "
			+ "click OptionsAudioLanguage.ApplySettings; click ExitOptionsMenu; show; click UnpauseLevel; show");
		List<string> s = run.Shows;
		Assert.Contains("timeScale 0\n", s[0]);
		AssertTexts(s[0], "pauseMenuTitle", "PLAYER 2 PAUSE", "pauseMenuCharacterStats0_Name", "PLAYER 1", "pauseMenuCharacterStats0_Kills", "1",
			"pauseMenuCharacterStats1_Name", "PLAYER 2", "pauseMenuCharacterStats1_Deaths", "1", "pauseMenuCharacterStats1_Difference", "-1");
		Assert.Null(Text(s[0], "pauseMenuCharacterStats2_Name"));
		Assert.Equal("OPTIONS", Text(s[1], "optionsMenuTitle"));
		Assert.Equal("ON", Text(s[2], "deathEffectText"));
		Assert.Equal("OFF", Text(s[3], "deathEffectText"));
		Assert.Equal("90%", Text(s[4], "musicVolumeText"));
		Assert.Equal("PLAYER 2 PAUSE", Text(s[5], "pauseMenuTitle"));
		Assert.Contains("timeScale 1\n", s[6]);
		Assert.Null(Text(s[6], "pauseMenuTitle"));
		string save = File.ReadAllText(run.SaveFile);
		Assert.Contains("\"deathEffect\":false", save);
		Assert.Contains("\"musicVolume\":9", save);
	}

	[Fact]
	public void Job20_RestartChangeLevelAndExitToMain()
	{
		// RestartLevel is clicked on the game-over screen. Two seconds later the intro is up with
		// scores reset and ragdolls cleared; 3 s more and both players stand at spawn points.
		// Pause then ExitLevel reaches Main within 2.1 s.
		List<string> s = HostSession.Run(Match("matchLimitButton") + Duel("3.4") + "press 0 Shoot; wait 6; click RestartLevel; wait 2; show; wait 3; show; "
			+ "press 0 Pause; click ExitLevel; wait 2.1; show").Shows;
		Assert.Contains("image text: Intro SANDBOX\n", s[0]);
		AssertTexts(s[0], "characterScoresGUI0", "0", "versusModeWinnerText", null);
		Assert.DoesNotContain("ragdoll", s[0]);
		Assert.Contains(Fighter(s[1], "player 0")?.at, SpawnPoints);
		Assert.Contains(Fighter(s[1], "player 1")?.at, SpawnPoints);
		Assert.Contains("scene Main", s[2]);

		// The level can be changed from game over: one changeLevelButton click selects ABANDONED
		// PIER, which is loaded with its intro 4 s later.
		List<string> change = HostSession.Run(Match("matchLimitButton") + Duel("3.4") + "press 0 Shoot; wait 6; click LoadVersusModeLevelChangeMenu; click changeLevelButton; show; "
			+ "click StartLoadingLevel; wait 4; show").Shows;
		Assert.Equal("ABANDONED PIER", Text(change[0], "levelName"));
		Assert.Contains("scene Level_Abandoned_Pier", change[1]);
		Assert.Contains("image text: Intro ABANDONED PIER\n", change[1]);
	}

	[Fact]
	public void Job21_CameraFollowsTheFightersShakesAndFramesTheWinner()
	{
		// Shows: 0 before the shot, 1 to 3 at the shot and 0.02 s steps after it, and 4 five
		// seconds later, on the winner. The exact float compares hold because both sides come from
		// the same decimal text: -13.6f and float.Parse("-13.6") are the same float.
		List<string> s = HostSession.Run(Match("matchLimitButton") + Duel("3.4") + "show; press 0 Shoot; show; wait 0.02; show; wait 0.02; show; wait 5; show").Shows;
		float[] follow = Camera(s[0]);
		Assert.Equal(-2f, follow[0]);
		Assert.True(follow[2] < -46.5f && follow[1] == 31f && follow[3] == 10f, "eases from (0, 31, -45) toward the fighters in the south-west, by 2 at most");
		// The shake must move the camera's height off 31 in at least one of the three shows around
		// the shot.
		Assert.Contains(s.Skip(1).Take(3), x => Camera(x)[1] != 31f);
		Assert.Equal(new[] { -13.6f, 31f, -59.6f, 3.5f, 0f }, Camera(s[4]));
	}

	// --- the rules the jobs rest on ---

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void TeammatesAreHitOnlyWithFriendlyFireAndNeverScore(bool friendlyFire)
	{
		// teams { 0, 0 } puts both players on one team. With friendly fire, the 1.6 apart blow
		// kills player 1, who is back 4 s later. Either way, the team score stays 0 and a one-kill
		// match does not end.
		List<string> s = HostSession.Run(Match("teamModeButton, matchLimitButton" + (friendlyFire ? ", friendlyFireButton" : ""), teams: new[] { 0, 0 })
			+ Duel("4.6") + "press 0 Attack; wait 0.1; show; wait 4; show").Shows;
		Assert.Equal(friendlyFire, Fighter(s[0], "player 1") == null);
		Assert.Equal(friendlyFire, s[0].Contains("ragdoll at"));
		Assert.Equal("0", Text(s[1], "teamScoresGUI0"));
		Assert.Null(Text(s[1], "versusModeWinnerText"));
		Assert.NotNull(Fighter(s[1], "player 1"));
	}

	[Theory]
	[InlineData("matchLimitButton, matchLimitButton", "characterScoresGUI0")]
	[InlineData("matchTypeButton, matchLimitButton, matchLimitButton", "characterScoresGUI1")]
	public void TwoPointAndTwoStockMatchesGoOnAfterOneKillAndEndAfterTwo(string settings, string tally)
	{
		// Two clicks on matchLimitButton make two kills or two lives. In the points run, tally is
		// the killer's score; in the stock run it is player 2's label, which reads 0 after one
		// death in Job18's one-life run and 1 here. Return brings player 2 back into line so that
		// the second shot hits.
		List<string> s = HostSession.Run(Match(settings) + Duel("3.4") + "press 0 Shoot; wait 2.5; show; " + Return + "show; press 0 Shoot; wait 6; show").Shows;
		Assert.Equal("1", Text(s[0], tally));
		Assert.NotNull(Fighter(s[0], "player 1"));
		Assert.Null(Text(s[1], "versusModeWinnerText"));
		AssertTexts(s[2], "versusModeWinnerText", "PLAYER 1 IS THE WINNER", "gameOverVersusModeCharacterStats0_Kills", "2", "gameOverVersusModeCharacterStats1_Deaths", "2");
	}
}
