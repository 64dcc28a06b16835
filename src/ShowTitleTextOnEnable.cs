/*
 * On each enable, asks the zone text manager to show the configured title, subtitle and optional
 * keys in the chosen title style.
 */
using UnityEngine;

public class ShowTitleTextOnEnable : MonoBehaviour {
    
    public ZoneTextManager.TitleTextType _titleTextType;
    public  string _titleTextLocKey;
    public  string _subtitleTextLocKey;
    public  string _optionalTextLocKey;

    void OnEnable ()
    {
        GameUtil.ZoneTextManager.ShowText(_titleTextType, _titleTextLocKey, _subtitleTextLocKey, _optionalTextLocKey);
	}
}
