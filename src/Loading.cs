/*
 * Switches straight to MainScene as soon as this object starts.
 */
using UnityEngine;

public class Loading : MonoBehaviour 
{
	void Start () 
	{
		Application.LoadLevel("MainScene");
	}
	
	void Update () 
	{
	
	}
}
