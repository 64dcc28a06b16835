using UnityEngine;

/// <summary>
/// Custom Option: 
///
/// This code deals with the stacks of UI elements and how they are distributed in the space
/// 
/// </summary>
public class StackUIElement : MonoBehaviour
{
	public UIWatchable _uiWatchable;
	public UIElement _elementToStackTemplate;
	public float _offsetPerElement;
	public bool _startEmpty;
	public bool _advancedOptions;

	[HideInInspector]
	public int _maxElementPerRow = 9;

	[HideInInspector]
	public int _startingOrderInLayer = 8;

	[HideInInspector]
	public int[] _rowSpriteId;

	private System.Collections.Generic.List<UIElement> _elements = new System.Collections.Generic.List<UIElement>();

	void Start()
	{
		// We call this to update the number of stack in case the value is not the default at the start
		MaxValueChanged(_uiWatchable.GetMaxValue());
		// Disabled because we use the template to compute offset.
		_elementToStackTemplate.gameObject.SetActive(false);
	}

	void OnEnable()
	{
		_uiWatchable.MaxValueChanged += MaxValueChanged;
		_uiWatchable.ValueChanged +=  ValueChanged;
		MaxValueChanged(_uiWatchable.GetMaxValue());
		// When starting empty every element is shown unavailable; otherwise all as full.
		ValueChanged(0, _startEmpty ? 0 : _uiWatchable.GetMaxValue());
	}

	void OnDisable()
	{
		_uiWatchable.MaxValueChanged -= MaxValueChanged;
		_uiWatchable.ValueChanged -= ValueChanged;
	}

	public void ResetElements()
	{
		foreach(UIElement go in _elements)
		{
			Destroy(go.gameObject);
		}
		_elements.Clear();
		MaxValueChanged(_uiWatchable.GetMaxValue());
	}

	void ValueChanged(float valueChange, float newValue)
	{
		// Traces visibility
		for(int i = 0; i < _elements.Count; i++)
		{
			// Values are rounded, e.g. 2.5 rounds to 2 with banker's rounding and marks the first
			// two available.
			_elements[i].isAvailable = i < Mathf.RoundToInt(newValue);
		}
	}

	void MaxValueChanged(float newMaxValue)
	{
		if (newMaxValue >= 0f)
		{
			int existingElements = _elements.Count;
			// Compares with a float, so a max of 3.5 creates 4 elements.
			for(int i = 0; i < (newMaxValue - existingElements) ; i++)
			{
				// Create missing elements from template
				// GameObject.Instantiate lead to change made to _fullGameObject not to impact the template.
				// This design allow to edit the inspector utility directly in editor and have it automatically preview in game
				UIElement element = Object.Instantiate(_elementToStackTemplate);
				// Make new elements visible
				element.gameObject.SetActive(true);
				// Make sure elements apear as child
				element.transform.parent = transform;
				element.isAvailable = !_startEmpty;
				_elements.Add(element);
			}
			// Removes from the end down to the max value, so existing elements keep their index.
			for(int i = _elements.Count - 1; i >= newMaxValue ; i--)
			{
				UIElement element = _elements[i];
				_elements.Remove(element);
				Destroy(element.gameObject);
			}

			int row = 0;
			for(int i = 0; i < _elements.Count ; i++)
			{
				UIElement element = _elements[i];
				if(_advancedOptions)
				{
					// Each row restarts at x 0; with 9 per row, element 10 sits at offset 0 in row
					// 1.
					element.transform.localPosition = (i - (row * _maxElementPerRow)) * _offsetPerElement * Vector3.right;
					// Rows beyond the sprite id list keep the template sprite and order.
					if(element._sprite != null && row < _rowSpriteId.Length)
					{
						element._sprite.SetSprite(_rowSpriteId[row]);
						element._sprite.SortingOrder = _startingOrderInLayer + row;
					}
					// The row advances after the last element of each full row.
					if((i + 1) % _maxElementPerRow == 0)
					{
						row++;
					}
				}
				else
				{
					_elements[i].transform.localPosition = i * _offsetPerElement * Vector3.right;
				}

			}
		}
	}
}
