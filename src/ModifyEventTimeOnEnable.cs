/*
 * While enabled, sets the event manager's time modifier for each listed event type, in list order.
 * On disable, every listed type is set back to 1, not to any value it held before.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModifyEventTimeOnEnable : IUIperkDescription {

	[SerializeField]
	private List<ModifierData> _modifiers= new List<ModifierData>();

	[System.Serializable]
	private class ModifierData {
		public EventSystemType _typeOfEventModifier=EventSystemType.EVENT_BIG;
		[Tooltip("Use this to reduce or increase time between event type. For example, EVENT_BIG appears (3) times faster than usual (1)")]
		public float _eventTimeModifier=1;
	}

	void OnEnable () {
		foreach(ModifierData data in _modifiers)
		{	
			EventManager.SetModifier(data._typeOfEventModifier, data._eventTimeModifier);
		}
	}

	void OnDisable () {
		foreach(ModifierData data in _modifiers)
		{		
			EventManager.SetModifier(data._typeOfEventModifier, 1);
		}
	}

	public override string GetDescriptionValue ()
	{
		// The description shows the modifier of the first EVENT_BIG entry. Other event types never
		// appear in it.
		foreach(ModifierData data in _modifiers)
		{
			if(data._typeOfEventModifier == EventSystemType.EVENT_BIG)
			{
				return data._eventTimeModifier.ToString();
			}
		}	
		return "ERROR - EVENT_BIG missing from modifiers";
	}
}
