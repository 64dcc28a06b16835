/*
 * Tests that build each player resource and its HUD part on hand-made GameObjects, advance the
 * engine with Run, EngineLoop.Step or EngineLoop.RunFrames, and assert on counters, texts, sprite
 * clipping and bar lengths. The helpers create objects inactive so each part's fields can be wired
 * before activation starts it. Damage goes through Pawn.ApplyDamage and keys through the static
 * Key input helper. Some tests also rely on the save manager's singleton and on GameUtil events,
 * which are static and outlive a single part.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static CharacterScene;

/// Job 15: the player's resources (heal items, energy, finisher charges, extra life, ammo) and their bars.
public class ResourceTests : EngineTest
{
	/// <summary>
	/// Forwards to AudioTests.New so both test classes build objects the same way; passing active
	/// false leaves the object off until its parts are set up.
	/// </summary>
	static GameObject New(string name, GameObject parent = null, bool active = true) { return AudioTests.New(name, parent, active); }

	/// <summary>
	/// Builds the bar inactive with a top and a bottom clipped sprite as children, so watched
	/// value, delay and sprites are all in place before it first runs. The tests read each sprite's
	/// clipTopRight.x as the fraction the bar shows.
	/// </summary>
	static T Bar<T>(UIWatchable watched, float delay = 0f) where T : UIBar
	{
		T bar = New(typeof(T).Name, null, false).AddComponent<T>();
		bar._uiWatchable = watched; bar._delayTime = delay; bar._updateTime = 0.5f;
		bar._topSprite = New("Top", bar.gameObject).AddComponent<tk2dClippedSprite>();
		bar._bottomSprite = New("Bottom", bar.gameObject).AddComponent<tk2dClippedSprite>();
		bar._coloredSprites = new tk2dSprite[0];
		return bar;
	}

	/// <summary>
	/// Only a pawn named exactly "Player" gets the Player tag; every pawn made here is PAWN_MISC,
	/// unlike the PAWN_PLAYER pawn the first test adds by hand.
	/// </summary>
	static Pawn Pawn(string name, float health) { GameObject go = New(name); if (name == "Player") go.tag = "Player"; return AddPawn(go, health, PawnType.PAWN_MISC); }

	/// <summary>
	/// A null attacker makes the damage come from no pawn, which the finisher and target-bar tests
	/// tell apart from the player's own hits.
	/// </summary>
	static void Hit(Pawn target, Pawn attacker, float damage, DamageType type = DamageType.STANDARD) { target.ApplyDamage(new DamageDefine(type, damage, Vector2.zero, attacker)); }

	/// <summary>
	/// Holds the key for one 0.02 s step and releases it for another, so the press and the release
	/// each land in their own frame.
	/// </summary>
	static void Press(KeyCode key) { Key(key, true); EngineLoop.Step(0.02f); Key(key, false); EngineLoop.Step(0.02f); }

	[Fact]
	public void AHealItemUsedFromItsKeyHealsThePlayerAndTheCounterAndHealthBarShowIt()
	{
		// The ground sits under the character's start at y = 1 so the idle behaviour has a floor
		// to stand on.
		Ground(new Vector2(0f, -0.5f), new Vector2(20f, 1f));
		Character player = Make("Player", new Vector2(0f, 1f), true, Clip("Idle_E", 4, 8, true));
		player.root.tag = "Player";
		player.Add<PlayerIdleBehaviour>(100, "Idle");
		Pawn pawn = AddPawn(player.root, 100f, PawnType.PAWN_PLAYER);
		StartInput();
		player.root.SetActive(true);
		GameObject heal = New("Healing", null, false), full = New("FullMessage", heal, false), empty = New("EmptyMessage", heal, false);
		HealingManager healing = heal.AddComponent<HealingManager>();
		// Two of two items healing 40 each, which is why the counter first reads "2 / 2".
		Set(healing, "_maxHealItems", 2); Set(healing, "_nbHealItem", 2); Set(healing, "_healValue", 40f);
		Set(healing, "_maxHealthMessage", full); Set(healing, "_outOfHealItemMessage", empty);
		HealItemUI counter = New("HealItemUI", heal).AddComponent<HealItemUI>();
		counter._text = New("Text", counter.gameObject).AddComponent<TMPro.TextMeshPro>();
		UIBar bar = Bar<UIBar>(pawn, 0.5f);
		heal.SetActive(true); bar.gameObject.SetActive(true); Run(30);
		Assert.Equal("2 / 2", counter._text.text);

		// 70 damage leaves 30 of 100; the frames after it let the bar settle at 0.3 before the
		// heal.
		Hit(pawn, null, 70f); Run(40);
		// One press uses one item: 30 + 40 = 70 health and the counter drops to "1 / 2".
		Press(KeyCode.Q);
		Assert.Equal(70f, pawn.health);
		Assert.Equal("1 / 2", counter._text.text);
		Assert.Equal(0.7f, bar._bottomSprite.clipTopRight.x, 3); // the gain shows at once underneath
		Assert.Equal(0.3f, bar._topSprite.clipTopRight.x, 3); // and the bar fills up after its delay
		// After the delay the top sprite catches up with the bottom one at 70 / 100.
		Run(70);
		Assert.Equal(0.7f, bar._topSprite.clipTopRight.x, 3);

		// At full health the press is refused: the full-health message shows and the count stays
		// 1.
		pawn.health = 100f; Press(KeyCode.Q);
		Assert.True(full.activeSelf); // nothing to heal: the item is kept
		Assert.Equal(1, healing.nbHealItem);
		// From 90 health the first press spends the last item, and the second finds none and shows
		// the empty message.
		Hit(pawn, null, 10f); Press(KeyCode.Q); Press(KeyCode.Q);
		Assert.Equal(0, healing.nbHealItem);
		Assert.True(empty.activeSelf);
	}

	[Fact]
	public void EnergyRoundsDownWhenSpentRegainsAfterTheDelayAndOnlyTheLargestDrainApplies()
	{
		EnergyManager energy = New("Energy").AddComponent<EnergyManager>();
		energy._energyRegenDelay = 1f;
		// Going from the default 100 down to 37.6 is a decrease, so the setter floors it to 37.
		energy.energy = 37.6f;
		Assert.Equal(37f, energy.energy);
		// 45 frames is still inside the 1 s regen delay; 30 more pass it and energy climbs into
		// the 40 to 44 range.
		Run(45);
		Assert.Equal(37f, energy.energy); // still within the regen delay
		Run(30);
		Assert.InRange(energy.energy, 40f, 44f);

		// Regeneration is frozen and flooring turned off so the drains below show their exact
		// fractional effect.
		energy.freezeRegeneration = true; energy._roundDownOnDecrease = false;
		float start = energy.energy;
		// With drains of 5 and 8 active only the larger applies: 50 frames of 0.02 s is one
		// second, so energy falls by 8, not 13.
		energy.AddEnergyDrain(5f); energy.AddEnergyDrain(8f);
		EngineLoop.RunFrames(50, 0.02f);
		Assert.Equal(start - 8f, energy.energy, 2);
		// Removing the 8 leaves the 5 as the largest, so the next second takes 5 more, start − 13
		// in all.
		energy.RemoveEnergyDrain(8f); EngineLoop.RunFrames(50, 0.02f);
		Assert.Equal(start - 13f, energy.energy, 2);

		energy.energy = 1f;
		Assert.True(energy.HasEnoughEnergy(30f)); // overdraw: any energy left is enough
		energy._allowOverdraw = false;
		Assert.False(energy.HasEnoughEnergy(30f));
	}

	[Fact]
	public void ASmallDrainTakesEnergyAtItsRateWhenSpendingRoundsDown()
	{
		EnergyManager energy = New("Energy").AddComponent<EnergyManager>();
		energy.AddEnergyDrain(5f);
		EngineLoop.RunFrames(50, 0.02f);
		Assert.Equal(95f, energy.energy, 2);
	}

	[Fact]
	public void FinisherChargesOnSpacedHitsLosesOnDamageAndWithTimeAndFiresOnlyWhenFull()
	{
		// The upgrades give three charges; the HUD's message line says when the finisher is not ready.
		GameObject upgrades = New("Upgrades", null, false), messages = New("DynamicText", null, false);
		// The upgrade object is tagged and given a single define, base 3 and nothing per rank,
		// which is what gives the finisher its maxCounter of 3.
		upgrades.tag = "UpgradeManager";
		UpgradeManager.UpgradeDefine charges = new UpgradeManager.UpgradeDefine { type = UpgradeData.UpgradeType.UPGRADE_M_FINISHER_CHARGES, baseValue = 3f, valuePerRank = 0f };
		Set(upgrades.AddComponent<UpgradeManager>(), "_upgradeDefines", new List<UpgradeManager.UpgradeDefine> { charges });
		DynamicTextManager text = messages.AddComponent<DynamicTextManager>();
		text._dynamicText = New("Text", messages, false);
		text._tmp = text._dynamicText.AddComponent<TMPro.TextMeshPro>();
		text._fadeOut = text._dynamicText.AddComponent<FadeEverything>();
		New("Glyphs").AddComponent<ControllerGlyphs>();
		Pawn player = Pawn("Player", 100f), monster = Pawn("Monster", 1000f);
		FinisherManager finisher = New("Finisher", null, false).AddComponent<FinisherManager>();
		finisher._pawn = player;
		int fired = 0;
		finisher.FinisherTriggered += () => fired++;
		// The upgrade manager and the message line are switched on before the finisher part.
		foreach (GameObject go in new[] { upgrades, messages, finisher.gameObject }) go.SetActive(true);
		Run(10);
		Assert.Equal(3, finisher.maxCounter);

		// Each pair lands two hits in the same frame; only the first counts, and the 12 frames
		// between pairs space them enough for the next pair's first hit to count, so three pairs
		// give 3.
		for (int i = 0; i < 3; i++) { Hit(monster, player, 10f); Hit(monster, player, 10f); Run(12); }
		Assert.Equal(3, finisher.counter); // the second hit of each pair came too soon
		// Damage taken by the player costs one charge, from 3 down to 2.
		Hit(player, monster, 10f);
		Assert.Equal(2, finisher.counter);
		Assert.False(finisher.CanTriggerFinisher());
		// Asking while not full writes the finisher's localized key into the HUD message line.
		Assert.Equal(finisher._localizedKey, text._tmp.text);
		Run(330);
		Assert.Equal(1, finisher.counter); // one charge lost a second, five seconds after the last hit
		// Two hits 12 frames apart raise the count from 1 back to the full 3.
		Hit(monster, player, 10f); Run(12); Hit(monster, player, 10f);
		Assert.True(finisher.CanTriggerFinisher());
		// Triggering empties the counter and raises FinisherTriggered exactly once.
		finisher.TriggerFinisher();
		Assert.Equal(0, finisher.counter);
		Assert.Equal(1, fired);
	}

	[Fact]
	public void ExtraLifeOffersARevivalOnDeathButNotOnAnInstaKillAndComesBackWithItsPerk()
	{
		AudioTests.Loader();
		Pawn player = Pawn("Player", 100f);
		GameObject go = New("ExtraLife", null, false);
		ExtraLifeManager life = go.AddComponent<ExtraLifeManager>();
		life._reviveEvent = New("ReviveEvent", go, false); life._revive = New("Revive", go, false); life._delay = 1f;
		go.SetActive(true); Run(2);
		// 100 damage kills the 100-health player, and the manager answers by showing its revive
		// event.
		Hit(player, null, 100f); Run(1);
		Assert.True(life._reviveEvent.activeSelf);

		// Health and the event are reset so a second death can be checked from the same start.
		player.health = 100f; life._reviveEvent.SetActive(false);
		int deaths = 0;
		System.Action<Pawn> killed = p => deaths++;
		GameUtil.PawnKilled += killed;
		// Percentage damage kills with no revival: the manager turns its own object off, never
		// shows the event, and PawnKilled is raised twice.
		Hit(player, null, 100f, DamageType.PERCENTAGE_DAMAGE); Run(1);
		GameUtil.PawnKilled -= killed;
		Assert.False(go.activeSelf);
		Assert.False(life._reviveEvent.activeSelf);
		Assert.Equal(2, deaths); // the death is told again once revival is ruled out

		// Marking the extra-life perk active in the current save brings the manager's object back
		// on within 70 frames.
		SaveManager.GetInstance().currentSaveGame.perkData.SetActivePerk(PerkType.PERK_EXTRA_LIFE, 0); Run(70);
		Assert.True(go.activeSelf);
	}

	[Fact]
	public void TheTargetBarShowsThePawnThePlayerHitsAndFadesAfterTheLastHit()
	{
		AudioTests.Loader();
		// Health of 100, 40 and 1000 lets the test compare a weaker and a much stronger pawn
		// against the bat.
		Pawn player = Pawn("Player", 100f), bat = Pawn("Bat", 100f), small = Pawn("Rat", 40f), boss = Pawn("Boss", 1000f);
		bat._uiName = "Bat";
		GameObject go = New("TargetBar", null, false);
		TargetDynamicHealthBar target = go.AddComponent<TargetDynamicHealthBar>();
		target._monsterName = New("Name", go).AddComponent<TMPro.TextMeshPro>();
		target._healthBar = Bar<UIBar>(null); target._shieldBar = Bar<UIBar>(null);
		target._activationSequence = New("Show", go, false); target._deactivationSequence = New("Hide", go, false);
		target._activeTime = 1f;
		go.SetActive(true); Run(1);
		// 25 damage on the 100-health bat leaves 75, so the top sprite clips at 0.75.
		Hit(bat, player, 25f); Run(1);
		Assert.Same(bat, target._healthBar._uiWatchable);
		Assert.Contains("Bat", target._monsterName.text);
		Assert.True(target._healthBar.gameObject.activeSelf && target._activationSequence.activeSelf);
		Assert.Equal(0.75f, target._healthBar._topSprite.clipTopRight.x, 3);
		Hit(small, player, 10f);
		Assert.Same(bat, target._healthBar._uiWatchable); // too soon for a weaker pawn
		Hit(boss, player, 10f);
		Assert.Same(boss, target._healthBar._uiWatchable); // a much stronger one takes over
		// No hit for longer than the 1 s _activeTime plays the hide sequence and turns off the
		// show sequence.
		Run(70);
		Assert.True(target._deactivationSequence.activeSelf);
		Assert.False(target._activationSequence.activeSelf);
	}

	[Fact]
	public void AmmoClampsToItsCapacityAndThePlayerBarGrowsWithTheMaximumAfterItsFlash()
	{
		GunManager gun = New("Gun").AddComponent<GunManager>();
		// 9 is clamped to the capacity of 4.
		gun.baseAmmo = 4; gun.ammo = 9;
		Assert.Equal(4, gun.ammo);
		// With zero capacity the gun can shoot even at zero ammo.
		gun.baseAmmo = 0; gun.ammo = 0;
		Assert.True(gun.CanShootGun()); // a gun with no capacity never runs dry
		// With capacity 4, one extra and zero ammo, shooting is refused.
		gun.baseAmmo = 4; gun.extraAmmo = 1;
		Assert.False(gun.CanShootGun());

		// The bar watches a fresh energy manager, whose maximum the first check shows as 100.
		PlayerUIBar bar = Bar<PlayerUIBar>(New("Energy").AddComponent<EnergyManager>());
		bar._maxValue = 200f; // the anchor 10 units away stands for 200
		bar._positionAtMaxSize = New("MaxSize").transform;
		bar._positionAtMaxSize.position = new Vector3(10f, 0f, 0f);
		bar._healthBars = new[] { New("Length", bar.gameObject).AddComponent<MultipartHorizontalSprite>() };
		bar._valueObject = New("Value", bar.gameObject);
		New("Fill", bar._valueObject).AddComponent<tk2dSprite>();
		bar.gameObject.SetActive(true); Run(200);
		// Length is 10 units × 100 / 200 = 5.
		Assert.Equal(5f, bar._healthBars[0]._targetLength, 3);
		((EnergyManager)bar._uiWatchable).maxEnergy = 150f; Run(30);
		Assert.Equal(5f, bar._healthBars[0]._targetLength, 3); // flashing first
		Run(170);
		// After the flash the bar grows to 10 × 150 / 200 = 7.5.
		Assert.Equal(7.5f, bar._healthBars[0]._targetLength, 3);
	}
}
