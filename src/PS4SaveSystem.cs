/*
 * Persists the save list in PlayerPrefs rather than in a file. The list is serialized with
 * BinaryFormatter, Base64-encoded, and stored under the filename as the key. Load reverses these
 * steps.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class PS4SaveSystem<T> : SaveSystem<T> where T : new()
{
  private string _filename;

  public PS4SaveSystem( string filename ) : base( filename )
  {
    _filename = filename;
  }

  public override void Save()
  {
    BinaryFormatter binaryFormatter = new BinaryFormatter();
    MemoryStream memoryStream = new MemoryStream();
    binaryFormatter.Serialize( memoryStream, _savedData );
    string encoded = System.Convert.ToBase64String( memoryStream.ToArray() );
    PlayerPrefs.SetString( _filename, encoded );
    PlayerPrefs.Save();
    memoryStream.Close();
  }

  public override bool Load()
  {
    // An empty string means nothing was stored yet; that case keeps the current data and still
    // reports success.
    string encoded = PlayerPrefs.GetString( _filename, string.Empty );
    if ( encoded != string.Empty )
    {
      BinaryFormatter binaryFormatter = new BinaryFormatter();
      MemoryStream memoryStream = new MemoryStream( System.Convert.FromBase64String( encoded ) );
      try
      {
        // The stored object must be a List<T>; otherwise the cast throws and is handled below.
        _savedData = (List<T>)( binaryFormatter.Deserialize( memoryStream ) );
      }
      catch ( System.Exception e )
      {
        Debug.Log( e.Message );
        // A failed read returns false without calling LoadingCompleted, so listeners are not told
        // loading finished.
        return false;
      }
      finally
      {
        memoryStream.Close();
      }
    }
    LoadingCompleted();
    return true;
  }
}
