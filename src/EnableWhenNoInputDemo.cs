/*
 * Variant of the no-input enabler whose update only defers to the base one.
 */
using UnityEngine;

public class EnableWhenNoInputDemo : EnableWhenNoInput 
{
		protected override void Update()
		{
				base.Update();
		}
}
