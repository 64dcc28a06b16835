using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Debug record of how much monster health is active at once. Pawns of monsters and elites add
/// their effective health (health plus shield) to currentMonstersHealthTotal while enabled and take
/// it back when disabled; every change is written down with the game time, along with the highest
/// total seen. SaveLogToFile (called when the game quits) writes the record to
/// ActiveMonsterLog.txt in the persistent data folder, one "time<TAB>total" line per change; with
/// no change recorded it writes nothing.
/// </summary>
public class ActiveMonsterDebugLog
{
	public const string LOG_FILE_NAME = "/ActiveMonsterLog.txt";

	static ActiveMonsterDebugLog _instance;

	float _currentMonstersHealthTotal;
	float _highestMonstersHealthTotal;
	StringBuilder _log = new StringBuilder();
	int _entryCount;

	public static ActiveMonsterDebugLog GetInstance()
	{
		if (_instance == null)
		{
			_instance = new ActiveMonsterDebugLog();
		}
		return _instance;
	}

	public float currentMonstersHealthTotal
	{
		get
		{
			return _currentMonstersHealthTotal;
		}
		set
		{
			if (value == _currentMonstersHealthTotal)
			{
				return;
			}

			_currentMonstersHealthTotal = value;
			_highestMonstersHealthTotal = Mathf.Max(_highestMonstersHealthTotal, value);
			_log.Append(Time.time.ToString("F2", System.Globalization.CultureInfo.InvariantCulture)).Append('\t')
				.Append(value.ToString("F1", System.Globalization.CultureInfo.InvariantCulture)).Append('\n');
			_entryCount++;
		}
	}

	public void SaveLogToFile()
	{
		if (_entryCount == 0)
		{
			return;
		}

		string header = "Highest active monster health\t" + _highestMonstersHealthTotal.ToString("F1", System.Globalization.CultureInfo.InvariantCulture) + "\n";
		File.WriteAllText(Application.persistentDataPath + LOG_FILE_NAME, header + _log.ToString());
	}
}
