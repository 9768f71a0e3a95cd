using UnityEngine;

public class Rotation : MonoBehaviour
{

	public float rotateSpeed;
	RCC_CarControllerV3 _bus;

	// Use this for initialization
	void Start ()
	{
		_bus = FindObjectOfType (typeof(RCC_CarControllerV3)) as RCC_CarControllerV3;


	}
	
	// Update is called once per frame
	void Update ()
	{
		rotateSpeed = _bus.speed; 
		// rotateSpeed is overwritten from the car's speed every frame. A speed of 20 gives 200
		// degrees per second about the local x axis.
		transform.Rotate (Vector3.right * Time.deltaTime * rotateSpeed * 10);
	}
}
