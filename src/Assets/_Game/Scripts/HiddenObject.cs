/*
 * One-time collectible that removes itself once found. In Awake a saved profile value of 1 or 0.5
 * destroys it straight away. A click saves 0.5 under its name, plays a sound, triggers the
 * optional tutorial, and destroys the object after _waitTime seconds.
 */
using System.Collections;
using UnityEngine;

public class HiddenObject : MonoBehaviour
{
    [SerializeField] string _hiddenObjectName = "hob";
    [SerializeField] OverseeringTutorial _firstHob;
    [SerializeField] AudioClip _clickedClip;
    [SerializeField] float _waitTime = 0.5f;

    private void Awake()
    {
        var active = ProfileManager.GetDataFromActiveProfile(_hiddenObjectName);

        if (active != null && (active.Value == 1 || active.Value == 0.5f))
        {
            // Returning skips the click subscription, so a collected object never counts again.
            Destroy(this.gameObject);
            return;
        }

        this.GetComponent<Clickable>().OnClicked += CountHiddenObject;
    }

    private void CountHiddenObject(Clickable obj)
    {
        ProfileManager.SaveDataToActiveProfile(_hiddenObjectName, 0.5f);
        SceneSingleton<SoundManager>.I.PlaySound(_clickedClip, 1, -1, false);

        if (_firstHob != null)
        {
            TutorialManager.TriggerTutorial(_firstHob);
        }

        // The delay keeps the object alive long enough for click feedback before it disappears.
        StartCoroutine(DestroyDelayed());
    }

    IEnumerator DestroyDelayed()
    {
        yield return new WaitForSeconds(_waitTime);
        Destroy(this.gameObject);
    }

    private void OnDestroy() => this.GetComponent<Clickable>().OnClicked -= CountHiddenObject;
}
