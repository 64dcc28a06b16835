/*
 * Chooses one of several alternative child layouts for a room at random and discards the rest.
 * Each candidate's chance is its own weigth times the odd its flag has in the SectionGenerator
 * found on this object or a parent, and candidates whose flag that generator lacks are excluded.
 * ApplyRoomRandomness hides every layout, shows the winner and, in play mode, destroys the hidden
 * ones. Start runs the same cleanup, which also nulls the list, so the choice must be made before
 * Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class GenerationFlagLayouts : MonoBehaviour, IRoomRandomness
{
	private SectionGenerator _generator;
	
	[System.Serializable]
	public class GenerationLayout
	{
		public GenerationFlag flag;
		public GameObject layout;
		public float weigth = 1f;
		[HideInInspector]
		public float flagWeigth;
	}
	public List<GenerationLayout> _generationLayouts = new List<GenerationLayout>();
	
	/// <summary>
	/// A NONE flag always qualifies; any other flag qualifies only when the generator's flag list
	/// contains it.
	/// </summary>
	protected bool IsPotentialLayout(GenerationFlag flag)
	{
		// if there is no generator then we are running the editor map
		if (_generator == null || flag == GenerationFlag.NONE)
		{
			return true;
		}
		if (_generator._generationFlags.Find((GenerationFlagAndOdd p) => p.flag == flag) != null)
		{
			return true;
		}
		
		return false;
	}
	
	public void Start()
	{
		DestroyUnusedContent();
	}

	public void ApplyRoomRandomness()
	{
		if (_generator == null)
		{
			_generator = GetComponent<SectionGenerator>();
			if (_generator == null)
			{
				_generator = GameUtil.GetComponentInParentIncludingInactives<SectionGenerator>(gameObject);
			}
		}
		if (_generationLayouts != null)
		{
			foreach (GenerationLayout layout in _generationLayouts)
			{
				if (layout.layout != null)
				{
					layout.layout.SetActive(false);
				}
			}
		}
		else
		{
			Debug.LogError("Weird bug in generationFlagLayout of " + gameObject.name);
			return;
		}
		
		List<GenerationLayout> validLayouts = _generationLayouts.FindAll(p => IsPotentialLayout(p.flag));
		if (validLayouts.Count == 0)
		{
			return;
		}
		float totalWeigth = 0f;
		foreach (GenerationLayout layout in validLayouts)
		{
			GenerationFlagAndOdd generationFlag = _generator != null ? _generator._generationFlags.Find(p => p.flag == layout.flag) : new GenerationFlagAndOdd();
			layout.flagWeigth = generationFlag != null ? generationFlag.odd : 1f;
			totalWeigth += layout.weigth * layout.flagWeigth;
		}
		
		GenerationLayout chosenLayout = null;
		// Roulette pick over the products. With products 2 and 1 (total 3) and Random.value 0.8,
		// randomWeigth is 2.4: the first entry loses and leaves 0.4, so the second wins.
		float randomWeigth = totalWeigth * UnityEngine.Random.value;
		foreach (GenerationLayout layout in validLayouts)
		{
			float weigth = layout.weigth * layout.flagWeigth;
			if (weigth >= randomWeigth)
			{
				chosenLayout = layout;
				break;
			}
			else
			{
				randomWeigth -= weigth;
			}
		}
		if (chosenLayout != null)
		{
			if (chosenLayout.layout != null)
			{
				chosenLayout.layout.SetActive(true);
			}
		}
		
		if (Application.isPlaying)
		{
			DestroyUnusedContent();
		}
	}
	
	public void ActivateAll()
	{
		foreach (GenerationLayout layout in _generationLayouts)
		{
			if (layout.layout != null)
			{
				layout.layout.SetActive(true && IsPotentialLayout(layout.flag));
			}
		}
	}
	
	public void DeactivateAll()
	{
		foreach (GenerationLayout layout in _generationLayouts)
		{
			if (layout.layout != null)
			{
				layout.layout.SetActive(false);
			}
		}
	}
	
	public virtual void DestroyUnusedContent()
	{
		if (_generationLayouts != null)
		{
			foreach (GenerationLayout layout in _generationLayouts)
			{
				if (layout.layout != null && !layout.layout.activeSelf)
				{
					Destroy(layout.layout);
				}
			}

			_generationLayouts.Clear();
			_generationLayouts = null;
		}
	}
}
