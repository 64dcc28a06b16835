/*
 * Keeps one object per name across scene loads. On Awake, if another PersistentObject has the same
 * object name, this copy is destroyed at once; otherwise, both it and the LanguageManager instance
 * are marked to survive loads.
 */
using System.Linq;
using UnityEngine;
using SmartLocalization;

public class PersistentObject : MonoBehaviour
{
	private void Awake()
	{
		var persistObjects = FindObjectsOfType(typeof(PersistentObject)) as PersistentObject[];

		if (persistObjects.Any(go => go.name == gameObject.name && go != this))
		{
			DestroyImmediate(gameObject);
		}
		else
		{
			LanguageManager languageManager = LanguageManager.Instance;

			DontDestroyOnLoad(languageManager);
			DontDestroyOnLoad(gameObject);
		}
	}
}
