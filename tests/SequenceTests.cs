/*
 * Tests of the sequence parts: PlaySequence runs lists of SequentiableBehaviour parts phase by
 * phase, each part switched on by activating its object; the single sequence parts (translation,
 * rotation, scale, fades, lift, death) are checked for how they start, restart and end; trigger
 * parts react to colliders moving in and out of trigger areas; and the Delayed parts act after
 * their times. Every part is built on an inactive object so its fields are set before it starts,
 * and time advances only through Run. Completion is observed through SequenceCompleted and similar
 * events counted in locals.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

/// Job 20: sequences run by PlaySequence phase after phase, trigger parts fed by the physics
/// stand-in's trigger messages, and the Delayed* parts on Invoke.
public class SequenceTests : EngineTest
{
	/// <summary>
	/// Puts the part on an inactive object so its fields can be filled before it runs.
	/// </summary>
	static T Part<T>(string name) where T : Component
	{
		return Inactive(name).AddComponent<T>();
	}

	/// <summary>
	/// Each array becomes one phase, in the order given; all parts of a phase run together, and the
	/// next phase starts once the current one is done.
	/// </summary>
	static PlaySequence Sequence(params SequentiableBehaviour[][] phases)
	{
		PlaySequence play = Part<PlaySequence>("Sequence");
		foreach (SequentiableBehaviour[] phase in phases)
		{
			play._sequencePhases.Add(new PlaySequence.SequencePhaseDefine { _sequenceObjects = new List<SequentiableBehaviour>(phase) });
		}
		return play;
	}

	static SequenceDelay Delay(float seconds)
	{
		SequenceDelay delay = Part<SequenceDelay>("Delay");
		delay._sequenceDelay = seconds;
		return delay;
	}

	[Fact]
	public void PlaySequenceRunsItsPhasesInTurnAndThenCompletes()
	{
		// Phase one moves the platform 4 up over 1 s alongside a 0.5 s delay; phase two turns it
		// 90° in 0.5 s and scales it to 2 in 0.25 s.
		Transform platform = new GameObject("Platform").transform;
		TranslationSequence move = Part<TranslationSequence>("Move");
		move._target = platform;
		move._translation = new Vector3(0f, 4f, 0f);
		move._translationTime = 1f;
		SequenceDelay wait = Delay(0.5f);
		RotationSequence turn = Part<RotationSequence>("Turn");
		turn._target = platform;
		turn._rotation = 90f;
		turn._rotationTime = 0.5f;
		ScaleSequence grow = Part<ScaleSequence>("Grow");
		grow._target = platform;
		grow._finalScale = new Vector3(2f, 2f, 1f);
		grow._scaleTime = 0.25f;
		PlaySequence play = Sequence(new SequentiableBehaviour[] { move, wait }, new SequentiableBehaviour[] { turn, grow });
		play._disableSelfWhenSequenceDone = true;
		int completed = 0;
		play.SequenceCompleted += p => completed++;
		play.gameObject.SetActive(true);

		// Halfway through the 1 s move, only the first phase's objects are on and the platform is
		// near y = 2.
		Run(30);
		Assert.True(move.gameObject.activeSelf && wait.gameObject.activeSelf);
		Assert.False(turn.gameObject.activeSelf || grow.gameObject.activeSelf);
		Assert.Equal(2f, platform.localPosition.y, 0);
		// The phase lasts as long as its slowest part, the 1 s move; once it ends its objects go
		// off and phase two's come on.
		Run(35);
		Assert.Equal(4f, platform.localPosition.y, 3);
		Assert.False(move.gameObject.activeSelf || wait.gameObject.activeSelf);
		Assert.True(turn.gameObject.activeSelf && grow.gameObject.activeSelf);
		// Both phase-two parts have finished: one completion is reported and the sequence turns
		// its own object off.
		Run(40);
		Assert.Equal(90f, platform.localRotation.eulerAngles.z, 2);
		Assert.Equal(new Vector3(2f, 2f, 1f), platform.localScale);
		Assert.Equal(1, completed);
		Assert.False(play.gameObject.activeSelf);
	}

	[Fact]
	public void PlaySequenceSkipsEmptyPhasesAndRestartsOnEnableOnlyWhenAsked()
	{
		SequenceDelay wait = Delay(0.2f);
		PlaySequence play = Sequence(new SequentiableBehaviour[0], new SequentiableBehaviour[] { wait });
		int completed = 0;
		play.SequenceCompleted += p => completed++;
		play.gameObject.SetActive(true);
		// The empty first phase is skipped within the first frame, so the delay is already on.
		Run(1);
		Assert.True(wait.gameObject.activeSelf);
		Run(15);
		Assert.Equal(1, completed);

		// Without _restartOnEnable, re-enabling a finished sequence does not run it again.
		play.gameObject.SetActive(false);
		play.gameObject.SetActive(true);
		Run(20);
		Assert.Equal(1, completed);

		play._restartOnEnable = true;
		play.gameObject.SetActive(false);
		// With _restartOnEnable, the restart starts on activation itself, before any frame runs.
		play.gameObject.SetActive(true);
		Assert.True(wait.gameObject.activeSelf);
		Run(20);
		Assert.Equal(2, completed);

		// Mid-phase, a restart that resets progress ends the running delay early, which must not
		// count toward the new run.
		play._resetProgressOnEnable = true;
		// Re-enabled after 5 frames, the delay starts over; 5 frames later nothing has completed,
		// and only after 10 more does the fresh 0.2 s run finish.
		play.gameObject.SetActive(false);
		play.gameObject.SetActive(true);
		Run(5);
		play.gameObject.SetActive(false);
		play.gameObject.SetActive(true);
		Run(5);
		Assert.Equal(2, completed);
		Run(10);
		Assert.Equal(3, completed);
	}

	[Fact]
	public void ASequenceThatStopsOnDisableRunsAgainWhenEnabledAfterTurningItselfOff()
	{
		PlaySequence play = Sequence(new SequentiableBehaviour[] { Delay(0.2f) });
		// Stopping on disable and turning itself off at the end still lets a later activation run
		// the sequence again.
		play._restartOnEnable = play._stopSequenceOnDisable = play._disableSelfWhenSequenceDone = true;
		int completed = 0;
		play.SequenceCompleted += p => completed++;
		play.gameObject.SetActive(true);
		Run(20);
		Assert.Equal(1, completed);
		Assert.False(play.gameObject.activeSelf);
		play.gameObject.SetActive(true);
		Run(20);
		Assert.Equal(2, completed);
	}

	[Fact]
	public void SequencesRerunFromWhereTheirRulesSay()
	{
		Transform platform = new GameObject("Platform").transform;
		TranslationSequence move = Part<TranslationSequence>("Move");
		move._target = platform;
		move._translation = new Vector3(3f, 0f, 0f);
		move._translationTime = 0.2f;
		move.gameObject.SetActive(true);
		// Run twice, a plain translation adds its 3 units again from wherever the target is,
		// ending at 6.
		Run(20);
		move.gameObject.SetActive(false);
		move.gameObject.SetActive(true);
		Run(20);
		Assert.Equal(6f, platform.localPosition.x, 3);

		Transform door = new GameObject("Door").transform;
		TranslationSequence open = Part<TranslationSequence>("Open");
		open._target = door;
		open._translation = new Vector3(3f, 0f, 0f);
		open._translationTime = 0.2f;
		// With a fixed start, each run begins from the position found at Awake, so the door ends
		// at 3, not 6.
		open._alwayUseSameStartPosition = true;
		open.gameObject.SetActive(true);
		Run(20);
		open.gameObject.SetActive(false);
		open.gameObject.SetActive(true);
		Run(2);
		Assert.True(door.localPosition.x < 0.5f, "a fixed start snaps back to where Awake found it");
		Run(20);
		Assert.Equal(3f, door.localPosition.x, 3);

		RotationSequence turn = Part<RotationSequence>("Turn");
		turn._target = platform;
		turn._rotation = 45f;
		turn._rotationTime = 0.2f;
		// The rotation passes through angles between 1° and 44°, and at the end snaps back to 0°.
		turn._resetRotationOnEnd = true;
		int turned = 0;
		turn.SequenceCompleted += s => turned++;
		turn.gameObject.SetActive(true);
		Run(6);
		Assert.InRange(platform.localRotation.eulerAngles.z, 1f, 44f);
		Run(15);
		Assert.True(turned > 0);
		Assert.Equal(0f, platform.localRotation.eulerAngles.z, 3);

		// The scale time is left at its default, and the target reaches full scale and completes
		// within one frame.
		ScaleSequence snap = Part<ScaleSequence>("Snap");
		snap._target = platform;
		snap._finalScale = new Vector3(3f, 3f, 3f);
		bool snapped = false;
		snap.SequenceCompleted += s => snapped = true;
		snap.gameObject.SetActive(true);
		Run(1);
		Assert.Equal(new Vector3(3f, 3f, 3f), platform.localScale);
		Assert.True(snapped);
	}

	[Fact]
	public void FadeEverythingFadesOnceAndKeepsRelativeFadesFromTheOriginalAlpha()
	{
		GameObject art = new GameObject("Art");
		SpriteRenderer sprite = art.AddComponent<SpriteRenderer>();
		// Alpha 0.8 fading out over 1 s reads about 0.4 halfway; the colour channels stay as they
		// were.
		sprite.color = new Color(1f, 0f, 0f, 0.8f);
		FadeEverything fade = Part<FadeEverything>("Fade");
		fade._fadeType = FadeEverything.FadeType.FADE_OUT;
		fade._fadeTime = 1f;
		fade._targets.Add(art);
		int ended = 0;
		fade.SequenceCompleted += s => ended++;
		fade.gameObject.SetActive(true);
		Run(30);
		Assert.Equal(0.4f, sprite.color.a, 2);
		Assert.Equal(Color.red.r, sprite.color.r);

		// Re-enabling restarts from the first captured 0.8, not the current 0.4; the interrupted
		// run never counts as complete, so only one completion is seen.
		fade.enabled = false;
		fade.enabled = true;
		Run(1);
		Assert.True(sprite.color.a > 0.75f, "starts again from the first captured alpha");
		Run(70);
		Assert.Equal(0f, sprite.color.a, 3);
		Assert.Equal(1, ended);

		// With restore on, disabling puts the original 0.8 back.
		fade._restoreOnDisable = true;
		fade.enabled = false;
		Assert.Equal(0.8f, sprite.color.a, 3);
	}

	[Fact]
	public void FadeAndDestroyFadesTheTargetThenDestroysIt()
	{
		GameObject target = new GameObject("Target");
		tk2dSprite sprite = target.AddComponent<tk2dSprite>();
		FadeAndDestroy fade = Part<FadeAndDestroy>("Fade");
		fade._target = target;
		// 0.5 s at full alpha, then a 0.5 s fade, then the target is destroyed; Unity's == null
		// reports the destroyed object.
		fade._timeBeforeFade = 0.5f;
		fade._fadeTime = 0.5f;
		bool ended = false;
		fade.SequenceCompleted += s => ended = true;
		fade.gameObject.SetActive(true);
		Run(30);
		Assert.Equal(1f, sprite.color.a, 3);
		Run(15);
		Assert.InRange(sprite.color.a, 0.4f, 0.6f);
		Run(20);
		Assert.True(ended);
		Assert.True(target == null);
	}

	/// <summary>
	/// No gravity keeps the body where it is placed, and interpolation starts on so the lift test
	/// can see it changed.
	/// </summary>
	GameObject PlayerAt(Vector3 position)
	{
		GameObject player = new GameObject("Player");
		player.tag = "Player";
		player.layer = (int)LayerType.PLAYER;
		player.transform.position = position;
		Rigidbody2D body = player.AddComponent<Rigidbody2D>();
		body.gravityScale = 0f;
		body.interpolation = RigidbodyInterpolation2D.Interpolate;
		player.AddComponent<BoxCollider2D>().size = new Vector2(1f, 2f);
		return player;
	}

	[Fact]
	public void LiftCarriesThePlayerThatStoodOnItBeforeItStarted()
	{
		// The player overlaps the lift's 4 × 4 trigger before the lift is activated.
		GameObject player = PlayerAt(new Vector3(0f, 1f, 0f));
		Rigidbody2D body = player.GetComponent<Rigidbody2D>();
		GameObject lift = Inactive("Lift");
		BoxCollider2D area = lift.AddComponent<BoxCollider2D>();
		area.isTrigger = true;
		area.size = new Vector2(4f, 4f);
		LiftSequence sequence = lift.AddComponent<LiftSequence>();
		sequence._target = lift.transform;
		sequence._translation = new Vector3(0f, 5f, 0f);
		sequence._translationTime = 1f;
		sequence._allowedCollisionLayers = new[] { LayerType.PLAYER };
		sequence._ignoreCollidersHoldersWhenOnLift = new GameObject[0];
		sequence._liftSprite = lift.AddComponent<tk2dSprite>();
		bool ended = false;
		sequence.SequenceCompleted += s => ended = true;
		lift.SetActive(true);

		// While carried, the player's body has interpolation turned off; at the end the lift is 5
		// up, the player at 1 + 5 = 6, and interpolation is back on.
		Run(20);
		Assert.Equal(RigidbodyInterpolation2D.None, body.interpolation);
		Run(60);
		Assert.True(ended);
		Assert.Equal(5f, lift.transform.position.y, 3);
		Assert.Equal(6f, body.position.y, 2);
		Assert.Equal(RigidbodyInterpolation2D.Interpolate, body.interpolation);
	}

	[Fact]
	public void DeathSequenceLocksTheCameraToThePlayerUntilTheLevelHasLoaded()
	{
		GameObject loader = Inactive("LevelLoader");
		LevelLoader ll = loader.AddComponent<LevelLoader>();
		ll._whiteTransitionIn = Inactive("In", loader.transform).AddComponent<SequentiableBehaviour>();
		ll._whiteTransitionOut = Inactive("Out", loader.transform).AddComponent<SequentiableBehaviour>();
		loader.SetActive(true);
		GameObject player = PlayerAt(Vector3.zero);
		GameObject rig = Inactive("CameraRig");
		CameraContoller controller = rig.AddComponent<CameraContoller>();
		GameObject camGo = new GameObject("Camera");
		camGo.tag = "MainCamera";
		camGo.transform.SetParent(rig.transform, false);
		camGo.AddComponent<Camera>();
		camGo.AddComponent<tk2dCamera>();
		GameObject deathCamera = Inactive("DeathCamera", rig.transform);
		rig.SetActive(true);
		Part<CameraBounds>("PlayerBounds").transform.SetParent(player.transform, false);
		player.GetComponentInChildren<CameraBounds>(true).gameObject.SetActive(true);
		Part<CameraBounds>("Room").gameObject.SetActive(true);
		// The player's bounds and the room's bounds are both followed before death.
		Assert.Equal(2, controller.followObjects.Count);

		DeathSequence death = Part<DeathSequence>("Death");
		death._deathCamera = deathCamera.AddComponent<Camera>();
		death._loadDelay = 100f;
		int ended = 0;
		death.DeathSequenceEnded += () => ended++;
		// Starting the death sequence shows the death camera and cuts the followed list to one;
		// bounds activated meanwhile are not added.
		death.gameObject.SetActive(true);
		Assert.True(deathCamera.activeSelf);
		Assert.Single(controller.followObjects);
		Part<CameraBounds>("Other room").gameObject.SetActive(true);
		Assert.Single(controller.followObjects);

		// The loader's finished-loading event ends the sequence: it and the death camera go off,
		// the end event fires once, and new bounds are followed again.
		ActionDelegateOverride.Invoke(ll.LevelFinishedLoading, "Level1");
		Assert.False(death.gameObject.activeSelf || deathCamera.activeSelf);
		Assert.Equal(1, ended);
		Part<CameraBounds>("New room").gameObject.SetActive(true);
		Assert.Equal(2, controller.followObjects.Count);
		// A second load after the sequence ended does not raise its end event again.
		ActionDelegateOverride.Invoke(ll.LevelFinishedLoading, "Level1");
		Assert.Equal(1, ended);
	}

	[Fact]
	public void TriggerZoneEntersEachBodyOnceAndLeavesItWhenDisabled()
	{
		GameObject player = PlayerAt(new Vector3(-10f, 0f, 0f));
		GameObject feet = new GameObject("Feet");
		feet.transform.SetParent(player.transform, false);
		// A second collider on the same body; the zone still enters the player once.
		feet.AddComponent<CircleCollider2D>().radius = 0.5f;
		ZoneManager zones = player.AddComponent<ZoneManager>();
		GameObject snow = Inactive("SnowFx");
		zones._zoneObjectPairs.Add(new ZoneManager.ZoneObjectPair { zoneType = ZoneType.SNOW, gameObject = snow });
		GameObject zone = new GameObject("Zone");
		BoxCollider2D area = zone.AddComponent<BoxCollider2D>();
		area.isTrigger = true;
		area.size = new Vector2(6f, 6f);
		zone.AddComponent<TriggerZone>()._zoneType = ZoneType.SNOW;
		Run(2);
		Assert.False(snow.activeSelf);

		// Moving the body into the 6 × 6 zone turns the snow effect on within a few frames.
		player.GetComponent<Rigidbody2D>().position = Vector2.zero;
		Run(3);
		Assert.True(snow.activeSelf);
		Assert.Equal(ZoneType.SNOW, zones.GetCurrentZone());
		// Disabling the zone leaves it at once, with no frame run: snow off and the zone back to
		// DEFAULT.
		zone.SetActive(false);
		Assert.False(snow.activeSelf);
		Assert.Equal(ZoneType.DEFAULT, zones.GetCurrentZone());
	}

	[Fact]
	public void TriggerEventsReportEachColliderAndEventOnTriggerOnlyTheFirstInAndLastOut()
	{
		GameObject zone = new GameObject("Zone");
		BoxCollider2D area = zone.AddComponent<BoxCollider2D>();
		area.isTrigger = true;
		area.size = new Vector2(4f, 4f);
		TriggerEvent events = zone.AddComponent<TriggerEvent>();
		EventOnTrigger onTrigger = zone.AddComponent<EventOnTrigger>();
		onTrigger._onTriggerEnter = new UnityEvent();
		onTrigger._onTriggerExit = new UnityEvent();
		int entered = 0, left = 0, enters = 0, exits = 0;
		onTrigger._onTriggerEnter.AddListener(() => entered++);
		onTrigger._onTriggerExit.AddListener(() => left++);
		events.TriggerEnter += c => enters++;
		events.TriggerLeft += c => exits++;

		Rigidbody2D a = PlayerAt(new Vector3(-10f, 0f, 0f)).GetComponent<Rigidbody2D>();
		Rigidbody2D b = PlayerAt(new Vector3(10f, 0f, 0f)).GetComponent<Rigidbody2D>();
		Run(2);
		a.position = Vector2.zero;
		Run(3);
		// At x = 1.2 the second player is inside the 4 × 4 area too; TriggerEvent reports both
		// colliders, while EventOnTrigger fires only for the first in.
		b.position = new Vector2(1.2f, 0f);
		Run(3);
		Assert.Equal(1, entered);
		Assert.Equal(2, enters);
		// One body leaving is reported by TriggerEvent, but EventOnTrigger waits until the area is
		// empty.
		a.position = new Vector2(-10f, 0f);
		Run(3);
		Assert.Equal(0, left);
		Assert.Equal(1, exits);
		b.position = new Vector2(10f, 0f);
		Run(3);
		Assert.Equal(1, left);
		Assert.Equal(2, exits);
	}

	[Fact]
	public void DelayedPartsActAfterTheirTimeCountedFromTheLastEnable()
	{
		GameObject hidden = Inactive("Hidden");
		GameObject doomed = new GameObject("Doomed");
		List<GameObject> randoms = new List<GameObject> { Inactive("R1"), Inactive("R2"), Inactive("R3") };

		DelayedTargetEnable enable = Part<DelayedTargetEnable>("Enable");
		enable._target = hidden;
		enable._timeBeforeDisable = 0.25f;
		DelayedTargetsDestroy destroy = Part<DelayedTargetsDestroy>("Destroy");
		destroy._targets.Add(doomed);
		destroy._timeBeforeDestroy = 0.25f;
		DelayedRandomOnEachObjectEnable each = Part<DelayedRandomOnEachObjectEnable>("Each");
		each._objectToEnable = randoms;
		each._timeBeforeEnable = 0.25f;
		// Each object waits 0.25 s plus a random extra of up to 0.25 s.
		each._additionalRandomDelay = 0.25f;
		DelayedDestroy self = Part<DelayedDestroy>("Self");
		self._timeBeforeDestroy = 0.25f;
		DelayedDisable disable = Part<DelayedDisable>("Temporary");
		disable._timeBeforeDisable = 0.5f;
		foreach (Component c in new Component[] { enable, destroy, each, self, disable }) c.gameObject.SetActive(true);

		Run(10);
		// Re-enabling after 10 frames restarts this part's 0.5 s timer.
		disable.gameObject.SetActive(false);
		disable.gameObject.SetActive(true);
		Assert.False(hidden.activeSelf);
		Assert.True(doomed != null && self != null);
		Assert.DoesNotContain(randoms, r => r.activeSelf);
		// The 0.25 s parts have acted: the target shown, the listed object and the self-destroying
		// part gone, every random object on; the destroy part stays.
		Run(25);
		Assert.True(hidden.activeSelf);
		Assert.True(doomed == null && self == null);
		Assert.All(randoms, r => Assert.True(r.activeSelf));
		Assert.True(destroy != null);
		Assert.True(disable.gameObject.activeSelf, "re-enabling restarted its timer");
		// The restarted timer runs out a few frames later and the object turns itself off.
		Run(6);
		Assert.False(disable.gameObject.activeSelf);
	}
}
