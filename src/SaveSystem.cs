using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

using Steamworks;
using Debug = System.Diagnostics.Debug;

#if UNITY_SWITCH
using nn.fs;
#endif

#if UNITY_WSA
using Windows.Storage;
using Windows.Storage.Streams;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.System;
#endif

public class SaveSystem<T> where T :  new()
{
	public ActionDelegate<Action> LoadingComplete = new ActionDelegate<Action>();
    protected List<T> _savedData;
	private bool _isReady;

	public SaveSystem(string filename)
	{
	}

	public virtual void Save()
	{
	}

	public virtual bool Load()
	{
		LoadingCompleted();
		return true; 
	}

	public virtual void Reset()
	{
	}

	protected void LoadingCompleted()
	{
		ActionDelegateOverride.Invoke(LoadingComplete);
		_isReady = true;
	}

	public T GetData(int index = 0)
	{
		if (_savedData == null)
		{
			_savedData = new List<T>();
		}

		if (index >= _savedData.Count)
		{
			_savedData.AddRange(Enumerable.Range(0, index + 1 - _savedData.Count).Select(i => new T()));
		}

		return _savedData[index];
	}

	public void SetData(List<T> data)
	{
		if (data != null)
		{
			_savedData = data;
		}
	}
    
	public bool IsReady
	{
		get
		{
			return _isReady;
		}
	}
    
	public virtual bool IsSaving()
	{
		return false;
	}
}

public class SteamSaveSystem<T> : SaveSystem<T> where T : new()
{
    #region Fields

    private string _filepath;
    private string _backupFilepath;
    private bool _saveToggle = true;

    #endregion Fields

    #region Constructors

    public SteamSaveSystem(string filename, string backupFilename, bool useSeparateEditorSave = true) : base( filename)
    {
        _filepath = "/" + filename + ".sav";
        _backupFilepath = "/" + backupFilename + ".sav";
    }

	#endregion Constructors

	#region Methods
	public override void Save()
    {
	    BinaryFormatter bf = new BinaryFormatter();

	    FileStream file;
	    
	    if (_saveToggle)
	    {
		    file = File.Create(Application.persistentDataPath + _filepath); //you can call it anything you want	    
	    }
	    else
	    {
		    file = File.Create(Application.persistentDataPath + _backupFilepath); //you can call it anything you want	    	    
	    }
	    
	    bf.Serialize(file, _savedData);
	    file.Close();

	    _saveToggle = !_saveToggle;

	}
    
    public override bool Load()
    {
		string firstFilepath;
		string secondFilepath;

		if (File.Exists(Application.persistentDataPath + _backupFilepath))
		{
			// We have a backup file and a regular file
			DateTime regularFileWriteTime = File.GetLastWriteTime(Application.persistentDataPath + _filepath);
			DateTime backupFileWriteTime = File.GetLastWriteTime(Application.persistentDataPath + _backupFilepath);
			
			if (regularFileWriteTime > backupFileWriteTime)
			{
				// Prioity towards normal path since it's the newest file
				firstFilepath = Application.persistentDataPath + _filepath;
				secondFilepath = Application.persistentDataPath + _backupFilepath;
			}
			else
			{
				// Prioity towards backup path
				firstFilepath = Application.persistentDataPath + _backupFilepath;
				secondFilepath = Application.persistentDataPath + _filepath;
			}
		}
		else
		{
			// No backup file, just set it to priority
			firstFilepath = Application.persistentDataPath + _filepath;
			secondFilepath = Application.persistentDataPath + _backupFilepath;
		}

		// Load up the first filepath and see if the file is good. If the file is bad, try to look at the backup file 
		if (File.Exists(firstFilepath))
		{
		    BinaryFormatter formatter = new BinaryFormatter();

		    FileStream stream = null;
		    
		    try
		    {
			    stream = File.Open(firstFilepath, FileMode.Open);

			    _savedData = (List<T>)formatter.Deserialize(stream);
			    stream.Close();
		    }
		    catch
		    {
				if (stream != null)
				{
					stream.Close();
				}

				// Try the second filepath (which will either be a backup or the actual file)
				try
				{
					stream = File.Open(secondFilepath, FileMode.Open);

					_savedData = (List<T>)formatter.Deserialize(stream);
					stream.Close();
				}
				catch
				{
					// Do nothing here for now...
				}
		    }
		}

		LoadingCompleted();

		return true; 
    }

	#endregion Methods
}

public class UWPSaveSystem<T> : SaveSystem<T> where T :  new()
{
	public UWPSaveSystem(string filename) : base(filename)
	{
	}
}
    
public class XboxSaveSystem<T> : SaveSystem<T> where T :  new()
{
	public XboxSaveSystem(string filename, bool useCurrentUser) : base(filename)
	{
	}
}
