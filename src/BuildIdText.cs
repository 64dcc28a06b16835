/*
 * Shows the active platform's build id in a UI text once, at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildIdText : MonoBehaviour
{
    public Text _text;

    private void Start()
    {
        _text.text = PlatformManager.Instance.GetBuildId();
    }
}
