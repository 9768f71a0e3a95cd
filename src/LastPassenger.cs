/*
 * Hides this passenger and flags it seated once it touches an InTarget trigger.
 */
using UnityEngine;

public class LastPassenger : MonoBehaviour 
{
	public bool 					isSit = false;

	void Start () 
	{

	}
	
	void Update () 
	{
	
	}

	void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.tag == "InTarget")
		{
			gameObject.SetActive(false);
			isSit = true;
		}
	}
}
