using UnityEngine;
using System.Collections;
using UnityEngine.Profiling;

public class PreAllocateMemory : MonoBehaviour
{
	//This script will extend size of memory heap by allocating memory at start
	//For this to work, make Initial Heap Size bigger in player settings than default 16 MB
	
	//Number of allocated buffers will keep incrementing while system is operational
	//Constant allocate and free if used constantly like that could cause memory fragmentation because chunks will not be reused
	//Only use with if you have to run in limited memory environment where memory is static in consoles. In editor we have profiler to constantly measure usage.
	//Platform itself dictates how much heap can be allocated on specific platform.
	//In console we only get extra 5 MB.
	//Always need to provide buffer pool by doing Array, List.Add (during loading)
	
	[SerializeField]
	private MemoryPlatform[] _memoryPlatforms;

	public GameObject _enableWhenDone;

	private class BufferObj
	{
		public int[] _buffer = new int[256 * 1024];
		//We no longer have to do nested arrays because large object heap
	}
	
	[System.Serializable]
	class MemoryPlatform
	{
		public ConsoleType _platform;

		[Tooltip("Memory to allocate on heap in MB")]
		public int _memory;
	}
	
	void AllocateMemory( int memory )
	{
		// Collects first so the used-size reading below counts only live objects.
		System.GC.Collect( System.GC.MaxGeneration, System.GCCollectionMode.Forced ); 
		//We call this before we start filling memory heap

		const float frag = 0.95f; //this is purely theoretical

		// Converts the configured megabytes to bytes and keeps 95% of it as a margin.
		float memAvailable = memory * 1024.0f * 1024.0f * frag;

		float monoHeap = Profiler.GetMonoUsedSizeLong();

		long availableM = (long)Mathf.Floor(memAvailable - monoHeap); //avaiable MONO, not unity memory, make sure you calculate this after you have your game loaded in memory
		long monoBuffer = 4; //4 bytes

		// Each BufferObj holds 256*1024 ints, 4 bytes each, so about 1 MB plus a small per-object
		// overhead. For example, 20 MB at 0.95 minus 3 MB already used is about 16.9 MB, which
		// gives 16 buffers.
		long arr = availableM / (monoBuffer * 256 * 1024 + 16); //256*1024 = 262144
		
		long c  = (long)Mathf.Clamp(Mathf.FloorToInt(arr), 0, long.MaxValue);
		BufferObj[] buffer = new BufferObj[c];
		for ( long i = 0; i < c; i++ )
		{
			buffer[i] = new BufferObj();
			
		}
		// Dropping the only reference lets the next forced collection free the buffers while the
		// heap stays at its grown size.
		buffer = null;
	}
	
	/// <summary>
	/// Runs as a coroutine so each platform pass gets a short wait before collecting. The object is
	/// enabled only after every entry has been processed.
	/// </summary>
	System.Collections.IEnumerator Start()
	{
		//Baking of memory
		for ( int i = 0; i < _memoryPlatforms.Length; i++ )
		{
			// Only entries whose platform GameUtil.IsConsole accepts allocate anything. On other
			// platforms this loop only waits and collects.
			if ( GameUtil.IsConsole( _memoryPlatforms[i]._platform ) )
			{
				AllocateMemory( _memoryPlatforms[i]._memory );
				
			}
			yield return new WaitForSeconds( 0.01f );

			System.GC.Collect( System.GC.MaxGeneration, System.GCCollectionMode.Forced );
		}
		if(_enableWhenDone)
		{
			_enableWhenDone.SetActive(true);
		}
	}
}
