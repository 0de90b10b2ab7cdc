/*
 * Only stores a vertical speed setting, 10 by default.
 */
using UnityEngine;

public class CinemachinePOVextension : MonoBehaviour
{
    public float verticalSpeed = 10f;
}
