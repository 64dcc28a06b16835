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
	protected FreshSaveTest()
	{
		SaveManager.GetInstance().ResetSaveManager();
		GameUtil.Input.enabled = true;
		GameUtil.Input.SetInGameControlsDisable(false);
		GameUtil.RemoveTimeModifiers(0f);
	}
}

/// The scene parts the currency, progression, map and text tests share, built as a scene would.
static class JobScene
{
	public static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}

	public static object Get(object target, string field)
	{
		return target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
	}

	public static GameObject Player(Vector3 position)
	{
		GameObject player = new GameObject("Player");
		player.tag = "Player";
		player.SetActive(false);
		player.transform.position = position;
		Pawn pawn = player.AddComponent<Pawn>();
		pawn._shield = player.AddComponent<RegeneratingShield>();
		player.AddComponent<Rigidbody2D>().gravityScale = 0f;
		player.AddComponent<BoxCollider2D>();
		player.SetActive(true);
		return player;
	}

	public static void MovePlayer(Vector2 position)
	{
		GameUtil.PlayerObject.GetComponent<Rigidbody2D>().position = position;
		GameUtil.PlayerObject.transform.position = position;
	}

	/// Upgrade manager (health in category 0, health multiplier and armor in category 1) with the
	/// player-stat managers it applies upgrades to.
	public static UpgradeManager Upgrades()
	{
		GameObject go = new GameObject("UpgradeManager");
		go.tag = "UpgradeManager";
		go.SetActive(false);
		UpgradeManager upgrades = go.AddComponent<UpgradeManager>();
		Set(upgrades, "_upgradeDefines", new List<UpgradeManager.UpgradeDefine> {
			new UpgradeManager.UpgradeDefine { type = UpgradeData.UpgradeType.UPGRADE_S_HEALTH, category = (UpgradeCategory)0, nodeLocKeyPrefix = "Health", upgradeColor = Color.red, baseValue = 100f, valuePerRank = 10f },
			new UpgradeManager.UpgradeDefine { type = UpgradeData.UpgradeType.UPGRADE_L_HEALTH_MULTIPLIER, category = (UpgradeCategory)1, nodeLocKeyPrefix = "HealthMult", upgradeColor = Color.red, baseValue = 1f, valuePerRank = 0.5f },
			new UpgradeManager.UpgradeDefine { type = UpgradeData.UpgradeType.UPGRADE_S_ARMOR, category = (UpgradeCategory)0, nodeLocKeyPrefix = "Armor", upgradeColor = Color.blue, baseValue = 0f, valuePerRank = 5f },
		});
		Set(upgrades, "_upgradeCategories", new List<UpgradeManager.CategoryDefine> {
			new UpgradeManager.CategoryDefine { category = (UpgradeCategory)0, baseCost = 50f, inflation = 10f },
			new UpgradeManager.CategoryDefine { category = (UpgradeCategory)1, baseCost = 200f, inflation = 100f },
		});
		go.SetActive(true);
		GameObject energy = new GameObject("EnergyManager");
		energy.tag = "EnergyManager";
		energy.AddComponent<EnergyManager>();
		new GameObject("GunManager").AddComponent<GunManager>();
		new GameObject("HealingManager").AddComponent<HealingManager>();
		return upgrades;
	}

	public static CurrencyManager Currency(params CurrencyManager.CurrencySpawnDefine[] defines)
	{
		GameObject go = new GameObject("CurrencyManager");
		go.SetActive(false);
		CurrencyManager currency = go.AddComponent<CurrencyManager>();
		currency._currencySpawnDefines.AddRange(defines);
		go.SetActive(true);
		return currency;
	}

	/// A coin as the game's prefab is made: a body the magnet pulls, and a pickup part (hidden)
	/// that adds its value when the coin reaches the player and sends the coin back to its pool.
	public static CurrencyManager.CurrencySpawnDefine Coin(int value, int cached, RewardType type = RewardType.REWARD_CURRENCY)
	{
		GameObject coin = new GameObject("Coin" + value);
		coin.SetActive(false);
		Rigidbody2D body = coin.AddComponent<Rigidbody2D>();
		body.gravityScale = 0f;
		coin.AddComponent<CircleCollider2D>().radius = 0.2f;
		CurrencyVelocity velocity = coin.AddComponent<CurrencyVelocity>();
		velocity._rigidbody = body;
		velocity._levelBoundColliders = new Collider2D[0];
		velocity._reachedMagnetTarget = new UnityEngine.Events.UnityEvent();
		GameObject pickup = new GameObject("Pickup");
		pickup.transform.parent = coin.transform;
		pickup.SetActive(false);
		AddCurrencyOnEnable add = pickup.AddComponent<AddCurrencyOnEnable>();
		add._currencyType = type;
		add.currency = value;
		ReturnToCurrencyPool back = pickup.AddComponent<ReturnToCurrencyPool>();
		back._rewardType = type;
		back._returnedToPool = new UnityEngine.Events.UnityEvent();
		return new CurrencyManager.CurrencySpawnDefine { type = type, value = value, initialCacheSize = cached, spawnTemplates = new[] { coin } };
	}

	/// What the coin prefab's events do: reaching the player shows the pickup, going back to the
	/// pool hides it.
	public static void WireCoin(GameObject coin)
	{
		GameObject pickup = coin.GetComponentInChildren<AddCurrencyOnEnable>(true).gameObject;
		coin.GetComponent<CurrencyVelocity>()._reachedMagnetTarget.AddListener(() => pickup.SetActive(true));
		pickup.GetComponent<ReturnToCurrencyPool>()._returnedToPool.AddListener(() => pickup.SetActive(false));
	}

	public static int Value(GameObject coin)
	{
		return coin.GetComponentInChildren<AddCurrencyOnEnable>(true).currency;
	}

	public static RewardBundle Bundle(RewardBundle.BundleType kind, params RewardBundle.RewardDefine[] content)
	{
		return new RewardBundle { bundleType = kind, content = content.ToList() };
	}

	/// Level loader with its transitions, and the current level (not started: its start needs the
	/// whole player).
	public static LevelLoader Loader()
	{
		GameObject go = new GameObject("LevelLoader");
		go.SetActive(false);
		LevelLoader loader = go.AddComponent<LevelLoader>();
		GameObject fadeIn = new GameObject("In"); fadeIn.SetActive(false);
		loader._whiteTransitionIn = fadeIn.AddComponent<FadeEverything>();
		GameObject fadeOut = new GameObject("Out"); fadeOut.SetActive(false);
		loader._whiteTransitionOut = fadeOut.AddComponent<FadeEverything>();
		go.SetActive(true);
		GameObject level = new GameObject("Level");
		level.SetActive(false);
		loader.SetCurrentLevel(level.AddComponent<LevelSettings>());
		return loader;
	}

	/// Rewired's input manager (reads the game's input configuration) and the glyphs manager.
	public static ControllerGlyphs Input()
	{
		GameObject rewired = new GameObject("Rewired");
		rewired.tag = "RewiredInputManager";
		rewired.AddComponent<InputManager>();
		return new GameObject("Glyphs").AddComponent<ControllerGlyphs>();
	}

	public static void Press(KeyCode key)
	{
		ReInput.controllers.Keyboard.SetKey(key, true);
		EngineLoop.RunFrames(1);
		ReInput.controllers.Keyboard.SetKey(key, false);
		EngineLoop.RunFrames(1);
	}

	public static T Text<T>(GameObject parent, string name) where T : TMP_Text
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go.AddComponent<T>();
	}

	public static DynamicTextManager DynamicText()
	{
		GameObject go = new GameObject("DynamicText");
		go.SetActive(false);
		DynamicTextManager texts = go.AddComponent<DynamicTextManager>();
		texts._dynamicText = new GameObject("Shown");
		texts._dynamicText.SetActive(false);
		texts._tmp = Text<TextMeshProUGUI>(texts._dynamicText, "Text");
		GameObject fade = new GameObject("Fade");
		fade.transform.parent = texts._dynamicText.transform;
		texts._fadeOut = fade.AddComponent<FadeEverything>();
		texts._fadeOut._fadeTime = 0.2f;
		PlaySequence sequence = texts._dynamicText.AddComponent<PlaySequence>(); // shows, fades, then hides the text
		sequence._sequencePhases.Add(new PlaySequence.SequencePhaseDefine { _sequenceObjects = new List<SequentiableBehaviour> { texts._fadeOut } });
		sequence._restartOnEnable = sequence._resetProgressOnEnable = sequence._disableSelfWhenSequenceDone = true;
		go.SetActive(true);
		return texts;
	}
}

public class ProgressionTests : FreshSaveTest
{
	// ---------------- 13. currency and rewards ----------------

	[Fact]
	public void ABrokenChestDropsShardsThatTheMagnetBringsToThePlayer()
	{
		GameObject player = JobScene.Player(new Vector3(3f, 0f, 0f));
		GameObject magnet = new GameObject("Magnet");
		magnet.transform.parent = player.transform;
		CircleCollider2D reach = magnet.AddComponent<CircleCollider2D>();
		reach.isTrigger = true;
		reach.radius = 5f;
		magnet.AddComponent<CollectibleMagnet>();
		CurrencyManager currency = JobScene.Currency(JobScene.Coin(5, 2), JobScene.Coin(1, 0));
		JobScene.Loader();
		GameObject ui = new GameObject("ShardsUI");
		CurrencyUI shardsUI = ui.AddComponent<CurrencyUI>();
		shardsUI._text = ui.AddComponent<TextMeshPro>();

		GameObject chestGo = new GameObject("Chest");
		chestGo.SetActive(false);
		RewardChest chest = chestGo.AddComponent<RewardChest>();
		GameObject loot = new GameObject("Loot");
		loot.transform.parent = chestGo.transform;
		loot.SetActive(false);
		chest._rewardSpawner = loot.AddComponent<RewardSpawner>();
		RewardBundle bundle = JobScene.Bundle(RewardBundle.BundleType.CHEST, new RewardBundle.RewardDefine { type = RewardType.REWARD_CURRENCY, odd = 1f, minAmount = 20, maxAmount = 20 });
		chest._chestDefines.Add(new RewardChest.ChestDefine { startTier = 0, endTier = 10, minWeight = 1, maxWeight = 1, rewardBundle = bundle, health = 10 });
		chestGo.SetActive(true);
		Run(1);
		Assert.Same(bundle, chest._rewardSpawner._rewardBundle);
		Assert.Equal("0", shardsUI._text.text);

		loot.SetActive(true); // the chest breaks
		Run(1);
		List<GameObject> coins = Object.FindObjectsOfType<CurrencyVelocity>().Select(c => c.gameObject).ToList();
		Assert.Equal(20, coins.Sum(JobScene.Value));
		coins.ForEach(JobScene.WireCoin);
		Run(60);
		Assert.Equal(20, currency.normalShards);
		Assert.Equal("20", shardsUI._text.text);
		Assert.All(coins, c => Assert.Equal(player.transform.position, c.transform.position));

		Run(120); // two seconds later the coins are back in their pools, ready for the next drop
		Assert.All(coins, c => Assert.False(c.activeSelf));
		Assert.All(coins, c => Assert.Same(currency.transform, c.transform.parent));
		Assert.All(coins, c => Assert.True(c.GetComponent<Collider2D>().enabled));
	}

	[Fact]
	public void ADropValueIsSplitIntoCoinsWithoutLosingAnyOfIt()
	{
		CurrencyManager currency = JobScene.Currency(JobScene.Coin(1, 0), JobScene.Coin(10, 1), JobScene.Coin(5, 0));
		List<int> Drop(float countModifier) => currency.CreateRewards(RewardType.REWARD_CURRENCY, countModifier, 27, null, Vector2.zero).Select(JobScene.Value).ToList();

		Assert.Equal(new[] { 10, 10, 5, 1, 1 }, Drop(0f)); // largest coins first, more made once the pool is empty
		List<int> spread = Drop(1f);
		Assert.Equal(27, spread.Sum());
		Assert.True(spread.Count > 5, "part of the large coins goes to smaller ones");
		SaveManager.GetInstance().saveOptions.enableParticleEffects = false;
		try { Assert.Equal(new[] { 10, 10, 5, 1, 1 }, Drop(1f)); } // fewer particles: nothing held back
		finally { SaveManager.GetInstance().saveOptions.enableParticleEffects = true; }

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
		currency.SetValueModifier(RewardType.REWARD_CURRENCY, RewardBundle.BundleType.ALL, 2f);
		currency.SetOddModifier(RewardType.REWARD_CORRUPTED_SHARD, RewardBundle.BundleType.MONSTER, 0f);
		GameObject go = new GameObject("MonsterLoot");
		go.SetActive(false);
		RewardSpawner spawner = go.AddComponent<RewardSpawner>();
		spawner._rewardBundle = JobScene.Bundle(RewardBundle.BundleType.MONSTER,
			new RewardBundle.RewardDefine { type = RewardType.REWARD_CURRENCY, odd = 1f, minAmount = 10, maxAmount = 10 },
			new RewardBundle.RewardDefine { type = RewardType.REWARD_CORRUPTED_SHARD, odd = 1f, minAmount = 1, maxAmount = 1 });
		spawner._explosionFactor = 0f;
		spawner._explosionTime = 0.3f;
		spawner._explosionInterval = 0.1f;

		go.SetActive(true);
		Run(1);
		List<CurrencyVelocity> released = Object.FindObjectsOfType<CurrencyVelocity>().ToList();
		Assert.Equal(2, released.Count); // 4 coins of 5 over three ticks: 2 a tick
		Assert.All(released, c => Assert.Equal(5, JobScene.Value(c.gameObject)));
		Assert.All(released, c => Assert.True(c.GetComponent<Rigidbody2D>().velocity.y > 0f));

		spawner.enabled = false; // the rest is dropped and the spawner stays off
		Run(30);
		Assert.Equal(2, Object.FindObjectsOfType<CurrencyVelocity>().Length);
		Assert.False(go.activeSelf);
	}

	[Fact]
	public void AChestLootFollowsItsTierAndTheHeraldPerk()
	{
		RewardBundle low = JobScene.Bundle(RewardBundle.BundleType.CHEST), high = JobScene.Bundle(RewardBundle.BundleType.CHEST), herald = JobScene.Bundle(RewardBundle.BundleType.CHEST);
		GameObject go = new GameObject("Chest");
		go.SetActive(false);
		RewardChest chest = go.AddComponent<RewardChest>();
		chest._rewardSpawner = new GameObject("Loot").AddComponent<RewardSpawner>();
		chest._rewardSpawner.gameObject.SetActive(false);
		chest._pawn = go.AddComponent<Pawn>();
		chest._tierValue = 3;
		chest._bonusTierValue = 5;
		chest._chestDefines.Add(new RewardChest.ChestDefine { startTier = 0, endTier = 5, minWeight = 1, maxWeight = 5, rewardBundle = low, health = 10 });
		chest._chestDefines.Add(new RewardChest.ChestDefine { startTier = 6, endTier = 12, minWeight = 1, maxWeight = 5, rewardBundle = high, health = 40 });
		chest._chestDefines.Add(new RewardChest.ChestDefine { startTier = 15000, endTier = 16000, minWeight = 1, maxWeight = 1, rewardBundle = herald, health = 99 });
		Assert.Equal(4f, new RewardChest.ChestDefine { startTier = 2, endTier = 6, minWeight = 1, maxWeight = 5 }.CalculateDropWeight(3), 3);

		go.SetActive(true);
		Run(1);
		Assert.Same(high, chest._rewardSpawner._rewardBundle); // tier 3 + bonus 5
		Assert.Equal(40f, chest._pawn.maxHealth);

		PerkData perks = SaveManager.GetInstance().currentSaveGame.perkData;
		perks.AddAvailablePerk(PerkType.PERK_HERALD_OF_THE_GONG);
		perks.SetActivePerk(PerkType.PERK_HERALD_OF_THE_GONG, 0);
		go.SetActive(false);
		go.SetActive(true);
		Assert.Same(herald, chest._rewardSpawner._rewardBundle);
		Assert.Equal(99f, chest._pawn.maxHealth);
	}

	[Fact]
	public void APerkDropTouchedByThePlayerMakesThePerkAvailable()
	{
		JobScene.Player(new Vector3(-5f, 0f, 0f));
		GameObject drop = new GameObject("PerkDrop");
		drop.SetActive(false);
		PerkDrop perkDrop = drop.AddComponent<PerkDrop>();
		tk2dSprite icon = new GameObject("Icon").AddComponent<tk2dSprite>();
		icon.transform.parent = drop.transform;
		perkDrop._perkIcons = new tk2dSprite[0];
		perkDrop._spriteBGList = new tk2dSprite[0];
		perkDrop._spriteIconList = new[] { icon };
		perkDrop._rank2IconColor = Color.green;
		drop.AddComponent<CircleCollider2D>().isTrigger = true;
		GameObject pickup = new GameObject("Pickup");
		pickup.transform.parent = drop.transform;
		pickup.SetActive(false);
		perkDrop._addAvailablePerk = pickup.AddComponent<AddAvailablePerkOnEnable>();
		ToggleOnTriggerEnter touch = drop.AddComponent<ToggleOnTriggerEnter>();
		touch._objects = new[] { pickup };
		touch._stayOnAfterLeaving = true;
		JobScene.Currency(new CurrencyManager.CurrencySpawnDefine { type = RewardType.REWARD_PERK, value = 1, spawnTemplates = new[] { drop } });
		JobScene.Loader();
		PerkData perks = SaveManager.GetInstance().currentSaveGame.perkData;
		perks.AddAvailablePerk(PerkType.PERK_MAGNET);

		GameObject loot = new GameObject("BossLoot");
		loot.SetActive(false);
		loot.transform.position = new Vector3(5f, 0f, 0f);
		PerkBundle perkBundle = new PerkBundle { content = new List<PerkBundle.PerkBundleContent> { new PerkBundle.PerkBundleContent { type = PerkType.PERK_MAGNET_T2, odd = 1f } } };
		loot.AddComponent<RewardSpawner>()._rewardBundle = JobScene.Bundle(RewardBundle.BundleType.BOSS, new RewardBundle.RewardDefine { type = RewardType.REWARD_PERK, odd = 1f, minAmount = 1, maxAmount = 1, extraRewardData = perkBundle });
		loot.SetActive(true);
		Run(2);
		PerkDrop dropped = Object.FindObjectsOfType<PerkDrop>().Single();
		Assert.Equal(new Vector3(5f, 0f, 0f), dropped.transform.position);
		Assert.Equal(Color.green, dropped.GetComponentInChildren<tk2dSprite>(true).color);
		Assert.False(perks.IsPerkAvailable(PerkType.PERK_MAGNET_T2));

		JobScene.MovePlayer(new Vector2(5f, 0f));
		Run(2);
		Assert.True(perks.IsPerkAvailable(PerkType.PERK_MAGNET_T2));
		Assert.True(perks.HasPerkNotBeenSeenByPlayer(PerkType.PERK_MAGNET_T2));
	}

	[Fact]
	public void APerkDropsOnlyWhenItCanAndNeverTwiceInARow()
	{
		GameObject drop = new GameObject("PerkDrop");
		drop.SetActive(false);
		drop.AddComponent<PerkDrop>();
		CurrencyManager currency = JobScene.Currency(new CurrencyManager.CurrencySpawnDefine { type = RewardType.REWARD_PERK, value = 1, spawnTemplates = new[] { drop } });
		currency._gunPerks.Add(PerkType.PERK_LIFE_DRAIN);
		PerkData perks = SaveManager.GetInstance().currentSaveGame.perkData;
		PerkBundle Bundle(params PerkType[] types) => new PerkBundle { content = types.Select(t => new PerkBundle.PerkBundleContent { type = t, odd = 1f }).ToList() };
		PerkType? Dropped(PerkBundle bundle)
		{
			GameObject go = currency.CreatePerk(bundle, Vector2.zero);
			return go == null ? null : (PerkType)JobScene.Get(go.GetComponent<PerkDrop>(), "_type");
		}

		Assert.Null(Dropped(Bundle(PerkType.PERK_MAGNET_T2)));          // its lower tier is not owned
		Assert.Equal(PerkType.PERK_MAGNET, Dropped(Bundle(PerkType.PERK_MAGNET)));
		Assert.Null(Dropped(Bundle(PerkType.PERK_MAGNET)));             // already dropped in this run
		currency.RefreshCurrencyCache();
		Assert.Equal(PerkType.PERK_MAGNET, Dropped(Bundle(PerkType.PERK_MAGNET)));
		perks.AddAvailablePerk(PerkType.PERK_MAGNET);
		Assert.Null(Dropped(Bundle(PerkType.PERK_MAGNET, PerkType.PERK_LIFE_DRAIN))); // owned, or a gun perk without the gun
		Assert.Equal(PerkType.PERK_MAGNET_T2, Dropped(Bundle(PerkType.PERK_MAGNET_T2)));

		perks.AddAvailablePerk(PerkType.PERK_LIFE_DRAIN_T3); // a tier brings the tiers below it
		Assert.True(perks.IsPerkAvailable(PerkType.PERK_LIFE_DRAIN_T2) && perks.IsPerkAvailable(PerkType.PERK_LIFE_DRAIN));
		Assert.True(perks.CanPerkTierDrop(PerkType.PERK_LIFE_DRAIN_T4));
		Assert.False(perks.CanPerkTierDrop(PerkType.PERK_MAGNET_T3));
	}

	// ---------------- 14. progression ----------------

	static SkillTreeManager SkillTree(out EventSystem eventSystem)
	{
		GameObject root = new GameObject("SkillTree");
		root.SetActive(false);
		SkillTreeManager tree = root.AddComponent<SkillTreeManager>();
		tree._tree = new GameObject("Tree");
		tree._activateSequence = new GameObject("Activate");
		tree._deactivateSequence = new GameObject("Deactivate");
		tree._deactivateSequence.SetActive(false);
		tree._perkCanvas = new GameObject("PerkCanvas");
		tree._perkCanvas.SetActive(false);
		tree._nodeCanvas = new GameObject("NodeCanvas");
		tree._descriptionCanvas = new GameObject("Description");
		tree._flavorCanvas = new GameObject("Flavor");
		foreach (string text in new[] { "_titleText", "_descriptionText", "_rankProgressText", "_currentValueText", "_upgradeGainText", "_costText", "_flavorText", "_perkFlavorText" })
		{
			JobScene.Set(tree, text, JobScene.Text<TextMeshProUGUI>(root, text));
		}
		tree._audioManager = root.AddComponent<AudioManager>();
		GameObject es = new GameObject("EventSystem");
		es.transform.parent = root.transform;
		eventSystem = es.AddComponent<EventSystem>();
		es.AddComponent<RewiredStandaloneInputModule>();
		return tree;
	}

	static UpgradeSkillTreeNodeData Node(SkillTreeManager tree, string name, UpgradeData.UpgradeType type, int maxRank = 3, params BaseSkillTreeNodeData[] requirements)
	{
		GameObject node = new GameObject(name);
		node.transform.parent = tree.transform;
		UpgradeSkillTreeNodeData data = node.AddComponent<UpgradeSkillTreeNodeData>();
		JobScene.Set(data, "_type", type);
		JobScene.Set(data, "_maxRank", maxRank);
		JobScene.Set(data, "_requirements", requirements.ToList());
		GameObject image = new GameObject("Image");
		image.transform.parent = node.transform;
		JobScene.Set(data, "_imageToColor", image.AddComponent<Image>());
		node.AddComponent<SkillTreeNodeButton>();
		return data;
	}

	[Fact]
	public void BuyingAnUpgradeWithShardsThroughTheSkillTree()
	{
		JobScene.Player(Vector3.zero);
		UpgradeManager upgrades = JobScene.Upgrades();
		CurrencyManager currency = JobScene.Currency();
		JobScene.Input();
		DynamicTextManager messages = JobScene.DynamicText();
		Run(1);
		SkillTreeManager tree = SkillTree(out EventSystem eventSystem);
		UpgradeSkillTreeNodeData health = Node(tree, "HealthNode1", UpgradeData.UpgradeType.UPGRADE_S_HEALTH);
		eventSystem.firstSelectedGameObject = health.gameObject;
		tree.gameObject.SetActive(true);
		currency.normalShards = 120;
		Run(2);
		Assert.Equal(Color.red, health.imageToColor.color);
		Assert.Equal(new[] { "0/3", "100 HP", "+10 HP", "50" }, new[] { tree._rankProgressText.text, tree._currentValueText.text, tree._upgradeGainText.text, tree._costText.text });

		JobScene.Press(KeyCode.Return);
		Assert.Equal(70, currency.normalShards);
		Assert.Equal(1, upgrades.GetUpgradeRank(UpgradeData.UpgradeType.UPGRADE_S_HEALTH, "HealthNode1"));
		Assert.Equal(110f, GameUtil.PlayerPawn.maxHealth);
		Assert.Equal(new[] { "1/3", "110 HP", "60" }, new[] { tree._rankProgressText.text, tree._currentValueText.text, tree._costText.text });

		JobScene.Press(KeyCode.Return);
		JobScene.Press(KeyCode.Return); // 10 shards left for a cost of 70
		Assert.Equal(10, currency.normalShards);
		Assert.Equal(2, upgrades.GetUpgradeRank(UpgradeData.UpgradeType.UPGRADE_S_HEALTH, "HealthNode1"));
		Assert.True(messages._dynamicText.activeSelf);
		Assert.Equal("Not enough shards", messages._tmp.text);
	}

	[Fact]
	public void ANodeIsLockedUntilARequiredNodeIsMaxedAndAMaxedNodeSellsNoMore()
	{
		JobScene.Player(Vector3.zero);
		UpgradeManager upgrades = JobScene.Upgrades();
		CurrencyManager currency = JobScene.Currency();
		JobScene.Input();
		DynamicTextManager messages = JobScene.DynamicText();
		Run(1);
		SkillTreeManager tree = SkillTree(out EventSystem eventSystem);
		UpgradeSkillTreeNodeData health = Node(tree, "Health", UpgradeData.UpgradeType.UPGRADE_S_HEALTH, 1);
		UpgradeSkillTreeNodeData armor = Node(tree, "Armor", UpgradeData.UpgradeType.UPGRADE_S_ARMOR, 1, health);
		tree.gameObject.SetActive(true);
		currency.normalShards = 1000;
		Run(1);
		Assert.Equal(Color.Lerp(Color.blue, tree._lockedColor, tree._lockedLerpValue), armor.imageToColor.color);

		eventSystem.SetSelectedGameObject(armor.gameObject);
		JobScene.Press(KeyCode.Return);
		Assert.Equal("Unavailable", tree._costText.text);
		Assert.Equal(0, armor.currentRank);

		eventSystem.SetSelectedGameObject(health.gameObject);
		JobScene.Press(KeyCode.Return);
		Assert.Equal(950, currency.normalShards);
		Assert.Equal("Maxed", tree._costText.text);
		Assert.Equal(Color.blue, armor.imageToColor.color); // a purchase recolours the other nodes
		JobScene.Press(KeyCode.Return);
		Assert.Equal(950, currency.normalShards);
		Assert.False(messages._dynamicText.activeSelf); // maxed: no shard warning

		eventSystem.SetSelectedGameObject(armor.gameObject);
		Run(1);
		Assert.Equal("60", tree._costText.text); // the health rank raised the category's cost
		GameObject discount = new GameObject("Discount");
		discount.SetActive(false);
		discount.AddComponent<ModifyUpgradeCostMultiplierOnEnable>()._newCostMultiplier = 0.5f;
		discount.SetActive(true);
		JobScene.Press(KeyCode.Return);
		Assert.Equal(920, currency.normalShards);
		discount.SetActive(false);
		Assert.Equal(1f, upgrades.costMultiplier);
	}

	[Fact]
	public void UpgradePartsChangeStatsWhileEnabledAndKeepTheHealthShare()
	{
		JobScene.Player(Vector3.zero);
		UpgradeManager upgrades = JobScene.Upgrades();
		JobScene.Currency();
		Run(1);
		Pawn pawn = GameUtil.PlayerPawn;
		upgrades.ApplyUpgradeStateToGame(false);
		pawn.health = 50f;

		GameObject perk = new GameObject("Perk");
		perk.SetActive(false);
		UpgradeModifierOnEnable modifier = perk.AddComponent<UpgradeModifierOnEnable>();
		modifier._upgradeType = UpgradeData.UpgradeType.UPGRADE_S_HEALTH;
		modifier._upgradeModifier = 1.5f;
		UpgradeFlatBonusOnEnable bonus = perk.AddComponent<UpgradeFlatBonusOnEnable>();
		bonus._upgradeType = UpgradeData.UpgradeType.UPGRADE_S_HEALTH;
		bonus._flatBonus = 20f;
		perk.SetActive(true);
		Assert.Equal(170f, pawn.maxHealth);
		Assert.Equal(85f, pawn.health, 3);
		Assert.Equal(new[] { "50", "20" }, new[] { modifier.GetDescriptionValue(), bonus.GetDescriptionValue() });
		perk.SetActive(false);
		Assert.Equal(100f, pawn.maxHealth);
		Assert.Equal(50f, pawn.health, 3);

		modifier._upgradeModifier = 0f; // read as no change, so disabling cannot divide by zero
		perk.SetActive(true);
		perk.SetActive(false);
		Assert.Equal(100f, pawn.maxHealth);

	}

	[Fact]
	public void AnEquippedPerkTurnsItsPartsOnAndDescribesThem()
	{
		JobScene.Player(Vector3.zero);
		JobScene.Upgrades();
		JobScene.Currency();
		GameObject perks = new GameObject("Perks");
		perks.SetActive(false);
		PerkDescriptorManager descriptors = perks.AddComponent<PerkDescriptorManager>();
		GameObject magnet = new GameObject("Magnet");
		magnet.transform.parent = perks.transform;
		GameObject part = new GameObject("MagnetHealth");
		part.transform.parent = magnet.transform;
		part.SetActive(false);
		UpgradeModifierOnEnable modifier = part.AddComponent<UpgradeModifierOnEnable>();
		modifier._upgradeType = UpgradeData.UpgradeType.UPGRADE_S_HEALTH;
		modifier._upgradeModifier = 1.25f;
		PerkTierVariationEnabler tiers = magnet.AddComponent<PerkTierVariationEnabler>();
		tiers._perkTierVariations.Add(new PerkTierVariationEnabler.PerkTierVariation { TierPriority = 1, Tiertype = PerkType.PERK_MAGNET, enableObjects = new List<GameObject> { part } });
		GameObject hint = new GameObject("NewPerkHint");
		GameObject shop = new GameObject("PerkShop");
		shop.SetActive(false);
		PerkEnabler enabler = shop.AddComponent<PerkEnabler>();
		enabler._requiredPerksUnavailable.Add(PerkType.PERK_MAGNET);
		enabler._enableObjects.Add(hint);
		shop.SetActive(true);
		perks.SetActive(true);
		Run(1);
		Assert.Equal("UNDEFINED KEY", descriptors.GetDescription("MagnetHealth"));
		Assert.True(hint.activeSelf);

		PerkData data = SaveManager.GetInstance().currentSaveGame.perkData;
		data.AddAvailablePerk(PerkType.PERK_MAGNET);
		Assert.Equal("25", descriptors.GetDescription("MagnetHealth"));
		Assert.False(hint.activeSelf);
		Assert.False(part.activeSelf);

		data.SetActivePerk(PerkType.PERK_MAGNET, 0);
		Assert.True(part.activeSelf);
		Assert.Equal(125f, GameUtil.PlayerPawn.maxHealth);
		data.SetActivePerk(PerkType.PERK_MAGNET, 1); // a perk sits in one slot only
		Assert.Equal(new[] { PerkType.PERK_NONE, PerkType.PERK_MAGNET }, data.activePerks);
		data.SetActivePerk(PerkType.PERK_NONE, 1);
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
		GameObject a = new GameObject("Intro");
		a.AddComponent<DescriptionSkillTreeNodeData>().locNodePrefix = "Intro";
		GameObject b = new GameObject("HealthNode1");
		b.transform.position = new Vector3(3f, 0f, 0f);
		UpgradeSkillTreeNodeData health = b.AddComponent<UpgradeSkillTreeNodeData>();
		JobScene.Set(health, "_type", UpgradeData.UpgradeType.UPGRADE_S_HEALTH);
		GameObject linkGo = new GameObject("Link");
		linkGo.SetActive(false);
		MeshRenderer mesh = linkGo.AddComponent<MeshRenderer>();
		mesh.material = new Material(Shader.Find("Standard"));
		SkillTreeNodeLink link = linkGo.AddComponent<SkillTreeNodeLink>();
		link.node1 = a.GetComponent<BaseSkillTreeNodeData>();
		link.node2 = health;
		JobScene.Set(link, "_mesh", mesh);
		linkGo.SetActive(true);
		Run(1);
		float Glow(string name) => mesh.material.GetFloat(Shader.PropertyToID(name));
		Assert.Equal(0.04f, Glow("_GlowAmplitude")); // one end full (a description node), the other at rank 0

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
		currency.elderFragments = 7;
		currency.elderShards = 4; // whole shards keep the leftover piece
		Assert.Equal(13, currency.elderFragments);
		GameObject go = new GameObject("ElderShards");
		go.SetActive(false);
		ElderShardsManager shards = go.AddComponent<ElderShardsManager>();
		shards._elderShardsText = JobScene.Text<TextMeshProUGUI>(go, "Shards");
		shards._elderShardPiecesText = JobScene.Text<TextMeshProUGUI>(go, "Pieces");
		GameObject[] on = { shards._elderShardOn = new GameObject("On"), shards._elderShardPiece1On = new GameObject("P1"), shards._elderShardPiece2On = new GameObject("P2"), shards._elderShardPiece3On = new GameObject("P3") };
		go.SetActive(true);
		Assert.Equal("4 Elder Shards", shards._elderShardsText.text);
		Assert.Equal("1/3", shards._elderShardPiecesText.text);
		Assert.Equal(new[] { true, true, false, false }, on.Select(o => o.activeSelf));
	}
}
