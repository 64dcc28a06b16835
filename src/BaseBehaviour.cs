using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One action of a character (player or monster), chosen and run by the BehaviourManager in its
/// parents. A lower _priority is more important; _subPriority breaks ties.
///
/// Life cycle, driven by the manager from its FixedUpdate:
/// - CanExecute() is asked every physics step while no behaviour runs, or while the running one
///   CanBeInterrupted(); the most important behaviour that can execute is started.
/// - Initiate() marks the behaviour executing, takes the manager's facing into
///   _lastActiveDirection and calls InitiateInternal(); the first Execute() follows in the same
///   step.
/// - Execute() calls ExecuteInternal() once per physics step while executing. The default
///   ExecuteInternal() is an idle: it brakes horizontal speed by GetDeccelerationSpeed() per second
///   and cuts upward speed unless AllowUpwardMomentum() (flying bodies brake on both axes, or stop
///   at once when FlyingSetVelocityToZero()).
/// - Terminate() (the behaviour's own end, also safe to call when not executing) or Interrupt()
///   (the manager replacing it with a more important one) clears the executing flag and calls
///   TerminateInternal().
/// - After InitiateInternal, ExecuteInternal and TerminateInternal, _lastActiveDirection is written
///   back to the manager when CanTurn() (by default the manager's _canTurn): that is the facing the
///   next behaviour starts with.
///
/// Animation: UpdateAnimation() (called by the manager after each step) plays _animationName plus a
/// direction suffix (_E, _NE, _N, _NW, _W, _SW, _S, _SE) on the tk2d animator, picking among the
/// clips that exist the direction closest to _direction (or to _lastActiveDirection when _direction
/// is zero); a missing west-side clip is its east-side clip shown with the sprite flipped on X, and
/// a name with no suffixed clip is played as it is (flipped when facing left). A new clip starts
/// when the name or the picked clip changes, or when _restartAnim is set. While the behaviour
/// executes, the animator's frame events reach EventTriggered(name, argument) (a frame's eventInfo
/// is "Name" or "Name:Argument") and the end of a clip played once reaches AnimationComplete(),
/// which by default terminates the behaviour.
///
/// The behaviour registers itself with its manager while enabled.
/// </summary>
public class BaseBehaviour : MonoBehaviour
{
	/* Unity Editor Members */

	public int _priority;
	public int _subPriority;
	/// <summary>
	/// Base name of the clip, without the direction suffix. Empty hides the character while this
	/// behaviour runs.
	/// </summary>
	public string _animationName = string.Empty;
	/// <summary>
	/// Found in the parents when left empty.
	/// </summary>
	public BehaviourManager _manager;

	/* Members */

	protected RigidbodyProxy _rbProxy;
	// The object holding the Rigidbody2D: the character's root.
	protected GameObject _objectRoot;
	protected tk2dSpriteAnimator _animator;
	protected tk2dSprite _sprite;
	// The direction this behaviour acts and looks in.
	protected Vector2 _direction;
	// The facing kept between behaviours; taken from the manager on Initiate.
	protected Vector2 _lastActiveDirection = Vector2.right;
	protected bool _isExecuting;
	// Set to play the current clip again from its start on the next animation update.
	protected bool _restartAnim;

	private tk2dSpriteAnimationClip _playingClip;
	private string _playedAnimationName;
	private bool _playedFlip;
	private Vector2 _shownDirection = Vector2.right;
	private bool _listening;

	private tk2dSpriteAnimation _cachedLibrary;
	private Dictionary<string, AnimationChoice[]> _clipCache = new Dictionary<string, AnimationChoice[]>();

	private struct AnimationChoice
	{
		public Vector2 direction;
		public tk2dSpriteAnimationClip clip;
		public bool flip;
	}

	private static readonly string[] DirectionSuffixes = { "_E", "_NE", "_N", "_NW", "_W", "_SW", "_S", "_SE" };
	private static readonly Vector2[] DirectionVectors =
	{
		new Vector2(1f, 0f),
		new Vector2(0.70710678f, 0.70710678f),
		new Vector2(0f, 1f),
		new Vector2(-0.70710678f, 0.70710678f),
		new Vector2(-1f, 0f),
		new Vector2(-0.70710678f, -0.70710678f),
		new Vector2(0f, -1f),
		new Vector2(0.70710678f, -0.70710678f)
	};

	/* Unity Methods */

	protected virtual void Awake()
	{
		if (_manager == null)
		{
			_manager = GetComponentInParent<BehaviourManager>();
		}
		// The manager's own Awake may not have run yet; this makes sure its PhysicsManager exists.
		_manager.VerifyPhysicsManager();

		Rigidbody2D body = GetComponentInParent<Rigidbody2D>();
		_objectRoot = body.gameObject;
		_rbProxy = new RigidbodyProxy(_manager.physicsManager, body);

		Transform spriteRoot = _manager._spriteRoot != null ? _manager._spriteRoot : body.transform;
		_animator = spriteRoot.GetComponentInChildren<tk2dSpriteAnimator>();
		_sprite = _animator != null ? _animator.GetComponent<tk2dSprite>() : null;
		if (_sprite == null)
		{
			_sprite = spriteRoot.GetComponentInChildren<tk2dSprite>();
		}
	}

	protected virtual void OnEnable()
	{
		if (_manager._behaviours == null)
		{
			_manager._behaviours = new List<BaseBehaviour>();
		}
		if (!_manager._behaviours.Contains(this))
		{
			_manager._behaviours.Add(this);
		}

		if (_animator != null && !_listening)
		{
			_animator.AnimationEventTriggered += AnimatorEventTriggered;
			_animator.AnimationCompleted += AnimatorCompleted;
			_listening = true;
		}
	}

	protected virtual void OnDisable()
	{
		// A disabled behaviour is no longer chosen; ending a running one is left to the subclasses
		// that want it.
		if (_manager != null && _manager._behaviours != null)
		{
			_manager._behaviours.Remove(this);
		}

		if (_animator != null && _listening)
		{
			_animator.AnimationEventTriggered -= AnimatorEventTriggered;
			_animator.AnimationCompleted -= AnimatorCompleted;
			_listening = false;
		}
	}

	/* Manager interface */

	public void Initiate()
	{
		_isExecuting = true;
		_lastActiveDirection = _manager.lastActiveDirection;
		// A new run starts its clip again (unless the same clip is already playing).
		_playingClip = null;
		_playedAnimationName = null;

		InitiateInternal();
		SyncDirection();
	}

	public void Execute()
	{
		if (!_isExecuting)
		{
			return;
		}

		ExecuteInternal();
		SyncDirection();
	}

	/// <summary>
	/// Ends the behaviour; does nothing when it is not executing. Also reachable through
	/// Invoke("Terminate", delay).
	/// </summary>
	public void Terminate()
	{
		if (!_isExecuting)
		{
			return;
		}

		_isExecuting = false;
		TerminateInternal();
		SyncDirection();
	}

	/// <summary>
	/// Called by the manager when a more important behaviour takes over.
	/// </summary>
	public void Interrupt()
	{
		Terminate();
	}

	public bool IsExecuting()
	{
		return _isExecuting;
	}

	public virtual bool CanExecute()
	{
		return true;
	}

	public virtual bool CanBeInterrupted()
	{
		return true;
	}

	/// <summary>
	/// Whether this behaviour's facing is kept for the next ones.
	/// </summary>
	public virtual bool CanTurn()
	{
		return _manager._canTurn;
	}

	public virtual string animationName
	{
		get { return _animationName; }
		set { _animationName = value; }
	}

	/// <summary>
	/// The facing this behaviour will hand to the manager; setting it replaces the one it holds.
	/// </summary>
	public Vector2 LastActiveDirection
	{
		get { return _lastActiveDirection; }
		set { _lastActiveDirection = value; }
	}

	public void TriggerBehaviourEvent(BehaviourEventType type)
	{
		_manager.TriggerBehaviourEvent(type);
	}

	/* Behaviour overrides */

	protected virtual void InitiateInternal()
	{
	}

	protected virtual void ExecuteInternal()
	{
		PhysicsManager physics = _manager.physicsManager;
		Vector2 velocity = _rbProxy.velocity;
		float brake = GetDeccelerationSpeed() * Time.deltaTime;

		if (physics._isFlying)
		{
			velocity = FlyingSetVelocityToZero() ? Vector2.zero : Vector2.MoveTowards(velocity, Vector2.zero, brake);
		}
		else
		{
			velocity.x = Mathf.MoveTowards(velocity.x, 0f, brake);
			if (velocity.y > 0f && !AllowUpwardMomentum())
			{
				velocity.y = 0f;
			}
		}

		physics.ChangeVelocityInternal(velocity);
	}

	protected virtual void TerminateInternal()
	{
		_restartAnim = false;
	}

	/// <summary>
	/// Horizontal braking of the default execution, in units per second per second.
	/// </summary>
	protected virtual float GetDeccelerationSpeed()
	{
		return 70f;
	}

	protected virtual bool AllowUpwardMomentum()
	{
		return false;
	}

	protected virtual bool FlyingSetVelocityToZero()
	{
		return false;
	}

	/// <summary>
	/// When the animation name changes from lastAnimationName, true carries the playing time over
	/// to the new clip instead of starting it from the beginning.
	/// </summary>
	protected virtual bool UsePreviousAnimationTime(string lastAnimationName)
	{
		return false;
	}

	protected virtual void EventTriggered(string eventName, string eventArg)
	{
	}

	protected virtual void AnimationComplete()
	{
		Terminate();
	}

	/* Animation */

	public virtual void UpdateAnimation()
	{
		if (_animator == null || string.IsNullOrEmpty(_animationName))
		{
			return;
		}

		AnimationChoice choice;
		if (!FindAnimation(_animationName, GetAnimationDirection(), out choice))
		{
			return;
		}

		bool clipChanged = choice.clip != _playingClip;
		bool restart = _restartAnim;
		string previousName = _playedAnimationName;
		tk2dSpriteAnimationClip previousClip = _playingClip;

		// Set before playing, so the first frame's event is already taken as this behaviour's.
		_playingClip = choice.clip;
		_playedAnimationName = _animationName;
		_restartAnim = false;

		if (_sprite != null && (clipChanged || restart || choice.flip != _playedFlip))
		{
			_sprite.FlipX = choice.flip;
		}
		_playedFlip = choice.flip;
		_shownDirection = choice.direction;

		if (restart)
		{
			_animator.PlayFromFrame(choice.clip, 0);
		}
		else if (clipChanged)
		{
			bool keepTime = previousClip != null && _animator.CurrentClip == previousClip
				&& (previousName == _animationName || UsePreviousAnimationTime(previousName));
			if (keepTime)
			{
				// Another direction of the same animation, or a variant that asks for it, goes on
				// from the same time.
				_animator.PlayFrom(choice.clip, _animator.ClipTimeSeconds);
			}
			else
			{
				_animator.Play(choice.clip);
			}
		}
	}

	/// <summary>
	/// The direction of the clip that would be shown for the given direction with the current
	/// animation name; the direction itself (normalised) when there is no such clip.
	/// </summary>
	protected Vector2 GetBestAnimDirection(Vector2 direction)
	{
		AnimationChoice choice;
		if (_animator != null && !string.IsNullOrEmpty(_animationName) && FindAnimation(_animationName, direction, out choice))
		{
			return choice.direction;
		}
		return direction.normalized;
	}

	private Vector2 GetAnimationDirection()
	{
		if (_direction.sqrMagnitude > 0f)
		{
			return _direction;
		}
		if (_lastActiveDirection.sqrMagnitude > 0f)
		{
			return _lastActiveDirection;
		}
		return Vector2.right;
	}

	private bool FindAnimation(string animation, Vector2 direction, out AnimationChoice best)
	{
		best = new AnimationChoice();
		AnimationChoice[] choices = GetChoices(animation);
		if (choices.Length == 0)
		{
			return false;
		}

		Vector2 wanted = direction.sqrMagnitude > 0f ? direction.normalized : Vector2.right;
		// On a tie (e.g. straight up with only side clips) the side faced wins.
		float facingSide = _lastActiveDirection.x != 0f ? Mathf.Sign(_lastActiveDirection.x) : (_shownDirection.x < 0f ? -1f : 1f);
		float bestScore = float.NegativeInfinity;
		for (int i = 0; i < choices.Length; i++)
		{
			float score = Vector2.Dot(wanted, choices[i].direction);
			if (choices[i].direction.x * facingSide > 0f)
			{
				score += 0.0001f;
			}
			if (score > bestScore)
			{
				bestScore = score;
				best = choices[i];
			}
		}
		return true;
	}

	private AnimationChoice[] GetChoices(string animation)
	{
		if (_animator.Library != _cachedLibrary)
		{
			_clipCache.Clear();
			_cachedLibrary = _animator.Library;
		}

		AnimationChoice[] choices;
		if (_clipCache.TryGetValue(animation, out choices))
		{
			return choices;
		}

		List<AnimationChoice> found = new List<AnimationChoice>();
		tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[DirectionSuffixes.Length];
		for (int i = 0; i < DirectionSuffixes.Length; i++)
		{
			clips[i] = _animator.GetClipByName(animation + DirectionSuffixes[i]);
		}

		for (int i = 0; i < DirectionSuffixes.Length; i++)
		{
			// E/W, NE/NW and SE/SW mirror each other; N and S have no mirror.
			int mirror = (12 - i) % 8;
			if (clips[i] != null)
			{
				found.Add(new AnimationChoice { direction = DirectionVectors[i], clip = clips[i], flip = false });
			}
			else if (mirror != i && clips[mirror] != null)
			{
				found.Add(new AnimationChoice { direction = DirectionVectors[i], clip = clips[mirror], flip = true });
			}
		}

		if (found.Count == 0)
		{
			tk2dSpriteAnimationClip plain = _animator.GetClipByName(animation);
			if (plain != null)
			{
				found.Add(new AnimationChoice { direction = DirectionVectors[0], clip = plain, flip = false });
				found.Add(new AnimationChoice { direction = DirectionVectors[4], clip = plain, flip = true });
			}
		}

		choices = found.ToArray();
		_clipCache[animation] = choices;
		return choices;
	}

	private void AnimatorEventTriggered(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip, int frame, string eventInfo)
	{
		if (!_isExecuting || (_playingClip != null && clip != _playingClip))
		{
			return;
		}

		string eventName = eventInfo ?? string.Empty;
		string eventArg = string.Empty;
		int separator = eventName.IndexOf(':');
		if (separator >= 0)
		{
			eventArg = eventName.Substring(separator + 1).Trim();
			eventName = eventName.Substring(0, separator);
		}

		EventTriggered(eventName.Trim(), eventArg);
	}

	private void AnimatorCompleted(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
	{
		if (!_isExecuting || (_playingClip != null && clip != _playingClip))
		{
			return;
		}

		AnimationComplete();
	}

	/* Methods */

	private void SyncDirection()
	{
		if (CanTurn())
		{
			_manager.lastActiveDirection = _lastActiveDirection;
		}
	}
}
