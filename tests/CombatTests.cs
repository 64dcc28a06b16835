/*
 * Tests combat by building pawns, hazards, bullets, buffs and effects from plain game objects,
 * running engine frames with Run and asserting health, damage types, behaviour and visual state.
 * The helpers Fighter and Body make an animated monster or a bare collider pawn; Hit builds a
 * DamageDefine with no knockback and an optional attacker. Most objects are made inactive, their
 * fields set, then switched on, so each component sees its settings when it wakes. Frame counts
 * assume 60 frames a second, as the shield test's "54 frames is 0.9 s" shows.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;
using static CharacterScene;

/// Jobs 10 and 11: pawn health and damage, knockback, shields, death, damage feedback; buffs.
public class CombatTests : EngineTest
{
	/// <summary>
	/// A monster character with idle, walk, hit and a non-looping six-frame death clip, left
	/// inactive so callers can add behaviours before switching it on.
	/// </summary>
	static Character Fighter(Vector2 at, float health)
	{
		Character c = Make("Monster", at, false, Clip("Idle_E", 4, 8, true), Clip("Walk_E", 4, 8, true), Clip("Hit_E", 4, 12, true), Clip("Death_E", 6, 12, false));
		AddPawn(c.root, health, PawnType.PAWN_MONSTER);
		c.Add<IdleBehaviour>(100, "Idle");
		return c;
	}

	/// <summary>
	/// A standing pawn: it is built inactive so AddPawn's fields are in place before the pawn
	/// wakes, and zero gravity keeps it where it was put.
	/// </summary>
	static Pawn Body(Vector2 at, float health, PawnType type)
	{
		var go = new GameObject(type.ToString());
		go.SetActive(false);
		go.transform.position = at;
		go.AddComponent<Rigidbody2D>().gravityScale = 0f;
		go.AddComponent<BoxCollider2D>().size = Vector2.one;
		Pawn pawn = AddPawn(go, health, type);
		go.SetActive(true);
		return pawn;
	}

	/// <summary>
	/// Zero knockback and a PAWN_MISC source type; passing from names the attacker, which the
	/// self-hit, perk, poison and chain tests rely on.
	/// </summary>
	static DamageDefine Hit(DamageType type, float damage, Pawn from = null) { return new DamageDefine(type, damage, Vector2.zero, from, PawnType.PAWN_MISC); }

	/// <summary>
	/// Effect templates carry NotifyOnDone so tests can find spawned copies with
	/// GetComponentsInChildren.
	/// </summary>
	static NotifyOnDone Effect(string name) { return EngineLoop.CreateAsset(name).AddComponent<NotifyOnDone>(); }

	[Fact]
	public void HazardTriggerHurtsAPawnWalkingIntoItOnceWithItsTypeAndKnocksItBack()
	{
		// Ground so the monster can walk; the spikes sit at x 3, to the monster's right.
		Ground(new Vector2(0f, -0.5f), new Vector2(40f, 1f));
		var hazard = new GameObject("Spikes");
		hazard.SetActive(false);
		hazard.transform.position = new Vector3(3f, 1f, 0f);
		var zone = hazard.AddComponent<BoxCollider2D>();
		zone.size = new Vector2(1f, 2f); zone.isTrigger = true;
		var spikes = hazard.AddComponent<DamageAndKnockbackOnCollision>();
		spikes._damageType = DamageType.PHYSICAL; spikes._damageData = Data(15f); spikes._knockbackSpeed = 6f; spikes._knockbackTime = 0.25f;
		hazard.SetActive(true);
		Character m = Fighter(new Vector2(0f, 1f), 100f);
		var knockback = m.Add<KnockbackBehaviour>(10, "Hit");
		m.Add<BackAndForthBehaviour>(50, "Walk")._speed = 4f;
		Pawn pawn = m.root.GetComponent<Pawn>();
		var hits = new List<DamageDefine>();
		pawn.Damaged += d => hits.Add(d);
		m.root.SetActive(true);

		// Waits up to one second for the first hit so the test does not depend on the exact
		// walking frame.
		for (int i = 0; i < 60 && hits.Count == 0; i++) Run(1);
		Assert.Single(hits);
		// 15 damage from 100 health leaves 85.
		Assert.Equal(85f, pawn.health);
		// The knockback settings add KNOCKBACK to the hazard's physical type.
		Assert.Equal(DamageType.PHYSICAL | DamageType.KNOCKBACK, hits[0].type);
		// The first two values carry the knockback speed 6 and time 0.25 given to the hazard.
		Assert.Equal(new[] { 6f, 0.25f, 0f, 0f }, hits[0].typeValues);
		Run(2);
		Assert.Same(knockback, m.Running);
		// Pushed away from spikes on its right, so the speed points left.
		Assert.True(m.body.velocity.x < -3f);
		// Two more seconds of walking back and forth cross the spikes again, yet the count stays
		// one.
		Run(120); // walks back into the spikes: one hit per enable
		Assert.Single(hits);
	}

	[Fact]
	public void PooledBulletThatExplodedOnItsHitDamagesAgainOnceReEnabled()
	{
		// The bullet spawns at the origin, overlapping this monster.
		Pawn monster = Body(Vector2.zero, 100f, PawnType.PAWN_MONSTER);
		GameObject bullet = Inactive("Bullet");
		bullet.AddComponent<BoxCollider2D>().isTrigger = true;
		var damage = bullet.AddComponent<BulletDamage>();
		damage._damageData = Data(10f); damage._damageType = DamageType.PHYSICAL; damage._isPlayerBullet = false;
		damage._explosionFX = Inactive("Explosion", bullet.transform);
		bullet.SetActive(true);
		Run(2);
		Assert.Equal(90f, monster.health);

		// Switching off and on again must rearm the bullet even though its explosion already
		// played.
		bullet.SetActive(false);
		bullet.SetActive(true);
		Run(2);
		Assert.Equal(80f, monster.health);
	}

	[Fact]
	public void ResistanceImmunityStackedInvulnerabilityBufferAndModifiersChangeWhatLands()
	{
		Pawn pawn = Body(Vector2.zero, 100f, PawnType.PAWN_MONSTER);
		// Half resistance to MAGIC: a 10 magic hit costs 5, giving 95.
		pawn._damageResistances.Add(new Pawn.DamageResistance { type = DamageType.MAGIC, resistance = 0.5f });
		pawn._damageImmunities.Add(DamageType.POISON);
		Run(1);

		pawn.ApplyDamage(Hit(DamageType.MAGIC, 10f));
		Assert.Equal(95f, pawn.health);
		// Immunity to any flag in the type rejects the whole hit, so the physical part does not
		// land either.
		Assert.False(pawn.ApplyDamage(Hit(DamageType.POISON | DamageType.PHYSICAL, 10f)));
		// A hit whose source is the pawn itself is refused.
		Assert.False(pawn.ApplyDamage(Hit(DamageType.PHYSICAL, 10f, pawn)));
		// Invulnerability counts: two sets and one clear leave it on, so the next hit does nothing
		// and health stays 95.
		pawn.isInvulnerable = true; pawn.isInvulnerable = true; pawn.isInvulnerable = false;
		pawn.ApplyDamage(Hit(DamageType.PHYSICAL, 10f));
		Assert.Equal(95f, pawn.health);
		pawn.isInvulnerable = false;
		// PERCENTAGE_DAMAGE 10 takes 10 of the 100 starting health, 95 to 85.
		pawn.ApplyDamage(Hit(DamageType.PERCENTAGE_DAMAGE, 10f));
		Assert.Equal(85f, pawn.health);

		pawn._damageBufferTime = 1f; // within the window only what exceeds the biggest hit lands
		pawn.ApplyDamage(Hit(DamageType.PHYSICAL, 10f));
		// 85 − 10 = 75; the 15 hit exceeds the biggest hit in the window by 5, so 70.
		pawn.ApplyDamage(Hit(DamageType.PHYSICAL, 15f));
		Assert.Equal(70f, pawn.health);

		Pawn attacker = Body(new Vector2(5f, 0f), 100f, PawnType.PAWN_PLAYER);
		attacker.AddDamageModifier(new Pawn.DamageModifier { type = DamageType.RED_MELEE_ATTACK, multiplierBonus = 2f, critChance = 0f, critMultiplier = 3f });
		DamageType type = DamageType.RED_RANGE_ATTACK;
		// The modifier is for RED_MELEE_ATTACK, so a range attack stays at 10.
		Assert.Equal(10f, attacker.ModifyOutgoingDamage(ref type, 10f));
		type = DamageType.RED_MELEE_ATTACK | DamageType.CRITICAL;
		// critChance 0 does not matter because the type already carries CRITICAL; the asserted 60
		// matches 10 × 2 × 3.
		Assert.Equal(60f, attacker.ModifyOutgoingDamage(ref type, 10f));
	}

	[Fact]
	public void EliteResistancePerkLowersOnlyWhatThePlayerDealsToElites()
	{
		Pawn player = Body(new Vector2(-10f, 0f), 100f, PawnType.PAWN_PLAYER);
		player.gameObject.tag = "Player";
		Pawn elite = Body(Vector2.zero, 100f, PawnType.PAWN_ELITE), monster = Body(new Vector2(10f, 0f), 100f, PawnType.PAWN_MONSTER);
		GameObject perk = Inactive("EliteResistance");
		var modifier = perk.AddComponent<ModifyPawnDamageAndResistanceOnEnable>();
		// ModifierData is a private nested type and _modifiers a private list, so reflection
		// builds one entry for elites with modifier 2 and adds it while the perk is still
		// inactive.
		object entry = System.Activator.CreateInstance(modifier.GetType().GetNestedType("ModifierData", BindingFlags.NonPublic), true);
		Set(entry, "_pawnType", PawnType.PAWN_ELITE); Set(entry, "_pawnDamageResistanceModifier", 2f);
		((System.Collections.IList)modifier.GetType().GetField("_modifiers", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(modifier)).Add(entry);
		perk.SetActive(true);
		Run(2);

		elite.ApplyDamage(Hit(DamageType.RED_MELEE_ATTACK, 10f, player));
		monster.ApplyDamage(Hit(DamageType.RED_MELEE_ATTACK, 10f, player));
		// The elite takes half, 5; the plain monster takes the full 10.
		Assert.Equal((95f, 90f), (elite.health, monster.health));
	}

	[Fact]
	public void KilledPawnsRunTheirDeathBehaviourThenAreDestroyedOrPooledAndRestored()
	{
		Ground(new Vector2(0f, -0.5f), new Vector2(40f, 1f));
		Character doomed = Fighter(new Vector2(0f, 1f), 20f), pooled = Fighter(new Vector2(6f, 1f), 20f);
		// NotifyOnDone on the root is the only difference between the two; it is the one later
		// switched off instead of destroyed.
		pooled.root.AddComponent<NotifyOnDone>();
		var deaths = new List<DeathBehaviour>();
		foreach (Character c in new[] { doomed, pooled })
		{
			DeathBehaviour death = c.Add<DeathBehaviour>(0, "Death");
			death._destroyOnDeath = true; death._destroyDelay = 0.5f;
			deaths.Add(death);
			c.root.SetActive(true);
		}
		var killed = new List<Pawn>();
		System.Action<Pawn> onKilled = p => killed.Add(p);
		GameUtil.PawnKilled += onKilled;
		try
		{
			Run(10);
			// 25 damage exceeds the 20 health, so both die and each raises PawnKilled once.
			foreach (Character c in new[] { doomed, pooled }) c.root.GetComponent<Pawn>().ApplyDamage(Hit(DamageType.PHYSICAL, 25f));
			Assert.Equal(2, killed.Count);
			Run(2);
			Assert.Same(deaths[0], doomed.Running);
			Assert.Same(deaths[1], pooled.Running);
			// The death clip is 6 frames at 12 fps, half a second, about 30 frames.
			Run(40); // the death clip is over
			Assert.False(doomed.body.simulated);
			Assert.False(doomed.manager.enabled);
			Assert.False(pooled.root.activeSelf);
			Run(30);
			// After the 0.5 s destroy delay the doomed root is gone; Unity's overloaded == makes
			// the destroyed object compare equal to null.
			Assert.True(doomed.root == null);

			// Reactivating the pooled monster must give back full health, physics and the idle
			// behaviour.
			pooled.root.SetActive(true);
			Run(2);
			Assert.Equal(20f, pooled.root.GetComponent<Pawn>().health);
			Assert.True(pooled.body.simulated);
			Assert.IsType<IdleBehaviour>(pooled.Running);
		}
		finally { GameUtil.PawnKilled -= onKilled; }
	}

	[Fact]
	public void RegeneratingShieldAbsorbsLetsOverflowAndBypassThroughAndRefillsAfterItsDelay()
	{
		Pawn pawn = Body(Vector2.zero, 100f, PawnType.PAWN_MONSTER);
		// The pawn is switched off while the shield is added under it and assigned, then woken
		// again with it in place.
		pawn.gameObject.SetActive(false);
		var holder = new GameObject("Shield");
		holder.transform.SetParent(pawn.transform);
		RegeneratingShield shield = holder.AddComponent<RegeneratingShield>();
		shield._shieldMaxValueData = Data(50f); shield._shieldRegenTimeData = Data(1f); shield._shieldRegenRateData = Data(25f);
		pawn._shield = shield;
		pawn.gameObject.SetActive(true);
		Run(2);

		// The 50-point shield absorbs all 30, leaving 20.
		pawn.ApplyDamage(Hit(DamageType.PHYSICAL, 30f));
		Assert.Equal((100f, 20f), (pawn.health, shield.shieldValue));
		// The shield takes 20 and the other 10 reach health.
		pawn.ApplyDamage(Hit(DamageType.PHYSICAL, 30f));
		Assert.Equal((90f, 0f), (pawn.health, shield.shieldValue));
		// BYPASS_SHIELD skips the empty shield and the full 5 lands.
		pawn.ApplyDamage(Hit(DamageType.PHYSICAL | DamageType.BYPASS_SHIELD, 5f));
		Assert.Equal(85f, pawn.health);
		Run(54); // 0.9 s: still waiting
		Assert.Equal(0f, shield.shieldValue);
		// 84 frames is 1.4 s, 0.4 s past the 1 s delay; at 25 a second that is about 10, hence the
		// range 5 to 15.
		Run(30);
		Assert.InRange(shield.shieldValue, 5f, 15f);
		// Two more seconds at 25 a second fill the shield to its 50 maximum.
		Run(120);
		Assert.Equal(50f, shield.shieldValue);
	}

	[Fact]
	public void HitPawnFlashesAndShowsItsDamageNumberButThePlayersOnlyWhenAsked()
	{
		// A main camera and a TextMeshPro template let the number manager spawn numbers under
		// itself.
		new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		GameObject template = EngineLoop.CreateAsset("Number");
		template.AddComponent<TMPro.TextMeshPro>();
		DamageNumberManager numbers = new GameObject("DamageNumbers").AddComponent<DamageNumberManager>();
		numbers._damageNumberTemplate = numbers._critDamageNumberTemplate = template;
		Character m = Fighter(new Vector2(0f, 5f), 100f);
		// Zero gravity keeps the monster in the air with no ground.
		m.body.gravityScale = 0f;
		var flash = m.sprite.gameObject.AddComponent<FlashWhenDamaged>();
		flash._flashColor = Color.red; flash._animationTime = 0.2f;
		m.root.SetActive(true);
		Pawn player = Body(new Vector2(10f, 0f), 100f, PawnType.PAWN_PLAYER);
		player.gameObject.tag = "Player";
		Run(3);
		Color baseColor = m.sprite.color;

		m.root.GetComponent<Pawn>().ApplyDamage(Hit(DamageType.PHYSICAL, 2.5f));
		Assert.Equal(Color.red, m.sprite.color);
		TMPro.TMP_Text[] shown = numbers.GetComponentsInChildren<TMPro.TMP_Text>();
		Assert.Equal("7", Assert.Single(shown).text);
		// 20 frames is about 0.33 s, longer than the 0.2 s flash.
		Run(20);
		Assert.Equal(baseColor, m.sprite.color);

		// Damage to the pawn tagged Player adds no number until _displayPlayerReceievedDamage is
		// on.
		player.ApplyDamage(Hit(DamageType.PHYSICAL, 5f));
		Assert.Single(numbers.GetComponentsInChildren<TMPro.TMP_Text>(true));
		numbers._displayPlayerReceievedDamage = true;
		player.ApplyDamage(Hit(DamageType.PHYSICAL, 5f));
		Assert.Equal(2, numbers.GetComponentsInChildren<TMPro.TMP_Text>(true).Length);
	}

	[Fact]
	public void ACritBladeShowsItsCritEffectOnAVulnerableEnemyOnly()
	{
		JobScene.Loader();
		Pawn player = Body(new Vector2(-10f, 0f), 100f, PawnType.PAWN_PLAYER);
		Body(Vector2.zero, 100f, PawnType.PAWN_MONSTER);
		// The monster at the origin can be hurt; the one at x 10 is invulnerable.
		Body(new Vector2(10f, 0f), 100f, PawnType.PAWN_MONSTER).isInvulnerable = true;
		GameObject prefab = EngineLoop.CreateAsset("HitFX");
		var effect = prefab.AddComponent<DamageCollisionFX>();
		effect._normalFX = Inactive("Normal", prefab.transform);
		effect._critFX = Inactive("Crit", prefab.transform);
		GameObject blade = Inactive("Blade", player.transform);
		blade.AddComponent<BoxCollider2D>().isTrigger = true;
		var hit = blade.AddComponent<SpawnDamageFXOnCollide>();
		// The blade's type includes CRITICAL, so a hit on a vulnerable pawn shows the crit effect.
		hit._objectPrefab = effect; hit._bonusDamageData = Data(5f); hit._damageType = DamageType.RED_MELEE_ATTACK | DamageType.CRITICAL;
		blade.transform.position = Vector3.zero;
		Run(10); // effects wait 0.1 s from the level's load
		blade.SetActive(true);
		Run(10);
		DamageCollisionFX shown = Object.FindObjectOfType<DamageCollisionFX>();
		Assert.Equal((true, false), (shown._critFX.activeSelf, shown._normalFX.activeSelf));

		// The spawned effect is reset and the blade moved onto the invulnerable monster; the same
		// effect object then shows the normal variant.
		shown._critFX.SetActive(false);
		shown.gameObject.SetActive(false);
		blade.SetActive(false);
		blade.transform.position = new Vector3(10f, 0f, 0f);
		blade.SetActive(true);
		Run(10);
		Assert.Equal((false, true), (shown._critFX.activeSelf, shown._normalFX.activeSelf));
	}

	[Fact]
	public void HitPauseDisabledMidPauseGivesTimeBackItsScale()
	{
		GameObject hitPause = Inactive("HitPause");
		hitPause.AddComponent<PauseOnEnable>()._pauseTime = 0.5f;
		hitPause.SetActive(true);
		try
		{
			// The pause sets the time scale to 0 at once; switching the object off before its 0.5
			// s ends must restore 1.
			Run(2);
			Assert.Equal(0f, Time.timeScale);
			hitPause.SetActive(false);
			Run(60);
			Assert.Equal(1f, Time.timeScale);
		}
		finally { GameUtil.RemoveTimeModifiers(0f); }
	}

	[Fact]
	public void PoisonFromAPlayersRedHitTicksOnTheEnemyUntilItsDurationEnds()
	{
		Pawn player = Body(new Vector2(-10f, 0f), 100f, PawnType.PAWN_PLAYER);
		Pawn monster = Body(new Vector2(10f, 0f), 200f, PawnType.PAWN_MONSTER);
		var holder = new GameObject("Poison");
		PoisonBuff poison = holder.AddComponent<PoisonBuff>();
		// The poison belongs to the player pawn; the buff's time 0 is passed to StartBuff before
		// it switches the holder on.
		poison._pawn = player; poison._damageFX = Effect("PoisonFX");
		poison._baseDamage = 4f; poison._duration = 2f; poison._damageInterval = 0.5f;
		BaseBuff buff = new GameObject("PoisonBuff").AddComponent<BaseBuff>();
		buff._time = 0f; buff._enableWhileActive = new[] { holder };
		buff.StartBuff();
		Run(2);

		monster.ApplyDamage(Hit(DamageType.PHYSICAL, 10f, player));
		Run(60);
		Assert.Equal(190f, monster.health); // not a red attack: no poison
		monster.ApplyDamage(Hit(DamageType.RED_MELEE_ATTACK, 10f, player));
		Run(60);
		// 190 − 10 − 10 = 170 before ticks.
		monster.ApplyDamage(Hit(DamageType.RED_MELEE_ATTACK, 10f, player)); // already poisoned: not renewed
		Run(120);
		Assert.Equal(158f, monster.health); // 2 hits + ticks of 4 at 0.5, 1 and 1.5 s
		Assert.NotEmpty(monster.GetComponentsInChildren<NotifyOnDone>(true));
		Run(120);
		// Two seconds after the poison started, no further ticks land.
		Assert.Equal(158f, monster.health);
	}

	[Fact]
	public void BuffRunsItsEffectsForItsTimeWithAnIconWhileCorpsesExplode()
	{
		BuffManager manager = new GameObject("Buffs").AddComponent<BuffManager>();
		var effects = new GameObject("CorpseExplosion");
		effects.SetActive(false);
		effects.AddComponent<CorpseExplosionBuff>()._explosionEffect = Effect("Explosion");
		var holder = new GameObject("Eschaton");
		holder.transform.SetParent(manager.transform);
		BaseBuff buff = holder.AddComponent<BaseBuff>();
		// A 2 s buff whose holder sits under the manager, so GetRandomBuff can find it.
		buff._type = BuffType.BUFF_TYPE_ESCHATON; buff._time = 2f; buff._enableWhileActive = new[] { effects };
		GameObject iconTemplate = EngineLoop.CreateAsset("Icon");
		UIBuff icon = iconTemplate.AddComponent<UIBuff>();
		icon._frontSprite = iconTemplate.AddComponent<tk2dClippedSprite>();
		icon._backSprite = iconTemplate.AddComponent<tk2dSprite>();
		UIBuffBar bar = new GameObject("BuffBar").AddComponent<UIBuffBar>();
		bar._buffIconTemplate = icon;
		Pawn monster = Body(new Vector2(3f, 4f), 10f, PawnType.PAWN_MONSTER);
		Run(2);

		Assert.Same(buff, manager.GetRandomBuff(BuffType.BUFF_TYPE_ESCHATON, false));
		buff.StartBuff();
		Assert.True(effects.activeSelf);
		Assert.Equal(1, manager.eschatonBuffCounter);
		// While the buff runs, a dying pawn spawns the explosion under the effects object at the
		// corpse's position.
		monster.KillPawn();
		Transform explosion = Assert.Single(effects.GetComponentsInChildren<NotifyOnDone>(true)).transform;
		Assert.Equal(new Vector3(3f, 4f, 0f), explosion.position);
		Run(60);
		UIBuff shown = Assert.Single(bar.GetComponentsInChildren<UIBuff>());
		// After one of its two seconds the icon's front sprite is clipped to half its height.
		Assert.Equal(0.5f, shown._frontSprite.clipTopRight.y, 1);
		// 122 frames in all pass the 2 s, ending the buff and its counter.
		Run(62);
		Assert.False(effects.activeSelf);
		Assert.Equal(0, manager.eschatonBuffCounter);
	}

	[Fact]
	public void ChainLightningJumpsFromTheHitEnemyToTheNextOnesAlongItsWay()
	{
		Pawn player = Body(new Vector2(-20f, 0f), 100f, PawnType.PAWN_PLAYER);
		new GameObject("Buffs").AddComponent<BuffManager>();
		NotifyOnDone bolt = Effect("Lightning");
		bolt.gameObject.AddComponent<MultipartHorizontalSprite>();
		var holder = new GameObject("Chain");
		holder.SetActive(false);
		ChainLightningBuff chain = holder.AddComponent<ChainLightningBuff>();
		chain._pawn = player; chain._lightningTemplate = bolt; chain._baseDamage = 7f; chain._radius = 20f;
		holder.SetActive(true);
		Pawn hit = Body(new Vector2(0f, 0f), 100f, PawnType.PAWN_MONSTER);
		Pawn tooClose = Body(new Vector2(0f, 2f), 100f, PawnType.PAWN_MONSTER);
		Pawn next = Body(new Vector2(5f, 0f), 100f, PawnType.PAWN_MONSTER);
		Pawn behind = Body(new Vector2(1f, -5f), 100f, PawnType.PAWN_MONSTER);
		Pawn last = Body(new Vector2(10f, 1f), 100f, PawnType.PAWN_MONSTER);
		Run(10);

		hit.ApplyDamage(Hit(DamageType.RED_MELEE_ATTACK, 1f, player));
		// The struck pawn loses its 1; the bolt adds 7 to the pawns at (5, 0) and (10, 1) and
		// leaves those at (0, 2) and (1, −5) alone.
		Assert.Equal(new[] { 99f, 100f, 93f, 93f, 100f }, new[] { hit.health, tooClose.health, next.health, last.health, behind.health });
	}
}
