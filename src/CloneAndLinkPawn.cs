/*
 * On start, duplicates the rigidbody object holding the given pawn, ties both pawns' health
 * through a LinkPawnsHealth added to the clone, and parents the clone under the holder.
 */
using UnityEngine;

public class CloneAndLinkPawn : MonoBehaviour {
	public Pawn _pawnToClone;
	public Transform _cloneHolder;
	
	private void Start () {
		GameObject original = _pawnToClone.GetComponentInParent<Rigidbody2D>().gameObject;
		GameObject clone = GameObject.Instantiate(original) as GameObject;
		
		LinkPawnsHealth linkPawnsHealth = clone.AddComponent<LinkPawnsHealth>();
        linkPawnsHealth._pawns.Add(_pawnToClone);
        linkPawnsHealth._pawns.Add(clone.GetComponentInChildren<Pawn>());

		clone.transform.parent = _cloneHolder;
	}
}
