/*
 * ScriptableObject event channel that lets code reach scene KitchenObjects without a direct
 * reference. The mutable args classes act as request and reply: the caller creates the args,
 * raises the event, and reads back what listeners wrote. SetIcon uses this to ask for a tier, then
 * fits an Image to that tier's sprite.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[CreateAssetMenu(menuName = "Game/KitchenObjectChannel")]
public class KitchenObjectChannel : ScriptableObject
{
    [SerializeField] List<Sprite> _icons;

    public event UnityAction                              OnEnableSelf;
    public event UnityAction<KitchenObjectArgs>           OnRequestedObject;
    public event UnityAction<TutorialSection>             OnTutorialSection;  
    public event UnityAction<IconEventArgs>               OnTierRequested;
    public void SaveInstanceObject()
    {
        OnEnableSelf?.Invoke();
    }

    public void SendTutorialSectionInstance(TutorialSection section)
    {
        OnTutorialSection?.Invoke(section);
    }

    public void RequestObject(KitchenObjectArgs args)
    {
        OnRequestedObject?.Invoke(args);
    }


    public void SetIcon(Image image, float targetHeight)
    {
        var tierArgs = new IconEventArgs();

        // Tier starts at 0, so if no listener sets it, the first icon is used.
        OnTierRequested?.Invoke(tierArgs);

        // A tier past the end of the icon list leaves the image unchanged.
        if (tierArgs.Tier >= _icons.Count) return;

        Sprite newSprite = _icons[tierArgs.Tier];
        image.sprite = newSprite;
        image.SetNativeSize();

        // Example: a 200x100 sprite with targetHeight 50 gives a ratio of 0.5, so the rect ends up
        // 100 wide and 50 tall.
        float scaleRatio = targetHeight / newSprite.rect.height;

        image.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, targetHeight);
        // The width read here is still the native width from SetNativeSize, since only the height
        // was changed just above.
        image.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, image.rectTransform.rect.width * scaleRatio);
        image.rectTransform.ForceUpdateRectTransforms();
    }

    public class IconEventArgs
    {
        public int Tier;
    }

    public class KitchenObjectArgs
    {
        public KitchenObject Object;
    }
}
