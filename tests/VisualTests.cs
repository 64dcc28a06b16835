using UnityEngine;
using Xunit;

/// Job 21: the visual parts on the renderer stand-in: colours on tk2d sprites, parallax layers
/// following the camera, recolouring through property blocks and shader parameters.
public class VisualTests : EngineTest
{
	static tk2dCamera MainCamera()
	{
		GameObject go = new GameObject("Camera");
		go.tag = "MainCamera";
		go.AddComponent<Camera>();
		return go.AddComponent<tk2dCamera>();
	}

	static void Same(Color expected, Color actual)
	{
		Assert.True(expected == actual, "expected " + expected + ", got " + actual);
	}

	[Fact]
	public void BaseColourPartsEaseTheSpriteThroughItsColourManager()
	{
		GameObject go = new GameObject("Monster");
		tk2dSprite sprite = go.AddComponent<tk2dSprite>();
		go.AddComponent<Tk2dColorManager>();
		Tk2dChangeBaseColor tint = Inactive("Tint").AddComponent<Tk2dChangeBaseColor>();
		tint._sprite = sprite;
		tint._newBaseColor = new Color(1f, 0.5f, 0f, 1f);
		Run(1);

		tint.gameObject.SetActive(true);
		Same(Color.white, sprite.color);
		Run(10);
		Assert.InRange(sprite.color.g, 0.51f, 0.99f);
		Run(25);
		Same(new Color(1f, 0.5f, 0f, 1f), sprite.color);
		tint.gameObject.SetActive(false);
		Run(35);
		Same(Color.white, sprite.color);

		GameObject glow = Inactive("Glow");
		tk2dSprite glowSprite = glow.AddComponent<tk2dSprite>();
		glowSprite.color = new Color(0.5f, 0.5f, 0.5f, 1f);
		glow.AddComponent<Tk2dAdditiveColorManager>();
		glow.SetActive(true);
		glowSprite.AddBaseColor(new Color(0.25f, 0f, 0f, 0f));
		Run(35);
		Same(new Color(0.75f, 0.5f, 0.5f, 1f), glowSprite.color);
	}

	[Fact]
	public void FadeOverTimeEndsAtARelativeAlphaAndStopsTheColourManager()
	{
		GameObject go = Inactive("Smoke");
		tk2dSprite sprite = go.AddComponent<tk2dSprite>();
		sprite.color = new Color(1f, 1f, 1f, 0.8f);
		Tk2dColorManager manager = go.AddComponent<Tk2dColorManager>();
		Tk2dFadeOverTime fade = go.AddComponent<Tk2dFadeOverTime>();
		fade._finalAlpha = 0.5f;
		fade._fadeTime = 1f;
		go.SetActive(true);
		manager.enabled = true;
		Run(31);
		Assert.Equal(0.6f, sprite.color.a, 2);
		Run(40);
		Assert.Equal(0.4f, sprite.color.a, 4);
		Assert.False(manager.enabled);
		Assert.False(fade.enabled);
	}

	[Fact]
	public void ParallaxLayerFollowsTheCameraByItsRateScalesWithZoomAndHidesFarSprites()
	{
		tk2dCamera cam = MainCamera();
		GameObject player = new GameObject("Player");
		player.tag = "Player";
		Transform center = new GameObject("Center").transform;
		center.position = new Vector3(2f, 0f, 0f);
		GameObject layer = Inactive("Layer");
		layer.transform.position = new Vector3(3f, 1f, 5f);
		GameObject tree = new GameObject("Tree");
		tree.transform.SetParent(layer.transform, false);
		tree.transform.localPosition = new Vector3(20f, 0f, 0f);
		tk2dSprite treeSprite = tree.AddComponent<tk2dSprite>();
		ParallaxObject parallax = layer.AddComponent<ParallaxObject>();
		parallax._parallaxCenter = center;
		parallax._parallaxRate = new Vector2(0.5f, 0.25f);
		parallax._scaleParallaxRate = 0.5f;
		parallax._disableDistance = 5f;
		parallax._removeIntialCheckDelay = true;
		layer.SetActive(true);
		Run(1);

		cam.transform.position = new Vector3(12f, 4f, -10f);
		cam.ZoomFactor = 2f;
		Run(1);
		Assert.Equal(new Vector3(8f, 2f, 5f), layer.transform.position);
		Assert.Equal(2f / 3f, layer.transform.localScale.x, 4);
		Run(5);
		Assert.False(treeSprite.CachedRenderer.enabled);
		player.transform.position = tree.transform.position + new Vector3(3f, 0f, 0f);
		Run(5);
		Assert.True(treeSprite.CachedRenderer.enabled);
	}

	[Fact]
	public void RecolouringSetsSwapColoursOnTheRendererAndTheShaderOnItsMaterial()
	{
		Material shared = new Material(Shader.Find("Sprites/Default"));
		GameObject elite = Inactive("Elite");
		tk2dSprite eliteSprite = elite.AddComponent<tk2dSprite>();
		eliteSprite.CachedRenderer.sharedMaterial = shared;
		EliteRecoloring recolor = elite.AddComponent<EliteRecoloring>();
		recolor._sprite = eliteSprite;
		recolor.baseColor2 = Color.green;
		recolor.swapColor1 = Color.yellow;
		recolor.swapColor3 = Color.cyan;
		elite.SetActive(true);
		MaterialPropertyBlock block = new MaterialPropertyBlock();
		eliteSprite.CachedRenderer.GetPropertyBlock(block);
		Assert.Equal(Color.green, block.GetColor("_GBaseColor"));
		Assert.Equal(Color.yellow, block.GetColor("_RSwapColor"));
		Assert.Equal(Color.cyan, block.GetColor("_BSwapColor"));
		Assert.False(shared.HasProperty("_RSwapColor"));

		GameObject character = Inactive("Character");
		tk2dSprite body = Inactive("Body", character.transform).AddComponent<tk2dSprite>();
		body.gameObject.SetActive(true);
		body.CachedRenderer.sharedMaterial = shared;
		RecolorCharacterSimple simple = character.AddComponent<RecolorCharacterSimple>();
		simple._sprites = new tk2dBaseSprite[] { body };
		simple.colorB = Color.magenta;
		simple._shader = Shader.Find("ProjectRed/CharacterSimpleWithSwap");
		character.SetActive(true);
		Run(1);
		body.CachedRenderer.GetPropertyBlock(block);
		Assert.Equal(Color.magenta, block.GetColor("_BBaseColor"));
		Assert.Equal(Color.red, block.GetColor("_RBaseColor"));
		Assert.Same(simple._shader, shared.shader);
	}

	[Fact]
	public void ShaderParametersFollowTimeAndTheCorruptionIntensity()
	{
		GameObject water = Inactive("Water");
		MeshRenderer renderer = water.AddComponent<MeshRenderer>();
		renderer.sharedMaterial = new Material(Shader.Find("Water"));
		PushElapsedTimeToShader push = water.AddComponent<PushElapsedTimeToShader>();
		push._offset = 3f;
		push._timeModifier = 2f;
		water.SetActive(true);
		Assert.Equal(3f, renderer.material.GetFloat("_ElapsedTime"));
		Run(30);
		Assert.Equal(3f + 2f * 0.5f, renderer.material.GetFloat("_ElapsedTime"), 3);
		renderer.enabled = false;
		Run(30);
		renderer.enabled = true;
		Run(2);
		Assert.InRange(renderer.material.GetFloat("_ElapsedTime"), 3f + 2f * 1f - 0.1f, 3f + 2f * 1f + 0.1f);

		tk2dCamera cam = MainCamera();
		CorruptionEffect effect = cam.gameObject.AddComponent<CorruptionEffect>();
		effect._material = new Material(Shader.Find("Corruption"));
		effect._preProcessMaterial = new Material(Shader.Find("CorruptionPre"));
		Run(2);
		Assert.False(effect._material.HasProperty("_Intensity"));
		effect._intensity = 0.7f;
		Run(2);
		Assert.Equal(0.7f, effect._material.GetFloat("_Intensity"));
		Assert.NotNull(effect._material.GetTexture("_DistortionMap"));
		Assert.InRange(effect._preProcessMaterial.GetFloat("_Intensity"), 0.01f, 0.03f);
	}
}
