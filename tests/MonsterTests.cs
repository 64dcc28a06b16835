using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static CharacterScene;

/// Job 9: monster behaviours, their cooldowns and controllers.
public class MonsterTests : EngineTest
{
	// The project's layer matrix: layer 16 (COLLIDE_LEVEL_BOUND_ONLY) meets only the level bounds.
	public MonsterTests() { SetLevelBoundOnlyRow(true); }
	public override void Dispose() { SetLevelBoundOnlyRow(false); base.Dispose(); }
	static void SetLevelBoundOnlyRow(bool only)
	{
		for (int layer = 0; layer < 32; layer++)
			if (layer != (int)LayerType.LEVEL_BOUND) Physics2D.IgnoreLayerCollision((int)LayerType.COLLIDE_LEVEL_BOUND_ONLY, layer, only);
	}

	static Character Monster(Vector2 at, params tk2dSpriteAnimationClip[] clips)
	{
		var all = new List<tk2dSpriteAnimationClip>(clips) { Clip("Idle_E", 4, 8, true), Clip("Walk_E", 4, 8, true) };
		Character m = Make("Monster", at, false, all.ToArray());
		m.Add<IdleBehaviour>(100, "Idle");
		return m;
	}

	static ObjectTarget Target(Vector2 at)
	{
		var go = new GameObject("Target");
		go.transform.position = at;
		go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
		return go.AddComponent<ObjectTarget>();
	}

	[Fact]
	public void MonsterWalksBackAndForthTurningAtEachWall()
	{
		Ground(new Vector2(0f, -0.5f), new Vector2(40f, 1f));
		Ground(new Vector2(-6f, 2f), new Vector2(1f, 4f));
		Ground(new Vector2(6f, 2f), new Vector2(1f, 4f));
		Character m = Monster(new Vector2(0f, 1f));
		m.Add<BackAndForthBehaviour>(50, "Walk")._speed = 4f;
		m.root.SetActive(true);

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
	public void LungeAttackIsUnavailableUntilItsCooldownHasRunAfterEachLunge()
	{
		Ground(new Vector2(0f, -0.5f), new Vector2(60f, 1f));
		ObjectTarget target = Target(new Vector2(8f, 1f));
		Character m = Monster(new Vector2(0f, 1f), Clip("Lunge_E", 8, 12, false, (1, "StartMoving"), (3, "CanStop")));
		var lunge = m.Add<LungeAttackBehaviour>(10, "Lunge");
		lunge._target = target; lunge._lungeSpeed = 8f; lunge._verticalRatio = 1f; lunge._cooldown = 2f;
		var starts = new List<float>();
		System.Action<BaseBehaviour> changed = b => { if (b == lunge) starts.Add(Time.time); };
		m.manager.BehaviourChanged += changed;
		m.root.SetActive(true);

		Run(20);
		Assert.Single(starts);
		Assert.True(m.body.position.x > 1.5f);
		Run(40);
		Assert.IsType<IdleBehaviour>(m.Running);
		Assert.True(lunge.isOnCooldown);
		Assert.False(lunge.CanExecute());
		Run(150);
		Assert.Equal(2, starts.Count);
		Assert.InRange(starts[1] - starts[0], 2.2f, 3.2f); // lunge time + 2 s of cooldown
	}
}
