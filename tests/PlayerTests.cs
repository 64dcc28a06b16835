/*
 * Tests for the player character: each builds ground and a character through CharacterScene, adds
 * behaviours with a priority and an animation name, activates the root, then feeds keys and steps
 * frames while checking the running behaviour, the body and the animator. Per the attack test, a
 * behaviour with a lower priority number runs over a higher one. Clip events named on given frames
 * drive combos, dodges and charge releases. Speeds and positions are checked in ranges because the
 * physics steps make them approximate.
 */
using UnityEngine;
using Xunit;
using static CharacterScene;

/// Job 8: the player character driven by its behaviours, physics and fed keys.
public class PlayerTests : EngineTest
{
	/// <summary>
	/// Holds the key down and steps 0.02 s once; the key stays down until the caller lets go.
	/// </summary>
	static void Press(KeyCode key) { Key(key, true); EngineLoop.Step(0.02f); }

	/// Down held while jump is tapped, then a second's wait.
	static void DownAndJump()
	{
		Key(KeyCode.S, true);
		Press(KeyCode.Space);
		Key(KeyCode.Space, false);
		Run(60);
		Key(KeyCode.S, false);
	}

	static Character Player(Vector2 at, params tk2dSpriteAnimationClip[] extra)
	{
		// Each clip name ends in "_E"; behaviours get the name without it. The jump clip raises
		// CanEnd on frame 2.
		var clips = new System.Collections.Generic.List<tk2dSpriteAnimationClip> {
			Clip("Idle_E", 4, 8, true), Clip("RunIn_E", 2, 20, false), Clip("Run_E", 6, 12, true), Clip("Turn_E", 2, 20, false),
			Clip("Jump_E", 6, 12, false, (2, "CanEnd")), Clip("Jump_End_E", 3, 12, false), Clip("Fall_E", 2, 12, true) };
		clips.AddRange(extra);
		Character p = Make("Player", at, true, clips.ToArray());
		p.root.tag = "Player";
		// Idle has priority 100, the least important, so any other behaviour that can run takes
		// over.
		p.Add<PlayerIdleBehaviour>(100, "Idle");
		StartInput();
		return p;
	}

	static PlayerMoveBehaviour AddMove(Character p)
	{
		var move = p.Add<PlayerMoveBehaviour>(50, "Run");
		move._inAnimation = "RunIn"; move._loopAnimation = "Run"; move._changeDirectionAnimation = "Turn"; move._speed = 8f;
		return move;
	}

	static PlayerJumpBehaviour AddJumpAndFall(Character p)
	{
		p.Add<PlayerFallBehaviour>(40, "Fall");
		var jump = p.Add<PlayerJumpBehaviour>(10, "Jump");
		// _priorityWhenUsed is the priority the jump takes after it has run; the first test checks
		// it ends at 10.
		jump._jumpSpeed = 15f; jump._priorityWhenUsed = 10;
		return jump;
	}

	[Fact]
	public void PlayerDroppedOnGroundStandsThenRunsAndJumpsFromFedKeys()
	{
		// The ground's top is at y = 0, so a standing player's body sits near y = 1.
		Ground(new Vector2(0f, -0.5f), new Vector2(60f, 1f));
		Character p = Player(new Vector2(0f, 3f));
		PlayerMoveBehaviour move = AddMove(p);
		PlayerJumpBehaviour jump = AddJumpAndFall(p);
		p.root.SetActive(true);

		Run(60);
		Assert.True(p.physics.isGrounded);
		Assert.InRange(p.body.position.y, 0.95f, 1.05f);
		Assert.IsType<PlayerIdleBehaviour>(p.Running);
		Assert.True(p.animator.IsPlaying("Idle_E"));

		Key(KeyCode.D, true);
		Run(60);
		Assert.Same(move, p.Running);
		Assert.Equal(8f, p.body.velocity.x, 1);
		Assert.InRange(p.body.position.x, 5f, 9f);
		Assert.True(p.animator.IsPlaying("Run_E"));
		// Gravity scale is 4 while running and back to 1 once the player stands after the jump.
		Assert.Equal(4f, p.body.gravityScale, 3);

		Press(KeyCode.Space);
		Assert.Same(jump, p.Running);
		Key(KeyCode.D, false);
		float top = 0f;
		for (int i = 0; i < 120; i++) { Run(1); top = Mathf.Max(top, p.body.position.y); }
		// With a jump speed of 15 the highest point lands between 3 and 5.
		Assert.InRange(top, 3f, 5f);
		Assert.True(p.physics.isGrounded);
		Assert.IsType<PlayerIdleBehaviour>(p.Running);
		Assert.Equal(1f, p.body.gravityScale, 3);
		Assert.Equal(10, jump._priority);
	}

	[Fact]
	public void ManagerRunsTheMostImportantBehaviourAndTheAttackClipsEventsAndCompletionDriveIt()
	{
		Ground(new Vector2(0f, -0.5f), new Vector2(60f, 1f));
		Character p = Player(new Vector2(0f, 1f),
			Clip("Slash1_E", 6, 12, false, (1, "StartMovement:6"), (3, "CanCombo")), Clip("Slash2_E", 6, 12, false));
		PlayerMoveBehaviour move = AddMove(p);
		var attack = p.Add<PlayerAttackBehaviour>(30, "Slash1");
		attack._comboAnim = new[] { "Slash2" };
		attack._horizontalMovementTime = 0.1f;
		p.root.SetActive(true);
		Run(10);

		Press(KeyCode.J);
		Key(KeyCode.J, false);
		Assert.Same(attack, p.Running);
		Assert.True(p.animator.IsPlaying("Slash1_E"));
		// The move has priority 50 against the attack's 30, so holding D does not interrupt the
		// attack.
		Key(KeyCode.D, true); // a less important move waits for the attack
		Run(12);
		Assert.Same(attack, p.Running);
		Assert.InRange(p.body.position.x, 0.3f, 1.5f); // pushed by the StartMovement frame

		Press(KeyCode.J); // after CanCombo: the combo clip
		Key(KeyCode.J, false);
		Run(2);
		Assert.True(p.animator.IsPlaying("Slash2_E"));
		Run(40);
		// Once the combo ends, the held D lets the move take over, and the attack's animation name
		// is back to Slash1.
		Assert.Same(move, p.Running);
		Assert.Equal("Slash1", attack._animationName);
	}

	/// <summary>
	/// Presses jump, lets go after holdFrames frames, tracks the highest y over 90 frames and
	/// returns it; holdFrames of 90 or more means it is never let go inside the loop.
	/// </summary>
	static float JumpTop(Character p, int holdFrames)
	{
		Press(KeyCode.Space);
		float top = p.body.position.y;
		for (int i = 0; i < 90; i++)
		{
			if (i == holdFrames) Key(KeyCode.Space, false);
			Run(1);
			top = Mathf.Max(top, p.body.position.y);
		}
		Key(KeyCode.Space, false);
		Run(2);
		return top;
	}

	[Fact]
	public void JumpIsCutShortOnReleaseRefusedUnderACeilingAndAllowedJustAfterLeavingAnEdge()
	{
		Ground(new Vector2(0f, -0.5f), new Vector2(20f, 1f));
		Character p = Player(new Vector2(0f, 1f));
		PlayerJumpBehaviour jump = AddJumpAndFall(p);
		jump._jumpAttenuationSpeed = 30f;
		p.root.SetActive(true);
		Run(10);

		// Holding reaches 3.5 to 5, a one-frame tap only 1.5 to 3.2, since letting go attenuates
		// the jump at 30.
		float held = JumpTop(p, 90), tapped = JumpTop(p, 1);
		Assert.InRange(held, 3.5f, 5f);
		Assert.InRange(tapped, 1.5f, 3.2f);

		GameObject ceiling = Ground(new Vector2(0f, 2.6f), new Vector2(4f, 1f)); // bottom at 2.1: touches the ceiling sensor only
		Run(3);
		// With the ceiling overhead the jump does not start, so the top stays at the standing
		// height of 1.
		Assert.Equal(1f, JumpTop(p, 90), 1);
		Object.Destroy(ceiling);

		// Off the ground's right edge: a jump pressed within 0.15 s still starts, a later one not.
		foreach (int frames in new[] { 12, 4 })
		{
			// A short stay on the ground first puts the player back on it before each try.
			p.body.position = new Vector2(0f, 1f);
			Run(3);
			p.body.position = new Vector2(10.6f, 1f);
			p.body.velocity = Vector2.zero;
			Run(frames);
			Press(KeyCode.Space);
			Key(KeyCode.Space, false);
			Assert.Equal(frames == 4, p.Running == jump);
		}
	}

	[Fact]
	public void PlayerJumpsUpThroughAOneWayPlatformLandsOnItAndDropsThroughWithDownAndJump()
	{
		Ground(new Vector2(0f, -0.5f), new Vector2(20f, 1f));
		// The platform's top is at 3.75, so standing on it puts the body at 4.75, one unit above
		// as on the ground.
		GameObject platform = Ground(new Vector2(0f, 3.5f), new Vector2(6f, 0.5f));
		platform.layer = (int)LayerType.PASSTHROUGH;
		Character p = Player(new Vector2(0f, 1f));
		AddJumpAndFall(p)._jumpSpeed = 20f;
		// The detector is a trigger box on the player that handles the passthrough layer.
		Box(p.root.transform, "PlatformDetector", Vector2.zero, new Vector2(1.2f, 2.2f), true).gameObject.AddComponent<PlayerOneWayPlatformManager>();
		p.root.SetActive(true);
		Run(10);

		JumpTop(p, 90);
		Run(30);
		// A speed of 20 carries the player above the platform, which it lands on from above.
		Assert.Equal(4.75f, p.body.position.y, 1);
		Assert.True(p.physics.isGrounded);

		DownAndJump();
		// Down and jump drop the player through the platform back to the ground at y = 1.
		Assert.Equal(1f, p.body.position.y, 1);
	}

	[Fact]
	public void DownAndJumpDropsThroughAPlatformAlsoWhenItsDetectorWasAddedBeforeTheBehaviours()
	{
		Ground(new Vector2(0f, -0.5f), new Vector2(20f, 1f));
		Ground(new Vector2(0f, 3.5f), new Vector2(6f, 0.5f)).layer = (int)LayerType.PASSTHROUGH;
		// Here the detector is made and set up before the player and its behaviours exist, then
		// parented and activated before the root.
		GameObject detector = Inactive("PlatformDetector");
		var box = detector.AddComponent<BoxCollider2D>();
		box.size = new Vector2(1.2f, 2.2f); box.isTrigger = true;
		detector.AddComponent<PlayerOneWayPlatformManager>();
		// The player starts already standing on the platform at 4.75.
		Character p = Player(new Vector2(0f, 4.75f));
		AddJumpAndFall(p);
		detector.transform.SetParent(p.root.transform, false);
		detector.SetActive(true);
		p.root.SetActive(true);
		Run(10);

		DownAndJump();
		Assert.Equal(1f, p.body.position.y, 1);
	}

	[Fact]
	public void DashCostsEnergyCoversItsDistanceAndDodgesOnlyBetweenItsEventFrames()
	{
		Ground(new Vector2(0f, -0.5f), new Vector2(60f, 1f));
		var energy = new GameObject("Energy") { tag = "EnergyManager" }.AddComponent<EnergyManager>();
		// At 12 frames a second, StartDodge on frame 1 and StopDodge on frame 4 open dodging from
		// about 0.08 s to 0.33 s.
		Character p = Player(new Vector2(0f, 1f), Clip("Dash_E", 6, 12, true, (1, "StartDodge"), (4, "StopDodge")));
		Pawn pawn = AddPawn(p.root, 100f, PawnType.PAWN_PLAYER);
		var dash = p.Add<PlayerDashBehaviour>(20, "Dash");
		dash._dashTime = 0.5f; dash._dashDistance = 5f; dash._energyCost = 30f;
		p.root.SetActive(true);
		Run(10);

		Press(KeyCode.LeftShift);
		Key(KeyCode.LeftShift, false);
		Assert.Same(dash, p.Running);
		// Energy starts at 100 in the tests' expectation; the dash's cost of 30 leaves 70.
		Assert.Equal(70f, energy.energy);
		Run(12); // 0.2 s: inside the dodge frames
		// A dodgeable hit during the dodge frames is refused and ApplyDamage returns false.
		Assert.False(pawn.ApplyDamage(new DamageDefine(DamageType.PHYSICAL_DODGEABLE, 10f, Vector2.zero, null)));
		Run(20); // past StopDodge
		Assert.True(pawn.ApplyDamage(new DamageDefine(DamageType.PHYSICAL_DODGEABLE, 10f, Vector2.zero, null)));
		Run(20);
		Assert.IsType<PlayerIdleBehaviour>(p.Running);
		// The 5-unit dash over 0.5 s ends near x = 5 and leaves the player grounded, not flying.
		Assert.InRange(p.body.position.x, 4.5f, 5.6f);
		Assert.False(p.physics._isFlying);
	}

	[Fact]
	public void StrongerChargedSlamWithDirectionChangeAllowedEndsOnceItsReleaseDurationIsOver()
	{
		Ground(new Vector2(0f, -0.5f), new Vector2(60f, 1f));
		new GameObject("Energy") { tag = "EnergyManager" }.AddComponent<EnergyManager>();
		// Slam raises StrongerCharge on frame 1, which picks the stronger release, and
		// CanReleaseCharge on frame 3, which at 12 frames a second is 0.25 s.
		Character p = Player(new Vector2(0f, 1f), Clip("Slam_E", 6, 12, false, (1, "StrongerCharge"), (3, "CanReleaseCharge")),
			Clip("SlamRelease_E", 4, 12, true), Clip("SlamStrong_E", 4, 12, true));
		var slam = p.Add<PlayerSlamAttackBehaviour>(20, "Slam");
		slam._releaseAnim = "SlamRelease"; slam._strongerReleaseAnim = "SlamStrong"; slam._requiredDirection = Vector2.right;
		slam._releaseVelocity = new Vector2(10f, 0f); slam._releaseDuration = 0.5f; slam._allowDirectionChange = true;
		// One data value of 0.2 serves as the smash delay, the zero-input time and the no-attack
		// time.
		slam._smashDelay = slam._zeroInputTime = slam._noAttackTime = Data(0.2f);
		p.root.SetActive(true);
		Run(10);

		Press(KeyCode.U);
		Key(KeyCode.U, false);
		Assert.Same(slam, p.Running);
		Run(20); // released on CanReleaseCharge, 0.25 s in
		Assert.True(p.animator.IsPlaying("SlamStrong_E"));
		// After the 0.5 s release duration the slam ends and idle runs again.
		Run(40);
		Assert.IsType<PlayerIdleBehaviour>(p.Running);
	}

	[Fact]
	public void DoubleJumpNeedsAirTimeAndGlideHoldsTheFallWhileJumpIsHeld()
	{
		Ground(new Vector2(0f, -0.5f), new Vector2(60f, 1f));
		new GameObject("Energy") { tag = "EnergyManager" }.AddComponent<EnergyManager>();
		Character p = Player(new Vector2(0f, 1f), Clip("Glide_E", 2, 12, true));
		AddPawn(p.root, 100f, PawnType.PAWN_PLAYER);
		PlayerJumpBehaviour jump = AddJumpAndFall(p);
		var doubleJump = p.Add<PlayerDoubleJumpBehaviour>(9, "Jump");
		// The double jump needs 0.3 s in the air; its priority 9 makes it more important than the
		// ground jump's 10.
		doubleJump._jumpSpeed = 15f; doubleJump._airTimeRequired = 0.3f;
		var glide = p.Add<PlayerGlideBehaviour>(35, "Glide");
		glide._glideLoopAnimation = glide._glideTurnAnimation = "Glide";
		p.root.SetActive(true);
		Run(10);

		Press(KeyCode.Space); Key(KeyCode.Space, false);
		Run(6);
		// Worked timing: the first press plus 6 frames is about 0.12 s, short of 0.3, so the
		// ground jump keeps running.
		Press(KeyCode.Space); Key(KeyCode.Space, false); // 0.12 s in the air: too soon
		Assert.Same(jump, p.Running);
		Run(14);
		// After 14 more frames the air time passes 0.3 s and the press starts the double jump.
		Press(KeyCode.Space);
		Assert.Same(doubleJump, p.Running);
		Run(50); // keeps Jump held: glides once falling fast enough
		Assert.Same(glide, p.Running);
		// While jump stays held and the fall is fast enough, the glide holds the fall near -2.
		Assert.InRange(p.body.velocity.y, -2.5f, -1.5f);
		Key(KeyCode.Space, false);
		Run(5);
		Assert.IsType<PlayerFallBehaviour>(p.Running);
	}

	[Fact]
	public void PlayerSlidesDownAWallItHoldsTowardAndWallJumpsAwayFromIt()
	{
		Ground(new Vector2(0f, -0.5f), new Vector2(60f, 1f));
		Ground(new Vector2(1.05f, 10f), new Vector2(1f, 20f)); // face at x = 0.55
		// The player starts high beside the wall so it is falling when it reaches it.
		Character p = Player(new Vector2(0f, 12f));
		var slide = p.Add<PlayerWallSlideBehaviour>(30, "Fall");
		slide._slideAdjustSpeed = 60f; // above gravity (34 + the engine's 9.81)
		p.Add<PlayerFallBehaviour>(40, "Fall");
		var wallJump = p.Add<PlayerWallJumpBehaviour>(5, "Jump");
		wallJump._jumpSpeed = 12f; wallJump._sidewaySpeed = 6f;
		p.root.SetActive(true);

		Key(KeyCode.D, true);
		Run(40);
		Assert.Same(slide, p.Running);
		// Holding D toward the wall slows the fall to about -2.
		Assert.InRange(p.body.velocity.y, -2.5f, -1.5f);
		Press(KeyCode.Space);
		Key(KeyCode.Space, false);
		Key(KeyCode.D, false);
		Assert.Same(wallJump, p.Running);
		Run(10);
		// The wall jump pushes away from the wall, left, at more than 3 units a second.
		Assert.True(p.body.velocity.x < -3f);
		Assert.True(p.body.position.x < -0.5f);
	}

	[Fact]
	public void ClonedEsheRunsThePlayerBehavioursToItsTargetAndAttacksInRange()
	{
		Ground(new Vector2(0f, -0.5f), new Vector2(60f, 1f));
		Character hero = Player(new Vector2(-20f, 1f));
		hero.root.SetActive(true);
		var target = new GameObject("Target");
		target.transform.position = new Vector3(12f, 1f, 0f);

		// The clone gets no Player tag and the root is not set up as a player; its manager is
		// driven by the AI controller instead of input.
		Character clone = Make("Clone", new Vector2(0f, 1f), false, Clip("Idle_E", 4, 8, true), Clip("Run_E", 6, 12, true), Clip("Slash_E", 6, 12, false));
		var ai = clone.behaviours.AddComponent<ClonedEsheAIController>();
		ai._target = target.AddComponent<ObjectTarget>();
		ai._rigidbody = clone.body;
		ai._physicsManager = clone.physics;
		clone.manager._controller = ai;
		clone.Add<PlayerIdleBehaviour>(100, "Idle");
		var move = clone.Add<PlayerMoveBehaviour>(50, "Run");
		// One Run clip serves as the in, loop and turn animations.
		move._inAnimation = move._loopAnimation = move._changeDirectionAnimation = "Run";
		var attack = clone.Add<PlayerAttackBehaviour>(30, "Slash");
		attack._comboAnim = new string[0];
		clone.root.SetActive(true);

		Run(30);
		Assert.Same(move, clone.Running);
		Assert.True(clone.body.velocity.x > 4f);
		bool attacked = false;
		for (int i = 0; i < 180 && !attacked; i++) { Run(1); attacked = clone.Running == attack; }
		Assert.True(attacked);
		// The clone stops and attacks between 8.5 and 10, short of the target at 12.
		Assert.InRange(clone.body.position.x, 8.5f, 10f);
	}

	[Fact]
	public void CoopPlayerJoinsIsBroughtBackWhenLeftFarBehindAndHasItsDamageRelayedWhileIn()
	{
		// The main player stands at the origin, which is where the second player is brought back
		// to.
		new GameObject("Hero") { tag = "Player" }; // the main player, at the origin
		var second = new GameObject("Second");
		second.SetActive(false);
		second.transform.position = new Vector3(100f, 0f, 0f);
		// No gravity, so the second player stays where it is put.
		second.AddComponent<Rigidbody2D>().gravityScale = 0f;
		second.AddComponent<AdditionalPlayer>()._id = 0;
		Pawn pawn = AddPawn(second, 100f, PawnType.PAWN_PLAYER);
		second.AddComponent<GlobalPlayerPawn>()._pawn = pawn;
		var counts = new System.Collections.Generic.List<int>();
		int relayed = 0;
		System.Action<int> onChange = n => counts.Add(n);
		System.Action<DamageDefine> onDamaged = d => relayed++;
		// The handlers are static events, so they are removed in finally to keep other tests from
		// seeing them.
		GameUtil.NumberPlayerChanged += onChange;
		GlobalPlayerPawn.Damaged += onDamaged;
		try
		{
			second.SetActive(true);
			Run(2);
			Assert.Same(second, GameUtil.GetAdditionalPlayerByPlayerId(0));
			Assert.Contains(pawn, GlobalPlayerPawn.activePlayerPawns);
			// Worked number: starting 100 units from the main player, the second is moved to its
			// position at the origin.
			Assert.Equal(Vector3.zero, second.transform.position);
			pawn.ApplyDamage(new DamageDefine(DamageType.PHYSICAL, 5f, Vector2.zero, null));
			Assert.Equal(1, relayed);
			second.SetActive(false);
			// Joining reports one player and leaving reports zero.
			Assert.Equal(new[] { 1, 0 }, counts);
			Assert.DoesNotContain(pawn, GlobalPlayerPawn.activePlayerPawns);
		}
		finally { GameUtil.NumberPlayerChanged -= onChange; GlobalPlayerPawn.Damaged -= onDamaged; }
	}

	[Fact]
	public void PhysicsModifiersScaleAndLimitTheRunWhileExternalForceAddsOnTopUnscaled()
	{
		Ground(new Vector2(0f, -0.5f), new Vector2(200f, 1f));
		Character p = Player(new Vector2(0f, 1f));
		AddMove(p);
		var slow = new GameObject("Slow");
		slow.transform.SetParent(p.root.transform);
		slow.SetActive(false);
		PhysicsModifier modifier = slow.AddComponent<PhysicsModifier>();
		// Worked numbers: a 0.5 speed modifier halves the run speed of 8 to 4, and a max change of
		// 20 per second allows at most 2 in the first 0.1 s.
		modifier._speedModifier = 0.5f;
		modifier._maxSpeedChange = 20f;
		p.root.SetActive(true);
		Run(5);

		slow.SetActive(true);
		Key(KeyCode.D, true);
		Run(6); // 0.1 s: at most 2 of speed gained
		Assert.InRange(p.body.velocity.x, 1f, 2.1f);
		Assert.True(p.physics.isSliding);
		Run(30);
		Assert.Equal(4f, p.body.velocity.x, 1);

		// A max change of 0 is set before the external force is added.
		modifier._maxSpeedChange = 0f;
		p.physics.externalForce = new Vector2(3f, 0f);
		Run(30);
		// The external force adds 3 on top of the scaled 4, unscaled, giving 7.
		Assert.Equal(7f, p.body.velocity.x, 1);
		slow.SetActive(false);
		p.physics.externalForce = Vector2.zero;
		Run(30);
		// With the modifier off and no force, the run is back to its full speed of 8.
		Assert.Equal(8f, p.body.velocity.x, 1);
	}
}
