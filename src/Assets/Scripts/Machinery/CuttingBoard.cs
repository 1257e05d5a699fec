/*
 * Mirrors the sibling CookingMachinery's cooking state onto the Scott object's cutting animation,
 * passing which board side is cutting; the handler is attached in Awake and detached in OnDestroy.
 */
using UnityEngine;

[RequireComponent(typeof(CookingMachinery))]
public class CuttingBoard : MonoBehaviour
{
    [SerializeField] private bool _leftBoard;

    private Scott _scott;
    private CookingMachinery _self;

    private void Awake()
    {
        _scott = FindObjectOfType<Scott>();
        _self = GetComponent<CookingMachinery>();
        _self.OnCookingStateChanged += HandleCuttingAnimations;
    }

    private void HandleCuttingAnimations(bool cooking)
    {
        // The side flag passed to Scott is the negation of _leftBoard.
        _scott.ToggleCutting(!_leftBoard, cooking);
    }

    private void OnDestroy()
    {
        _self.OnCookingStateChanged -= HandleCuttingAnimations;
    }
}
