/*
 * Plain component exposing a GameObject, Transform, string and GameObject list as serialized
 * inspector fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace weldatix.qhierarchy.example
{
    public class ExampleMonoBehaviourScript : MonoBehaviour
    {
        public GameObject gameObjectProperty;

        public Transform transformProperty;
        public String stringProperty;
        public List<GameObject> listOfGameObjects;
    }
}
