/*
 * Sorts once instead of every frame. LateUpdate is emptied, and the inherited depth calculation
 * runs on enable, on every sprite change and the first time the object becomes visible.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SpriteSortLocationStatic : SpriteSortLocation {

	private bool _hasBeenSorted;

	private void Reset()
	{
		// Sets the default attach point name for new components and computes the offset right
		// away.
		_offsetAttachPoint = "SortLocation";
		_sprite = GetComponent<tk2dSprite>();
		HandleSpriteChanged(_sprite);
	}

	private void OnValidate()
	{
		_sprite = GetComponent<tk2dSprite>();
	}

	private void OnBecameVisible()
	{
		if (_hasBeenSorted == false)
		{
			HandleSpriteChanged(_sprite);
			base.LateUpdate();

			_hasBeenSorted = true;
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		base.LateUpdate();
	}

	protected override void HandleSpriteChanged(tk2dBaseSprite spr) {
		base.HandleSpriteChanged(spr);

		base.LateUpdate();
	}

	/// <summary>
	/// Left empty so no per-frame sorting happens; the other methods call the base version
	/// directly.
	/// </summary>
	protected override void LateUpdate() {
	}
}
