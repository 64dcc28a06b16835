/*
 * Chooses the next object by walking a graph. Each edge matches by index an object in
 * objectsToToggle and lists the node names that can follow it. Start begins at the first edge.
 * Each toggle picks a random link of the current edge, turns on the object with that name, and
 * makes that object's edge current.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomToggleExclusiveGraph : RandomToggle
{
    [System.Serializable]
    public class Node
    {
        public string name = "Left";
    }

    [System.Serializable]
    public class Edge
    {
        public string edgeName;        
        public List<Node> _links = new List<Node>();
    }

    [Tooltip("Nodes must have same names as objects to toggle")]
    public List<Edge> _edges = new List<Edge>();

    private Edge currentEdge;
    protected override void Start()
    {
        currentEdge = _edges[0];
        base.Start();        
    }

    protected override void ExecuteToggleInternal(float effectiveProbability)
    {
        if (FlagAllowToggle() && UnityEngine.Random.value <= effectiveProbability && objectsToToggle.Length > 0)
        {
            Node node = FindValidNode();

            for (int i = 0; i < objectsToToggle.Length; ++i)
            {
                if(node.name == objectsToToggle[i].name)
                {
                    // Edges must line up with objectsToToggle. For example, if the picked node is
                    // "Left" and objectsToToggle[2] is named "Left", then _edges[2] becomes
                    // current. If no name matches, nothing is turned on and the edge stays the
                    // same.
                    currentEdge = _edges[i];
                    objectsToToggle[i].SetActive(true);
                }
            }
        }

        // The no-flag list ignores the graph and picks one uniform index.
        if (FlagAllowToggle() == false && UnityEngine.Random.value <= effectiveProbability && _noFlagObjectsToToggle.Length > 0)
        {
            int toggledIndex = UnityEngine.Random.Range(0, _noFlagObjectsToToggle.Length);
            for (int i = 0; i < _noFlagObjectsToToggle.Length; ++i)
            {
                if (i == toggledIndex)
                {
                    _noFlagObjectsToToggle[i].SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Picks a uniformly random link of the current edge; an edge with no links makes the indexing
    /// throw. A toggle before Start (from generation) also starts from the first edge.
    /// </summary>
    private Node FindValidNode()
    {
        if (currentEdge == null) currentEdge = _edges[0];
        int edgesCount = currentEdge._links.Count;
        int randomIndex = UnityEngine.Random.Range(0, edgesCount);
        return currentEdge._links[randomIndex];
    }
    
}
