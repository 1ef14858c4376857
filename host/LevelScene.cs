// The five level scenes, built in code as the engine would load them; one builder, only the name
// differs. A level: a floor and four walls on the solid layer, four spawn positions, the
// camera, the fade, the score and the level controllers with every panel they drive, and the object
// pooler with a prefab for everything it pools. An object a component holds in a field is named after
// that field; every other button after the project method it calls (with its class where two panels
// call methods of the same name). Panels are saved inactive, each with its own event system.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static SceneParts;

public static class LevelScene
{
	/// <summary>
	/// Layer numbers turn into masks further down as 1 &lt;&lt; layer: CharacterLayer 8 gives 256,
	/// SolidLayer 9 gives 512 and WeaponLayer 10 gives 1024. RagdollLayer is given to each rig
	/// limb.
	/// </summary>
	public const int CharacterLayer = 8, SolidLayer = 9, WeaponLayer = 10, RagdollLayer = 11;
	/// <summary>
	/// Five display titles, in the same order as Program.Levels. Index i gives both the intro
	/// sprite and the level-select entry for that level.
	/// </summary>
	static readonly string[] Titles = { "SANDBOX", "ABANDONED PIER", "CONSTRUCTION SITE", "MOUNTAINTOP", "SUBWAY STATION" };
	// The rig's limbs, in the order the ragdoll copies them (5 and 6, spine and head, take the full hit).
	static readonly string[] Parts = { "pelvis", "thigh.L", "shin.L", "thigh.R", "shin.R", "spine", "head", "upper_arm.L", "forearm.L", "upper_arm.R", "forearm.R" };
	/// <summary>
	/// Index-aligned with Parts: Rig places Parts[i] at PartPositions[i], so both arrays must keep
	/// the same length (11) and order. For example, index 6, the head, sits at (0, 1.75, 0) in the
	/// metarig's local space.
	/// </summary>
	static readonly Vector3[] PartPositions = { new Vector3(0, 1, 0), new Vector3(-0.15f, 0.75f, 0), new Vector3(-0.15f, 0.35f, 0), new Vector3(0.15f, 0.75f, 0), new Vector3(0.15f, 0.35f, 0), new Vector3(0, 1.35f, 0), new Vector3(0, 1.75f, 0), new Vector3(-0.35f, 1.45f, 0), new Vector3(-0.55f, 1.2f, 0), new Vector3(0.35f, 1.45f, 0), new Vector3(0.55f, 1.2f, 0) };
	/// <summary>
	/// Null until the first Build. After that it holds the MakePrefabs result, and every later
	/// level hands those same prefab objects to its new pooler.
	/// </summary>
	static GameObject[] prefabs;

	/// <summary>
	/// Registered in Program once per level name, and the name only names the root object. Order:
	/// the arena, spawns, camera, canvas and fade come first, then the level controller with the
	/// panels parented to the canvas, and the pooler last.
	/// </summary>
	public static void Build(string name)
	{
		GameObject level = new GameObject(name);
		// The collider is sized through BoxCollider.size rather than transform scale. With centre
		// -0.5 and height 1, the floor spans y -1 to 0, so its top is at ground level. It spans x
		// -20 to 20 and z -15 to 15.
		Solid(level, "floor", new Vector3(0, -0.5f, 0), new Vector3(40, 1, 30));
		// The north and south walls sit just outside the floor: centre 15.5 with depth 1 spans z
		// 15 to 16. Their width of 42 spans x -21 to 21, which reaches the outer faces of the east
		// and west walls (x 20 to 21) and closes the corners. Height 4 centred at 2 spans y 0 to
		// 4.
		Solid(level, "wallNorth", new Vector3(0, 2, 15.5f), new Vector3(42, 4, 1));
		Solid(level, "wallSouth", new Vector3(0, 2, -15.5f), new Vector3(42, 4, 1));
		Solid(level, "wallEast", new Vector3(20.5f, 2, 0), new Vector3(1, 4, 30));
		Solid(level, "wallWest", new Vector3(-20.5f, 2, 0), new Vector3(1, 4, 30));
		for (int i = 0; i < 4; i++)
		{
			GameObject spawn = Go("SpawnPosition" + i, level);
			spawn.tag = "SpawnPosition";
			// The even/odd index picks x and the lower/upper pair picks z: 0 is (-8, 0, -6), 1 is
			// (8, 0, -6), 2 is (-8, 0, 6) and 3 is (8, 0, 6).
			spawn.transform.position = new Vector3(i % 2 == 0 ? -8 : 8, 0, i < 2 ? -6 : 6);
			// Looking along the negated position faces each spawn toward the origin, so spawn 0
			// looks along (8, 0, 6). Since y is 0, the rotation has no pitch.
			spawn.transform.rotation = Quaternion.LookRotation(-spawn.transform.position);
		}

		Transform camera = MainCamera().transform;
		// Pitched 35 degrees down, the forward direction is about (0, -0.574, 0.819). From y 31 it
		// reaches the floor after about 54 units, at z ≈ -45 + 54 × 0.819 ≈ -0.8, which is near
		// the arena centre.
		camera.position = new Vector3(0, 31, -45);
		camera.rotation = Quaternion.Euler(35, 0, 0);

		// The root canvas of the level. Every panel, the intro, the score GUI and the death screen
		// below hang under it.
		GameObject canvas = UI("levelGUI", null);
		Fade();

		LevelControl control = new GameObject("LevelControl", typeof(AudioSource), typeof(LevelControl)).GetComponent<LevelControl>();
		// One 120-second clip per Program.Levels entry, named "Music_" plus the scene name, so
		// clip indexes follow Program.Levels.
		control.levelMusic = Program.Levels.Select(l => Clip("Music_" + l, 120f)).ToArray();
		Snapshots(out control.masterSilentAudioSnapshot, out control.musicAudioSnapshots, out control.sfxAudioSnapshots);
		control.layerMaskAim = 1 << CharacterLayer;
		control.layerMaskSolid = 1 << SolidLayer;
		control.layerMaskWeapon = 1 << WeaponLayer;
		// Movement is masked by the solid layer, the same mask as layerMaskSolid.
		control.layerMaskMovement = 1 << SolidLayer;

		// Level intro: a black background, then the level's name card.
		GameObject introObject = UI("levelIntro", canvas, typeof(AudioSource), typeof(LevelIntro));
		// A chained assignment: the controller's levelIntro field and the local intro both refer
		// to the component just created.
		LevelIntro intro = control.levelIntro = introObject.GetComponent<LevelIntro>();
		intro.audioComp = introObject.GetComponent<AudioSource>();
		intro.audioComp.clip = Clip("IntroSting", 1f);
		intro.background = UI("background", introObject, typeof(Image));
		intro.text = UI("text", introObject, typeof(Image));
		// Five blank sprites named "Intro " plus each title, in Titles order.
		intro.levelIntroTexts = Titles.Select(t => new Sprite { name = "Intro " + t }).ToArray();
		// The background and text start hidden.
		intro.background.SetActive(false);
		intro.text.SetActive(false);

		// Score: the fighters' and teams' tallies, the winner text and the game-over stat rows.
		ScoreController score = new GameObject("ScoreController", typeof(ScoreController)).GetComponent<ScoreController>();
		// The controller owns scoreGUI, while its child scoreCanvas belongs to the
		// ScoreController. The ScoreController's other fields are filled later, when the game-over
		// panel is built.
		control.scoreGUI = UI("scoreGUI", canvas);
		score.scoreCanvas = UI("scoreCanvas", control.scoreGUI);
		// Four fighter labels and four team labels, one per slot 0 to 3, each starting as "0".
		score.characterScoresGUI = Enumerable.Range(0, 4).Select(i => Label(score.scoreCanvas, "characterScoresGUI" + i, "0")).ToArray();
		score.teamScoresGUI = Enumerable.Range(0, 4).Select(i => Label(score.scoreCanvas, "teamScoresGUI" + i, "0")).ToArray();
		// All eight tallies start hidden.
		foreach (Text label in score.characterScoresGUI.Concat(score.teamScoresGUI)) label.gameObject.SetActive(false);

		// A null title makes Panel skip its own title label. The pause title is made on the next
		// line instead, so that the controller can hold it.
		GameObject pause = control.pauseMenu = Panel(canvas, "pauseMenu", null);
		control.pauseMenuTitle = Label(pause, "pauseMenuTitle", "PAUSE");
		control.pauseMenuCharacterStats = Rows(pause, "pauseMenuCharacterStats");
		control.pauseMenuTeamStats = Rows(pause, "pauseMenuTeamStats");
		Buttons(pause, control.UnpauseLevel, control.LoadOptionsMenu, control.RestartLevel, control.ExitLevel);
		// The options panel is created and assigned inside the Buttons call, so
		// control.optionsMenu is set before its buttons are added.
		Buttons(control.optionsMenu = Panel(canvas, "optionsMenu", "OPTIONS"), control.LoadGameplaySettingsMenu, control.LoadAudioLanguageSettingsMenu, control.ExitOptionsMenu);

		control.gameplaySettingsMenu = Panel(canvas, "gameplaySettingsMenu", "GAMEPLAY", typeof(OptionsGameplay));
		// Panel passes OptionsGameplay on to UI, which is why GetComponent finds it here.
		GameplayOptions(control.gameplaySettingsMenu.GetComponent<OptionsGameplay>(), control.ExitGameplaySettingsMenu);

		control.audioLanguageSettingsMenu = Panel(canvas, "audioLanguageSettingsMenu", "AUDIO & LANGUAGE", typeof(OptionsAudioLanguage));
		AudioLanguageOptions(control.audioLanguageSettingsMenu.GetComponent<OptionsAudioLanguage>(), "LANGUAGE CHANGES TAKE FULL EFFECT IN THE MAIN MENU", control.ExitAudioLanguageSettingsMenu);

		// Game over: its event system comes on a second after the menu, through GameOverMenuEventSystemDelay.
		GameObject over = control.gameOverVersusMode = Panel(canvas, "gameOverVersusMode", "GAME OVER", typeof(GameOverMenuEventSystemDelay));
		// Panel's child is created as "EventSystem", which this Find relies on. It is then renamed
		// "eventSystem", so a later lookup by the old name no longer finds it.
		GameObject delayed = over.GetComponent<GameOverMenuEventSystemDelay>().eventSystem = over.transform.Find("EventSystem").gameObject;
		delayed.name = "eventSystem";
		// The ScoreController also fills in this panel's winner text and stat rows.
		score.versusModeWinnerText = Label(over, "versusModeWinnerText", "");
		score.gameOverVersusModeCharacterStats = Rows(over, "gameOverVersusModeCharacterStats");
		score.gameOverVersusModeTeamStats = Rows(over, "gameOverVersusModeTeamStats");
		Buttons(over, control.RestartLevel, control.LoadVersusModeLevelChangeMenu, control.ExitLevel);

		control.levelChangeVersusMode = Panel(canvas, "levelChangeVersusMode", "CHANGE LEVEL", typeof(VersusModeLevelSelect));
		// The in-level picker lists the display titles, while the main menu's picker gets the
		// scene names in Program.Levels.
		LevelSelect(control.levelChangeVersusMode.GetComponent<VersusModeLevelSelect>(), Titles);

		// Built with UI rather than Panel, so it gets no event system and no title, and is hidden
		// by hand on the next line.
		GameObject death = control.deathEffectScreen = UI("deathEffectScreen", canvas, typeof(DeathScreenEffect));
		death.SetActive(false);
		DeathScreenEffect effect = death.GetComponent<DeathScreenEffect>();
		effect.deathEffect2D = UI("deathEffect2D", death);
		// The cast needs UI to give the object a RectTransform, otherwise it throws
		// InvalidCastException.
		effect.borderTop = (RectTransform)UI("borderTop", effect.deathEffect2D, typeof(Image)).transform;
		effect.borderBottom = (RectTransform)UI("borderBottom", effect.deathEffect2D, typeof(Image)).transform;
		// The 3D half is made with Go, not UI, and holds the mask and the four player masks.
		effect.deathEffect3D = Go("deathEffect3D", death);
		effect.mask = Go("mask", effect.deathEffect3D).transform;
		effect.playerMasks = Enumerable.Range(0, 4).Select(i => Go("playerMasks" + i, effect.deathEffect3D).transform).ToArray();

		ObjectPooler pooler = new GameObject("ObjectPooler", typeof(ObjectPooler)).GetComponent<ObjectPooler>();
		// A child of the pooler that holds the pooled instances.
		pooler.pooledObjects = Go("pooledObjects", pooler.gameObject).transform;
		// Prefabs are built on the first level load only and reused afterwards.
		prefabs = prefabs ?? MakePrefabs();
		// Reflection pairs each prefab with the ObjectPooler field of exactly the same name;
		// "katana", for example, goes to pooler.katana. A prefab whose name matches no public
		// field makes GetField return null, and SetValue then throws.
		foreach (GameObject prefab in prefabs) typeof(ObjectPooler).GetField(prefab.name).SetValue(pooler, prefab);
	}

	// --- prefabs, made once and kept as assets ---
	static GameObject[] MakePrefabs()
	{
		// The katana uses hit and kill. All four bullets share bulletHit and bulletKill.
		AudioClip hit = Clip("WeaponHit", 0.3f), kill = Clip("WeaponKill", 0.4f), bulletHit = Clip("BulletHit", 0.3f), bulletKill = Clip("BulletKill", 0.4f);
		GameObject ragdoll = Go("ragdoll", null, typeof(RagdollController));
		RagdollController rc = ragdoll.GetComponent<RagdollController>();
		rc.mesh = Go("mesh", ragdoll, typeof(SkinnedMeshRenderer)).GetComponent<Renderer>();
		rc.metarig = Go("metarig", ragdoll);
		// Rig returns the 11 limbs in Parts order.
		rc.bodyParts = Rig(rc.metarig);

		GameObject katana = Go("katana", null, typeof(MeleeWeaponController), typeof(BoxCollider), typeof(BoxCollider), typeof(Animator), typeof(Rigidbody), typeof(AudioSource));
		Tag(katana, "MeleeWeapon", WeaponLayer);
		MeleeWeaponController melee = katana.GetComponent<MeleeWeaponController>();
		// boxes[0] and boxes[1] are taken as the two colliders added above, used as trigger and
		// normal colliders in that order.
		BoxCollider[] boxes = katana.GetComponents<BoxCollider>();
		// The swing covers the front of its holder, from the holder's hand (0.35 right) across.
		melee.triggerCollider = Box(boxes[0], new Vector3(-0.35f, 0, 0.8f), new Vector3(1.2f, 0.5f, 1f), true);
		// The solid blade is 1.2 long along z and centred at 0.6, so it runs from z 0 to 1.2 out
		// of the hilt.
		melee.normalCollider = Box(boxes[1], new Vector3(0, 0, 0.6f), new Vector3(0.1f, 0.1f, 1.2f), false);
		melee.weaponHitSound = hit;
		melee.weaponKillSound = kill;
		melee.trComp = Go("trComp", katana, typeof(TrailRenderer)).GetComponent<TrailRenderer>();
		katana.GetComponent<Animator>().AddState("spin", 0.5f);
		// Kinematic, so physics does not move the katana while it is held.
		katana.GetComponent<Rigidbody>().isKinematic = true;
		katana.GetComponent<AudioSource>().clip = hit;

		// Gun types are cast from i + 1, so pistol is 1 and bazooka is 4 and value 0 goes to no
		// gun. Bullet types use i itself, so pistolBullet is 0 and bazookaBullet is 3.
		GameObject[] guns = new[] { "pistol", "shotgun", "grenadeLauncher", "bazooka" }.Select((n, i) => Gun(n, (GameData.RangedWeaponType)(i + 1))).ToArray();
		GameObject[] bullets = new[] { "pistolBullet", "shotgunBullet", "grenadeLauncherBullet", "bazookaBullet" }.Select((n, i) => Bullet(n, (GameData.BulletType)i, bulletHit, bulletKill)).ToArray();
		GameObject sound = Go("soundEffectControl", null, typeof(AudioSource), typeof(SoundEffectController));
		// Lifetimes in seconds, read by the particle controllers. The invulnerability effect, at
		// 5, is the longest.
		GameObject[] particles = new[] { Particle("bloodParticle", 1f), Particle("sparkParticle", 0.5f), Particle("bulletHitParticle", 0.5f), Particle("bulletSmokeTrailParticle", 1f),
			Particle("explosionParticle", 1.5f), Particle("characterSpawnParticle", 1f), Particle("characterInvulnerabilityParticle", 5f), Particle("itemSpawnParticle", 1f) };
		AudioClip swing = Clip("KatanaSwing", 0.3f);
		// 21 prefabs in all: player, bot, ragdoll, katana, sound control, 4 guns, 4 bullets and 8
		// particles. Build's reflection loop fills one pooler field from each.
		GameObject[] all = new[] { Character(false, swing), Character(true, swing), ragdoll, katana, sound }.Concat(guns).Concat(bullets).Concat(particles).ToArray();
		foreach (GameObject prefab in all) Engine.Prefab(prefab);
		return all;
	}

	/// <summary>A fighter: player (CharacterController) or bot (CapsuleCollider), with its animator states, rig, holders, trails and dust.</summary>
	static GameObject Character(bool bot, AudioClip swing)
	{
		GameObject c = Go(bot ? "bot" : "player", null, typeof(Animator), typeof(NavMeshAgent), typeof(AudioSource));
		Tag(c, bot ? "Bot" : "Player", CharacterLayer);
		// Players and bots both take the same capsule settings. With centre 1 and height 1.8, the
		// body spans y 0.1 to 1.9 with radius 0.4.
		CapsuleCollider body = bot ? c.AddComponent<CapsuleCollider>() : c.AddComponent<CharacterController>();
		body.center = new Vector3(0, 1, 0);
		body.height = 1.8f;
		body.radius = 0.4f;
		c.GetComponent<AudioSource>().clip = swing;
		c.GetComponent<NavMeshAgent>().acceleration = 40f;
		Animator anim = c.GetComponent<Animator>();
		// Each state gets a duration and, for these five, a behaviour object of the project's own
		// type.
		anim.AddState("roll", 0.45f, new CharacterRollAnimComplete());
		anim.AddState("attack", 0.25f, new CharacterAttackAnimComplete());
		anim.AddState("defend", 0.5f, new CharacterDefendAnimComplete());
		anim.AddState("rangedAttack", 0.2f, new CharacterRangedAttackAnimStart());
		anim.AddState("throw", 0.3f, new CharacterThrowWeaponAnimStart());
		// dynamic lets the same field assignments below serve PlayerController or BotController.
		// Every field name used must exist on both, or the binder throws at run time.
		dynamic fighter = bot ? (object)c.AddComponent<BotController>() : c.AddComponent<PlayerController>();
		fighter.mesh = Go("mesh", c, typeof(SkinnedMeshRenderer)).GetComponent<Renderer>();
		fighter.bodyParts = Rig(Go("metarig", c));
		fighter.meleeWeaponHolder = Go("meleeWeaponHolder", c).transform;
		// The holders mirror each other: melee on the right at x +0.35, ranged on the left at
		// -0.35, both 1 up and 0.3 forward.
		fighter.meleeWeaponHolder.localPosition = new Vector3(0.35f, 1f, 0.3f);
		fighter.rangedWeaponHolder = Go("rangedWeaponHolder", c).transform;
		fighter.rangedWeaponHolder.localPosition = new Vector3(-0.35f, 1f, 0.3f);
		// Two dash trails per fighter.
		fighter.dashEffect = Enumerable.Range(0, 2).Select(i => Go("dashEffect" + i, c, typeof(TrailRenderer)).GetComponent<TrailRenderer>()).ToArray();
		fighter.walkingDustParticles = Go("walkingDustParticles", c, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		return c;
	}

	/// <summary>The limbs of a rig, each with a collider and a Rigidbody, still until a ragdoll takes them.</summary>
	static GameObject[] Rig(GameObject metarig)
	{
		// Parts and PartPositions are read by the same index i.
		return Parts.Select((n, i) =>
		{
			GameObject part = Go(n, metarig, typeof(BoxCollider), typeof(Rigidbody));
			part.layer = RagdollLayer;
			part.transform.localPosition = PartPositions[i];
			// Box returns the collider, so the trigger is switched off right after it is sized.
			// Limb colliders start disabled.
			Box(part.GetComponent<BoxCollider>(), Vector3.zero, Vector3.one * 0.25f, true).enabled = false;
			Rigidbody rb = part.GetComponent<Rigidbody>();
			// Kinematic with no gravity, the limbs hold their places until something else changes
			// these settings.
			rb.isKinematic = true;
			rb.useGravity = false;
			return part;
		}).ToArray();
	}

	static GameObject Gun(string name, GameData.RangedWeaponType type)
	{
		GameObject gun = Go(name, null, typeof(RangedWeaponController), typeof(BoxCollider), typeof(Rigidbody), typeof(AudioSource));
		Tag(gun, "RangedWeapon", WeaponLayer);
		gun.GetComponent<RangedWeaponController>().weaponType = type;
		Box(gun.GetComponent<BoxCollider>(), Vector3.zero, new Vector3(0.1f, 0.2f, 0.4f), true);
		// Each gun gets its own half-second clip named after it, such as "pistolShot".
		gun.GetComponent<AudioSource>().clip = Clip(name + "Shot", 0.5f);
		return gun;
	}

	/// <summary>A bullet; the shotgun's carries five pellets, child colliders of its Rigidbody.</summary>
	static GameObject Bullet(string name, GameData.BulletType type, AudioClip hit, AudioClip kill)
	{
		GameObject bullet = Go(name, null, typeof(Rigidbody), typeof(BulletController));
		Tag(bullet, "Bullet", WeaponLayer);
		BulletController bc = bullet.GetComponent<BulletController>();
		bc.bulletType = type;
		bc.bulletHitSound = hit;
		bc.bulletKillSound = kill;
		// A pistol bullet gets a 0.15 trigger sphere, and grenade and bazooka bullets get 0.2. The
		// shotgun bullet has no collider of its own; instead it gets five 0.12 pellets, each
		// tagged Bullet on the weapon layer. Sphere returns the object, which lets Tag chain onto
		// it.
		if (type != GameData.BulletType.shotgunBullet) Sphere(bullet, type == GameData.BulletType.pistolBullet ? 0.15f : 0.2f);
		else for (int i = 0; i < 5; i++) Tag(Sphere(Go("pellet" + i, bullet), 0.12f), "Bullet", WeaponLayer);
		return bullet;
	}

	static GameObject Particle(string name, float timer)
	{
		// Only the smoke trail uses ParticleSystemControlAlternative. The timer goes to whichever
		// control was added.
		bool trail = name == "bulletSmokeTrailParticle";
		GameObject p = Go(name, null, typeof(ParticleSystem), trail ? typeof(ParticleSystemControlAlternative) : typeof(ParticleSystemControl));
		if (trail) p.GetComponent<ParticleSystemControlAlternative>().timer = timer;
		else p.GetComponent<ParticleSystemControl>().timer = timer;
		return p;
	}

	// --- small builders ---
	static void Tag(GameObject go, string tag, int layer) { go.tag = tag; go.layer = layer; }

	static void Solid(GameObject level, string name, Vector3 position, Vector3 size)
	{
		// Parented to the level root. The position set below is a world position, and the size
		// goes on the collider rather than on the transform.
		GameObject go = Go(name, level, typeof(MeshRenderer), typeof(BoxCollider));
		go.layer = SolidLayer;
		go.transform.position = position;
		go.GetComponent<BoxCollider>().size = size;
	}

	/// <summary>
	/// Returns the same collider so callers can assign or chain it.
	/// </summary>
	static BoxCollider Box(BoxCollider box, Vector3 center, Vector3 size, bool trigger)
	{
		box.center = center;
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	static GameObject Sphere(GameObject go, float radius)
	{
		SphereCollider s = go.AddComponent<SphereCollider>();
		s.radius = radius;
		// Every sphere made here is a trigger.
		s.isTrigger = true;
		return go;
	}

	/// <summary>
	/// A clip with only a name and a length, such as "IntroSting" at 1 second.
	/// </summary>
	static AudioClip Clip(string name, float length) { return new AudioClip { name = name, length = length }; }

	/// <summary>A menu panel, saved inactive, with its title and its own event system.</summary>
	static GameObject Panel(GameObject parent, string name, string title, params Type[] types)
	{
		// The extra types go to UI. The title label is named after the panel plus "Title", such as
		// "optionsMenuTitle".
		GameObject panel = UI(name, parent, types);
		if (title != null) Label(panel, name + "Title", title);
		// Named "EventSystem"; the game-over setup in Build finds it by that name.
		Go("EventSystem", panel, typeof(EventSystem));
		panel.SetActive(false);
		return panel;
	}

	/// <summary>Four stat rows (name, kills, deaths, difference), saved inactive.</summary>
	static GameObject[] Rows(GameObject parent, string name)
	{
		return Enumerable.Range(0, 4).Select(i =>
		{
			// Rows are named after the list plus the index, and cells after the row plus a column,
			// such as "pauseMenuCharacterStats0_Kills".
			GameObject row = UI(name + i, parent);
			foreach (string column in new[] { "_Name", "_Kills", "_Deaths", "_Difference" }) Label(row, name + i + column, "");
			row.SetActive(false);
			return row;
		}).ToArray();
	}

	// --- the start's `show` in a level ---
	/// <summary>What a player sees beyond the texts: the camera, the fighters' weapons, loose katanas, bullets, ragdolls, effects, the death screen.</summary>
	public static void Show()
	{
		// Nothing is printed outside a level, when LevelControl.current is null.
		if (LevelControl.current == null) return;
		Camera cam = Camera.main;
		// The aberration amount is read from a LensAberrations component, so the main camera must
		// carry one.
		if (cam != null) Console.WriteLine("camera at " + cam.transform.position + " size " + cam.orthographicSize.ToString(CultureInfo.InvariantCulture)
			+ " aberration " + cam.GetComponent<UnityStandardAssets.CinematicEffects.LensAberrations>().chromaticAberration.amount.ToString(CultureInfo.InvariantCulture));
		foreach (GameObject go in Engine.Objects.Where(g => g.activeInHierarchy).ToList())
		{
			// Drops "(Clone)" so pooled instances print under their prefab name:
			// "pistolBullet(Clone)" prints as "pistolBullet".
			string name = go.name.Replace("(Clone)", ""), at = " at " + go.transform.position;
			PlayerController p = go.GetComponent<PlayerController>();
			BotController b = go.GetComponent<BotController>();
			MeleeWeaponController m = go.GetComponent<MeleeWeaponController>();
			BulletController bullet = go.GetComponent<BulletController>();
			// The else-if chain prints each object at most once, and the first kind that matches
			// wins. A katana prints only when thrown or when it has no holder, because held
			// weapons are listed through Held on their fighter.
			if (p != null) Console.WriteLine("player " + p.playerNumber + " holds" + Held(p.meleeWeapon, p.rangedWeapon) + (p.invulnerable ? " invulnerable" : "") + " team " + p.teamNumber);
			else if (b != null) Console.WriteLine("bot " + b.botNumber + " holds" + Held(b.meleeWeapon, b.rangedWeapon) + (b.invulnerable ? " invulnerable" : "") + " team " + b.teamNumber);
			else if (m != null && (m.isThrown || m.weaponHolder == null)) Console.WriteLine(name + at + (m.isThrown ? " thrown" : " lying"));
			else if (bullet != null && bullet.active) Console.WriteLine("bullet " + name + at);
			else if (go.GetComponent<RagdollController>() != null) Console.WriteLine("ragdoll" + at);
			else if (go.GetComponent<ParticleSystemControl>() != null || go.GetComponent<ParticleSystemControlAlternative>() != null) Console.WriteLine("effect " + name + at);
			else if (go.GetComponent<DeathScreenEffect>() != null) Console.WriteLine("overlay deathEffectScreen");
		}
	}

	static string Held(GameObject melee, GameObject ranged)
	{
		string s = melee != null ? " " + melee.name.Replace("(Clone)", "") : "";
		if (ranged != null) s += " " + ranged.name.Replace("(Clone)", "") + " (" + ranged.GetComponent<RangedWeaponController>().ammo + " shots)";
		// Melee first, then ranged with its ammo. A katana with a pistol holding 6 rounds gives "
		// katana pistol (6 shots)", and neither gives " nothing".
		return s == "" ? " nothing" : s;
	}
}
