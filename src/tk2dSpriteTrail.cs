/*
 * Leaves a fading afterimage of a tk2d sprite by spawning copies of it at intervals. Each copy is
 * placed at the sprite's position and fades from _startColor to _endColor over _fadeTime. Copies
 * are pooled: expired ones are deactivated and pushed onto a stack, and later spawns pop from that
 * stack before creating new objects. All copies live under one container created on the first
 * spawn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class tk2dSpriteTrail : MonoBehaviour
{
	public tk2dSprite _trailedSprite;
	public float _fadeTime = 1f;
	public float _spawnRate = 0.2f;
	public Color _startColor = new Color( 1f, 1f, 1f, 0.5f );
	public Color _endColor = new Color( 1f, 1f, 1f, 0f );

	private float _spawnTimer;
	/// <summary>
	/// Copies currently fading; each is also a child of _trailContainer.
	/// </summary>
	private List<TrailSprite> _activeTrailSprites = new List<TrailSprite>();
	/// <summary>
	/// Deactivated copies waiting to be reused.
	/// </summary>
	private Stack<TrailSprite> _inactiveTrailSprites = new Stack<TrailSprite>();
	private Rigidbody2D _trailedRigibody;
	private GameObject _trailContainer;

	private class TrailSprite
	{
		public tk2dSprite sprite;
		public float fadeTimer;
		public TrailSprite( tk2dSprite aSprite ) { sprite = aSprite; fadeTimer = 0f; }
	}

	void Start()
	{
		// If no Rigidbody2D is found above the sprite, Update returns early and no trail is ever
		// drawn.
		_trailedRigibody = _trailedSprite.GetComponentInParent<Rigidbody2D>();
	}

	void Update()
	{
		if ( _trailedRigibody == null )
			return;

		//increase fade timer for all active trail sprites
		foreach ( TrailSprite trailSprite in _activeTrailSprites )
		{
			trailSprite.fadeTimer += Time.deltaTime;
			// Lerp clamps its factor at 1, so a copy keeps _endColor for the final frame before it
			// expires.
			trailSprite.sprite.color = Color.Lerp( _startColor, _endColor, trailSprite.fadeTimer / _fadeTime );
			//make them inactive after their timer expires
			if ( trailSprite.fadeTimer > _fadeTime )
			{
				_inactiveTrailSprites.Push( trailSprite );
				trailSprite.sprite.gameObject.SetActive( false );
			}
		}

		//clean up inactive sprites
		_activeTrailSprites.RemoveAll( p => p.sprite.gameObject.activeSelf == false );

		//spawn a trail sprite
		_spawnTimer += Time.deltaTime;
		if ( _spawnTimer > _spawnRate )
		{
			SpawnTrailSprite();
			// Subtracting keeps the overshoot. With rate 0.2 and timer 0.25, one copy spawns and
			// 0.05 carries over. At most one copy spawns per frame.
			_spawnTimer -= _spawnRate;
		}
	}

	void OnDisable()
	{
		foreach ( TrailSprite trailSprite in _activeTrailSprites )
		{
			// Every active copy goes back to the pool, so re-enabling reuses it rather than
			// creating a new one.
			_inactiveTrailSprites.Push( trailSprite );
			if ( trailSprite.sprite != null )
			{
				trailSprite.sprite.gameObject.SetActive( false );
			}
		}
		_activeTrailSprites.Clear();
	}

	private void SpawnTrailSprite()
	{
		if ( _trailContainer == null )
		{
			_trailContainer = new GameObject();
			_trailContainer.name = gameObject.name + "TrailContainer";
			// Parented to the rigidbody's parent, not to the body, so the copies do not move with
			// the body and stay where they were placed.
			_trailContainer.transform.parent = _trailedRigibody.transform.parent;
		}

		TrailSprite trailSprite;

		//use a pooled sprite first
		if ( _inactiveTrailSprites.Count > 0 )
		{
			trailSprite = _inactiveTrailSprites.Pop();
			// Reset so a reused copy fades from the start.
			trailSprite.fadeTimer = 0f;
			trailSprite.sprite.gameObject.SetActive( true );
		}
		else //spawn a new one
		{
			GameObject newSpriteGameObject = new GameObject();
			newSpriteGameObject.name = "TrailSprite";
			newSpriteGameObject.gameObject.transform.parent = _trailContainer.transform;
			tk2dSprite newSprite = newSpriteGameObject.AddComponent<tk2dSprite>();
			trailSprite = new TrailSprite( newSprite );
		}

		//copy all relevant properties of our trailed sprite
		trailSprite.sprite.Collection = _trailedSprite.Collection;
		trailSprite.sprite.spriteId = _trailedSprite.spriteId;
		trailSprite.sprite.color = _startColor;
		trailSprite.sprite.FlipX = _trailedSprite.FlipX;
		// One below the trailed sprite, so the copy draws behind it on the same sorting layer.
		trailSprite.sprite.SortingOrder = _trailedSprite.SortingOrder - 1;
		trailSprite.sprite.CachedRenderer.sortingLayerID = _trailedSprite.CachedRenderer.sortingLayerID;

		//position new sprite at trailed sprites position
		trailSprite.sprite.gameObject.transform.position = _trailedSprite.transform.position;
		_activeTrailSprites.Add( trailSprite );

	}
}
