/*
 * Hands this object's Button and its configured index to any TutorialShopSection broadcast on the
 * shared MenuObjectChannel. The object listens from Awake until OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
public class MenuObject : MonoBehaviour
{
    [SerializeField] private MenuObjectChannel _menuObjectChannel;
    [SerializeField] private int _index;
    private void Awake()
    {
        _menuObjectChannel.OnButtonRequested += SendSelf;
    }

    private void SendSelf(TutorialShopSection sec)
    {
        sec.SetButtonReference(GetComponent<Button>(), _index);
    }

    private void OnDestroy()
    {
        _menuObjectChannel.OnButtonRequested -= SendSelf;
    }
}
