/*
 * On Awake, activates one randomly chosen object of _selectFrom, deactivates the rest, then
 * disables itself.
 */
using UnityEngine;

public class RandomEnable : MonoBehaviour
{
	public GameObject[] _selectFrom;

	private void Awake()
	{
		int index = (int)(_selectFrom.Length * Random.value);
		for (int i = 0; i < _selectFrom.Length; i++)
		{
			_selectFrom[i].SetActive(i == index);
		}
		enabled = false;
	}
}
