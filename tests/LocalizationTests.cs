using System.Collections.Generic;
using SmartLocalization;
using SmartLocalization.Editor;
using TMPro;
using UnityEngine;
using Xunit;

public class LocalizationTests : FreshGameTest
{
	static T Label<T>(System.Action<T> setup) where T : Component
	{
		GameObject go = Inactive(typeof(T).Name);
		go.AddComponent<TextMeshProUGUI>();
		setup(go.AddComponent<T>());
		go.SetActive(true);
		return go.GetComponent<T>();
	}

	[Fact]
	public void ChangingTheLanguageShowsTheShippedTextsOfThatLanguage()
	{
		new GameObject("Language").AddComponent<ChangeLanguageOnStart>()._language = "fr";
		TextMeshProUGUI text = Label<LocalizedTextWithController>(l => { l._defaultKey = "Global.Loading"; l.localizedKeyMapping = new LocalizedTextWithController.LocalizedKeyMap[0]; }).GetComponent<TextMeshProUGUI>();
		Run(1);
		Assert.Equal("fr", LanguageManager.Instance.LoadedLanguage);
		Assert.Equal("Chargement...", text.text);

		Saves.saveOptions.subtitleLanguage = SubtitleLanguage.ENGLISH;
		Saves.saveOptions.UpdateLanguage();
		Assert.Equal("Loading...", text.text);
	}

	[Fact]
	public void LocalizedTextsPickTheirKeyAndSizeAndRefreshWhenFlagsOrLanguageChange()
	{
		new LoaderWorld();
		GameObject pause = new GameObject("PauseScreen");
		pause.AddComponent<PauseScreen>().enabled = false;
		new GameObject("Glyphs").AddComponent<ControllerGlyphs>();
		LocalizedTextWithGlyph glyph = Label<LocalizedTextWithGlyph>(l => { l._localizedKey = "Menu.Enabled"; l._optionalLocalizedKey = "Menu.Disabled"; });
		TextMeshProUGUI flagText = Label<FlagDependentLocalizedText>(l =>
		{
			l._onText = "Menu.Enabled";
			l._offText = "Menu.Off";
			l._completeFlags = new[] { GameFlag.INTRO_DONE };
			l._incompleteFlags = new[] { GameFlag.ABILITY_GUN };
		}).GetComponent<TextMeshProUGUI>();
		GameObject sized = Inactive("Sized");
		TextMesh mesh = sized.AddComponent<TextMesh>();
		mesh.fontSize = 32;
		ResizingLocalizedText resizing = sized.AddComponent<ResizingLocalizedText>();
		resizing._localizedKey = "Global.Loading";
		resizing._sizeLanguagePairs.Add(new ResizingLocalizedText.SizeLanguagePair { _language = SubtitleLanguage.FRENCH, _size = 20 });
		sized.SetActive(true);
		Run(1);
		Assert.Equal("Enabled", glyph.GetComponent<TextMeshProUGUI>().text);
		Assert.Equal("Off", flagText.text);
		Assert.Equal(32, mesh.fontSize);

		LanguageManager.Instance.ChangeLanguage("fr");
		Assert.Equal("Activé", glyph.GetComponent<TextMeshProUGUI>().text);
		Assert.Equal("Chargement...", mesh.text);
		Assert.Equal(20, mesh.fontSize);
		glyph.SetUseOptionalKey(true);
		Saves.currentSaveGame.AddFlag(GameFlag.INTRO_DONE);
		Assert.Equal("Désactivé", glyph.GetComponent<TextMeshProUGUI>().text);
		flagText.gameObject.SetActive(false);
		flagText.gameObject.SetActive(true);
		Assert.Equal("Activé", flagText.text);
		Saves.currentSaveGame.AddFlag(GameFlag.ABILITY_GUN);
		flagText.gameObject.SetActive(false);
		flagText.gameObject.SetActive(true);
		Assert.Equal("Désactivé", flagText.text);

		LanguageManager.Instance.ChangeLanguage("en");
		Assert.Equal(32, mesh.fontSize);
		AssertNoException();
	}
}
