/*
 * Walks the player with scripted stick moves to the vending machines and the weapon menu, checking
 * what each purchase costs and gives.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests
{
	static Player_single Player { get { return GameManager.playerScr; } }
	static (float, System.Action) NoBot = (2.6f, () => GameObject.Find("Bot").active = false);
	// Stick moves: the finger is held at 200 200; each leg is (start, x, y) of the finger until the next leg.
	static string Walk(params (float time, int x, int y)[] legs)
	{
		// Finger 1 goes down at the stick's centre at 3.9; y 280 pushes forward, as in ArenaTests,
		// and 200 200 stops.
		return "3.9 down 1 200 200\n" + string.Concat(legs.Select(l => l.time + " move 1 " + l.x + " " + l.y + "\n"));
	}
	const string ToAmmo = "4 200 280|5.1 200 200";

	static string Path(string legs)
	{
		// Parses legs written as 'time x y' joined by '|'.
		return Walk(legs.Split('|').Select(l => l.Split(' ')).Select(p => (float.Parse(p[0], System.Globalization.CultureInfo.InvariantCulture), int.Parse(p[1]), int.Parse(p[2]))).ToArray());
	}

	[Fact]
	public void VendingMachinesSellAmmoGrenadesAndSpeedColaForCash()
	{
		int cashAfterAmmo = 0, cashAfterGrenades = 0, amo = 0;
		// Three buys: ammo at 6, grenades at 9.5, cola at 14.5.
		string output = Game.Run(Game.ToArena + Path(ToAmmo + "|6.5 200 120|6.9 280 200|8.5 200 280|8.9 200 200|10 200 120|10.4 120 200|13.6 200 280|14 200 200")
			+ "6 tap 640 130\n9.5 tap 640 130\n14.5 tap 640 130\n16 quit",
			steps: new[] { NoBot, (5.5f, () => { GameManager.cash = 1000; Player.amo[12] = 100; }),
				(6.2f, () => { amo = Player.amo[12]; cashAfterAmmo = GameManager.cash; }), (9.7f, () => cashAfterGrenades = GameManager.cash) });
		Assert.Contains("text \"buy ammo [ 40 $ ]\"", Game.ScreenAt(output, 5.9f));
		// Ammo costs 40 for 20 rounds, grenades 8 for a count of 4, and the cola 360, which sets
		// walk speed 12 and a timer near 180.
		Assert.Equal((120, 960), (amo, cashAfterAmmo));
		Assert.Equal((4, "4", 952), (GrenadeThrow.count, GrenadeThrow.gText.text, cashAfterGrenades));
		Assert.Equal((12f, 592), (Player.wlkSpd, GameManager.cash));
		Assert.InRange(Player.scTimer, 178, 180);
		Assert.Contains("text \"179\"", output);
	}

	[Fact]
	public void VendingSellsWhatShortCashPaysForAndNothingWhenNotFaced()
	{
		Game.Run(Game.ToArena + Path(ToAmmo) + "6 tap 640 130\n7 quit", steps: new[] { NoBot, (5.5f, () => { GameManager.cash = 7; Player.amo[12] = 100; }) });
		// With 7 cash the machine sells 3 rounds for 6, 2 each, and leaves 1.
		Assert.Equal((103, 1), (Player.amo[12], GameManager.cash));

		bool shown = true;
		Game.Run(Game.ToArena + Path("4 200 280|5.5 200 200") + "6 tap 640 130\n7 quit", steps: new[] { NoBot,
			(5.5f, () => { GameManager.cash = 1000; Player.amo[12] = 100; }), (5.9f, () => shown = GameObject.Find("buyBtn_0")) });
		// Walking on to 5.5 leaves the player at z 10.5 to 12.4, not facing the machine, so no buy
		// button exists and nothing changes.
		Assert.InRange(GameManager.playerTf.position.z, 10.5f, 12.4f);
		Assert.False(shown);
		Assert.Equal((100, 1000), (Player.amo[12], GameManager.cash));
	}

	const string ToWeapons = "4 120 200|4.8 200 280|5.9 200 200";

	[Fact]
	public void WeaponMenuBuysAGunIntoTheCurrentSlotAndChangesToIt()
	{
		float timeScaleInMenu = 1;
		string output = Game.Run(Game.ToArena + Path(ToWeapons) + "6.5 tap 640 130\n7 tap 150 72\n7.5 tap 1088 36\n10 quit",
			steps: new[] { NoBot, (6f, () => GameManager.cash = 5000), (7.2f, () => timeScaleInMenu = Time.timeScale) });
		// Time stands nearly still while the menu is open and is back to 1 once it closes.
		Assert.True(timeScaleInMenu < 0.01f);
		string menu = Game.ScreenAt(output, 7.4f);
		Assert.Contains("button \"SCAR-H\\n2000 $\"", menu);
		Assert.Contains("box \"dmg : 18\"", menu);
		// The SCAR-H at 2000 goes into slot 0 as gun 4 and is drawn at once.
		Assert.Equal((3000, 4, 4), (GameManager.cash, LevelSelector_single.wepSlot[0], Player.usingGun));
		Assert.Equal(1, Time.timeScale);
		Assert.Null(GameObject.Find("WeaponBuyingMenu(Clone)"));
	}

	[Fact]
	public void WeaponMenuRefusesAGunAlreadyHeld()
	{
		string output = Game.Run(Game.ToArena + Path(ToWeapons) + "6.5 tap 640 130\n7 tap 750 360\n7.5 tap 1088 36\n8 tap 1088 684\n9 quit",
			steps: new[] { NoBot, (6f, () => GameManager.cash = 5000) });
		// Picking the held gun shows 'Not enough money' despite 5000 cash, and slot, gun and cash
		// stay.
		Assert.Contains("button \"Not enough money\"", Game.ScreenAt(output, 7.4f));
		Assert.Equal((5000, 12, 12), (GameManager.cash, LevelSelector_single.wepSlot[0], Player.usingGun));
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void StimColaHalvesTheDamageTaken()
	{
		float withCola = 0;
		Game.Run(Game.ToArena + "5 quit", steps: new[] { NoBot,
			(4f, () => { Player.stmCola = 100; GameManager.playerTf.gameObject.SendMessage("ApplyDamage", 10f); withCola = Player.currentHealth; }),
			(4.5f, () => { Player.stmCola = 0; GameManager.playerTf.gameObject.SendMessage("ApplyDamage", 10f); }) });
		// Cola halves 10 damage to 5, leaving 95; without it the full 10 is taken, leaving 85.
		Assert.Equal((95f, 85f), (withCola, Player.currentHealth));
	}
}
