/*
 * Turns the monster it sits on into a corrupted variant. Its spawners are flagged to add
 * corruption, its outgoing damage is doubled, elite recoloring is removed, and its pawn gets a
 * large resistance to all damage, no reward, no UI display and no life. A static count of enabled
 * instances is broadcast on every enable and disable, and each late update swaps the listed
 * character shaders on its sprites for corrupted ones.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class CorruptedMonster : MonoBehaviour
{
	public static ActionDelegate<Action<int>> CorruptedMonsterCountChanged = new ActionDelegate<Action<int>>();

	private List<tk2dBaseSprite> _sprites;
	private Dictionary<tk2dBaseSprite, Material> _spriteMaterials = new Dictionary<tk2dBaseSprite, Material>();
	/// <summary>
	/// Filled by the first Awake and shared by all instances; in LateUpdate, index 0 maps to the
	/// swap shader and index 1 to the simple one.
	/// </summary>
	private static List<Shader> _shaderToChange = new List<Shader>();
	private static Shader _shaderToUseSwap;
	private static Shader _shaderToUseSimple;
	private static int _nbCorruptedMonsters = 0;
	private const float DAMAGE_MODIFIER = 2;

	void Awake()
	{
		// Only the first instance to wake does the lookups, and later ones reuse the static
		// shaders.
		if(_shaderToChange.Count == 0)
		{
			_shaderToUseSwap = Shader.Find("ProjectRed/CorruptedCharacterColorSwap");
			_shaderToUseSimple = Shader.Find("ProjectRed/CorruptedCharacterSimple");
			_shaderToChange.Add(Shader.Find("ProjectRed/CharacterColorSwap"));
			_shaderToChange.Add(Shader.Find("ProjectRed/CharacterSimple"));
		}
	}

	void OnEnable()
	{
		_nbCorruptedMonsters++;
		ActionDelegateOverride.Invoke<int>(CorruptedMonsterCountChanged, _nbCorruptedMonsters);
	}

	void OnDisable()
	{
		_nbCorruptedMonsters--;
		ActionDelegateOverride.Invoke<int>(CorruptedMonsterCountChanged, _nbCorruptedMonsters);
	}

	void Start()
	{
		ObjectSpawner[] sprites = GetComponentsInChildren<ObjectSpawner>(true);

		foreach(ObjectSpawner obj in sprites)
		{
			obj._addCorruption = true;
		}

		BehaviourSpawnOnEnable[] spawnOnEnabs = GetComponentsInChildren<BehaviourSpawnOnEnable>(true);

		foreach(BehaviourSpawnOnEnable obj in spawnOnEnabs)
		{
			obj._addCorruption = true;
		}

		DamageAndKnockbackOnCollision[] damageAndKnockback = GetComponentsInChildren<DamageAndKnockbackOnCollision>(true);

		foreach(DamageAndKnockbackOnCollision obj in damageAndKnockback)
		{
			obj._damageData.damageMultiplier = DAMAGE_MODIFIER;
		}

		PeriodicDamageOnCollision[] periodicDamageOnCollision = GetComponentsInChildren<PeriodicDamageOnCollision>(true);

		foreach(PeriodicDamageOnCollision obj in periodicDamageOnCollision)
		{
			obj._damageData.damageMultiplier = DAMAGE_MODIFIER;
			obj._firstDamageData.damageMultiplier = DAMAGE_MODIFIER;
		}

		BulletDamage[] bulletDamages = GetComponentsInChildren<BulletDamage>(true);

		foreach(BulletDamage obj in bulletDamages)
		{
			obj._damageData.damageMultiplier = DAMAGE_MODIFIER;
		}

		ProjectileCollision[] projectileCollision = GetComponentsInChildren<ProjectileCollision>(true);

		foreach(ProjectileCollision obj in projectileCollision)
		{
			obj._damageData.damageMultiplier = DAMAGE_MODIFIER;
		}

		EliteRecoloring eliteRecolor = GetComponentInChildren<EliteRecoloring>(true);

		if(eliteRecolor != null)
		{
			Destroy(eliteRecolor);
		}

		tk2dBaseSprite spr = GetComponentInChildren<tk2dBaseSprite>(true);
		_sprites = new List<tk2dBaseSprite>(GetComponentsInChildren<tk2dBaseSprite>(true));
		// Keeps only sprites whose shared material uses one of the two listed shaders; because
		// this runs in Start, it relies on Awake having filled the list.
		_sprites.RemoveAll(p => (p.CachedRenderer == null || p.CachedRenderer.sharedMaterial == null || !_shaderToChange.Contains(p.CachedRenderer.sharedMaterial.shader)));

		Pawn pawn = GetComponentInChildren<Pawn>(true);

		if(pawn!=null)
		{
			Pawn.DamageModifier mod = new Pawn.DamageModifier();
			mod.baseMultiplierBonus = 1.0f;
			mod.multiplierBonus = DAMAGE_MODIFIER;
			mod.type = DamageType.STANDARD;
			pawn.AddDamageModifier(mod);

			Pawn.DamageResistance res = new Pawn.DamageResistance();
			res.resistance = 30000;
			res.type = DamageType.EVERYTHING;
			RewardSpawner rs = GetComponentInChildren<RewardSpawner>(true);

			if(rs)
				rs.enabled = false;

			pawn.AddDamageResistance(res);
			pawn.canShowOnUI = false;
			pawn._hasNoLife = true;
		}
	}

	void LateUpdate()
	{
		for (int i = 0; i < _sprites.Count; i++)
		{
			tk2dBaseSprite sprite = _sprites[i];
			Material mat;
			// mat stays null the first time a sprite is seen, and after that it holds the material
			// recorded on the previous frame.
			_spriteMaterials.TryGetValue(sprite, out mat);

			// material gives the renderer's own copy, so only this sprite changes, and once the
			// shader is swapped neither branch matches on later frames.
			if(sprite.CachedRenderer.material.shader==_shaderToChange[0])
			{
				sprite.CachedRenderer.material.shader = _shaderToUseSwap;
			}
			else if(sprite.CachedRenderer.material.shader==_shaderToChange[1])
			{
				sprite.CachedRenderer.material.shader = _shaderToUseSimple;
			}
			// When the renderer now holds a different material than the one recorded last frame,
			// the old one is destroyed so replaced copies do not pile up.
			if(mat!=null && sprite.CachedRenderer.material!=mat)
				Destroy(mat);
			_spriteMaterials[sprite] = sprite.CachedRenderer.material;
		}
	}
}
