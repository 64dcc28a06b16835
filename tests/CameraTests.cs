/*
 * Tests the camera rig: how CameraContoller frames camera bounds, lets them decay and picks
 * between them by speed priority, how zoom is limited and overridden, how the player is kept on
 * screen, zoom sequences, screen shakes, vignette managers and the blur fade. Scene builds the rig
 * each test starts from: it wires the LevelLoader transitions and the tagged camera before
 * activating them, gives the player its own 4 by 2 bounds, and runs one frame so the controller
 * has seen those bounds. The shake tests switch the controller off, so only ScreenshakeManager
 * moves the camera's local position. Vignettes fills the manager's array before activating it,
 * with an optional callback for extra wiring.
 */
using System;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;

/// Job 16: the camera rig as a level holds it: a CameraContoller root with the tagged main camera
/// (tk2dCamera) under it, the player with its own bounds, and the level loader it listens to.
public class CameraTests : EngineTest
{
	/// <summary>
	/// Set by Scene and read by every test that calls it.
	/// </summary>
	GameObject player;
	CameraContoller controller;
	tk2dCamera cam;

	/// <summary>
	/// Creates the object inactive so the fields are set before CameraBounds is enabled, and
	/// returns it still inactive for the caller to activate. The box is centred on the object, so
	/// it spans its position plus or minus half the size: position (20, 0) with size (20, 12)
	/// covers x 10 to 30 and y −6 to 6. Bounds decay over one second once disabled.
	/// </summary>
	static CameraBounds Bounds(Transform parent, Vector3 position, Vector3 size)
	{
		GameObject go = Inactive("Bounds", parent);
		go.transform.position = position;
		CameraBounds bounds = go.AddComponent<CameraBounds>();
		bounds._cameraBounds = new Bounds(Vector3.zero, size);
		bounds._boundDecayTime = 1f;
		return bounds;
	}

	void Scene()
	{
		GameObject loader = Inactive("LevelLoader");
		LevelLoader ll = loader.AddComponent<LevelLoader>();
		// The loader only needs its two transitions here, wired while it is inactive.
		ll._whiteTransitionIn = Inactive("In", loader.transform).AddComponent<SequentiableBehaviour>();
		ll._whiteTransitionOut = Inactive("Out", loader.transform).AddComponent<SequentiableBehaviour>();
		loader.SetActive(true);

		player = new GameObject("Player");
		player.tag = "Player";
		player.AddComponent<Rigidbody2D>().gravityScale = 0f;

		GameObject rig = Inactive("CameraRig");
		controller = rig.AddComponent<CameraContoller>();
		GameObject camGo = new GameObject("Camera");
		camGo.tag = "MainCamera";
		// worldPositionStays is false, so the camera sits at the rig's origin and any local offset
		// is shake alone.
		camGo.transform.SetParent(rig.transform, false);
		camGo.AddComponent<Camera>();
		cam = camGo.AddComponent<tk2dCamera>();
		rig.SetActive(true);

		// The player's own bounds span x −2 to 2 and y −1 to 1 around it.
		Bounds(player.transform, Vector3.zero, new Vector3(4f, 2f, 0f)).gameObject.SetActive(true);
		Run(1);
	}

	[Fact]
	public void CameraFramesThePlayerAndRoomBoundsThenDriftsBackWhenTheRoomBoundsGo()
	{
		Scene();
		CameraBounds room = Bounds(null, new Vector3(20f, 0f, 0f), new Vector3(20f, 12f, 0f));
		room.gameObject.SetActive(true);
		Run(300);
		// Bounds x -2..30, y -6..6: center 14 pulled 20% toward the player's bounds; zoom from the
		// 16-unit half width with a 10% buffer.
		Assert.Equal(11.2f, controller.transform.position.x, 2);
		Assert.Equal(0f, controller.transform.position.y, 2);
		// The half width is 16, so 16 / 1920 × 100 × 2 × 1.1 ≈ 1.833 and the expected zoom is
		// about 0.545.
		Assert.Equal(1f / (16f / 1920f * 100f * 2f * 1.1f), cam.ZoomFactor, 2);

		room.gameObject.SetActive(false);
		// One frame after the room bounds go, the camera has barely moved, and the room's bounds
		// sit in decayingBounds.
		Run(1);
		Assert.True(controller.transform.position.x > 10f);
		Assert.Single(controller.decayingBounds);
		// After 300 frames the decay is over: the list is empty, the camera is back on the player
		// at x 0 and the zoom is back to 1.
		Run(300);
		Assert.Empty(controller.decayingBounds);
		Assert.Equal(0f, controller.transform.position.x, 2);
		Assert.Equal(1f, cam.ZoomFactor, 3);
	}

	[Fact]
	public void CameraFollowsAtFullSpeedWhenBoundsReturnAfterAllHadDecayed()
	{
		Scene();
		GameObject own = player.GetComponentInChildren<CameraBounds>().gameObject;
		// With its only bounds off for 120 frames, nothing is left for the camera to frame.
		own.SetActive(false);
		Run(120);
		player.transform.position = new Vector3(5f, 0f, 0f);
		own.SetActive(true);
		Run(60);
		// Once the bounds come back, the camera is expected to reach the moved player within 60
		// frames.
		Assert.Equal(5f, controller.transform.position.x, 1);
	}

	[Fact]
	public void ZoomIsClampedAndTheLargestMaxZoomOverrideWinsEvenBelowTheMaximum()
	{
		Scene();
		Run(120);
		Assert.Equal(1f, cam.ZoomFactor, 3);
		// Both overrides are active together, and the larger value, 0.8, is expected to win.
		controller.AddMaxZoomChange(0.8f);
		controller.AddMaxZoomChange(0.6f);
		Run(300);
		Assert.Equal(0.8f, cam.ZoomFactor, 3);
		// Once 0.8 is removed, the 0.6 override is expected to take over.
		controller.RemoveMaxZoomChange(0.8f);
		Run(300);
		Assert.Equal(0.6f, cam.ZoomFactor, 3);
		// A box 400 units wide would need a zoom below the minimum, so the zoom is expected to
		// clamp to _minZoom.
		Bounds(null, Vector3.zero, new Vector3(400f, 10f, 0f)).gameObject.SetActive(true);
		Run(300);
		Assert.Equal(controller._minZoom, cam.ZoomFactor, 3);
	}

	[Fact]
	public void AnInstantMaxZoomChangeIsLiftedWhenDisabled()
	{
		Scene();
		GameObject go = Inactive("MaxZoom");
		ChangeMaxZoom change = go.AddComponent<ChangeMaxZoom>();
		change._maxZoom = 0.6f;
		// An interpolation time of zero makes the change instant.
		change._interpTime = 0f;
		go.SetActive(true);
		Run(300);
		Assert.Equal(0.6f, cam.ZoomFactor, 3);
		// Disabling the component is expected to lift its override and return the zoom to 1.
		go.SetActive(false);
		Run(300);
		Assert.Equal(1f, cam.ZoomFactor, 3);
	}

	[Fact]
	public void LowestSpeedPriorityWinsAndTiesTakeTheFasterBounds()
	{
		Scene();
		CameraBounds still = Bounds(null, new Vector3(20f, 0f, 0f), new Vector3(20f, 12f, 0f));
		// A speed modifier of zero makes these bounds unable to move the camera on their own.
		still._cameraSpeedModifier = 0f;
		still.gameObject.SetActive(true);
		Run(60);
		Assert.True(controller.transform.position.x > 5f, "tie with the player's bounds: the faster one moves the camera");

		// The still bounds are disabled and left to decay for 300 frames before their priority
		// changes.
		still.gameObject.SetActive(false);
		Run(300);
		float x = controller.transform.position.x;
		// A priority below the player's bounds makes these zero-speed bounds win, so the camera is
		// expected to stay exactly where it was.
		still._speedPriority = -1;
		still.gameObject.SetActive(true);
		Run(60);
		Assert.Equal(x, controller.transform.position.x);
	}

	[Fact]
	public void PlayerIsKeptInsideTheScreenEdgeOnlyWhileForced()
	{
		Scene();
		player.transform.position = new Vector3(100f, 0f, 0f);
		Run(1);
		// With the player 100 units out, the camera is expected to sit so the player is 0.425
		// screen widths from its centre.
		float edge = 0.425f * cam.ScreenExtents.width;
		Assert.Equal(100f - edge, controller.transform.position.x, 3);

		// With forcing off, the camera is expected to lag more than a unit behind that edge.
		controller.forcePlayerInCamera = false;
		player.transform.position = new Vector3(200f, 0f, 0f);
		Run(1);
		Assert.True(controller.transform.position.x < 200f - edge - 1f);
	}

	[Fact]
	public void ZoomSequenceEasesTheZoomAndCompletes()
	{
		Scene();
		GameObject go = Inactive("Zoom");
		CameraZoomSequence zoom = go.AddComponent<CameraZoomSequence>();
		zoom._camera = cam;
		zoom._time = 1f;
		zoom._initialZoom = 1f;
		zoom._finalZoom = 0.5f;
		int completed = 0;
		zoom.SequenceCompleted += s => completed++;
		// The controller is off so it cannot overwrite the zoom the sequence sets.
		controller.enabled = false;
		go.SetActive(true);
		Run(30);
		// At 30 frames into the one-second zoom, the expected value is half way between 1 and 0.5.
		Assert.Equal(0.75f, cam.ZoomFactor, 2);
		Assert.Equal(0, completed);
		Run(31);
		Assert.Equal(0.5f, cam.ZoomFactor, 3);
		Assert.True(completed > 0);
	}

	/// <summary>
	/// Builds the scene, turns the controller off and puts the shake manager on the rig, so the
	/// camera's local position moves only by shake.
	/// </summary>
	ScreenshakeManager Shaker()
	{
		Scene();
		controller.enabled = false;
		return controller.gameObject.AddComponent<ScreenshakeManager>();
	}

	/// <summary>
	/// Sets the shake's time, intensity and max-intensity time while it is inactive, then activates
	/// it.
	/// </summary>
	static ScreenShake Shake(float time, float intensity, float maxIntensityTime = 0f)
	{
		GameObject go = Inactive("Shake");
		ScreenShake shake = go.AddComponent<ScreenShake>();
		shake._Time = time;
		shake._intensity = intensity;
		shake._maxIntensityTime = maxIntensityTime;
		go.SetActive(true);
		return shake;
	}

	[Fact]
	public void ShakeMovesTheCameraWithinItsIntensityAndStopsAfterItsTime()
	{
		Shaker();
		Run(1);
		Shake(0.5f, 1f);
		float largest = 0f;
		// Samples the camera's local offset for 25 frames and keeps the largest.
		for (int i = 0; i < 25; i++)
		{
			Run(1);
			largest = Math.Max(largest, cam.transform.localPosition.magnitude);
		}
		// Divided by zoom 1 times the dampening 2.
		Assert.InRange(largest, 0.01f, 0.5f);
		// Ten more frames pass the half-second shake, and the offset is expected back at zero.
		Run(10);
		Assert.Equal(Vector3.zero, cam.transform.localPosition);
	}

	[Fact]
	public void EndlessShakeLosesItsIntensityOverTheMaxIntensityTime()
	{
		Shaker();
		Run(1);
		// A time of zero gives a shake with no end, so only the 0.35 max-intensity time brings its
		// intensity down.
		ScreenShake shake = Shake(0f, 1f, 0.35f);
		Run(10);
		Assert.True(shake.realIntensity > 0f);
		Run(60);
		Assert.Equal(0f, shake.realIntensity);
		Run(5);
		Assert.Equal(Vector3.zero, cam.transform.localPosition);
		Assert.True(shake.screenshakeDisplacement == Vector2.zero);
	}

	[Fact]
	public void ShakeByDistanceScalesWithThePlayersDistance()
	{
		Shaker();
		GameObject go = Inactive("Quake");
		ScreenShakeByDistance byDistance = go.AddComponent<ScreenShakeByDistance>();
		byDistance._minIntensity = 0.2f;
		byDistance._maxIntensity = 1f;
		go.SetActive(true);
		// ScreenShakeByDistance is expected to have put a ScreenShake on its own object, and that
		// shake's intensity is read back below.
		ScreenShake shake = go.GetComponent<ScreenShake>();
		player.transform.position = new Vector3(10f, 0f, 0f);
		Run(1);
		// The player is 10 units away here, and the intensity is expected at 0.8 within the 0.2 to
		// 1 range.
		Assert.Equal(0.8f, shake._intensity, 4);
		player.transform.position = new Vector3(40f, 0f, 0f);
		Run(1);
		// At 40 units the intensity is expected to bottom out at the 0.2 minimum.
		Assert.Equal(0.2f, shake._intensity, 4);
		Run(120);
		float largest = 0f;
		for (int i = 0; i < 10; i++)
		{
			Run(1);
			largest = Math.Max(largest, cam.transform.localPosition.magnitude);
		}
		Assert.True(largest > 0f, "the shake it made has no end time");

		// With the minimum and maximum distance both 10, the player at 10 is expected to get the
		// full intensity of 1.
		byDistance._minDistance = byDistance._maxDistance = 10f;
		player.transform.position = new Vector3(10f, 0f, 0f);
		Run(1);
		Assert.Equal(1f, shake._intensity, 4);
	}

	VignetteManager Vignettes(params VignetteManager.VignetteType[] types)
	{
		return Vignettes(null, types);
	}

	/// <summary>
	/// Each entry gets an inactive child named after its type; the callback runs before activation
	/// so fades can be attached first.
	/// </summary>
	VignetteManager Vignettes(Action<VignetteManager> before, params VignetteManager.VignetteType[] types)
	{
		GameObject go = Inactive("Vignettes");
		VignetteManager manager = go.AddComponent<VignetteManager>();
		manager._vignettes = new VignetteManager.Vignette[types.Length];
		for (int i = 0; i < types.Length; i++)
		{
			manager._vignettes[i]._type = types[i];
			manager._vignettes[i]._vignette = Inactive(types[i].ToString(), go.transform);
		}
		if (before != null) before(manager);
		go.SetActive(true);
		return manager;
	}

	/// <summary>
	/// Returns the object of the first entry with that type.
	/// </summary>
	static GameObject Shown(VignetteManager manager, VignetteManager.VignetteType type)
	{
		return Array.Find(manager._vignettes, v => v._type == type)._vignette;
	}

	[Fact]
	public void FlashVignettesShowByTypeAndHurtVignettesFollowHealth()
	{
		Scene();
		VignetteManager manager = Vignettes(VignetteManager.VignetteType.SHIELD_DMG, VignetteManager.VignetteType.SHIELD_BREAK,
			VignetteManager.VignetteType.HURT_1, VignetteManager.VignetteType.HURT_2, VignetteManager.VignetteType.HURT_3);
		// SHIELD_DMG is shown first, so the flash below has to replace it.
		manager.ShowVignette(VignetteManager.VignetteType.SHIELD_DMG);
		GameObject flash = Inactive("Flash");
		flash.AddComponent<FlashVignette>()._type = VignetteManager.VignetteType.SHIELD_BREAK;
		flash.SetActive(true);
		Assert.True(Shown(manager, VignetteManager.VignetteType.SHIELD_BREAK).activeSelf);
		Assert.False(Shown(manager, VignetteManager.VignetteType.SHIELD_DMG).activeSelf);
		// HEAL has no entry in the array built above.
		manager.ShowVignette(VignetteManager.VignetteType.HEAL);

		GameObject pawnGo = Inactive("Pawn");
		Pawn pawn = pawnGo.AddComponent<Pawn>();
		pawnGo.AddComponent<FlashVignetteOnHealthChange>()._pawn = pawn;
		// Wired while inactive so FlashVignetteOnHealthChange has its pawn before it is enabled.
		pawnGo.SetActive(true);
		Run(1);
		// Builds a string of the hurt levels currently shown, so "23" means HURT_2 and HURT_3 are
		// both on.
		Func<string> hurt = () => (Shown(manager, VignetteManager.VignetteType.HURT_1).activeSelf ? "1" : "")
			+ (Shown(manager, VignetteManager.VignetteType.HURT_2).activeSelf ? "2" : "")
			+ (Shown(manager, VignetteManager.VignetteType.HURT_3).activeSelf ? "3" : "");
		pawn.health = 80f;
		Assert.Equal("1", hurt());
		pawn.health = 30f;
		Assert.Equal("2", hurt());
		pawn.health = 10f;
		Assert.Equal("23", hurt());
		// Raising health back to 90 is expected to leave the shown hurt vignettes as they are.
		pawn.health = 90f;
		Assert.Equal("23", hurt());
	}

	static FadeEverything Fade(GameObject target, FadeEverything.FadeType type)
	{
		// A fade that targets its own object, disabled until the manager starts it.
		FadeEverything fade = target.AddComponent<FadeEverything>();
		fade._fadeType = type;
		fade._targets.Add(target);
		fade.enabled = false;
		return fade;
	}

	[Fact]
	public void FadeVignettesDriveOnlyTheirOwnFade()
	{
		Scene();
		tk2dSprite sprite = null;
		VignetteManager manager = Vignettes(m =>
		{
			GameObject vignette = m._vignettes[0]._vignette;
			sprite = vignette.AddComponent<tk2dSprite>();
			// Only entry 0 exists, and it gets a fade in and a fade out on its own sprite.
			m._vignettes[0]._fadeIn = Fade(vignette, FadeEverything.FadeType.FADE_IN_ZERO_TO_ONE);
			m._vignettes[0]._fadeOut = Fade(vignette, FadeEverything.FadeType.FADE_OUT_ONE_TO_ZERO);
		}, VignetteManager.VignetteType.SKILL);
		Run(1);

		manager.FadeInVignette(VignetteManager.VignetteType.SKILL, 0.5f, 0f);
		Run(15);
		// Fifteen frames into the half-second fade in, the alpha is expected to be partway.
		Assert.InRange(sprite.color.a, 0.3f, 0.7f);
		Run(20);
		Assert.Equal(1f, sprite.color.a, 3);
		manager.FadeOutVignette(VignetteManager.VignetteType.SKILL, 0.5f, 0f);
		Run(35);
		Assert.Equal(0f, sprite.color.a, 3);
		// Fading out is expected to leave the alpha at zero but the vignette object active.
		Assert.True(sprite.gameObject.activeSelf);
	}

	[Fact]
	public void DamageFlashesTheCameraVignetteForItsFlashTime()
	{
		Scene();
		VignetteAndChromaticAberration effect = cam.gameObject.AddComponent<VignetteAndChromaticAberration>();
		// The resting vignette the flash is expected to return to: intensity 0.1, black.
		effect.intensity = 0.1f;
		effect.vignetteColor = Color.black;
		cam.gameObject.AddComponent<CameraVignetteManager>()._lerpTime = 0.2f;

		GameObject pawnGo = Inactive("Pawn");
		Pawn pawn = pawnGo.AddComponent<Pawn>();
		FlashVignetteWhenDamaged flash = pawnGo.AddComponent<FlashVignetteWhenDamaged>();
		flash._pawn = pawn;
		flash._flashTime = 0.5f;
		flash._vignetteSetup = new CameraVignetteManager.VignetteSetup(0.6f, Color.red, -1f);
		pawnGo.SetActive(true);
		Run(1);

		// A drop in health counts as damage, and the vignette is expected to lerp toward 0.6 red
		// over the 0.2-second lerp time.
		pawn.health = 50f;
		Run(6);
		Assert.InRange(effect.intensity, 0.2f, 0.5f);
		Run(10);
		Assert.Equal(0.6f, effect.intensity, 3);
		Assert.Equal(Color.red, effect.vignetteColor);
		// After the half-second flash it is expected back at the resting intensity and colour.
		Run(30);
		Assert.Equal(0.1f, effect.intensity, 3);
		Assert.Equal(Color.black, effect.vignetteColor);

		// Health going up is not damage, so no flash is expected.
		pawn.health = 70f;
		Run(20);
		Assert.Equal(0.1f, effect.intensity, 3);
	}

	[Fact]
	public void BlurFadesOutBeforeTheEffectIsDisabledAndComesBackWhole()
	{
		Scene();
		MotionBlur blur = cam.gameObject.AddComponent<MotionBlur>();
		blur.blurAmount = 0.8f;
		GameObject go = Inactive("Blur");
		CameraBlurManager manager = go.AddComponent<CameraBlurManager>();
		manager._motionBlur = blur;
		go.SetActive(true);
		Run(1);
		// Thirty frames in, the blur is expected at half its 0.8 amount with the effect still
		// enabled.
		manager.DisableBlur();
		Run(30);
		Assert.Equal(0.4f, blur.blurAmount, 2);
		Assert.True(blur.enabled);
		// Once the amount reaches zero, the effect itself is expected to be disabled.
		Run(32);
		Assert.Equal(0f, blur.blurAmount);
		Assert.False(blur.enabled);
		// EnableBlur is expected to restore the full 0.8 at once, with no frame run.
		manager.EnableBlur();
		Assert.Equal(0.8f, blur.blurAmount);
		Assert.True(blur.enabled);
	}
}
