/*
 * Asset that decides which comic to show and what comes after it. On a level-scene unload, or
 * through ShowStartComic, it reads the active profile. For the first restaurant and level, it
 * picks the comic marked before level 0 unless that comic's id is already saved. Otherwise it
 * picks a comic set after the finished level and restaurant, but only if that level has stars and
 * the comic is flagged ShowFirstTime. A chosen comic's id is saved, the loader runs and ComicsMenu
 * opens with it; EndComic then starts the comic's follow-up level, a queued next comic or the next
 * level selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(menuName = "Game/ComicsManager")]
public class ComicsManager : ScriptableObject
{
    [SerializeField] private LevelManager _levelManager;
    [SerializeField] private List<ComicsSO> _comics;
    private bool _playLevel;
    private bool _showNextComic;
    private ComicsSO _comic;

    private Loader _loader; 

    public List<ComicsSO> Comics => _comics;

    private void OnEnable()
    {
        LevelManager.OnLevelSceneUnloaded += CheckComicReqAndShow;
    }

    public void ShowStartComic()
    {
        CheckComicReqAndShow(0, 0);
    }

    private void CheckComicReqAndShow(int restIndex, int levelIndex)
    {
        // Nothing happens until a profile manager and an active profile exist.
        if (ProfileManager.I == null)
            return;

        var profile = ProfileManager.I.GetActiveProfile();

        if (profile == null)
            return;

        // Show comic 1 always and only 1 time.
        var lastFinishedLevelData = profile.LevelScoreDataCollection.FirstOrDefault((ld) => ld.Restaurant == restIndex && ld.Level == levelIndex);

        // trigger needs to work no matter the level he's getting into.
        ComicsSO comic = null;

        //  Show Level -1 comic.
        if (levelIndex == 0 && restIndex == 0)
        {
            comic = _comics.FirstOrDefault((c) => c.ShowBeforeLevel == 0);

            // A saved value under the comic's id means the start comic was already seen.
            if (ProfileManager.GetDataFromActiveProfile(comic.ComicId).HasValue)
                return;
        }
        else
        {
            // Only if the level is completed
            if (lastFinishedLevelData.Stars == -1)
                return;

            comic = _comics.FirstOrDefault((c) => c.ShowAfterLevel == lastFinishedLevelData.Level && c.ShowAfterRestaurant == restIndex);
        }

        // In the start case with no stars, this check is skipped, so the start comic plays
        // regardless of ShowFirstTime; e.g. restaurant 0, level 0 with Stars -1 passes straight
        // through.
        if (levelIndex != 0 || lastFinishedLevelData.Stars != -1)
        {
            if (comic == null || !comic.ShowFirstTime)
                return;
        }

        _comic = comic;

        // The id is saved before showing, which marks the comic as seen.
        ProfileManager.SaveDataToActiveProfile(comic.ComicId, 1);

        _loader = GameObject.FindObjectOfType<Loader>(true);
        _loader.Load();
        SimpleMenu<ComicsMenu>.Show();
        Menu<ComicsMenu>.I.Init(_comic);

        // _playLevel lets EndComic start the comic's follow-up level; PlaySpecificComic clears it,
        // so a replay does not launch a level.
        _playLevel = true;
    }

    public void PlaySpecificComic(int comicIndex)
    {
        _loader = GameObject.FindObjectOfType<Loader>(true);
        _loader.Load();
        SimpleMenu<ComicsMenu>.Show();
        Menu<ComicsMenu>.I.Init(_comics[comicIndex]);
        
        _playLevel = false;
    }

    public void EndComic()
    {
        // LevelToPlayAfterComic is tested through Unity's object truth check, so a missing asset
        // counts as false.
        if(_comic != null && _comic.LevelToPlayAfterComic && _playLevel)
        {
            _levelManager.SetLevelConfig(_comic.LevelToPlayAfterComic);
            GameplayMenu.Show(_comic.LevelToPlayAfterComic);
            _loader.Load();
        }
        else if (_showNextComic)
        {
            _showNextComic = false;
            // Uses the list entry right after _comic, so _comic needs a successor; that comic's id
            // is saved so it counts as seen.
            var nextComic = _comics[_comics.IndexOf(_comic) + 1];
            _loader.Load();
            SimpleMenu<ComicsMenu>.Show();
            Menu<ComicsMenu>.I.Init(nextComic);
            ProfileManager.SaveDataToActiveProfile(nextComic.ComicId, 1);
        }
        else if (ProfileManager.GetDataFromActiveProfile("current_restaurant") != 4 && Menu<RestaurantSelectMenu>.I.isActiveAndEnabled)
            Menu<RestaurantSelectMenu>.I.OpenLevelSelectionNext();
    }

    private void OnDisable()
    {
        LevelManager.OnLevelSceneUnloaded -= CheckComicReqAndShow;
    }
}
