/*
 * Adds nothing to MenuInputField and only gives the input field its own type.
 */
using UnityEngine;

public class XboxInputField : MenuInputField
{ 
}
