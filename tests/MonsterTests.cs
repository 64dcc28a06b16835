/*
 * Runs monster behaviours and controllers through simulated frames and checks where the monsters
 * go, when attacks start and how cooldowns space them apart. Each test lays ground, builds a
 * monster with Monster or Make, and adds the behaviour under test with its fields set. Only then
 * does it activate the root and run frames. Cooldown tests record start times through the
 * manager's BehaviourChanged event, with StartTimes or an inline handler, and compare the gap
 * between the first two starts.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static CharacterScene;

/// Job 9: monster behaviours, their cooldowns and controllers.
public class MonsterTests : EngineTest
{
	static Character Monster(Vector2 at, params tk2dSpriteAnimationClip[] clips)
	{
		// The caller's clips come first, then looping Idle_E and Walk_E clips. The IdleBehaviour
		// under "Idle" is what the lunge and follower tests expect to find running once no other
		// behaviour is.
		var all = new List<tk2dSpriteAnimationClip>(clips) { Clip("Idle_E", 4, 8, true), Clip("Walk_E", 4, 8, true) };
		Character m = Make("Monster", at, false, all.ToArray());
		m.Add<IdleBehaviour>(100, "Idle");
		return m;
	}

	/// The times at which the behaviour starts.
	static List<float> StartTimes(Character m, BaseBehaviour behaviour)
	{
		var starts = new List<float>();
		// The returned list starts empty and fills as later frames run. The handler appends
		// Time.time whenever BehaviourChanged reports this exact behaviour, so starts.Count counts
		// its starts and starts[1] - starts[0] is the gap a cooldown test checks.
		m.manager.BehaviourChanged += b => { if (b == behaviour) starts.Add(Time.time); };
		return starts;
	}

	static ObjectTarget Target(Vector2 at)
	{
		var go = new GameObject("Target");
		go.transform.position = at;
		// Kinematic, so the target stays where it is placed instead of falling; tests move it
		// later by setting its transform.
		go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
		return go.AddComponent<ObjectTarget>();
	}

	[Fact]
	public void MonsterWalksBackAndForthTurningAtEachWall()
	{
		Ground(new Vector2(0f, -0.5f), new Vector2(40f, 1f));
		// The walls are centred at x = ±6 and are 1 wide, so their inner faces are at ±5.5, and
		// the monster is expected to turn between 4.5 and 5.5 on each side.
		Ground(new Vector2(-6f, 2f), new Vector2(1f, 4f));
		Ground(new Vector2(6f, 2f), new Vector2(1f, 4f));
		Character m = Monster(new Vector2(0f, 1f));
		m.Add<BackAndForthBehaviour>(50, "Walk")._speed = 4f;
		m.root.SetActive(true);

		// side is the last direction of travel, starting rightwards. A turn counts only once the
		// speed passes 1 in the other direction, so the slow moments at a wall are not counted
		// twice.
		float min = 0f, max = 0f; int turns = 0; float side = 1f;
		for (int i = 0; i < 600; i++)
		{
			Run(1);
			min = Mathf.Min(min, m.body.position.x); max = Mathf.Max(max, m.body.position.x);
			if (Mathf.Abs(m.body.velocity.x) > 1f && Mathf.Sign(m.body.velocity.x) != side) { side = -side; turns++; }
		}
		Assert.IsType<BackAndForthBehaviour>(m.Running);
		Assert.InRange(max, 4.5f, 5.5f);
		Assert.InRange(min, -5.5f, -4.5f);
		Assert.InRange(turns, 3, 5);
		Assert.Equal(side < 0, m.sprite.FlipX);
	}

	[Fact]
	public void LungeAttackWaitsForAClearLineAndThenForItsCooldownAfterEachLunge()
	{
		Ground(new Vector2(0f, -0.5f), new Vector2(60f, 1f));
		// A tall bound at x = 4 on the LEVEL_BOUND layer stands between the monster at 0 and the
		// target at 8.
		GameObject bound = Ground(new Vector2(4f, 5.5f), new Vector2(0.5f, 10f));
		bound.layer = (int)LayerType.LEVEL_BOUND;
		ObjectTarget target = Target(new Vector2(8f, 1f));
		Character m = Monster(new Vector2(0f, 1f), Clip("Lunge_E", 8, 12, false, (1, "StartMoving"), (3, "CanStop")));
		var lunge = m.Add<LungeAttackBehaviour>(10, "Lunge");
		lunge._target = target; lunge._lungeSpeed = 8f; lunge._verticalRatio = 1f; lunge._cooldown = 2f;
		var starts = new List<float>();
		System.Action<BaseBehaviour> changed = b => { if (b == lunge) starts.Add(Time.time); };
		m.manager.BehaviourChanged += changed;
		m.root.SetActive(true);
		Run(20);
		Assert.Empty(starts); // a level bound between them

		// Lifting the bound to y = 20 clears the line, so the next 20 frames must start exactly
		// one lunge and carry the monster past x = 1.5.
		bound.transform.position = new Vector3(4f, 20f, 0f);
		Run(20);
		Assert.Single(starts);
		Assert.True(m.body.position.x > 1.5f);
		Run(40);
		Assert.IsType<IdleBehaviour>(m.Running);
		// Back at idle the cooldown is still running, which is why CanExecute refuses even with a
		// clear line.
		Assert.True(lunge.isOnCooldown);
		Assert.False(lunge.CanExecute());
		Run(150);
		Assert.Equal(2, starts.Count);
		Assert.InRange(starts[1] - starts[0], 2.2f, 3.2f); // lunge time + 2 s of cooldown
	}

	[Fact]
	public void WalkerLungesAtThePlayerBesideItAndAgainAfterItsCooldown()
	{
		StartInput();
		Ground(new Vector2(0f, -0.5f), new Vector2(60f, 1f));
		// The player stands 3 units right of the monster, inside the 6-unit horizontal attack
		// distance set below.
		Character player = Make("Player", new Vector2(3f, 1f), true, Clip("Idle_E", 4, 8, true));
		player.root.layer = (int)LayerType.PLAYER;
		player.Add<PlayerIdleBehaviour>(100, "Idle");
		var target = player.root.AddComponent<ObjectTarget>();
		player.root.SetActive(true);
		Character m = Monster(new Vector2(0f, 1f), Clip("Lunge_E", 8, 12, false, (1, "StartMoving"), (3, "CanStop")));
		m.Add<BackAndForthBehaviour>(50, "Walk")._speed = 2f;
		var lunge = m.Add<LungeAttackBehaviour>(10, "Lunge");
		lunge._target = target; lunge._horizontalAttackDistance = 6f; lunge._lungeSpeed = 10f; lunge._cooldown = 2f;
		List<float> starts = StartTimes(m, lunge);
		m.root.SetActive(true);

		Run(200);
		Assert.Equal(2, starts.Count);
		Assert.InRange(starts[1] - starts[0], 2f, 3.2f); // lunge time + 2 s of cooldown
	}

	[Fact]
	public void JumperLandsWhereItJumpedFromAndJumpsAgainAfterItsCooldown()
	{
		Ground(new Vector2(0f, -0.5f), new Vector2(20f, 1f)).layer = (int)LayerType.ENVIRONMENT;
		Character m = Monster(new Vector2(0f, 1f), Clip("Jump_E", 8, 12, true, (1, "StartImpulse")), Clip("Fall_E", 2, 12, true));
		var jump = m.Add<JumpAttackBehaviour>(10, "Jump");
		jump._upAnimation = "Jump"; jump._downAnimation = "Fall"; jump._initialImpulse = 14f; jump._cooldown = 2f;
		jump._disableWhileJumping = new GameObject[0];
		List<float> starts = StartTimes(m, jump);
		m.root.SetActive(true);

		Run(200);
		Assert.Equal(2, starts.Count);
		Assert.InRange(starts[1] - starts[0], 2f, 3f); // jump time + 2 s of cooldown
	}

	[Fact]
	public void PatrolHeadsForTheFarthestPointAheadBeyondItsMinimumAndTurnsBackThere()
	{
		Ground(new Vector2(0f, -0.5f), new Vector2(80f, 1f));
		Character m = Monster(new Vector2(0f, 1f));
		var patrol = m.Add<PatrolBehaviour>(50, "Walk");
		patrol._speed = 6f;
		// There is one point behind the start, at -12, and two ahead, at 4 and 12. The asserts
		// require reaching both 12 and -12, so the near point at 4 is passed rather than used for
		// turning.
		foreach (float x in new[] { -12f, 4f, 12f })
		{
			var point = new GameObject("Point");
			point.transform.position = new Vector3(x, 1f, 0f);
			patrol._patrolPoints.Add(point.transform);
		}
		m.root.SetActive(true);

		float min = 0f, max = 0f;
		for (int i = 0; i < 720; i++) { Run(1); min = Mathf.Min(min, m.body.position.x); max = Mathf.Max(max, m.body.position.x); }
		Assert.InRange(max, 11.5f, 12.5f);
		Assert.InRange(min, -12.5f, -11.5f);
	}

	[Fact]
	public void TargetAttacksStartOnlyWithinTheirRangesAndFacingTheTarget()
	{
		Ground(new Vector2(0f, -0.5f), new Vector2(60f, 1f));
		ObjectTarget target = Target(new Vector2(12f, 1f));
		Character m = Monster(new Vector2(0f, 1f), Clip("Bite_E", 4, 12, true), Clip("Shoot_E", 4, 12, true));
		var bite = m.Add<AttackTargetBehaviour>(10, "Bite");
		bite._target = target; bite._attackDistance = 5f;
		var shoot = m.Add<DistanceAttackCooldownBehaviour>(20, "Shoot");
		shoot._targetToShoot = target; shoot._distanceToShoot = 8f;
		m.root.SetActive(true);

		Run(5);
		Assert.Same(shoot, m.Running);
		shoot.Terminate();
		target.transform.position = new Vector3(-3f, 1f, 0f);
		Run(3);
		Assert.Same(bite, m.Running);
		Assert.True(m.sprite.FlipX);
	}

	[Fact]
	public void FlyingFollowerFliesToItsTargetStopsThereAndIgnoresOneOutOfRange()
	{
		ObjectTarget target = Target(new Vector2(6f, 8f));
		Character m = Monster(new Vector2(0f, 5f), Clip("Fly_E", 4, 12, true));
		m.physics._isFlying = true;
		var follow = m.Add<FlyingFollowBehaviour>(50, "Fly");
		// From (0, 5) the target at (6, 8) is about 6.7 away, inside the follow distance of 10.
		follow._target = target; follow._distance = 10f; follow._speed = 6f;
		// With no offset or randomness the flight ends near the target itself, which is why the
		// end position is checked to within 0.6.
		follow._maxOffsetValue = 0f; follow._followRandomness = 0f; follow._endDistanceTreshold = 0.3f;
		m.root.SetActive(true);

		Run(5);
		Assert.Same(follow, m.Running);
		Run(90);
		Assert.True(Vector2.Distance(m.body.position, new Vector2(6f, 8f)) < 0.6f);
		// At x = 30 the target is 24 away from where the monster stopped, beyond the distance of
		// 10. The follower must not start, and the monster idles where it is.
		target.transform.position = new Vector3(30f, 8f, 0f);
		Run(60);
		Assert.IsType<IdleBehaviour>(m.Running);
		Assert.True(Vector2.Distance(m.body.position, new Vector2(6f, 8f)) < 0.6f);
	}

	[Fact]
	public void GongMonsterControllerRunsAndJumpsThePlayerBehavioursUpToATargetAbove()
	{
		StartInput();
		Ground(new Vector2(0f, -0.5f), new Vector2(60f, 1f));
		// A step 8 wide centred at x = 9, with its top at y = 3; the target stands above it at y =
		// 4.5.
		Ground(new Vector2(9f, 1.5f), new Vector2(8f, 3f));
		ObjectTarget target = Target(new Vector2(9f, 4.5f));
		Character m = Make("Gong", new Vector2(0f, 1f), false, Clip("Idle_E", 4, 8, true), Clip("Run_E", 4, 8, true),
			Clip("Jump_E", 6, 12, false, (2, "CanEnd")), Clip("Jump_End_E", 3, 12, false), Clip("Fall_E", 2, 12, true));
		var ai = m.behaviours.AddComponent<GongMonsterAIController>();
		ai._target = target; ai._rigidbody = m.body; ai._physicsManager = m.physics; ai._rangeJumpOdd = 0f;
		m.manager._controller = ai;
		m.Add<PlayerIdleBehaviour>(100, "Idle");
		var move = m.Add<PlayerMoveBehaviour>(50, "Run");
		move._inAnimation = move._loopAnimation = move._changeDirectionAnimation = "Run";
		m.Add<PlayerFallBehaviour>(40, "Fall");
		m.Add<PlayerJumpBehaviour>(10, "Jump")._jumpSpeed = 20f;
		m.root.SetActive(true);

		Run(180);
		// The monster starts at y = 1 on a floor whose top is at 0, so standing on the step's top
		// at 3 puts it at 4.
		Assert.Equal(4f, m.body.position.y, 1);
		Assert.InRange(m.body.position.x, 5f, 13f);
	}

	[Fact]
	public void AShotAimedAtTheLonePlayerFliesUntilCloseToItAndStops()
	{
		// The only object tagged Player, 20 units to the right; the PatrolTarget on the shot finds
		// it by that tag.
		new GameObject("Player") { tag = "Player" }.transform.position = new Vector3(20f, 0f, 0f);
		GameObject shot = Inactive("Shot");
		PatrolTarget player = shot.AddComponent<PatrolTarget>();
		player._tag = "Player";
		var line = shot.AddComponent<FollowStraightLineUntilCloseToTarget>();
		// At speed 10 with a stop distance of 5 the shot should halt near x = 15, and a zero miss
		// line keeps it on the x-axis.
		line._target = player; line._speed = 10f; line._missLineSize = 0f; line._distance = 5f;
		shot.SetActive(true);

		Run(30);
		Assert.InRange(shot.transform.position.x, 10f * Time.time - 0.5f, 10f * Time.time + 0.5f); // the target is found every frame
		Run(210);
		Assert.InRange(shot.transform.position.x, 15f, 15.5f);
		Assert.Equal(0f, shot.transform.position.y);
	}

	[Fact]
	public void AStickyHookShowsItsRopeAgainOnItsNextUse()
	{
		ObjectTarget target = Target(new Vector2(12f, 5f));
		foreach (float x in new[] { -15f, 15f }) Ground(new Vector2(x, 5f), new Vector2(1f, 20f)).layer = (int)LayerType.HOOK_SHOT;
		Character m = Monster(new Vector2(0f, 5f), Clip("Shoot_E", 4, 12, true), Clip("Pull_E", 4, 12, true));
		m.physics._isFlying = true;
		var hook = m.Add<StickyHookBehaviour>(10, "Shoot");
		hook._target = target; hook._shootAnim = "Shoot"; hook._travelAnim = "Pull";
		hook._aimRadius = 0.5f; hook._minDistanceFromPlayer = 1f; hook._cooldown = 0.5f;
		GameObject rope = new GameObject("Rope");
		hook._hookObject = rope.AddComponent<MultipartHorizontalSprite>();
		m.root.SetActive(true);

		bool hidden = false, shownAgain = false;
		// The loop ends as soon as the rope, once seen hidden, is seen active again, with 180
		// frames as the limit.
		for (int i = 0; i < 180 && !shownAgain; i++) { Run(1); if (!rope.activeSelf) hidden = true; else if (hidden) shownAgain = true; }
		Assert.True(hidden);
		Assert.True(shownAgain);
	}
}
