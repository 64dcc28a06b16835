/*
 * Stretches the dialog box sprites vertically so that the first sprite's height, minus a margin,
 * fits the text bounds. It runs in edit mode as well as in play, and recomputes on enable and on
 * every frame.
 */
using UnityEngine;

[ExecuteInEditMode]
public class VODialogBox : MonoBehaviour
{
	public TMPro.TextMeshPro _text;
	public tk2dSprite[] _elementsToScale;

	public float _margin;

	public void UpdateBox()
	{
		Bounds textBounds = _text.textBounds;
		bool textWasSet = false;
		float yDifference = 0;

		if (_elementsToScale.Length > 0)
		{
			tk2dSprite boxObject = _elementsToScale[0];
			Bounds boxBounds = boxObject.CachedRenderer.bounds;
			float boxMargin = _margin * boxObject.scale.y;
			// For example, scale 1, box height 2, margin 0.5 and text height 3 give 1 × 3 / 1.5 =
			// 2.
			yDifference = boxObject.scale.y * (textBounds.size.y / (boxBounds.size.y - boxMargin));
			// Zero or negative ratios, such as from empty text or a margin as large as the box,
			// leave every sprite unchanged.
			if (yDifference > 0)
			{
				boxObject.scale = new Vector2(boxObject.scale.x, yDifference);
				textWasSet = true;
			}
		}


		if (textWasSet)
		{
			// Every element, the first included, gets the y scale computed from the first.
			foreach (var element in _elementsToScale)
			{
				element.scale = new Vector2(element.scale.x, yDifference);
			}
		}
	}

	void OnEnable()
	{
		UpdateBox();
	}

	void Update()
	{
		UpdateBox();
	}
}
