/*
 * Holds a paired object set in the Inspector and returns it on request.
 */
using UnityEngine;

public class PortalController : MonoBehaviour
{
    [SerializeField]
    private GameObject pairObject;

    public GameObject GetPairObject()
    {
        return pairObject;
    }
}
