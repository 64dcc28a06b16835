// Stand-in for the tk2d 2D sprite package (animation clips and libraries); not the package's code.
using System;
using UnityEngine;

/// <summary>One frame of a clip: the sprite it shows and the event it raises when entered.</summary>
[Serializable]
public class tk2dSpriteAnimationFrame
{
	public tk2dSpriteCollectionData spriteCollection;
	public int spriteId;

	public bool triggerEvent;
	public string eventInfo = "";
}

/// <summary>A named sequence of frames played at fps frames per second, wrapping by its wrap mode.</summary>
[Serializable]
public class tk2dSpriteAnimationClip
{
	public enum WrapMode
	{
		/// <summary>Plays the frames over and over.</summary>
		Loop,
		/// <summary>Plays the frames before loopStart once, then loops from loopStart to the end.</summary>
		LoopSection,
		/// <summary>Plays the frames once and stays on the last one; the animator then completes.</summary>
		Once,
		/// <summary>Plays forward then backward, over and over.</summary>
		PingPong,
		/// <summary>Shows one frame picked at random when started, and stays on it.</summary>
		RandomFrame,
		/// <summary>Shows a frame picked at random at every frame step.</summary>
		RandomLoop,
		/// <summary>Shows the first frame only.</summary>
		Single
	}

	public string name = "";
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
	public float fps = 30f;
	public int loopStart;
	public WrapMode wrapMode = WrapMode.Loop;

	/// <summary>True when the clip has no frames to show.</summary>
	public bool Empty
	{
		get { return frames == null || frames.Length == 0; }
	}
}

/// <summary>A library of clips that animators play from.</summary>
public class tk2dSpriteAnimation : MonoBehaviour
{
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

	public tk2dSpriteAnimationClip GetClipByName(string name)
	{
		int id = GetClipIdByName(name);
		return id < 0 ? null : clips[id];
	}

	/// <summary>Index of the first clip with that name, or -1.</summary>
	public int GetClipIdByName(string name)
	{
		if (clips == null || name == null)
		{
			return -1;
		}
		for (int i = 0; i < clips.Length; i++)
		{
			if (clips[i] != null && clips[i].name == name)
			{
				return i;
			}
		}
		return -1;
	}

	public tk2dSpriteAnimationClip GetClipById(int id)
	{
		if (clips == null || id < 0 || id >= clips.Length)
		{
			return null;
		}
		return clips[id];
	}
}
