/*
 * Builds the main scene's objects in code. It creates the profile, localization, sound, music and
 * startup managers, a camera, an event system, and a canvas that holds the menu manager, loader,
 * texture transition and shop tutorial. Data.Create runs right after the ProfileManager object is
 * made. Its clips, upgrade tables, Blackboard and menus are then handed to the managers that use
 * them. The sound and music managers share one mixer and one volume curve. Fader gives the loader,
 * the transition and the tutorial panels their fades.
 */
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Build;

/// <summary>The main scene: the managers, the menu manager with its menu prefabs, the loader.</summary>
public static class MainScene
{
    public static void Build()
    {
        Go("ProfileManager", (GameObject)null, typeof(ProfileManager));
        var data = Data.Create();
        Go("Main Camera", (GameObject)null, typeof(Camera)).tag = "MainCamera";
        Go("EventSystem", (GameObject)null, typeof(EventSystem));
        Go("LocalizationManager", (GameObject)null, typeof(LocalizationManager));

        // Maps a 0 to 1 volume to -80 at 0, -10 at halfway and 0 at full. The sound and music
        // managers receive this same curve.
        var volumeCurve = new AnimationCurve(new Keyframe(0f, -80f, 0f, 160f), new Keyframe(0.5f, -10f, 40f, 20f), new Keyframe(1f, 0f));
        var mixer = AudioMixer.Create("Mixer", "sfxVolume", "musicVolume");
        var sound = Go("SoundManager", (GameObject)null, typeof(SoundManager));
        // Four sources sit under the sound manager, and none plays on load.
        for (int i = 0; i < 4; i++) Go("Source " + i, sound, typeof(AudioSource)).GetComponent<AudioSource>().playOnAwake = false;
        sound.GetComponent<SoundManager>().Set("_mixer", mixer).Set("_volumeCurve", volumeCurve);

        var music = Go("MusicManager", (GameObject)null, typeof(MusicManager));
        var musicSource = Add<AudioSource>("Music", music.transform);
        // The music source starts on Music[0], the menu clip, and the manager gets the whole list.
        musicSource.clip = data.Music[0];
        music.GetComponent<MusicManager>().Set("_mixer", mixer).Set("_musicAudioSource", musicSource)
            .Set("_musicCollection", data.Music).Set("_volumeCurve", volumeCurve);

        // The startup manager receives the upgrade tables and Blackboard built by Data.Create,
        // plus a new 32x32 texture named cursor.
        Go("StartupManager", (GameObject)null, typeof(StartupManager)).GetComponent<StartupManager>()
            .Set("_upgradeTables", data.UpgradeTables).Set("_blackboard", data.Blackboard)
            .Set("_cursorTexture", new Texture2D(32, 32) { name = "cursor" });

        var canvas = Go("Canvas", (GameObject)null, typeof(Canvas));
        // The menus are built from the same data object, so they must be built after Data.Create.
        Go("MenuManager", canvas, typeof(MenuManager)).GetComponent<MenuManager>().Set("_menuPrefabs", Menus.Create(data));
        Loader(canvas);
        TextureTransition(canvas);
        ShopTutorial(canvas);
    }

    public static FadeEffect Fader(GameObject go, float duration)
    {
        // Reuses a CanvasGroup already on the object or adds one. ShopTutorial later reads that
        // group to set its alpha.
        var group = go.GetComponent<CanvasGroup>() ?? go.AddComponent<CanvasGroup>();
        return go.AddComponent<FadeEffect>().Set("_canvasGroup", group).Set("_duration", duration)
            .Set("_animationCurve", AnimationCurve.EaseInOut(0f, 0f, 1f, 1f));
    }

    private static void Loader(GameObject canvas)
    {
        // The loader starts inactive, and its Fade child fades over 0.3 s.
        var loader = Go("Loader", canvas).Inactive();
        var fader = Fader(Go("Fade", loader), 0.3f);
        var slider = Add<Slider>("Progress", loader.transform);
        loader.AddComponent<Loader>().Set("_fader", fader).Set("_progressBar", slider)
            .Set("_loadingText", Text("LoadingText", loader.transform)).Set("_loadingStart", "LOADING");
    }

    private static void TextureTransition(GameObject canvas)
    {
        var go = Go("TextureTransition", canvas);
        Fader(go, 0.3f);
        var material = new Material { name = "Transition" };
        // The transition material's cutoff starts at 0.
        material.SetFloat("_CutOff", 0f);
        go.AddComponent<TextureTransition>().Set("_material", material).Set("_duration", 0.3f)
            .Set("_animationCurve", AnimationCurve.EaseInOut(0f, 0f, 1f, 1f));
    }

    private static void ShopTutorial(GameObject canvas)
    {
        var go = Go("ShopTutorial", canvas);
        var blocker = Go("Blocker", go, typeof(Image), typeof(RestaurantBlocker)).Inactive();
        var top = Fader(Go("InfoTop", go), 0.2f);
        Text("Text", top.transform);
        var bottom = Fader(Go("InfoBottom", go), 0.2f);
        Text("Text", bottom.transform);
        // Both tutorial info panels start fully transparent.
        top.GetComponent<CanvasGroup>().alpha = bottom.GetComponent<CanvasGroup>().alpha = 0f;
        blocker.GetComponent<Image>().sprite = Sprite("Blocker");
        var marker = Go("AdvanceMarker", go, typeof(Image));
        marker.GetComponent<Image>().sprite = Sprite("AdvanceMarker");
        // The marker's image starts disabled. TutorialAdvanceMarker is given that same image.
        marker.GetComponent<Image>().enabled = false;
        Go("Hint", marker, typeof(CanvasGroup));
        marker.AddComponent<TutorialAdvanceMarker>().Set("_graphics", marker.GetComponent<Image>());
        go.AddComponent<ShopTutorialManager>().Set("_blocker", blocker.GetComponent<RestaurantBlocker>())
            .Set("_tutorialInfoTop", top).Set("_tutorialInfoBot", bottom).Set("_iconHint", marker.GetComponent<TutorialAdvanceMarker>());
    }
}
