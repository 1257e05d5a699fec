/*
 * Shows a marker icon at each Reachable the player clicks. The icon is hidden when the player
 * reaches that target or the target is removed from movement. Inactive child icons are reused, and
 * new ones are instantiated from the icon prefab only when none are free. _icons records, per
 * Reachable, the icons currently shown for it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class MoveIconDrawer : MonoBehaviour
{
    [SerializeField] private GameObject icon;
    [SerializeField] private float _offset = 0.1f;
    [SerializeField] private AudioClip _playerMoveClick;
    private Dictionary<Reachable, List<Transform>> _icons = new ();
    private const float Z = 0f;
    
    private void OnEnable()
    {
        Reachable.OnReachableClicked += DrawIcon;
        PlayerMovement.OnReachableRemoved += DisableIcon;
        PlayerController.OnTargetReached += DisableIcon;
    }
    
    /// <summary>
    /// Disables the first icon next to a reachable (and children of this) transform.
    /// </summary>
    public void DisableIcon(Reachable reachable)
    {
        var enabled = _icons[reachable].FirstOrDefault(r => r.gameObject.activeSelf);
        if (enabled == null)
        {
            return;
        }

        enabled.gameObject.SetActive(false);
        _icons[reachable].Remove(enabled);
    }
    
    private void DrawIcon(Reachable obj)
    {
        if (!_icons.ContainsKey(obj))
        {
            _icons[obj] = new List<Transform>();
        }
        
        SceneSingleton<SoundManager>.I.PlaySound(_playerMoveClick, 0.75f);

        // Including inactive children finds hidden icons, and the first one found is reused.
        var inactives = new List<Transform>(GetComponentsInChildren<Transform>(true))
            .Where(t => !t.gameObject.activeSelf)
            .ToArray();
        
        Transform availableIcon;
        if (inactives.Length > 0)
        {
            availableIcon = inactives[0];
        }
        else
        {
            availableIcon = Instantiate(icon).transform;
            availableIcon.parent = transform;
        }
        
        availableIcon.gameObject.SetActive(true);
        // Z is fixed at 0 whatever depth the reachable has.
        availableIcon.position = new Vector3(obj.transform.position.x, obj.transform.position.y, Z);

        // A squared distance under .01 means the icons are within 0.1 units. In that case the new
        // icon moves up once by _offset, so a third icon on the same target lands on the second.
        if (_icons[obj].Any(i => i.gameObject.activeSelf && (i.position - availableIcon.position).sqrMagnitude < .01f))
        {
            availableIcon.position += Vector3.up * _offset;
        }

        _icons[obj].Add(availableIcon);
    }
    
    private void OnDisable()
    {
        PlayerMovement.OnReachableRemoved -= DisableIcon;
        Reachable.OnReachableClicked -= DrawIcon;
        PlayerController.OnTargetReached -= DisableIcon;
    }
}
