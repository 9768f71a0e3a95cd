// Stand-in for the RCC car-controller asset: the bus's controller, whose speed the asset reads from
// physics and the host sets here, and the touch controls that the game only switches on and off.
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour
{
    public float speed;
}

public class RCC_MobileButtons : MonoBehaviour { }
