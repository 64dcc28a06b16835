// Stand-in for the Rewired input package (the InputManager component); not the package's code.
//
// Put one on a scene object (the game finds it by the tag "RewiredInputManager"). On Awake it
// reads the game's input configuration and makes ReInput ready; it ticks ReInput every Update
// and FixedUpdate, and shuts ReInput down when destroyed. The configuration file is dataFile
// when set (relative paths are taken from Application.dataPath), otherwise
// <Application.dataPath>/Rewired/InputConfig.txt: the start and the tests set the engine's data
// path to the repo's data/ folder, where the game's file is data/Rewired/InputConfig.txt.
using System;
using System.IO;
using UnityEngine;

namespace Rewired
{
    public class InputManager : MonoBehaviour
    {
        [Tooltip("The input configuration file; empty reads <dataPath>/Rewired/InputConfig.txt.")]
        public string dataFile = "";
        public bool dontDestroyOnLoad = true;

        private bool _owner;

        private void Awake()
        {
            if (ReInput.isReady)
            {
                // Another InputManager already runs Rewired: this one stays idle.
                return;
            }
            string path = string.IsNullOrEmpty(dataFile)
                ? InputConfiguration.DefaultPath
                : Path.IsPathRooted(dataFile) ? dataFile : Path.Combine(Application.dataPath ?? "", dataFile);
            InputConfiguration config;
            try
            {
                config = InputConfiguration.Load(path);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is FormatException)
            {
                Debug.LogError("Rewired: cannot read the input configuration " + path + ": " + e.Message);
                return;
            }
            ReInput.Initialize(config);
            _owner = true;
            if (dontDestroyOnLoad)
            {
                DontDestroyOnLoad(gameObject);
            }
        }

        private void Update()
        {
            if (_owner) ReInput.Tick();
        }

        private void FixedUpdate()
        {
            if (_owner) ReInput.Tick();
        }

        private void OnDestroy()
        {
            if (_owner)
            {
                ReInput.Shutdown();
                _owner = false;
            }
        }
    }
}
