/*
 * Lays out buff icons in a horizontal row under this object. While the game is playing, it listens
 * to the buff manager and spawns an icon from the template for each timed buff that starts. Layout
 * runs on enable and on every Update, in edit mode too, and places each active child that has a
 * clipped sprite from left to right.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class UIBuffBar : MonoBehaviour
{
	public UIBuff _buffIconTemplate;

	public float _spacing = 2f;

	private List<KeyValuePair<Transform, float>> _buffElements = new List<KeyValuePair<Transform, float>>();

	public void Start()
	{
		if( Application.isPlaying )
		{
			GameUtil.BuffManager.BuffStarted += BuffStarted;
			GameUtil.BuffManager.BuffStopped += BuffStopped;
		}
	}

	public void OnDestroy()
	{
		if( Application.isPlaying && GameUtil.BuffManager != null )
		{
			GameUtil.BuffManager.BuffStarted -= BuffStarted;
			GameUtil.BuffManager.BuffStopped -= BuffStopped;
		}
	}

	private void BuffStarted( BaseBuff buff )
	{
		// Buffs with zero or negative _time get no icon.
		if( buff._time <= 0 ) return;

		UIBuff icon = (UIBuff)Instantiate( _buffIconTemplate );
		icon.transform.parent = transform;
		icon.RegisterBuff( buff );
		icon.gameObject.SetActive( true );
	}

	private void BuffStopped( BaseBuff obj )
	{
	}

	private void Updatebuff()
	{
		_buffElements.Clear();

		float totalWidth = 0;
		for( int i = 0; i < transform.childCount; i++ )
		{
			Transform child = transform.GetChild( i );
			if( child.gameObject.activeInHierarchy )
			{
				tk2dClippedSprite cs = child.GetComponentInChildren<tk2dClippedSprite>();
				if( cs != null )
				{
					float width = cs.GetBounds().size.x;
					_buffElements.Add( new KeyValuePair<Transform, float>( child, width ) );
					totalWidth += width;
				}
			}
		}

		float cursor = 0;
		for( int i = 0; i < _buffElements.Count; i++ )
		{
			_buffElements[i].Key.transform.localPosition = new Vector3( cursor, 0, 0 );
			// Each element moves the cursor on by its width plus _spacing; widths 10 and 6 with
			// spacing 2 put them at x 0 and x 12.
			cursor += _buffElements[i].Value + _spacing;
		}
	}

	private void OnEnable()
	{
		Updatebuff();
	}

	private void Update()
	{
		Updatebuff();
	}
}
