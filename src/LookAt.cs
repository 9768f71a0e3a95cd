/*
 * Turns this object toward the current level's start target, switching to its end target once any
 * passenger is seated.
 */
using UnityEngine;

public class LookAt : MonoBehaviour 
{
	public Transform[] 				_startTarget;
	public Transform[] 				_endTarget;
	
	GameController 					controller;
	LastPassenger[] 				_passengers;
	
	int 							level_index;

	void Start () 
	{
		controller = FindObjectOfType(typeof(GameController)) as GameController;
		_passengers = FindObjectsOfType(typeof(LastPassenger)) as LastPassenger[];
		
		level_index = controller.indexLevel;
	}
	
	void Update () 
	{
		// Index is offset by one: level 1 reads element 0.
		transform.LookAt(_startTarget[level_index - 1]);
		
		foreach(LastPassenger passenger in _passengers)
		{
			if (passenger.isSit)
			{
				transform.LookAt(_endTarget[level_index - 1]);
			}
		}
	}
}
