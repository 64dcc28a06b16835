/*
 * Replaces a skill tree button's navigation each time the button reports being selected, choosing
 * from a list of conditions. A condition holds when its first selectable, and any assigned second
 * and third ones, are all active in the hierarchy and interactable. The last condition in the list
 * that holds wins, and if none holds the navigation stays as it was. The script runs in edit mode
 * but subscribes only in play mode, and Reset fills the button from the same object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//This script will update the navigation between objects according to which objects are currently visible
[ExecuteInEditMode]
public class ModifyNavigationDynamically : MonoBehaviour
{
    public SkillTreeNodeButton _button;

    [Header("Will use last element in the list that is interactable")]
    public List<NavigationCondition> _navigationConditions = null;

    void Reset()
    {
        _button = GetComponent<SkillTreeNodeButton>();
    }

    void OnEnable()
    {
        if(Application.isPlaying && _button != null)
        {
            _button.OnSelected += UpdateNavigation;
        }
    }

    void OnDisable()
    {
        if(Application.isPlaying && _button != null)
        {
            _button.OnSelected -= UpdateNavigation;
        }
    }

    void UpdateNavigation()
    {
        if(_button == null)
        {
            return;
        }
        var condition = _navigationConditions.FindLast(p => {
            return (p.selectable.gameObject.activeInHierarchy && p.selectable.IsInteractable() &&
                    (p.selectable2 == null || (p.selectable2.gameObject.activeInHierarchy && p.selectable2.IsInteractable()) ) &&
                    (p.selectable3 == null || (p.selectable3.gameObject.activeInHierarchy && p.selectable3.IsInteractable()))
                    );
        });
        if(condition != null)
        {
            _button.navigation = condition.navigation;
        }
    }

    [System.Serializable]
    public class NavigationCondition
    {
        public Selectable selectable; //If selectable is disabled, the condition is not fullfilled
        public Selectable selectable2;
        public Selectable selectable3;
        public Navigation navigation;
    }
}
