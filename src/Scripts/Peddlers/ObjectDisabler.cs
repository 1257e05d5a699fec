/*
 * Deactivates every GameObject in its serialized list when Disable is called; MachineryController
 * calls it while initializing persistent data.
 */
using UnityEngine;

public class ObjectDisabler : MonoBehaviour
{
    [SerializeField] private GameObject[] _objectsToDisable;

    public void Disable()
    {
        foreach (GameObject go in _objectsToDisable)
        {
            go.SetActive(false);
        }
    }
}
