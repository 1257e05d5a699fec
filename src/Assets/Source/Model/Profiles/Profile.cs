/*
 * Holds one player's saved state: display settings, volumes, a list of name-to-number entries, and
 * per-level records keyed by restaurant and level index. Lookups and updates scan the lists
 * linearly and act on the first match. The save methods update a match or append a new entry.
 * UpdateTutorialCompleted only marks an existing record, so SaveLevelData must create a level's
 * record first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A named number. Whole-number values such as tier indexes are also stored as float.
/// </summary>
[Serializable] 
public class PersistentData
{
    [SerializeField] private string _name;
    [SerializeField] private float _count;

    public string Name
    {
        get { return _name; } 
        set { _name = value; }
    }
    
    public float Count
    {
        get { return _count; }
        set { _count = value; }
    }

    public PersistentData(string name, float count)
    {
        _name = name;
        _count = count;
    }
}

[Serializable]
public class Profile
{
    private string _playerName;
    private bool _fullscreen;
    private bool _systemCursor;
    private float _soundVolume;
    private float _musicVolume;
    
    private List<PersistentData> _persistentData;
    private List<LevelData> _levelData;
    public string PlayerName
    {
        get{ return _playerName; }
        set { _playerName = value; }
    }

    public bool Fullscreen
    {
        get { return _fullscreen; }
        set { _fullscreen = value; }
    }

    public bool SystemCursor
    {
        get { return _systemCursor; }
        set { _systemCursor = value; }
    }

    public float SoundVolume
    {
        get { return _soundVolume; }
        set { _soundVolume = value; }
    }

    public float MusicVolume
    {
        get { return _musicVolume; }
        set { _musicVolume = value; }
    }

    public List<PersistentData> PersistentDataCollection => _persistentData;
    public List<LevelData> LevelScoreDataCollection => _levelData;

    /// <summary>
    /// New profiles start fullscreen, with the system cursor off, both volumes at full (1.0), and
    /// empty lists.
    /// </summary>
    public Profile (string name)
    {
        PlayerName = name;

        _fullscreen = true;
        _systemCursor = false;
        _soundVolume = 1.0f;
        _musicVolume = 1.0f;
        
        _persistentData = new List<PersistentData>();
        _levelData = new List<LevelData>();
    }

    /// <summary>
    /// Returns the Count of the first entry whose name matches, or null when none does, so callers
    /// can tell a missing value from zero.
    /// </summary>
    public float? GetPersistentData(string name)
    {
        foreach (var persistentData in _persistentData)
        {
            if (persistentData.Name == name)
            {
                return persistentData.Count;
            }
        }

        return null;
    }

    /// <summary>
    /// Upserts by name: updates the first match or appends a new entry. Names stay unique as long
    /// as only this method adds entries.
    /// </summary>
    public void SavePersistentData(string name, float data)
    {
        bool isFound = false;
        foreach (var persistentData in _persistentData)
        {
            if (persistentData.Name == name)
            {
                persistentData.Count = data;
                isFound = true;
                break;
            }
        }

        if (!isFound)
        {
            _persistentData.Add(new PersistentData(name, data));
        }
    }

    /// <summary>
    /// Same upsert, keyed by restaurant and level index. Stars are overwritten rather than kept as
    /// the best score.
    /// </summary>
    public void SaveLevelData(int restaurantIndex, int levelIndex, int stars)
    {
         bool isFound = false;
         foreach (var levelData in _levelData)
         {
             if (levelData.Restaurant == restaurantIndex && levelData.Level == levelIndex)
             {
                 levelData.Stars = stars;
                 isFound = true;
                 break;
             }
         }

         if (!isFound)
         {
             _levelData.Add(new LevelData(restaurantIndex, levelIndex, stars));
         }
    }

    /// <summary>
    /// Only marks an existing record. With no matching record, it logs an error and adds nothing.
    /// </summary>
    public void UpdateTutorialCompleted(int restaurantIndex, int levelIndex)
    {
        bool isFound = false;
        foreach (var levelData in _levelData)
        {
            if (levelData.Restaurant == restaurantIndex && levelData.Level == levelIndex)
            {
                levelData.TutorialCompleted = true;
                isFound = true;
                break;
            }
        }

        if (!isFound)
        {
            UnityEngine.Debug.LogErrorFormat("LevelData doesn't exist rest index: {0} and level index: {1}", restaurantIndex,
                levelIndex);
        }
    }
}

/// <summary>
/// Restaurant and level are fixed at construction and identify the record. Stars and the tutorial
/// flag can change later.
/// </summary>
[Serializable]
public class LevelData
{
    public int Stars;
    public bool TutorialCompleted;
    private readonly int _restaurantIndex;
    public int Restaurant => _restaurantIndex;
    private readonly int _levelIndex;
    public int Level => _levelIndex;

    public LevelData(int restaurantIndex, int levelIndex, int stars)
    {
        _restaurantIndex = restaurantIndex;
        _levelIndex = levelIndex;
        Stars = stars;
    }

    /// <summary>
    /// For example, restaurant 1, level 3 and 2 stars give "1 3 2".
    /// </summary>
    public override string ToString()
    {
        return _restaurantIndex + " " + _levelIndex + " " + Stars;
    }
}
