/*
 * Spreads the direct children horizontally so they span _targetWidth with equal gaps between them.
 * Runs in edit mode. OnEnable starts a coroutine that waits until the end of the frame, then
 * measures each child's width and positions the children.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[ExecuteInEditMode]
public class UILegend : MonoBehaviour
{
    public float _targetWidth = 50f;

    void UpdateLegend()
    {
        // Each child's width is the sum of its descendant MeshRenderer widths, using textBounds
        // for TextMeshPro. TMP_SubMesh renderers are skipped so text isn't measured twice.
        List<KeyValuePair<Transform, float>> items = new List<KeyValuePair<Transform, float>>();
        float itemWidth = 0f;
        for (int m = 0; m < transform.childCount; m++)
        {
            Transform child = transform.GetChild(m);
            MeshRenderer[] childRenderers = child.GetComponentsInChildren<MeshRenderer>();
            float childWidth = 0f;
            foreach (MeshRenderer renderer in childRenderers)
            {
                if (renderer.GetComponent<TMPro.TMP_SubMesh>() == null)
                {
                    TMPro.TextMeshPro text = renderer.GetComponent<TMPro.TextMeshPro>();
                    if (text == null)
                    {
                        childWidth += renderer.bounds.size.x;
                    }
                    else
                    {
                        childWidth += text.textBounds.size.x;
                    }
                }
            }

            items.Add(new KeyValuePair<Transform, float>(child, childWidth));
            itemWidth += childWidth;
        }

        // Shares the leftover width among the gaps. Example: a target of 50 with widths 10, 10 and
        // 10 gives spacing 10. Children wider than the target give negative spacing, so they
        // overlap.
        float spacing = (_targetWidth - itemWidth) / (items.Count - 1);

        // Places each child's origin in turn; the example gives x of -25, -5 and 15.
        float cursor = -_targetWidth * 0.5f;
        for (int m = 0; m < items.Count; m++)
        {
            items[m].Key.transform.localPosition = new Vector3(cursor, 0f, 0f);
            cursor += items[m].Value + spacing;
        }
    }

    // Use this for initialization
    IEnumerator SetupLegend()
    {
        // Measuring waits for the end of the frame, after this frame's updates have run.
        yield return new WaitForEndOfFrame();
        UpdateLegend();
    }

    void OnEnable()
    {
        StartCoroutine(SetupLegend());
    }

    // Update is called once per frame
    void Update()
    {

    }
}
