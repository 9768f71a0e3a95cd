/*
 * Sends a passenger walking toward the object named OutTarget once its own walkNow flag or that of
 * any BusController found at start is set, and it re-issues that destination every frame while the
 * flag holds. A trigger tagged InTarget hides the passenger and sets isSit.
 */
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(CapsuleCollider))]
[RequireComponent(typeof(NavMeshAgent))]
public class DropPassanger : MonoBehaviour
{
	public Animator anim;
	NavMeshAgent agent;
	public bool timeToSit;
	public bool isSit;
	public bool walkNow;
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

		// With no BusController in the scene the loop body never runs, so the passenger's own
		// walkNow flag alone does nothing.
		foreach (BusController BC in _bus) {
            if (BC.walkNow || walkNow) {
				anim.Play ("Walk");																								       
                gameObject.GetComponent<NavMeshAgent> ().enabled = true;
                gameObject.GetComponent<NavMeshAgent> ().SetDestination(GameObject.Find ("OutTarget").transform.position);				
			}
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
