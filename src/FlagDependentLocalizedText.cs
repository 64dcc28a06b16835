/*
 * On each enable, shows the localized _onText on the attached TextMeshProUGUI when every flag in
 * _completeFlags is set in the current save and none in _incompleteFlags is set; otherwise it
 * shows the localized _offText. For example, one complete flag set together with one incomplete
 * flag set gives _offText.
 */
using UnityEngine;
using TMPro;

public class FlagDependentLocalizedText : MonoBehaviour {

    public string _onText;
    public string _offText;
    public GameFlag[] _completeFlags;
    public GameFlag[] _incompleteFlags;
    
    void OnEnable () {
        bool valid = true;
        foreach (var flag in _completeFlags)
        {
            if (SaveManager.GetInstance().currentSaveGame.HasFlag(flag) == false)
            {
                valid = false;
            }
        }
        foreach (var flag in _incompleteFlags)
        {
            if (SaveManager.GetInstance().currentSaveGame.HasFlag(flag))
            {
                valid = false;
            }
        }

        if (valid)
        {
            GetComponent<TextMeshProUGUI>().text = GameUtil.LocalizeText(_onText);
        }
        else
        {
            GetComponent<TextMeshProUGUI>().text = GameUtil.LocalizeText(_offText);
        }
    }
}
