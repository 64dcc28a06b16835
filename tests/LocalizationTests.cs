/*
 * These tests build localized text components and check that they show the shipped text of the
 * loaded language. Each test changes the language through ChangeLanguageOnStart, through the save
 * options' UpdateLanguage, or through LanguageManager.ChangeLanguage directly. Label puts a
 * TextMeshProUGUI on a new object before Part adds the component, and Reenable toggles an object
 * so its component picks its text again.
 */
using SmartLocalization;
using SmartLocalization.Editor;
using TMPro;
using UnityEngine;
using Xunit;

public class LocalizationTests : FreshGameTest
{
	static TextMeshProUGUI Label<T>(System.Action<T> setup) where T : Component
	{
		GameObject go = new GameObject(typeof(T).Name);
		// The text component is added first so it is already on the object when Part adds T.
		TextMeshProUGUI text = go.AddComponent<TextMeshProUGUI>();
		Part(setup, go);
		return text;
	}

	static void Reenable(Component part)
	{
		part.gameObject.SetActive(false);
		part.gameObject.SetActive(true);
	}

	[Fact]
	public void ChangingTheLanguageShowsTheShippedTextsOfThatLanguage()
	{
		Part<ChangeLanguageOnStart>(c => c._language = "fr");
		TextMeshProUGUI text = Label<LocalizedTextWithController>(l => { l._defaultKey = "Global.Loading"; l.localizedKeyMapping = new LocalizedTextWithController.LocalizedKeyMap[0]; });
		Run(1);
		Assert.Equal("fr", LanguageManager.Instance.LoadedLanguage);
		Assert.Equal("Chargement...", text.text);

		// Changing the subtitle language in the save options takes effect only through
		// UpdateLanguage.
		Saves.saveOptions.subtitleLanguage = SubtitleLanguage.ENGLISH;
		Saves.saveOptions.UpdateLanguage();
		Assert.Equal("Loading...", text.text);
	}

	[Fact]
	public void ALanguageChangeReachesTheListenersSubscribedAfterTheWindowTitle()
	{
		Part<LocalizedWindowsTitle>(t => t._localizedKey = "Global.Loading");
		TextMeshProUGUI text = Label<LocalizedTextWithController>(l => { l._defaultKey = "Global.Loading"; l.localizedKeyMapping = new LocalizedTextWithController.LocalizedKeyMap[0]; });
		Run(1);

		Saves.saveOptions.subtitleLanguage = SubtitleLanguage.FRENCH;
		Saves.saveOptions.UpdateLanguage();
		Assert.Equal("Chargement...", text.text);
		// The window title subscribes first, and the label's later listener must still be updated
		// with no exception thrown.
		AssertNoException();
	}

	[Fact]
	public void LocalizedTextsPickTheirKeyAndSizeAndRefreshWhenFlagsOrLanguageChange()
	{
		new LoaderWorld();
		new GameObject("PauseScreen").AddComponent<PauseScreen>().enabled = false;
		new GameObject("Glyphs").AddComponent<ControllerGlyphs>();
		TextMeshProUGUI glyph = Label<LocalizedTextWithGlyph>(l => { l._localizedKey = "Menu.Enabled"; l._optionalLocalizedKey = "Menu.Disabled"; });
		TextMeshProUGUI flagText = Label<FlagDependentLocalizedText>(l =>
		{
			l._onText = "Menu.Enabled";
			l._offText = "Menu.Off";
			l._completeFlags = new[] { GameFlag.INTRO_DONE };
			l._incompleteFlags = new[] { GameFlag.ABILITY_GUN };
		});
		GameObject sized = new GameObject("Sized");
		TextMesh mesh = sized.AddComponent<TextMesh>();
		mesh.fontSize = 32;
		Part<ResizingLocalizedText>(r =>
		{
			r._localizedKey = "Global.Loading";
			r._sizeLanguagePairs.Add(new ResizingLocalizedText.SizeLanguagePair { _language = SubtitleLanguage.FRENCH, _size = 20 });
		}, sized);
		Run(1);
		Assert.Equal("Enabled", glyph.text);
		// INTRO_DONE is not yet set, so the flag text shows its off key.
		Assert.Equal("Off", flagText.text);

		LanguageManager.Instance.ChangeLanguage("fr");
		Assert.Equal("Activé", glyph.text);
		Assert.Equal("Chargement...", mesh.text);
		// The French size pair replaces the font size of 32 with 20.
		Assert.Equal(20, mesh.fontSize);
		glyph.GetComponent<LocalizedTextWithGlyph>().SetUseOptionalKey(true);
		Saves.currentSaveGame.AddFlag(GameFlag.INTRO_DONE);
		Assert.Equal("Désactivé", glyph.text);
		Reenable(flagText);
		// With INTRO_DONE set and ABILITY_GUN missing, the on key is shown, but only after the
		// object is re-enabled.
		Assert.Equal("Activé", flagText.text);
		Saves.currentSaveGame.AddFlag(GameFlag.ABILITY_GUN);
		Reenable(flagText);
		Assert.Equal("Désactivé", flagText.text);

		LanguageManager.Instance.ChangeLanguage("en");
		// Back in English, the font size returns to its first value of 32.
		Assert.Equal(32, mesh.fontSize);
		AssertNoException();
	}
}
