/*
 * Plays a sequence of splash images before the main menu, driven by a config file in
 * StreamingAssets. Start reads config.csv, queues one SplashImage per entry, then starts
 * LoadSplashes. LoadSplashes turns each queued file into a sprite and then runs ShowNextSplash,
 * which dequeues and fades each splash in and out. A click stops that coroutine and restarts it
 * with what is left in the queue, so the current splash is skipped. After the last splash the
 * loader runs and the main menu opens, and profile creation opens when no profile is active.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class SplashMenu : SimpleMenu<SplashMenu>
{
    [SerializeField]
    private Image _logo;

    private Queue<SplashImage> _splashes;
    private Coroutine _splashCoroutine;

    /// <summary>
    /// Set in PostOpenInit. It blocks repeated clicks while a skip's fade-out is running.
    /// </summary>
    private bool _canSkip;
    private bool _createProfile;

    protected override void PostOpenInit()
    {
        _canSkip = true;
    }

    void CreateNewProfile()
    {
        _createProfile = true;
    }

    IEnumerator Start()
    {
        _splashes = new Queue<SplashImage>();

        using var configPath = new WWW("file://" + Path.Combine(Application.streamingAssetsPath, "Splash", "config.csv"));
        
        yield return configPath;

        // Splits on \r\n, \n or \r. Blank lines and lines starting with '#' are skipped.
        string[] splashDescriptions = Regex.Split(configPath.text, "\\r?\\n|\\r");

        foreach (var item in splashDescriptions)
        {
            if (string.IsNullOrEmpty(item) || item[0] == '#') continue;

            // Format is name;duration;stretch. Example: "logo.png;2.5;true" shows logo.png
            // stretched for 2.5 seconds.
            string[] splashDetails = item.Split(';');

            var splash = new SplashImage
            {
                ImageName = splashDetails[0],
                Duration = float.Parse(splashDetails[1]),
                Stretch = bool.Parse(splashDetails[2])
            };

            _splashes.Enqueue(splash);
        }

        _splashCoroutine = StartCoroutine(LoadSplashes(_splashes));
    }

    /// <summary>
    /// Loads a texture for every entry still queued, then runs ShowNextSplash as a nested
    /// coroutine.
    /// </summary>
    IEnumerator LoadSplashes(IEnumerable<SplashImage> splashes)
    {
        foreach (var item in splashes)
        {
            using var localFile = new WWW("file://" + Path.Combine(Application.streamingAssetsPath, "Splash/" + item.ImageName));
            yield return localFile;
            var t = localFile.texture;
            item.Image = Sprite.Create(t, new Rect(0, 0, t.width, t.height), Vector2.zero);
        }

        yield return ShowNextSplash();
    }

    public void ClickSplash()
    {
        if (!_canSkip) return;
        // The skip fade waits in real time, so it runs at any time scale. LoadSplashes restarts
        // with the remaining queue, and the splash that was showing is already dequeued.
        _canSkip = false;
        if(_splashCoroutine != null)
        {
            StopCoroutine(_splashCoroutine);
        }
        StartCoroutine(ShowNextSplashClick());
    }

    IEnumerator ShowNextSplashClick()
    {
        _logo.DOFade(0f, 0.2f);
        yield return new WaitForSecondsRealtime(0.2f);
        _splashCoroutine = StartCoroutine(LoadSplashes(_splashes));
        _canSkip = true;
    }

    IEnumerator ShowNextSplash()
    {
        // Each splash takes its duration plus one second. The 0.5 s fade-out runs inside the final
        // 1 s wait.
        while (_splashes.Count > 0)
        {
            SplashImage splash = _splashes.Dequeue();

            _logo.sprite = splash.Image;

            if (splash.Stretch)
            {
                // Stretched splashes fill this menu's rect. Others use the sprite's native size.
                _logo.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (transform as RectTransform).rect.width);
                _logo.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (transform as RectTransform).rect.height);
            }
            else
            {
                _logo.SetNativeSize();
            }

            _logo.color = Color.white;

            _logo.DOFade(1f, 0.5f);
            yield return new WaitForSeconds(splash.Duration);
            _logo.DOFade(0f, 0.5f);

            yield return new WaitForSeconds(1f);
        }

        FindObjectOfType<Loader>(true).Load();

        SimpleMenu<MainMenu>.Show();

        // A missing active profile sends the player to the profile menu and straight into
        // new-player creation.
        if (ProfileManager.I.GetActiveProfile() == null)
        {
            MainMenu.I.OpenProfileMenu();
            ProfileMenu.I.CreatePlayer();
        }
    }

    private class SplashImage
    {
        public string ImageName;
        public float Duration;
        public Sprite Image;
        public bool Stretch;
    }

    /// <summary>
    /// Empty, so back-press cannot dismiss the splash sequence.
    /// </summary>
    public override void OnBackPressed()
    {
        
    }

}
