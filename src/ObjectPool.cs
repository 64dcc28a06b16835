/*
 * Empty class; the pooling shown here is done by ObjectSpawner's list.
 */
using UnityEngine;

public class ObjectPool {
    
}
