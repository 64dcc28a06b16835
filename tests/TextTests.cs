using System.Collections.Generic;
using System.Linq;
using Rewired;
using Rewired.Integration.UnityUI;
using SmartLocalization.Editor;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class TextTests : FreshSaveTest
{
	public static GameObject Camera(string tag)
	{
		GameObject go = new GameObject(tag);
		go.tag = tag;
		go.AddComponent<Camera>();
		go.AddComponent<tk2dCamera>();
		return go;
	}

	[Fact]
	public void AGlyphTextFollowsAKeyRebindingMadeInThePauseMenu()
	{
		JobScene.Input();
		JobScene.Loader();
		Camera("UICamera");
		GameObject pauseGo = JobScene.Go("Pause", null, false);
		GameObject eventSystemGo = JobScene.Go("EventSystem", pauseGo);
		EventSystem eventSystem = eventSystemGo.AddComponent<EventSystem>();
		PauseScreen pause = pauseGo.AddComponent<PauseScreen>();
		pause._inputModule = eventSystemGo.AddComponent<RewiredStandaloneInputModule>();
		JobScene.Go("Sounds", pauseGo).AddComponent<AudioManager>();
		pause._credits = JobScene.Go("Credits", null, false);
		pause._screen = JobScene.Go("Screen", pauseGo, false);
		pause._pauseMenu = JobScene.Go("PauseMenu", pause._screen);
		pause._pauseMenu.AddComponent<Canvas>();
		pause._pauseMenu.AddComponent<BaseMenuSelector>();
		GameObject rebind = JobScene.Go("JumpKey", pause._pauseMenu);
		rebind.tag = "RebindingButton";
		TextMeshProUGUI keyLabel = JobScene.Text<TextMeshProUGUI>(rebind, "Label");
		rebind.AddComponent<MenuButton>();
		ChangeKeyboardBindingMenuAction change = rebind.AddComponent<ChangeKeyboardBindingMenuAction>();
		change._controllerType = ControllerType.Keyboard;
		change._inputType = "Jump";
		pauseGo.SetActive(true);
		GameObject hint = JobScene.Go("Hint");
		TextMeshPro hintText = hint.AddComponent<TextMeshPro>();
		hint.AddComponent<LocalizedTextWithGlyph>()._localizedKey = "Jump with $Jump$"; // not a key: shown as written
		Run(2);
		Assert.Equal("Jump with Space", hintText.text);

		JobScene.Press(KeyCode.Escape);
		Assert.True(pause.isGamePaused);
		eventSystem.SetSelectedGameObject(rebind);
		JobScene.Press(KeyCode.Return); // waits for the new key
		Run(15);
		JobScene.Press(KeyCode.K);
		Run(15);
		Assert.Equal("K", keyLabel.text);
		Assert.Equal("Jump with Space", hintText.text);

		JobScene.Press(KeyCode.Escape);
		Assert.False(pause.isGamePaused);
		Assert.Equal("Jump with K", hintText.text);

		Joystick pad = ReInput.controllers.AddJoystick("Gamepad");
		ReInput.players.GetPlayer(0).controllers.AddController(pad, true);
		pad.SetButton(6, true);
		Run(2);
		Assert.Equal("Jump with <size=100%><sprite=" + GameUtil.XboxSpriteIdsMapping["A"] + "></size>", hintText.text);
	}

	[Fact]
	public void GlyphsComeFromTheControllerInUseAndLeaveOtherKeysAlone()
	{
		ControllerGlyphs glyphs = JobScene.Input();
		glyphs._defaultGlyphs = new TMP_SpriteAsset();
		Run(1);
		TextMeshProUGUI text = JobScene.Go("Text").AddComponent<TextMeshProUGUI>();
		Assert.Equal(new List<string> { "x", "y" }, glyphs.GetAllKeysFromLocalizedText("a $x$ b $y$ c $z"));
		glyphs.SetLocalizedTextWithGlyph("$Attack$ deals $dmg$ $ThirdEye$", text);
		Assert.Equal("J deals $dmg$ E", text.text);

		int refreshes = 0;
		glyphs.RefreshTextMeshDelegate += () => refreshes++;
		Joystick pad = ReInput.controllers.AddJoystick("Gamepad");
		ReInput.players.GetPlayer(0).controllers.AddController(pad, true);
		pad.SetButton(7, true);
		Run(2);
		Assert.Same(pad, glyphs.GetActiveController());
		Assert.Equal(1, refreshes);
		glyphs.SetLocalizedTextWithGlyph("$Dodge$ or $Pause$", text);
		Assert.Equal("<size=100%><sprite=" + GameUtil.XboxSpriteIdsMapping["B"] + "></size> or <size=100%><sprite=" + GameUtil.XboxSpriteIdsMapping["Start"] + "></size>", text.text);
		Assert.Same(glyphs._defaultGlyphs, text.spriteAsset);

		ReInput.controllers.RemoveJoystick(pad);
		Run(2);
		Assert.IsType<Keyboard>(glyphs.GetActiveController());
		Assert.Equal(2, refreshes);
		glyphs.SetLocalizedTextWithGlyph("$Dodge$", text);
		Assert.Equal("LeftShift", text.text);
	}

	[Fact]
	public void AMessageReplacesTheShownOneUnlessItIsOptionalAndFadesAway()
	{
		JobScene.Input();
		DynamicTextManager messages = JobScene.DynamicText();
		GameObject shown = messages._dynamicText;
		Run(1);

		messages.DisplayText("Press $Jump$ to jump", 0.5f);
		Run(1);
		messages.DisplayText("Optional tip", 9f, true);
		Assert.Equal("Press Space to jump", messages._tmp.text);
		Run(30);
		Assert.True(shown.activeSelf);
		Run(30); // 0.5 s, then a 0.2 s fade
		Assert.False(shown.activeSelf);

		messages.DisplayText("Optional tip", 9f, true);
		Assert.True(shown.activeSelf);
		messages.DisplayText("Out of ammo", 1f);
		Assert.Equal("Out of ammo", messages._tmp.text);
		Assert.Equal(1f, messages._fadeOut._timeBeforeFade);
	}

	/// <summary>A started tips manager changing tip every second, over the given categories.</summary>
	static DynamicTipsManager Tips(params DynamicTipsManager.TipsCategory[] categories)
	{
		JobScene.Input();
		GameObject go = JobScene.Go("Tips", null, false);
		DynamicTipsManager tips = go.AddComponent<DynamicTipsManager>();
		tips._tmp = go.AddComponent<TextMeshProUGUI>();
		tips._timeBetweenTips = 1f;
		tips._tipsCategories = categories;
		go.SetActive(true);
		return tips;
	}

	[Fact]
	public void TipsComeOnlyFromAllowedCategoriesAndDoNotRepeatUntilAllWereShown()
	{
		DynamicTipsManager tips = Tips(
			new DynamicTipsManager.TipsCategory { _name = "Basics", _tipsLocalizedKey = new List<string> { "Tip one", "Tip two" } },
			new DynamicTipsManager.TipsCategory { _name = "Gun", _tipsLocalizedKey = new List<string> { "Shoot with $RangedAttack$" }, _flagsRequired = new List<GameFlag> { GameFlag.ABILITY_GUN } });
		List<string> shown = new List<string>();
		void Next(int tipsToSee) { for (int i = 0; i < tipsToSee; i++) { Run(61); shown.Add(tips._tmp.text); } }
		shown.Add(tips._tmp.text);
		Next(1);
		Assert.Equal(new[] { "Tip one", "Tip two" }, shown.OrderBy(t => t));

		SaveManager.GetInstance().currentSaveGame.AddFlag(GameFlag.ABILITY_GUN);
		shown.Clear();
		Next(4);
		Assert.Contains("Shoot with K", shown);
		tips.RemoveTipFromCategory("Gun", "Shoot with $RangedAttack$");
		tips.AddTipToCategory("Basics", "Tip three");
		shown.Clear();
		Next(6);
		Assert.DoesNotContain("Shoot with K", shown);
		Assert.Contains("Tip three", shown);
	}

	[Fact]
	public void ATipListedInTwoCategoriesCountsOnceBeforeTipsRepeat()
	{
		DynamicTipsManager tips = Tips(
			new DynamicTipsManager.TipsCategory { _name = "Basics", _tipsLocalizedKey = new List<string> { "Tip one", "Tip two" } },
			new DynamicTipsManager.TipsCategory { _name = "Combat", _tipsLocalizedKey = new List<string> { "Tip two" } });
		List<string> shown = new List<string> { tips._tmp.text };
		for (int i = 0; i < 3; i++) { Run(61); shown.Add(tips._tmp.text); }
		Assert.Equal(new[] { "Tip one", "Tip one", "Tip two", "Tip two" }, shown.OrderBy(t => t));
	}

	[Fact]
	public void ARegionTitleShowsWhenThePlayerWalksInAndNotTwiceInARow()
	{
		JobScene.Player(Vector3.zero);
		GameObject managerGo = JobScene.Go("ZoneTexts", null, false);
		ZoneTextManager zones = managerGo.AddComponent<ZoneTextManager>();
		ZoneTextManager.TitleText Title(ZoneTextManager.TitleTextType type)
		{
			GameObject sequence = JobScene.Go(type + "Sequence", null, false);
			return new ZoneTextManager.TitleText { _type = type, _sequence = sequence, _titleText = JobScene.Text<TextMeshPro>(sequence, "Title"), _subtitleText = JobScene.Text<TextMeshPro>(sequence, "Subtitle"), _optionalText = JobScene.Text<TextMeshPro>(sequence, "Optional") };
		}
		ZoneTextManager.TitleText region = Title(ZoneTextManager.TitleTextType.REGION), ability = Title(ZoneTextManager.TitleTextType.ABILITY);
		zones._titleTexts = new[] { region, ability };
		managerGo.SetActive(true);
		GameObject zone = JobScene.Go("Zone");
		zone.transform.position = new Vector3(10f, 0f, 0f);
		zone.AddComponent<BoxCollider2D>().isTrigger = true;
		ShowTitleTextOnTriggerEnter enter = zone.AddComponent<ShowTitleTextOnTriggerEnter>();
		enter._titleTextType = ZoneTextManager.TitleTextType.REGION;
		enter._titleTextLocKey = "Menu.Difficulty";
		enter._subtitleTextLocKey = "Menu.HARD";
		enter._optionalTextLocKey = "";
		GameObject crate = JobScene.Go("Crate");
		crate.AddComponent<Rigidbody2D>().gravityScale = 0f;
		crate.AddComponent<BoxCollider2D>();
		crate.transform.position = new Vector3(10f, 0f, 0f);
		Run(2);
		Assert.False(region._sequence.activeSelf); // only the player sets the title off

		JobScene.MovePlayer(new Vector2(10f, 0f));
		Run(2);
		Assert.True(region._sequence.activeSelf);
		Assert.Equal(new[] { "— Difficulty —", "Hard" }, new[] { region._titleText.text, region._subtitleText.text });

		GameObject gained = JobScene.Go("AbilityGained", null, false);
		ShowTitleTextOnEnable onEnable = gained.AddComponent<ShowTitleTextOnEnable>();
		onEnable._titleTextType = ZoneTextManager.TitleTextType.ABILITY;
		onEnable._titleTextLocKey = "Menu.Enabled";
		onEnable._subtitleTextLocKey = onEnable._optionalTextLocKey = "";
		gained.SetActive(true);
		Assert.False(ability._sequence.activeSelf); // one title at a time
		region._sequence.SetActive(false); // the title's sequence ends
		gained.SetActive(false);
		gained.SetActive(true);
		Assert.True(ability._sequence.activeSelf);
		Assert.Equal("Enabled", ability._titleText.text);
		ability._sequence.SetActive(false);
		gained.SetActive(false);
		gained.SetActive(true);
		Assert.False(ability._sequence.activeSelf);
	}

	[Fact]
	public void AcquiredMessagesWaitForTheOneOnScreen()
	{
		GameObject go = JobScene.Go("Acquired", null, false);
		AcquiredMessageManager manager = go.AddComponent<AcquiredMessageManager>();
		GameObject message = JobScene.Go("Message", null, false);
		AcquiredMessageManager.AcquiredMessage entry = new AcquiredMessageManager.AcquiredMessage { _type = AcquiredMessageManager.MessageType.ITEM, _message = message, _text = JobScene.Text<TextMeshProUGUI>(message, "Text"), _statusText = JobScene.Text<TextMeshProUGUI>(message, "Status") };
		manager._messages = new[] { entry };
		go.SetActive(true);
		ShowAcquiredMessage Show(string text, string second)
		{
			GameObject shower = JobScene.Go("Show", null, false);
			ShowAcquiredMessage show = shower.AddComponent<ShowAcquiredMessage>();
			show._text = text;
			show._secondText = second;
			shower.SetActive(true);
			return show;
		}
		Show("Global.CorruptedShardPiece.Acquired", "");
		Show("Global.Gun.OutOfAmmo", "Menu.HARD");
		Run(1);
		Assert.Equal(new[] { "Corrupted Shard Piece", "Acquired" }, new[] { entry._text.text, entry._statusText.text });
		message.SetActive(false);
		Run(1);
		Assert.True(message.activeSelf);
		Assert.Equal("Out of ammo Hard", entry._text.text);
	}

	[Fact]
	public void TheFrameRateShownHoldsWhileTheGameIsPaused()
	{
		GameObject go = JobScene.Go("FPS");
		ShowFPS fps = go.AddComponent<ShowFPS>();
		fps._text = go.AddComponent<TextMeshProUGUI>();
		Run(120);
		Assert.StartsWith("17.0 ms (60 fps) | heap: ", fps._text.text);
		string shown = fps._text.text;
		GameUtil.AddTimeModifier(0f);
		try { Run(10); }
		finally { GameUtil.RemoveTimeModifiers(0f); }
		Assert.Equal(shown, fps._text.text);
	}
}
