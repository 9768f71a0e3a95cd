/*
 * Walks the passenger to the object named InTarget while timeToSit is set, replaying Walk and
 * re-issuing the destination every frame. A trigger tagged InTarget hides it and sets isSit, which
 * GameController.Update polls to show the level's end marker.
 */
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(CapsuleCollider))]
[RequireComponent(typeof(NavMeshAgent))]
public class Passengers : MonoBehaviour
{
	public Animator anim;
	NavMeshAgent agent;
	public bool timeToSit;
	public bool isSit;
	public int counter;

	GameController _gamePlayController;
	BusController[] _bus;

	// Use this for initialization
	void Start ()
	{
		_gamePlayController = FindObjectOfType (typeof(GameController)) as GameController;
		_bus = FindObjectsOfType (typeof(BusController)) as BusController[];
		anim = gameObject.GetComponent<Animator> ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (timeToSit) {
			anim.Play ("Walk");																								       
            gameObject.GetComponent<NavMeshAgent> ().enabled = true;
            // Find runs every frame while the flag holds.
            gameObject.GetComponent<NavMeshAgent> ().SetDestination(GameObject.Find ("InTarget").transform.position);
		}
	}

	void OnTriggerEnter (Collider col)
	{
		if (col.gameObject.tag == "InTarget") {
			gameObject.SetActive (false);
			isSit = true;
		}
	}
}
