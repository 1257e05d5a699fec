/*
 * Trash point: when the player reaches it while holding any food, it plays the trash sound, tells
 * PlayerSlots to trash food and fires the Trash animation trigger.
 */
using UnityEngine;

[RequireComponent(typeof(Reachable))]
public class TrashBox : MonoBehaviour
{
    private readonly int HASH_TRASH = Animator.StringToHash("Trash");

    [SerializeField] private AudioClip _trashClip;

    private Animator _animator;
    private Reachable _reachable;

    public Reachable Reachable => _reachable;

    private void Awake()
    {
        _reachable = GetComponent<Reachable>();
        // Takes the first Animator found on this object or its children.
        _animator = GetComponentInChildren<Animator>();
    }

    private void OnEnable()
    {
        Reachable.OnPlayerReached += TryTrashFoodInPlayerSlots;
    }

    void TryTrashFoodInPlayerSlots()
    {
        // With empty slots, the method exits early, so no sound or animation plays.
        if (SceneSingleton<PlayerSlots>.I.Empty)
        {
            return;
        }
        SceneSingleton<SoundManager>.I.PlaySound(_trashClip, .75f, -1f, false);
        SceneSingleton<PlayerSlots>.I.TrashFood();
        _animator.SetTrigger(HASH_TRASH);
    }

    private void OnDisable()
    {
        Reachable.OnPlayerReached -= TryTrashFoodInPlayerSlots;
    }
}
