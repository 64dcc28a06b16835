/*
 * At Start, sets the spriteId of this object's tk2dBaseSprite to an entry of _validIDs picked
 * uniformly at random.
 */
using System;
using UnityEngine;

public class Tk2dRandomSprite : MonoBehaviour
{
	private void Start()
	{
		base.GetComponent<tk2dBaseSprite>().spriteId = this._validIDs[UnityEngine.Random.Range(0, this._validIDs.Length)];
	}

	public int[] _validIDs;
}
