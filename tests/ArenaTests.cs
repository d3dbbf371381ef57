/*
 * Plays the arena through Game.Run with scripted touches, mouse axes and keys, then checks the
 * printed HUD, the player's, zombies' and bot's fields and the saved prefs. Steps run after the
 * frame at their time, so what they read is copied into locals before later frames change it.
 * Fields read after Game.Run returns hold the end of that run.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ArenaTests
{
	const string Forward = "down 1 200 200\n{0} move 1 200 280\n";
	static Player_single Player { get { return GameManager.playerScr; } }
	/// <summary>
	/// Runs at 2.6, just after the 2.5 tap of Game.ToArena that opens the arena; the bot test shows
	/// the bot killing zombies.
	/// </summary>
	static (float, System.Action) NoBot = (2.6f, () => GameObject.Find("Bot").active = false);

	[Fact]
	public void PlayingWithTouchesMovesFiresReloadsChangesGunAimsAndPauses()
	{
		bool aimed = false, paused = false, resumed = false;
		float z = 0;
		// In order the script fires once, reloads, holds the stick forward from 6.1 to 7, changes
		// gun, aims, pauses, resumes, pauses again and leaves; 1020 280 falls inside the fire
		// button's default inset (960, 216, 128, 128).
		string output = Game.Run(Game.ToArena + "4 tap 1020 280\n4.5 tap 1100 670\n6 down 1 200 200\n6.1 move 1 200 280\n7 up 1\n8 tap 1250 670\n"
			+ "10 tap 1216 115\n11 tap 40 520\n11.5 tap 750 222\n12 tap 40 520\n12.5 tap 200 222\n13 quit",
			steps: new (float, System.Action)[] {
				(10.5f, () => aimed = Player.isAiming), (7f, () => z = GameManager.playerTf.position.z),
				(11.2f, () => paused = Player.showMenu && Time.timeScale < 0.01f), (11.7f, () => resumed = !Player.showMenu && Time.timeScale == 1) });
		Assert.Contains("text \"+ 100\"", Game.ScreenAt(output, 2.9f));
		// One shot takes the handgun's magazine from 15 to 14, and the reload at 4.5 moves one
		// round out of the 120 in reserve, so 15 / 119.
		Assert.Contains("text \"14 / 120\"", Game.ScreenAt(output, 4.4f));
		Assert.Contains("text \"15 / 119\"", Game.ScreenAt(output, 7.9f));
		Assert.InRange(z, 5, 8);
		Assert.Contains("text \"30 / 210\"", Game.ScreenAt(output, 9.9f));
		// Paused means the menu is up with time scale below 0.01; resumed needs the scale back at
		// exactly 1.
		Assert.True(aimed && paused && resumed);
		Assert.Contains("box \"PauseMenu\"", Game.ScreenAt(output, 11.4f));
		Assert.Equal("LevelSelector_single", Application.loadedLevelName);
	}

	[Fact]
	public void EachAimModeTurnsTheViewWithTheFinger()
	{
		// Each aim mode is seeded through prefs; finger 2 drawn 90 pixels right in 0.3 s must
		// leave the yaw between 1 and 179.
		for (int mode = 0; mode < 3; mode++)
		{
			Game.Run(Game.ToArena + "3 down 2 900 360\n3.1 move 2 930 360\n3.2 move 2 960 360\n3.3 move 2 990 360\n3.6 up 2\n4 quit", prefs: "i aimMode " + mode);
			Assert.InRange(GameManager.playerTf.eulerAngles.y, 1, 179);
		}

		// Aiming down the handgun's sights, a finger drawn up rolls the arm a little.
		float roll = 0;
		// DeltaAngle reads a z angle of 359.9 as -0.1, so a small roll either way is checked by
		// its size.
		Game.Run(Game.ToArena + "4 tap 1216 115\n5 down 2 900 360\n5.1 move 2 900 390\n5.2 move 2 900 420\n5.3 move 2 900 450\n6 quit",
			steps: (5.25f, () => roll = Mathf.DeltaAngle(0, Player.armAxis1.localEulerAngles.z)));
		Assert.Equal((12, true), (Player.usingGun, Player.isAiming));
		Assert.InRange(System.Math.Abs(roll), 0.01f, 0.3f);
	}

	[Fact]
	public void ShotsHurtByWhereTheyHitTheShotgunFiresFivePelletsAndScopesZoom()
	{
		Zombie_normal target = null;
		float hpBefore = 0;
		// Puts the first live zombie at z 5 and notes its health at 5.9, just before the fire tap
		// at 6.
		System.Action placeZombie = () => { target = (Zombie_normal)Game.LiveZombies()[0].GetComponent(typeof(Zombie_normal)); target.transform.position = new Vector3(0, 0, 5); hpBefore = target.hp; };
		Game.Run(Game.ToArena + "6 tap 1020 280\n6.5 quit", steps: new[] { NoBot, (5.9f, placeZombie) });
		// One shot must take 9 * (1.6 + 2.1) = 33.3, checked to 2 decimals.
		Assert.Equal(hpBefore - 9 * (1.6f + 2.1f), target.hp, 2);

		// Slot 1 is set at 2, before the arena opens, so the gun change at 4 picks gun 11; its one
		// shot leaves five blood(Clone) objects.
		Game.Run(Game.ToArena + "4 tap 1250 670\n6 tap 1020 280\n6.5 quit",
			steps: new[] { NoBot, (2f, () => LevelSelector_single.wepSlot[1] = 11), (5.9f, placeZombie) });
		Assert.Equal(11, Player.usingGun);
		Assert.Equal(5, GameObject.FindGameObjectsWithTag("Untagged").Count(g => g.name == "blood(Clone)"));

		// With gun 6 in slot 1, aiming at 5 swaps the reticle to 'scope' and narrows the field of
		// view to 15 to 15.2.
		Game.Run(Game.ToArena + "4 tap 1250 670\n5 tap 1216 115\n6.5 quit", steps: (2f, () => LevelSelector_single.wepSlot[1] = 6));
		Assert.Equal("scope", Player.rtcl.guiTexture.texture.name);
		Assert.InRange(Player.lvlCam.fieldOfView, 15, 15.2f);
	}

	[Fact]
	public void InTheEditorMouseKeysAndScrollWheelPlay()
	{
		float yaw = 0;
		// In the editor the scroll wheel at 4.5 changes to gun 2, Mouse X at 5 turns the view, key
		// r at 6.5 reloads the magazine set to 10 just before, and escape at 9 opens the menu.
		Game.Run(Game.ToArena + "4.5 axis Mouse ScrollWheel -1\n4.6 axis Mouse ScrollWheel 0\n5 axis Mouse X 5\n5.5 axis Mouse X 0\n6.5 key r\n"
			+ "8.5 mouse 0 down\n8.7 mouse 0 up\n8.8 axis Mouse X 5\n8.9 axis Mouse X 0\n9 key escape\n10 quit",
			editor: true, steps: new (float, System.Action)[] { (6.4f, () => Player.mag[2] = 10), (8.7f, () => yaw = GameManager.playerTf.eulerAngles.y) });
		Assert.Equal(2, Player.usingGun);
		Assert.InRange(yaw, 1, 179);
		Assert.Equal(1, Time.timeScale);
		Assert.InRange(GameManager.playerTf.eulerAngles.y, yaw + 1, 179);
		Assert.True(Player.showMenu);
		Assert.Equal(28, Player.mag[2]);
	}

	[Fact]
	public void ReloadTakesWhatTheReserveHoldsAndIsRefusedWhenFullOrEmpty()
	{
		// Rows are (magazine, reserve, magazine after, reserve after): 3 taken from 120, the last
		// 2 of a short reserve, nothing from an empty one, nothing into a full 15.
		foreach (var (mag, amo, magAfter, amoAfter) in new[] { (12, 120, 15, 117), (10, 2, 12, 0), (10, 0, 10, 0), (15, 120, 15, 120) })
		{
			bool reloading = false;
			Game.Run(Game.ToArena + "5 tap 1100 670\n8 quit", steps: new (float, System.Action)[] {
				(4.9f, () => { Player.mag[12] = mag; Player.amo[12] = amo; }), (5.1f, () => reloading = Player.isReloading) });
			Assert.Equal((magAfter, amoAfter), (Player.mag[12], Player.amo[12]));
			// The flag read at 5.1 is set only where the magazine changed.
			Assert.Equal(magAfter != mag, reloading);
		}
	}

	[Fact]
	public void ZombiesSpawnOutOfSightChaseHitDieIntoRagdollsPayAndComeBack()
	{
		float[] spawnDistances = null;
		Transform victim = null;
		bool ragdoll = false;
		string output = Game.Run(Game.ToArena + "30 quit", steps: new (float, System.Action)[] {
			NoBot, (2.8f, () => GameManager.zomMaxCount = 2),
			(4f, () => spawnDistances = GameManager.zombies.Select(z => z.position.magnitude).ToArray()),
			(20f, () => { victim = Game.LiveZombies()[0]; Game.Kill(victim, 3); GameManager.zomCrwRatio = 0; }), (21f, () => ragdoll = GameObject.Find("Zombie_ragdoll(Clone)")) });
		Assert.True(spawnDistances.Length == 2, string.Join(",", spawnDistances));
		// Distances are from the world origin, not from the player.
		Assert.All(spawnDistances, d => Assert.InRange(d, 33, 40));
		Assert.True(Player.currentHealth < 100);
		Assert.Equal(1, GameManager.kills);
		Assert.True(GameManager.cash >= 40);
		Assert.True(ragdoll);
		Assert.True(victim.gameObject.active);
		var back = (Zombie_normal)victim.GetComponent(typeof(Zombie_normal));
		// By 30 the killed zombie is active again with its attack rate recomputed from its speed:
		// speed 5 gives 1.5 - 0.5 = 1.
		Assert.Equal(Mathf.Clamp(1.5f - back.spd * 0.1f, 0.5f, 1.5f), back.atkRate);
		Assert.Equal(3, GameManager.instZomCount);

		// A zombie that faces its target within 20 degrees hurts it, also across north (yaw 359 to 1).
		float health = 0;
		Game.Run(Game.ToArena + "8 quit", steps: new (float, System.Action)[] { NoBot, (7f, () => {
			var zombie = (Zombie_normal)Game.LiveZombies()[0].GetComponent(typeof(Zombie_normal));
			zombie.tgTf = GameManager.playerTf; zombie.atkCount = -1; health = Player.currentHealth;
			// The zombie stands 2 back in z and 0.05 left of the player, who lies at a yaw of
			// about 1.4 from it; facing 359 it is about 2.4 degrees off across north.
			zombie.transform.position = zombie.tgTf.position + new Vector3(-0.05f, 0, -2); zombie.transform.rotation = Quaternion.Euler(0, 359, 0); }) });
		Assert.True(Player.currentHealth < health);
	}

	[Fact]
	public void AHighHitPaysDoubleAndTheWaveEndsAtExactlyTheKillLimit()
	{
		int paidBody = 0, paidHead = 0, waveBefore = 0, cash = 0;
		float spd = 0;
		// Notes the zombie's speed and the cash before killing it with a hit at the given height.
		System.Action<float> kill = height => { var z = Game.LiveZombies()[0]; spd = ((Zombie_normal)z.GetComponent(typeof(Zombie_normal))).spd; cash = GameManager.cash; Game.Kill(z, height); };
		string output = Game.Run(Game.ToArena + "10 quit", steps: new[] { NoBot,
			(7f, () => kill(3)), (7.2f, () => paidBody = (GameManager.cash - cash) / Mathf.RoundToInt(spd)),
			(7.5f, () => kill(5)), (7.7f, () => paidHead = (GameManager.cash - cash) / Mathf.RoundToInt(spd)),
			(8f, () => { GameManager.deadZomCount = GameManager.zomDeadLmt - 2; Game.Kill(Game.LiveZombies()[0], 3); waveBefore = GameManager.wave; }),
			(8.5f, () => Game.Kill(Game.LiveZombies()[0], 3)) });
		// Pay per unit of rounded speed is 40 for a hit at height 3 and 80 at height 5.
		Assert.Equal((40, 80), (paidBody, paidHead));
		// With the dead count 2 short of the limit, the kill at 8 leaves wave 1 and the one at 8.5
		// reaches the limit, starts wave 2 and resets the count.
		Assert.Equal((1, 2), (waveBefore, GameManager.wave));
		Assert.Equal((0, 15), (GameManager.deadZomCount, GameManager.zomDeadLmt));
		Assert.Contains("text \"wave 2\"", Game.ScreenAt(output, 8.6f));
	}

	[Fact]
	public void TheBotFindsZombiesFiresKillsReloadsAndFollows()
	{
		var guns = new System.Collections.Generic.HashSet<int>();
		Bot bot = null;
		// Each whole second from 3 to 24 records the bot's gun; guns 0 and 1 must both show up and
		// no other.
		string output = Game.Run(Game.ToArena + "25 quit", steps: Enumerable.Range(3, 22).Select(t => ((float)t, (System.Action)(() => { bot = Game.Script<Bot>("Bot"); guns.Add(bot.gunNum); }))).ToArray());
		Assert.True(GameManager.kills > 0);
		Assert.Equal(new[] { 0, 1 }, guns.OrderBy(g => g));
		Assert.NotEqual(new Vector3(3, 0, -3), bot.transform.position);
		Assert.DoesNotContain("Exception", output);

		// Its hit chance is reckoned from the distance of the zombie it aims at, not of the last one it looked at.
		float aimedDistance = 0;
		// Two zombies are put ahead of the bot along its flattened spn forward, 10 and 60 away,
		// the near one with health 1e6 so it stays; the private tgDist at 7.05 must be the near
		// one's.
		Game.Run(Game.ToArena + "7.1 quit", steps: new (float, System.Action)[] { (2.8f, () => GameManager.zomMaxCount = 2),
			(6f, () => { bot = Game.Script<Bot>("Bot"); Vector3 f = bot.spn.forward; f.y = 0; f = f.normalized;
				((Zombie_normal)GameManager.zombies[0].GetComponent(typeof(Zombie_normal))).hp = 1e6f;
				GameManager.zombies[0].position = bot.transform.position + f * 10; GameManager.zombies[1].position = bot.transform.position + f * 60; }),
			(7.05f, () => aimedDistance = (float)typeof(Bot).GetField("tgDist", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(bot)) });
		Assert.InRange(aimedDistance, 0, 20);
	}

	[Fact]
	public void DeathShowsTheResultSavesTheRecordSharesAndExitsWithTheTotals()
	{
		int kills = -1;
		// Health 5 at 12 lets the player die before the result screen checked at 39.9; kills are
		// read at 41.9, before the tap at 42 leaves.
		string output = Game.Run(Game.ToArena + "40 tap 1067 396\n40.5 tap 1067 180\n41 tap 1067 108\n42 tap 400 108\n44 quit",
			steps: new (float, System.Action)[] { (12f, () => Player.currentHealth = 5), (41.9f, () => kills = GameManager.kills) });
		string record = Game.Prefs("arena_1_record_kill");
		Assert.True(int.Parse(record) > 0);
		Assert.Contains("leaderboard: post " + record, output);
		string result = Game.ScreenAt(output, 39.9f);
		Assert.Contains("box \"kills : " + kills + "\"", result);
		Assert.Contains("box \"Kills : " + record + "\\nWaves : 1\"", result);
		Assert.Contains("leaderboard: show board_arena_1", output);
		Assert.Contains("share to Twitter: [Dead Waves]\\nNew record!\\nKills : " + record, output);
		Assert.Contains("share to Line: [Dead Waves]", output);
		Assert.Equal(("LevelSelector_single", 1f), (Application.loadedLevelName, Time.timeScale));
		// Leaving adds one play and this run's kills to the totals, and saves the final score as
		// currentCash.
		Assert.Equal(("1", kills.ToString()), (Game.Prefs("plays_all"), Game.Prefs("kills_all")));
		Assert.Equal(Game.Prefs("currentCash"), GameManager.score.ToString());
		Assert.Contains("box \"plays : 1\"", Game.ScreenAt(output, 43.9f));
	}

	[Fact]
	public void SmallScriptsFadeTheWaveMessageColourTheSkyMoveAwayAndPush()
	{
		bool shown = false;
		float crateZ = 0;
		// A kill one short of the limit at 7 ends the wave; its message, shown at 7.1, is gone by
		// 12, when fallenProp moved to the origin at 8 is at x 9999 and the crate's z has dropped.
		Game.Run(Game.ToArena + "12 quit", steps: new[] { NoBot,
			(7f, () => { GameManager.deadZomCount = GameManager.zomDeadLmt - 1; Game.Kill(Game.LiveZombies()[0], 3); }),
			(7.1f, () => shown = GameObject.Find("waveMessage(Clone)")),
			(8f, () => { GameObject.Find("fallenProp").transform.position = Vector3.zero; crateZ = GameObject.Find("crate").transform.position.z; }) });
		Assert.True(shown);
		Assert.Null(GameObject.Find("waveMessage(Clone)"));
		Assert.Equal(new Color(0.55f, 0.6f, 0.7f), GameObject.Find("Skydome").renderer.material.color);
		Assert.Equal(9999, GameObject.Find("fallenProp").transform.position.x);
		Assert.True(GameObject.Find("crate").transform.position.z < crateZ);
	}
}
