/*
 * Builds game scenes by hand and checks currency drops, reward chests, perk drops, skill-tree
 * purchases, upgrade parts and the elder shard display against a fresh save. FreshSaveTest resets
 * the save slot, input and time modifiers before each test. JobScene makes the managers, coins,
 * loaders and UI pieces, mostly as inactive objects whose fields are set first and which are
 * activated last. Non-public fields are set by reflection. ProgressionTests combine these pieces,
 * run frames or press keys through Rewired, and read the outcome back from the managers, the
 * save's perk data, the pawns and the UI texts.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Rewired;
using Rewired.Integration.UnityUI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// An engine test that also starts from a new save slot, with player input on and time running
/// (the save manager, the input and the time modifiers are game statics that outlive the engine).
public abstract class FreshSaveTest : EngineTest
{
	/// <summary>
	/// xUnit makes a new test class instance for each test, so this runs before every test in a
	/// subclass.
	/// </summary>
	protected FreshSaveTest()
	{
		SaveManager.GetInstance().ResetSaveManager();
		while (!GameUtil.Input.enabled) GameUtil.Input.enabled = true; // each disable needs its own enable
		GameUtil.Input.SetInGameControlsDisable(false);
		GameUtil.RemoveTimeModifiers(0f);
	}
}

/// The scene parts the currency, progression, map and text tests share, built as a scene would be.
static class JobScene
{
	/// <summary>
	/// Instance fields of any visibility, so tests can set or read by name fields that have no
	/// public access.
	/// </summary>
	const BindingFlags AnyField = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
	/// <summary>
	/// GetField returns null for a name the runtime type does not have, including private fields
	/// declared on a base class. Set and Get then throw a NullReferenceException instead of passing
	/// silently.
	/// </summary>
	public static void Set(object target, string field, object value) { target.GetType().GetField(field, AnyField).SetValue(target, value); }
	public static object Get(object target, string field) { return target.GetType().GetField(field, AnyField).GetValue(target); }

	public static GameObject Go(string name, GameObject parent = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		// The parent is attached before the active state is set. Callers pass active = false so
		// components can be added and configured before Unity runs their Awake and OnEnable, which
		// happens on activation.
		if (parent != null) go.transform.parent = parent.transform;
		go.SetActive(active);
		return go;
	}

	public static T Text<T>(GameObject parent, string name) where T : TMP_Text { return Go(name, parent).AddComponent<T>(); }

	public static GameObject Player(Vector3 position)
	{
		// Created inactive, so the pawn already has its shield and the body and collider exist
		// before any of them wake. Zero gravity keeps the player where it is placed.
		GameObject player = Go("Player", null, false);
		player.tag = "Player";
		player.transform.position = position;
		player.AddComponent<Pawn>()._shield = player.AddComponent<RegeneratingShield>();
		player.AddComponent<Rigidbody2D>().gravityScale = 0f;
		player.AddComponent<BoxCollider2D>();
		player.SetActive(true);
		return player;
	}

	public static void MovePlayer(Vector2 position)
	{
		// Both the body and the transform are moved, so the new position holds for physics and for
		// anything reading the transform before the next physics step.
		GameUtil.PlayerObject.GetComponent<Rigidbody2D>().position = position;
		GameUtil.PlayerObject.transform.position = position;
	}

	/// Upgrade manager (health and armor in category 0, the health multiplier in category 1) with the
	/// player-stat managers it applies upgrades to.
	public static UpgradeManager Upgrades()
	{
		GameObject go = Go("UpgradeManager", null, false);
		go.tag = "UpgradeManager";
		UpgradeManager upgrades = go.AddComponent<UpgradeManager>();
		// Health starts at 100 and gains 10 a rank; armor starts at 0 and gains 5. With category 0
		// costing 50 and rising by 10 per rank bought, this gives the skill tree tests their 100
		// and 110 HP, +10 HP and costs of 50, 60 and 70.
		Set(upgrades, "_upgradeDefines", new List<UpgradeManager.UpgradeDefine> {
			new UpgradeManager.UpgradeDefine { type = UpgradeData.UpgradeType.UPGRADE_S_HEALTH, category = (UpgradeCategory)0, nodeLocKeyPrefix = "Health", upgradeColor = Color.red, baseValue = 100f, valuePerRank = 10f },
			new UpgradeManager.UpgradeDefine { type = UpgradeData.UpgradeType.UPGRADE_L_HEALTH_MULTIPLIER, category = (UpgradeCategory)1, upgradeColor = Color.red, baseValue = 1f, valuePerRank = 0.5f },
			new UpgradeManager.UpgradeDefine { type = UpgradeData.UpgradeType.UPGRADE_S_ARMOR, category = (UpgradeCategory)0, nodeLocKeyPrefix = "Armor", upgradeColor = Color.blue, baseValue = 0f, valuePerRank = 5f },
		});
		Set(upgrades, "_upgradeCategories", new List<UpgradeManager.CategoryDefine> {
			new UpgradeManager.CategoryDefine { category = (UpgradeCategory)0, baseCost = 50f, inflation = 10f },
			new UpgradeManager.CategoryDefine { category = (UpgradeCategory)1, baseCost = 200f, inflation = 100f },
		});
		// Activated only after both lists are set, so its start-up code sees them.
		go.SetActive(true);
		GameObject energy = Go("EnergyManager");
		energy.tag = "EnergyManager";
		energy.AddComponent<EnergyManager>();
		Go("GunManager").AddComponent<GunManager>();
		Go("HealingManager").AddComponent<HealingManager>();
		return upgrades;
	}

	public static CurrencyManager Currency(params CurrencyManager.CurrencySpawnDefine[] defines)
	{
		GameObject go = Go("CurrencyManager", null, false);
		CurrencyManager currency = go.AddComponent<CurrencyManager>();
		// The defines go in while the object is inactive, so they are present when the manager
		// starts.
		currency._currencySpawnDefines.AddRange(defines);
		go.SetActive(true);
		return currency;
	}

	/// A coin as the game's prefab is made: a body the magnet pulls, and a hidden pickup part that
	/// adds its value once shown and sends the coin back to its pool two seconds later.
	public static CurrencyManager.CurrencySpawnDefine Coin(int value, int cached, RewardType type = RewardType.REWARD_CURRENCY)
	{
		// Left inactive, so FindObjectsOfType, which skips inactive objects, counts only the coins
		// a drop released and never this template.
		GameObject coin = Go("Coin" + value, null, false);
		CurrencyVelocity velocity = coin.AddComponent<CurrencyVelocity>();
		velocity._rigidbody = coin.AddComponent<Rigidbody2D>();
		velocity._rigidbody.gravityScale = 0f;
		// No level bound colliders and new events without listeners, so the coin can be built
		// without a level; WireCoin adds the listeners.
		velocity._levelBoundColliders = new Collider2D[0];
		velocity._reachedMagnetTarget = new UnityEngine.Events.UnityEvent();
		coin.AddComponent<CircleCollider2D>().radius = 0.2f;
		GameObject pickup = Go("Pickup", coin, false);
		AddCurrencyOnEnable add = pickup.AddComponent<AddCurrencyOnEnable>();
		add._currencyType = type;
		add._currency = value;
		ReturnToCurrencyPool back = pickup.AddComponent<ReturnToCurrencyPool>();
		back._rewardType = type;
		back._returnedToPool = new UnityEngine.Events.UnityEvent();
		// cached becomes the define's initialCacheSize; the split test pairs a cache of 1 with a
		// drop that needs two tens.
		return new CurrencyManager.CurrencySpawnDefine { type = type, value = value, initialCacheSize = cached, spawnTemplates = new[] { coin } };
	}

	/// What the coin prefab's events do: reaching the player shows the pickup, going back to the
	/// pool hides it.
	public static void WireCoin(GameObject coin)
	{
		// Searched with includeInactive because the pickup starts hidden. The listeners turn it on
		// when the coin reaches the magnet target and off when it returns to the pool. Tests call
		// this on each coin after a drop has released it.
		GameObject pickup = coin.GetComponentInChildren<AddCurrencyOnEnable>(true).gameObject;
		coin.GetComponent<CurrencyVelocity>()._reachedMagnetTarget.AddListener(() => pickup.SetActive(true));
		pickup.GetComponent<ReturnToCurrencyPool>()._returnedToPool.AddListener(() => pickup.SetActive(false));
	}

	/// <summary>
	/// Reads the hidden pickup's amount, which is the coin's denomination.
	/// </summary>
	public static int Value(GameObject coin) { return coin.GetComponentInChildren<AddCurrencyOnEnable>(true).currency; }

	public static RewardBundle Bundle(RewardBundle.BundleType kind, params RewardBundle.RewardDefine[] content)
	{
		return new RewardBundle { bundleType = kind, content = content.ToList() };
	}

	public static RewardBundle.RewardDefine Reward(RewardType type, float amount, ScriptableObject extra = null)
	{
		// Equal minimum and maximum fix the amount, so tests can check exact totals.
		return new RewardBundle.RewardDefine { type = type, odd = 1f, minAmount = amount, maxAmount = amount, extraRewardData = extra };
	}

	/// Level loader with its transitions, and the current level (not started: that needs the whole
	/// player).
	public static LevelLoader Loader()
	{
		GameObject go = Go("LevelLoader", null, false);
		LevelLoader loader = go.AddComponent<LevelLoader>();
		loader._whiteTransitionIn = Go("In", null, false).AddComponent<FadeEverything>();
		loader._whiteTransitionOut = Go("Out", null, false).AddComponent<FadeEverything>();
		go.SetActive(true);
		loader.SetCurrentLevel(Go("Level", null, false).AddComponent<LevelSettings>());
		return loader;
	}

	/// Rewired's input manager (it reads the game's input configuration) and the glyphs manager.
	public static ControllerGlyphs Input()
	{
		GameObject rewired = Go("Rewired");
		rewired.tag = "RewiredInputManager";
		rewired.AddComponent<InputManager>();
		return Go("Glyphs").AddComponent<ControllerGlyphs>();
	}

	public static void Press(KeyCode key)
	{
		// The key is held for one frame and released for one, so a single press is seen and the
		// next Press starts from a released key.
		ReInput.controllers.Keyboard.SetKey(key, true);
		EngineLoop.RunFrames(1);
		ReInput.controllers.Keyboard.SetKey(key, false);
		EngineLoop.RunFrames(1);
	}

	/// The message line: shown, faded after a delay, then hidden by its sequence.
	public static DynamicTextManager DynamicText()
	{
		GameObject go = Go("DynamicText", null, false);
		DynamicTextManager texts = go.AddComponent<DynamicTextManager>();
		texts._dynamicText = Go("Shown", null, false);
		texts._tmp = Text<TextMeshProUGUI>(texts._dynamicText, "Text");
		texts._fadeOut = Go("Fade", texts._dynamicText).AddComponent<FadeEverything>();
		texts._fadeOut._fadeTime = 0.2f;
		// The one-phase sequence plays the fade. With these three flags set, it restarts from its
		// first phase each time the text is shown and switches the shown object off when done.
		PlaySequence sequence = texts._dynamicText.AddComponent<PlaySequence>();
		sequence._sequencePhases.Add(new PlaySequence.SequencePhaseDefine { _sequenceObjects = new List<SequentiableBehaviour> { texts._fadeOut } });
		sequence._restartOnEnable = sequence._resetProgressOnEnable = sequence._disableSelfWhenSequenceDone = true;
		go.SetActive(true);
		return texts;
	}
}

public class ProgressionTests : FreshSaveTest
{
	/// <summary>
	/// Read through the save manager on each use, since each test starts from a reset save.
	/// </summary>
	static PerkData Perks { get { return SaveManager.GetInstance().currentSaveGame.perkData; } }

	static void Magnet(GameObject player)
	{
		// A trigger circle of radius 5 on a child of the player; the tests rely on loot released
		// within 5 units being pulled to the player.
		GameObject magnet = JobScene.Go("Magnet", player);
		CircleCollider2D reach = magnet.AddComponent<CircleCollider2D>();
		reach.isTrigger = true;
		reach.radius = 5f;
		magnet.AddComponent<CollectibleMagnet>();
	}

	// ---------------- 13. currency and rewards ----------------

	[Fact]
	public void ABrokenChestDropsShardsThatTheMagnetBringsToThePlayer()
	{
		// The player at x = 3 is inside the magnet's radius of 5 from the loot at the origin.
		GameObject player = JobScene.Player(new Vector3(3f, 0f, 0f));
		Magnet(player);
		// Fives with a cache of two and ones with none; the 20 shards of the chest's bundle are
		// released as coins of these values.
		CurrencyManager currency = JobScene.Currency(JobScene.Coin(5, 2), JobScene.Coin(1, 0));
		JobScene.Loader();
		GameObject ui = JobScene.Go("ShardsUI");
		CurrencyUI shardsUI = ui.AddComponent<CurrencyUI>();
		shardsUI._text = ui.AddComponent<TextMeshPro>();
		GameObject chestGo = JobScene.Go("Chest", null, false);
		RewardChest chest = chestGo.AddComponent<RewardChest>();
		GameObject loot = JobScene.Go("Loot", chestGo, false);
		chest._rewardSpawner = loot.AddComponent<RewardSpawner>();
		RewardBundle bundle = JobScene.Bundle(RewardBundle.BundleType.CHEST, JobScene.Reward(RewardType.REWARD_CURRENCY, 20));
		// The only define, covering tiers 0 to 10, so the chest must pick this bundle.
		chest._chestDefines.Add(new RewardChest.ChestDefine { startTier = 0, endTier = 10, minWeight = 1, maxWeight = 1, rewardBundle = bundle });
		chestGo.SetActive(true);
		Run(1);
		Assert.Same(bundle, chest._rewardSpawner._rewardBundle);
		// After one frame the spawner holds the chest's bundle, but nothing has been released and
		// the counter still reads 0.
		Assert.Equal("0", shardsUI._text.text);

		loot.SetActive(true); // the chest breaks
		Run(1);
		// The sum of coin values is checked rather than a count, since the 20 shards may be split
		// into several coins.
		List<GameObject> coins = Object.FindObjectsOfType<CurrencyVelocity>().Select(c => c.gameObject).ToList();
		Assert.Equal(20, coins.Sum(JobScene.Value));
		coins.ForEach(JobScene.WireCoin);
		// Within 60 frames every coin reaches the player, shows its pickup and adds its value to
		// the counter and its text.
		Run(60);
		Assert.Equal(20, currency.normalShards);
		Assert.Equal("20", shardsUI._text.text);
		Assert.All(coins, c => Assert.Equal(player.transform.position, c.transform.position));

		Run(120); // two seconds later the coins are back in their pools, ready for the next drop
		// Back in the pool, a coin is inactive, is parented under the currency manager and has its
		// collider enabled again.
		Assert.All(coins, c => Assert.True(!c.activeSelf && c.transform.parent == currency.transform && c.GetComponent<Collider2D>().enabled));
	}

	[Fact]
	public void ALandedCoinRestsWithFakeFrictionUntilTheMagnetTakesIt()
	{
		CurrencyManager.CurrencySpawnDefine coinDefine = JobScene.Coin(5, 1);
		// Unlike the other coins this one falls, so it can land and rest on a floor.
		coinDefine.spawnTemplates[0].GetComponent<Rigidbody2D>().gravityScale = 1f;
		CurrencyManager currency = JobScene.Currency(coinDefine);
		GameObject floor = JobScene.Go("Floor");
		floor.layer = (int)LayerType.ENVIRONMENT;
		floor.transform.position = new Vector3(0f, -3f, 0f);
		// The floor's top is at -3 + 0.5 = -2.5, and the coin's radius of 0.2 puts its resting
		// centre at -2.3.
		floor.AddComponent<BoxCollider2D>().size = new Vector2(40f, 1f);
		// A value of 5 with a count modifier of 0 gives exactly one five.
		GameObject coin = currency.CreateRewards(RewardType.REWARD_CURRENCY, 0f, 5, null, Vector2.zero).Single();
		coin.SetActive(true);
		Rigidbody2D body = coin.GetComponent<Rigidbody2D>();
		body.velocity = new Vector2(3f, 5f);
		// It is thrown up and to the right, then left 60 frames to fall and settle on the floor.
		Run(60);
		Assert.Equal(-2.3f, body.position.y, 1);
		Assert.Equal(6f, body.drag);
		Assert.Equal(CollisionDetectionMode2D.Discrete, body.collisionDetectionMode);

		GameObject player = JobScene.Player(new Vector3(6f, -2f, 0f));
		Magnet(player);
		// With the magnet in reach, the coin turns kinematic and ends exactly on the player.
		Run(30);
		Assert.Equal(RigidbodyType2D.Kinematic, body.bodyType);
		Assert.Equal((Vector2)player.transform.position, body.position);
		coin.SetActive(false); // back in the pool: ready to fly again
		Assert.True(body.drag == 0f && body.bodyType == RigidbodyType2D.Dynamic && coin.GetComponent<Collider2D>().enabled);
	}

	[Fact]
	public void ADropValueIsSplitIntoCoinsWithoutLosingAnyOfIt()
	{
		CurrencyManager currency = JobScene.Currency(JobScene.Coin(1, 0), JobScene.Coin(10, 1), JobScene.Coin(5, 0));
		// Returns the values of the coins one drop of 27 releases, in the order the manager makes
		// them.
		List<int> Drop(float countModifier) => currency.CreateRewards(RewardType.REWARD_CURRENCY, countModifier, 27, null, Vector2.zero).Select(JobScene.Value).ToList();

		Assert.Equal(new[] { 10, 10, 5, 1, 1 }, Drop(0f)); // largest coins first, new ones made once the pool is empty
		List<int> spread = Drop(1f);
		Assert.True(spread.Sum() == 27 && spread.Count > 5, "part of the large coins goes to smaller ones");
		SaveManager.GetInstance().saveOptions.enableParticleEffects = false;
		try { Assert.Equal(new[] { 10, 10, 5, 1, 1 }, Drop(1f)); } // fewer particles: nothing held back
		finally { SaveManager.GetInstance().saveOptions.enableParticleEffects = true; }

		// A required flag the save lacks stops all currency drops until the flag is added.
		currency._rewardTypeRequiredFlag.Add(new CurrencyManager.RewardTypeRequiredFlag { type = RewardType.REWARD_CURRENCY, flag = GameFlag.ABILITY_GUN });
		Assert.Empty(Drop(0f));
		SaveManager.GetInstance().currentSaveGame.AddFlag(GameFlag.ABILITY_GUN);
		Assert.Equal(27, Drop(0f).Sum());
	}

	[Fact]
	public void DropModifiersAndATimedSpreadShapeWhatASpawnerReleases()
	{
		JobScene.Player(Vector3.zero);
		CurrencyManager currency = JobScene.Currency(JobScene.Coin(5, 2), JobScene.Coin(1, 0), JobScene.Coin(1, 0, RewardType.REWARD_CORRUPTED_SHARD));
		JobScene.Loader();
		// Doubling currency in all bundle types turns the reward of 10 into 20. A zero odd for
		// corrupted shards in monster bundles removes that reward, so only coins of 5 appear.
		currency.SetValueModifier(RewardType.REWARD_CURRENCY, RewardBundle.BundleType.ALL, 2f);
		currency.SetOddModifier(RewardType.REWARD_CORRUPTED_SHARD, RewardBundle.BundleType.MONSTER, 0f);
		GameObject go = JobScene.Go("MonsterLoot", null, false);
		RewardSpawner spawner = go.AddComponent<RewardSpawner>();
		spawner._rewardBundle = JobScene.Bundle(RewardBundle.BundleType.MONSTER, JobScene.Reward(RewardType.REWARD_CURRENCY, 10), JobScene.Reward(RewardType.REWARD_CORRUPTED_SHARD, 1));
		spawner._explosionFactor = 0f;
		// The release is spread over 0.3 s in steps of 0.1 s, so after one frame only the first
		// share exists.
		spawner._explosionTime = 0.3f;
		spawner._explosionInterval = 0.1f;
		go.SetActive(true);
		Run(1);
		List<CurrencyVelocity> released = Object.FindObjectsOfType<CurrencyVelocity>().ToList();
		Assert.Equal(2, released.Count); // 4 coins of 5 over three ticks: 2 a tick
		Assert.All(released, c => Assert.True(JobScene.Value(c.gameObject) == 5 && c.GetComponent<Rigidbody2D>().velocity.y > 0f));

		spawner.enabled = false; // the rest is dropped and the spawner stays off
		Run(30);
		Assert.Equal(2, Object.FindObjectsOfType<CurrencyVelocity>().Length);
		Assert.False(go.activeSelf);
	}

	[Fact]
	public void AChestLootFollowsItsTierAndTheHeraldPerk()
	{
		// Three empty bundles, told apart only by reference with Assert.Same.
		RewardBundle low = JobScene.Bundle(RewardBundle.BundleType.CHEST), high = JobScene.Bundle(RewardBundle.BundleType.CHEST), herald = JobScene.Bundle(RewardBundle.BundleType.CHEST);
		GameObject go = JobScene.Go("Chest", null, false);
		RewardChest chest = go.AddComponent<RewardChest>();
		chest._rewardSpawner = JobScene.Go("Loot", go, false).AddComponent<RewardSpawner>();
		chest._pawn = go.AddComponent<Pawn>();
		// Tier 3 plus the bonus of 5 gives 8, which lies in the second define's 6 to 12 range;
		// that define also sets the pawn's max health to 40.
		chest._tierValue = 3;
		chest._bonusTierValue = 5;
		chest._chestDefines.Add(new RewardChest.ChestDefine { startTier = 0, endTier = 5, minWeight = 1, maxWeight = 5, rewardBundle = low, health = 10 });
		chest._chestDefines.Add(new RewardChest.ChestDefine { startTier = 6, endTier = 12, minWeight = 1, maxWeight = 5, rewardBundle = high, health = 40 });
		// Chosen only once the herald perk is active, as the second half of the test checks.
		chest._chestDefines.Add(new RewardChest.ChestDefine { startTier = 15000, endTier = 16000, minWeight = 1, maxWeight = 1, rewardBundle = herald, health = 99 });
		go.SetActive(true);
		Run(1);
		Assert.Same(high, chest._rewardSpawner._rewardBundle); // tier 3 + bonus 5
		Assert.Equal(40f, chest._pawn.maxHealth);

		Perks.AddAvailablePerk(PerkType.PERK_HERALD_OF_THE_GONG);
		Perks.SetActivePerk(PerkType.PERK_HERALD_OF_THE_GONG, 0);
		// Turning the chest off and on again makes it choose its define anew, with the perk now
		// equipped.
		go.SetActive(false);
		go.SetActive(true);
		Assert.Same(herald, chest._rewardSpawner._rewardBundle);
		Assert.Equal(99f, chest._pawn.maxHealth);
	}

	[Fact]
	public void APerkDropTouchedByThePlayerMakesThePerkAvailable()
	{
		// The player starts at x = -5, out of reach of the drop that will appear at x = 5.
		JobScene.Player(new Vector3(-5f, 0f, 0f));
		GameObject drop = JobScene.Go("PerkDrop", null, false);
		PerkDrop perkDrop = drop.AddComponent<PerkDrop>();
		perkDrop._perkIcons = perkDrop._spriteBGList = new tk2dSprite[0];
		perkDrop._spriteIconList = new[] { JobScene.Go("Icon", drop).AddComponent<tk2dSprite>() };
		perkDrop._rank2IconColor = Color.green;
		drop.AddComponent<CircleCollider2D>().isTrigger = true;
		GameObject pickup = JobScene.Go("Pickup", drop, false);
		perkDrop._addAvailablePerk = pickup.AddComponent<AddAvailablePerkOnEnable>();
		ToggleOnTriggerEnter touch = drop.AddComponent<ToggleOnTriggerEnter>();
		// Touching the drop's trigger switches on the pickup, which adds the perk, and the pickup
		// stays on after the player leaves.
		touch._objects = new[] { pickup };
		touch._stayOnAfterLeaving = true;
		// Perk rewards are made from this template.
		JobScene.Currency(new CurrencyManager.CurrencySpawnDefine { type = RewardType.REWARD_PERK, value = 1, spawnTemplates = new[] { drop } });
		JobScene.Loader();
		// Owning the first tier lets the second tier drop, as the next test shows.
		Perks.AddAvailablePerk(PerkType.PERK_MAGNET);
		GameObject loot = JobScene.Go("BossLoot", null, false);
		loot.transform.position = new Vector3(5f, 0f, 0f);
		PerkBundle perkBundle = new PerkBundle { content = new List<PerkBundle.PerkBundleContent> { new PerkBundle.PerkBundleContent { type = PerkType.PERK_MAGNET_T2, odd = 1f } } };
		loot.AddComponent<RewardSpawner>()._rewardBundle = JobScene.Bundle(RewardBundle.BundleType.BOSS, JobScene.Reward(RewardType.REWARD_PERK, 1, perkBundle));
		loot.SetActive(true);
		// The boss loot releases one PerkDrop at its own position, tinted with the tier 2 colour,
		// while the perk is not yet owned.
		Run(2);
		PerkDrop dropped = Object.FindObjectsOfType<PerkDrop>().Single();
		Assert.Equal(new Vector3(5f, 0f, 0f), dropped.transform.position);
		Assert.Equal(Color.green, dropped.GetComponentInChildren<tk2dSprite>(true).color); // tier 2 colours
		Assert.False(Perks.IsPerkAvailable(PerkType.PERK_MAGNET_T2));

		// Moving the player onto the drop triggers the pickup, so the new perk becomes owned and
		// is marked as not yet seen.
		JobScene.MovePlayer(new Vector2(5f, 0f));
		Run(2);
		Assert.True(Perks.IsPerkAvailable(PerkType.PERK_MAGNET_T2));
		Assert.True(Perks.HasPerkNotBeenSeenByPlayer(PerkType.PERK_MAGNET_T2));
	}

	[Fact]
	public void APerkDropsOnlyWhenItCanAndNeverTwiceInARow()
	{
		GameObject drop = JobScene.Go("PerkDrop", null, false);
		drop.AddComponent<PerkDrop>();
		CurrencyManager currency = JobScene.Currency(new CurrencyManager.CurrencySpawnDefine { type = RewardType.REWARD_PERK, value = 1, spawnTemplates = new[] { drop } });
		currency._gunPerks.Add(PerkType.PERK_LIFE_DRAIN);
		// Makes one perk drop from the given types and reads its private _type, or returns null
		// when CreatePerk made no drop.
		PerkType? Dropped(params PerkType[] types)
		{
			PerkBundle bundle = new PerkBundle { content = types.Select(t => new PerkBundle.PerkBundleContent { type = t, odd = 1f }).ToList() };
			GameObject go = currency.CreatePerk(bundle, Vector2.zero);
			return go == null ? null : (PerkType)JobScene.Get(go.GetComponent<PerkDrop>(), "_type");
		}

		Assert.Null(Dropped(PerkType.PERK_MAGNET_T2)); // its lower tier is not owned
		Assert.Equal(PerkType.PERK_MAGNET, Dropped(PerkType.PERK_MAGNET));
		Assert.Null(Dropped(PerkType.PERK_MAGNET)); // already dropped in this run
		// Refreshing the currency cache lets the same perk drop again.
		currency.RefreshCurrencyCache();
		Assert.Equal(PerkType.PERK_MAGNET, Dropped(PerkType.PERK_MAGNET));
		Perks.AddAvailablePerk(PerkType.PERK_MAGNET);
		Assert.Null(Dropped(PerkType.PERK_MAGNET, PerkType.PERK_LIFE_DRAIN)); // owned, or a gun perk without the gun
		Assert.Equal(PerkType.PERK_MAGNET_T2, Dropped(PerkType.PERK_MAGNET_T2));

		Perks.AddAvailablePerk(PerkType.PERK_LIFE_DRAIN_T3); // a tier brings the tiers below it
		Assert.True(Perks.IsPerkAvailable(PerkType.PERK_LIFE_DRAIN_T2) && Perks.IsPerkAvailable(PerkType.PERK_LIFE_DRAIN));
		// A tier can drop once the tier below it is owned: life drain T3 is owned, but magnet T2
		// only dropped and was never added.
		Assert.True(Perks.CanPerkTierDrop(PerkType.PERK_LIFE_DRAIN_T4));
		Assert.False(Perks.CanPerkTierDrop(PerkType.PERK_MAGNET_T3));
	}

	// ---------------- 14. progression ----------------

	static SkillTreeManager SkillTree(out EventSystem eventSystem)
	{
		// Builds the player, the upgrade and currency managers and Rewired input, and runs one
		// frame with them. It then builds the tree inactive with its canvases, texts and audio;
		// the caller adds nodes and activates it.
		JobScene.Player(Vector3.zero);
		JobScene.Upgrades();
		JobScene.Currency();
		JobScene.Input();
		EngineLoop.RunFrames(1);
		GameObject root = JobScene.Go("SkillTree", null, false);
		SkillTreeManager tree = root.AddComponent<SkillTreeManager>();
		tree._tree = JobScene.Go("Tree");
		tree._activateSequence = JobScene.Go("Activate");
		tree._deactivateSequence = JobScene.Go("Deactivate", null, false);
		tree._perkCanvas = JobScene.Go("PerkCanvas", null, false);
		tree._nodeCanvas = JobScene.Go("NodeCanvas");
		tree._descriptionCanvas = JobScene.Go("Description");
		tree._flavorCanvas = JobScene.Go("Flavor");
		// Each text field is set by its name through reflection, so a renamed field makes
		// JobScene.Set throw.
		foreach (string text in new[] { "_titleText", "_descriptionText", "_rankProgressText", "_currentValueText", "_upgradeGainText", "_costText", "_flavorText", "_perkFlavorText" })
		{
			JobScene.Set(tree, text, JobScene.Text<TextMeshProUGUI>(root, text));
		}
		tree._audioManager = root.AddComponent<AudioManager>();
		GameObject es = JobScene.Go("EventSystem", root);
		eventSystem = es.AddComponent<EventSystem>();
		// The event system with Rewired's input module turns a Return press into a submit on the
		// selected node.
		es.AddComponent<RewiredStandaloneInputModule>();
		return tree;
	}

	static UpgradeSkillTreeNodeData Node(SkillTreeManager tree, string name, UpgradeData.UpgradeType type, int maxRank = 3, params BaseSkillTreeNodeData[] requirements)
	{
		// Each node is a child of the tree and gets its type, max rank, required nodes and image
		// through private fields; max rank defaults to 3 and requirements to none.
		GameObject node = JobScene.Go(name, tree.gameObject);
		UpgradeSkillTreeNodeData data = node.AddComponent<UpgradeSkillTreeNodeData>();
		JobScene.Set(data, "_type", type);
		JobScene.Set(data, "_maxRank", maxRank);
		JobScene.Set(data, "_requirements", requirements.ToList());
		JobScene.Set(data, "_imageToColor", JobScene.Go("Image", node).AddComponent<Image>());
		node.AddComponent<SkillTreeNodeButton>();
		return data;
	}

	[Fact]
	public void BuyingAnUpgradeWithShardsThroughTheSkillTree()
	{
		SkillTreeManager tree = SkillTree(out EventSystem eventSystem);
		DynamicTextManager messages = JobScene.DynamicText();
		UpgradeSkillTreeNodeData health = Node(tree, "HealthNode1", UpgradeData.UpgradeType.UPGRADE_S_HEALTH);
		// The health node is selected first, so Return presses act on it.
		eventSystem.firstSelectedGameObject = health.gameObject;
		tree.gameObject.SetActive(true);
		// Shards are set after activation, and two frames fill in the node's colour and texts.
		GameUtil.CurrencyManager.normalShards = 120;
		Run(2);
		Assert.Equal(Color.red, health.imageToColor.color);
		Assert.Equal(new[] { "0/3", "100 HP", "+10 HP", "50" }, new[] { tree._rankProgressText.text, tree._currentValueText.text, tree._upgradeGainText.text, tree._costText.text });

		// Return buys one rank: 120 - 50 leaves 70 shards, max health goes from 100 to 110, and
		// the next rank costs 60.
		JobScene.Press(KeyCode.Return);
		Assert.Equal(70, GameUtil.CurrencyManager.normalShards);
		Assert.Equal(1, GameUtil.UpgradeManager.GetUpgradeRank(UpgradeData.UpgradeType.UPGRADE_S_HEALTH, "HealthNode1"));
		Assert.Equal(110f, GameUtil.PlayerPawn.maxHealth);
		Assert.Equal(new[] { "1/3", "110 HP", "60" }, new[] { tree._rankProgressText.text, tree._currentValueText.text, tree._costText.text });

		JobScene.Press(KeyCode.Return);
		JobScene.Press(KeyCode.Return); // 10 shards left for a cost of 70
		Assert.Equal(10, GameUtil.CurrencyManager.normalShards);
		Assert.Equal(2, health.currentRank);
		// The failed purchase shows the message line with its warning.
		Assert.True(messages._dynamicText.activeSelf);
		Assert.Equal("Not enough shards", messages._tmp.text);
	}

	[Fact]
	public void ANodeIsLockedUntilARequiredNodeIsMaxedAndAMaxedNodeSellsNoMore()
	{
		SkillTreeManager tree = SkillTree(out EventSystem eventSystem);
		DynamicTextManager messages = JobScene.DynamicText();
		UpgradeSkillTreeNodeData health = Node(tree, "Health", UpgradeData.UpgradeType.UPGRADE_S_HEALTH, 1);
		// Armor requires health, and each node allows a single rank.
		UpgradeSkillTreeNodeData armor = Node(tree, "Armor", UpgradeData.UpgradeType.UPGRADE_S_ARMOR, 1, health);
		tree.gameObject.SetActive(true);
		GameUtil.CurrencyManager.normalShards = 1000;
		Run(1);
		// While health is not maxed, armor's blue is blended toward the locked colour by
		// _lockedLerpValue.
		Assert.Equal(Color.Lerp(Color.blue, tree._lockedColor, tree._lockedLerpValue), armor.imageToColor.color);

		eventSystem.SetSelectedGameObject(armor.gameObject);
		// A locked node reports Unavailable and sells nothing.
		JobScene.Press(KeyCode.Return);
		Assert.Equal("Unavailable", tree._costText.text);
		Assert.Equal(0, armor.currentRank);

		eventSystem.SetSelectedGameObject(health.gameObject);
		// One rank of health at 50 maxes it: 1000 - 50 = 950.
		JobScene.Press(KeyCode.Return);
		Assert.Equal(950, GameUtil.CurrencyManager.normalShards);
		Assert.Equal("Maxed", tree._costText.text);
		Assert.Equal(Color.blue, armor.imageToColor.color); // a purchase recolours the other nodes
		// A second press on the maxed node charges nothing.
		JobScene.Press(KeyCode.Return);
		Assert.Equal(950, GameUtil.CurrencyManager.normalShards);
		Assert.False(messages._dynamicText.activeSelf); // maxed: no shard warning

		eventSystem.SetSelectedGameObject(armor.gameObject);
		Run(1);
		Assert.Equal("60", tree._costText.text); // the health rank raised the category's cost
		GameObject discount = JobScene.Go("Discount", null, false);
		// Costs are halved while the discount object is on, so the 60-shard armor rank costs 30
		// and leaves 920.
		discount.AddComponent<ModifyUpgradeCostMultiplierOnEnable>()._newCostMultiplier = 0.5f;
		discount.SetActive(true);
		JobScene.Press(KeyCode.Return);
		Assert.Equal(920, GameUtil.CurrencyManager.normalShards);
		discount.SetActive(false);
		Assert.Equal(1f, GameUtil.UpgradeManager.costMultiplier);
	}

	[Fact]
	public void UpgradePartsChangeStatsWhileEnabledAndKeepTheHealthShare()
	{
		JobScene.Player(Vector3.zero);
		UpgradeManager upgrades = JobScene.Upgrades();
		JobScene.Currency();
		Run(1);
		Pawn pawn = GameUtil.PlayerPawn;
		// Applies the upgrade state at rank 0, so max health is 100 before health is set to half
		// of it.
		upgrades.ApplyUpgradeStateToGame(false);
		pawn.health = 50f;
		GameObject perk = JobScene.Go("Perk", null, false);
		UpgradeModifierOnEnable modifier = perk.AddComponent<UpgradeModifierOnEnable>();
		modifier._upgradeType = UpgradeData.UpgradeType.UPGRADE_S_HEALTH;
		modifier._upgradeModifier = 1.5f;
		UpgradeFlatBonusOnEnable bonus = perk.AddComponent<UpgradeFlatBonusOnEnable>();
		bonus._upgradeType = UpgradeData.UpgradeType.UPGRADE_S_HEALTH;
		bonus._flatBonus = 20f;
		// Enabling both parts multiplies first and then adds: 100 × 1.5 + 20 = 170. The health
		// keeps its half share, 85 of 170.
		perk.SetActive(true);
		Assert.Equal(170f, pawn.maxHealth);
		Assert.Equal(85f, pawn.health, 3);
		// The modifier describes itself as the 50 percent it adds, and the flat bonus as its 20.
		Assert.Equal(new[] { "50", "20" }, new[] { modifier.GetDescriptionValue(), bonus.GetDescriptionValue() });
		// Disabling removes both, and the health is scaled back to 50 of 100.
		perk.SetActive(false);
		Assert.Equal(100f, pawn.maxHealth);
		Assert.Equal(50f, pawn.health, 3);

		modifier._upgradeModifier = 0f; // read as no change, so disabling cannot divide by zero
		perk.SetActive(true);
		perk.SetActive(false);
		Assert.Equal(100f, pawn.maxHealth);

		var convert = perk.AddComponent<ConvertAttributeOnEnable>(); // onto the armor, which is 0
		convert._baseType = UpgradeData.UpgradeType.UPGRADE_S_HEALTH;
		convert._targetType = UpgradeData.UpgradeType.UPGRADE_S_ARMOR;
		perk.SetActive(true);
		perk.SetActive(false);
		// After the conversion onto zero armor is switched on and off, armor's modifier is back at
		// 1.
		Assert.Equal(1f, upgrades.GetUpgradeDefine(UpgradeData.UpgradeType.UPGRADE_S_ARMOR).modifier);
	}

	[Fact]
	public void AStackingPartStacksWhenAHitLeavesAnEnemyUnderItsShareOfMaxHealth()
	{
		GameObject player = JobScene.Player(Vector3.zero);
		JobScene.Upgrades();
		JobScene.Currency();
		GameObject relay = JobScene.Go("Relay", player, false);
		// A GlobalPlayerPawn child pointing at the player's pawn, switched on before the enemy is
		// hit.
		relay.AddComponent<GlobalPlayerPawn>()._pawn = player.GetComponent<Pawn>();
		relay.SetActive(true);
		GameObject enemy = JobScene.Go("Enemy", null, false);
		// An enemy monster pawn with 100 health.
		Pawn enemyPawn = CharacterScene.AddPawn(enemy, 100f, PawnType.PAWN_MONSTER);
		enemy.SetActive(true);
		GameObject perk = JobScene.Go("Berserk", null, false);
		var stacks = perk.AddComponent<StackModifiersOnEnable>();
		stacks._stackUpgradeType = UpgradeData.UpgradeType.UPGRADE_S_HEALTH;
		// The stack condition is a health share below 50, and _maxStacks holds a single stack
		// object.
		stacks._healthTreshold = 50f;
		JobScene.Set(stacks, "_maxStacks", new List<GameObject> { JobScene.Go("Stack", perk, false) });
		perk.SetActive(true);
		Run(1);

		// 70 damage leaves the enemy at 30, under its 50 share, so the part stacks once and the
		// player's max health goes from 100 to 105.
		enemyPawn.ApplyDamage(new DamageDefine(DamageType.PHYSICAL, 70f, Vector2.zero, player.GetComponent<Pawn>(), PawnType.PAWN_MISC));
		Assert.Equal(30f, enemyPawn.health);
		Assert.Equal(105f, GameUtil.PlayerPawn.maxHealth, 3);
	}

	[Fact]
	public void AnEquippedPerkTurnsItsPartsOnAndDescribesThem()
	{
		JobScene.Player(Vector3.zero);
		JobScene.Upgrades();
		JobScene.Currency();
		GameObject perks = JobScene.Go("Perks", null, false);
		PerkDescriptorManager descriptors = perks.AddComponent<PerkDescriptorManager>();
		GameObject magnet = JobScene.Go("Magnet", perks);
		GameObject part = JobScene.Go("MagnetHealth", magnet, false);
		UpgradeModifierOnEnable modifier = part.AddComponent<UpgradeModifierOnEnable>();
		modifier._upgradeType = UpgradeData.UpgradeType.UPGRADE_S_HEALTH;
		modifier._upgradeModifier = 1.25f;
		// The magnet tier variation switches on the MagnetHealth part.
		magnet.AddComponent<PerkTierVariationEnabler>()._perkTierVariations.Add(new PerkTierVariationEnabler.PerkTierVariation { TierPriority = 1, Tiertype = PerkType.PERK_MAGNET, enableObjects = new List<GameObject> { part } });
		GameObject hint = JobScene.Go("NewPerkHint");
		GameObject shop = JobScene.Go("PerkShop", null, false);
		PerkEnabler enabler = shop.AddComponent<PerkEnabler>();
		// The hint stays on while the magnet perk is not yet available.
		enabler._requiredPerksUnavailable.Add(PerkType.PERK_MAGNET);
		enabler._enableObjects.Add(hint);
		shop.SetActive(true);
		perks.SetActive(true);
		Run(1);
		// Before the perk is available, the part has no description.
		Assert.Equal("UNDEFINED KEY", descriptors.GetDescription("MagnetHealth"));
		Assert.True(hint.activeSelf);

		Perks.AddAvailablePerk(PerkType.PERK_MAGNET);
		// Once the perk is available, the part is described as 25 from its 1.25 modifier, but
		// stays off until the perk is equipped.
		Assert.Equal("25", descriptors.GetDescription("MagnetHealth"));
		Assert.False(hint.activeSelf);
		Assert.False(part.activeSelf);

		Perks.SetActivePerk(PerkType.PERK_MAGNET, 0);
		// Equipped in slot 0, the part turns on: 100 × 1.25 = 125.
		Assert.True(part.activeSelf);
		Assert.Equal(125f, GameUtil.PlayerPawn.maxHealth);
		Perks.SetActivePerk(PerkType.PERK_MAGNET, 1); // a perk sits in one slot only
		Assert.Equal(new[] { PerkType.PERK_NONE, PerkType.PERK_MAGNET }, Perks.activePerks);
		// Clearing the only slot that holds the magnet switches the part off and restores 100.
		Perks.SetActivePerk(PerkType.PERK_NONE, 1);
		Assert.False(part.activeSelf);
		Assert.Equal(100f, GameUtil.PlayerPawn.maxHealth);
	}

	[Fact]
	public void SkillTreeLinksGlowAsTheirNodesFillUp()
	{
		JobScene.Player(Vector3.zero);
		UpgradeManager upgrades = JobScene.Upgrades();
		JobScene.Currency();
		Run(1);
		DescriptionSkillTreeNodeData intro = JobScene.Go("Intro").AddComponent<DescriptionSkillTreeNodeData>();
		UpgradeSkillTreeNodeData health = JobScene.Go("HealthNode1").AddComponent<UpgradeSkillTreeNodeData>();
		JobScene.Set(health, "_type", UpgradeData.UpgradeType.UPGRADE_S_HEALTH);
		GameObject linkGo = JobScene.Go("Link", null, false);
		MeshRenderer mesh = linkGo.AddComponent<MeshRenderer>();
		// The link writes its glow values onto this material, and Glow reads them back.
		mesh.material = new Material(Shader.Find("Standard"));
		SkillTreeNodeLink link = linkGo.AddComponent<SkillTreeNodeLink>();
		link.node1 = intro;
		link.node2 = health;
		JobScene.Set(link, "_mesh", mesh);
		linkGo.SetActive(true);
		Run(1);
		float Glow(string name) => mesh.material.GetFloat(Shader.PropertyToID(name));
		Assert.Equal(0.04f, Glow("_GlowAmplitude")); // one end full (a description node), the other at rank 0

		// Health rank 1 is applied, then 30 frames let the link reach its new glow.
		upgrades.SetUpgradeRank(UpgradeData.UpgradeType.UPGRADE_S_HEALTH, "HealthNode1", 1);
		upgrades.ApplyUpgradeStateToGame(false);
		Run(30);
		Assert.Equal(0.08f, Glow("_GlowAmplitude"));
		Assert.Equal(1f, Glow("_GlowValue"));
	}

	[Fact]
	public void ElderFragmentsShowAsShardsAndPieces()
	{
		CurrencyManager currency = JobScene.Currency();
		// Seven fragments at three pieces a shard make two shards and one piece. Setting four
		// shards keeps that piece, giving 4 × 3 + 1 = 13.
		currency.elderFragments = 7;
		currency.elderShards = 4; // whole shards keep the leftover piece
		Assert.Equal(13, currency.elderFragments);
		GameObject go = JobScene.Go("ElderShards", null, false);
		ElderShardsManager shards = go.AddComponent<ElderShardsManager>();
		shards._elderShardsText = JobScene.Text<TextMeshProUGUI>(go, "Shards");
		shards._elderShardPiecesText = JobScene.Text<TextMeshProUGUI>(go, "Pieces");
		// One shard indicator and three piece indicators, all active before the manager starts.
		GameObject[] on = { shards._elderShardOn = JobScene.Go("On"), shards._elderShardPiece1On = JobScene.Go("P1"), shards._elderShardPiece2On = JobScene.Go("P2"), shards._elderShardPiece3On = JobScene.Go("P3") };
		go.SetActive(true);
		Assert.Equal(new[] { "4 Elder Shards", "1/3" }, new[] { shards._elderShardsText.text, shards._elderShardPiecesText.text });
		// The shard indicator and the first piece are on for 4 shards and 1 piece; the other two
		// pieces are off.
		Assert.Equal(new[] { true, true, false, false }, on.Select(o => o.activeSelf));
	}
}
