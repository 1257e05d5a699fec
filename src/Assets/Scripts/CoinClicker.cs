/*
 * Coin pickup effect. Start requests a coin UI object from a KitchenObjectChannel. Toggle(true)
 * shows the coin's child graphics and fires the Enter trigger. Toggle(false) shows a fading
 * "+amount" label, fires Exit and starts a coroutine that flies a particle trail to the coin UI.
 * Start must run before Toggle(false), because the coroutine reads _coinUI.
 */
using DG.Tweening;
using System.Collections;
using TMPro;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class CoinClicker : MonoBehaviour
{
    [SerializeField] private ParticleSystem _trail;
    [SerializeField] private float _speed = 6f;
    [SerializeField] private CanvasGroup _coinText;
    [SerializeField] private float _textFadeSpeed = 0.1f;
    [SerializeField] private float _textMoveAmount = 1f;
    [SerializeField] private KitchenObjectChannel _coin;

    private Animator _animator;
    public bool Toggled { get; private set; }

    private readonly int HASH_ENTER = Animator.StringToHash("Enter");
    private readonly int HASH_EXIT = Animator.StringToHash("Exit");

    private KitchenObject _coinUI;

    private void Awake()
    {

        _animator = GetComponent<Animator>();
    }

    private void Start()
    {
        var args = new KitchenObjectChannel.KitchenObjectArgs();
        // The requested object comes back through args and is read from there.
        _coin.RequestObject(args);
        _coinUI = args.Object;
    }

    public void Toggle(bool toggle, int coinAmount = 0)
    {
        Toggled = toggle;
        if (toggle)
        {

            ToggleCoinGraphics(true);
            _animator.SetTrigger(HASH_ENTER);
        }
        else
        {
            ShowAmount(coinAmount);
            _animator.SetTrigger(HASH_EXIT);
            StartCoroutine(MoveToCoin(_trail, 0.5f));

        }

    }

    private void ShowAmount(int amount)
    {
        _coinText.GetComponentInChildren<TextMeshProUGUI>().text = "+" + amount.ToString();
        _coinText.alpha = 1f;
        // Saved so the tween's completion callback can snap the label back for the next showing.
        Vector3 originPos = _coinText.transform.position;

        _coinText.DOFade(0, _textFadeSpeed).SetEase(Ease.InQuad);
        _coinText.transform.DOLocalMoveY(_textMoveAmount, _textFadeSpeed).SetEase(Ease.InQuad).OnComplete(()=> _coinText.transform.position = originPos);
    }

    private IEnumerator MoveToCoin(ParticleSystem trail, float waitTime)
    {
        // Toggle passes 0.5, so the coin graphics stay visible that long before the trail takes
        // over.
        yield return new WaitForSeconds(waitTime);
        trail.gameObject.SetActive(true);
        var origTrailPosition = trail.transform.position;
        ToggleCoinGraphics(false);
        // The UI target's screen position is converted to world space on every check, so the trail
        // follows the target if it moves; the loop ends within 0.1 units (squared distance 0.01).
        while ((trail.transform.position - Camera.main.ScreenToWorldPoint(_coinUI.transform.position)).sqrMagnitude > 0.01f)
        {
            // Lerp covers a fixed fraction of the remaining gap each frame (about 6 × 0.016 ≈
            // 0.1), so the trail slows as it nears the target.
            trail.transform.position = Vector3.Lerp(trail.transform.position, Camera.main.ScreenToWorldPoint(_coinUI.transform.position), _speed * Time.deltaTime);
            yield return null;
        }
        // Rewinding first resets any earlier punch, so repeated coins do not stack the scale.
        _coinUI.transform.DORewind(true);
        _coinUI.transform.DOPunchScale(Vector3.one * 0.095f, 0.5f, 10, 1f);
        trail.gameObject.SetActive(false);
        // Returned to its starting point for the next coin.
        trail.transform.position = origTrailPosition;
    }

    public void ToggleCoinGraphics(bool toggle)
    {
        foreach (Transform child in transform)
        {
            if (child != transform)
                child.gameObject.SetActive(toggle);
        }
    }
}
