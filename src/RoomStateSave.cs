/*
 * Serializable record of one placed room: bundle and room names, active reward and connection
 * indexes, five floats.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class RoomStateSave
{
	public string roomBundle = string.Empty;
	public string roomName = string.Empty;
	public List<int> activeOptionalRewards = new List<int>();
	public List<int> activeConnections = new List<int>();
	public float x, y, z, sx, sy;
}
