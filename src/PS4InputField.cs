/*
 * Adds nothing; behaves exactly as the MenuInputField it derives from.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class PS4InputField : MenuInputField
{
}
