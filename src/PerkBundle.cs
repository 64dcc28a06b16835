/*
 * Editor-creatable asset holding a list of perk types, each paired with a float odd.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[CreateAssetMenu(fileName = "Data", menuName = "ProjectRed/PerkBundle", order = 2)]
public class PerkBundle : ScriptableObject {

	[Serializable]
	public class PerkBundleContent {
		public PerkType		type;
		public float		odd;
	}

	public List<PerkBundleContent> content;

}
