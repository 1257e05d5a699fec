/*
 * Loads and saves player profiles with BinaryFormatter in a per-platform folder. A collection file
 * lists the profile names and the active name, and each profile lives in its own name.profile
 * file. Awake runs early: it sets the static instance, picks the folder, reads the collection,
 * matches it against the profile files on disk and loads the active profile. Switching, renaming
 * and deleting go through SetActiveProfile, which saves the outgoing profile first. A profile that
 * fails to load is deleted and reported through static fields and an event raised once the main
 * menu exists.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Linq;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.SceneManagement;

[DefaultExecutionOrder(-1000)]
public class ProfileManager : MonoBehaviour
{
    /// <summary>
    /// Set together with CorruptedProfileName when a profile file fails to deserialize.
    /// </summary>
    public static bool CurrentProfileCorrupted = false;
    public static string CorruptedProfileName;
    public static ProfileManager I;
    private ProfileCollection _profileCollection;
    private Profile _activeProfile;
    private string _profileCollectionPath;

    public string ActiveProfileName => _profileCollection.ActiveProfileName;

    public List<string> GetProfileNames() => _profileCollection.ProfileNames;

    public static string ProfilesPath { get; private set; }
    public static event Action<string> OnProfileCorrupted;
    public static event Action OnPlayerProfileCreated;

    /// <summary>
    /// Sets the profile with the given name as the current profile. 
    /// Creates a new profile with that name if it does not exist.
    /// </summary>
    public void SetActiveProfile(string profileName, bool transferSettings = false)
    {
        // Saves the outgoing profile first so its changes are kept when _activeProfile is
        // replaced.
        if (_activeProfile != null)
        {
            SaveActiveProfile();
        }

        _profileCollection.ActiveProfileName = profileName;

        if (!_profileCollection.ProfileNames.Contains(profileName))
        {
            bool systemCursor = false;
            // Only the system cursor setting carries over, and only when a profile was active
            // before.
            if (transferSettings && _activeProfile != null)
            {
                systemCursor = _activeProfile.SystemCursor;
            }

            // Create a new profile.
            _activeProfile = new Profile(profileName);

            if (transferSettings)
            {
                _activeProfile.SystemCursor = systemCursor;
            }

            // Raised before the name joins ProfileNames. The new profile's file is written only by
            // a later SaveActiveProfile call, such as the one in CreateNewProfile, a later switch
            // or OnDestroy.
            OnPlayerProfileCreated?.Invoke();
            _profileCollection.ProfileNames.Add(profileName);
        }
        else
        {
            // Load the profile.
            LoadActiveProfile();
        }

        SaveProfileCollection();
    }

    /// <summary>
    /// Unlike SetActiveProfile alone, this also writes the new profile's file at once.
    /// </summary>
    private static void CreateNewProfile(string name)
    {
        I.SetActiveProfile(name);
        I.SaveActiveProfile();
    }

    /// <summary>
    /// Yields null when there is no manager instance or no active profile.
    /// </summary>
    public static float? GetDataFromActiveProfile(string name) => I?.GetActiveProfile()?.GetPersistentData(name);

    /// <summary>
    /// Does nothing when no profile is active.
    /// </summary>
    public static void SaveDataToActiveProfile(string name, int data)
    {
        var activeProfile = I.GetActiveProfile();
        if (activeProfile != null)
        {
            activeProfile.SavePersistentData(name, data);
        }
    }

    public static void SaveDataToActiveProfile(string name, float data)
    {
        var activeProfile = I?.GetActiveProfile();
        activeProfile?.SavePersistentData(name, data);
    }

    public static void SaveLevelDataToActiveProfile(int restaurantIndex, int levelIndex, int stars)
    {
        var activeProfile = I.GetActiveProfile();
        if (activeProfile != null)
        {
            activeProfile.SaveLevelData(restaurantIndex, levelIndex, stars);
        }
    }

    public void RenameActiveProfile(string profileName)
    {
        // The old file is removed because the save below writes the profile under its new name,
        // which would otherwise leave the old-name copy on disk.
        File.Delete(Path.Combine(ProfilesPath, _activeProfile.PlayerName + ".profile"));
        // Replaces the name in place, so the profile keeps its position in the list.
        _profileCollection.ProfileNames[_profileCollection.ProfileNames.IndexOf(_activeProfile.PlayerName)] =
            profileName;
        _activeProfile.PlayerName = profileName;
        _profileCollection.ActiveProfileName = profileName;
        OnPlayerProfileCreated?.Invoke();
        SaveActiveProfile();
        SaveProfileCollection();
    }

    public void DeleteProfile(string profileName)
    {
        _profileCollection.ProfileNames.Remove(profileName);
        // The switch saves the outgoing profile under its name, so the file is deleted only
        // afterward to keep it from being written back. At least one other profile must remain to
        // switch to.
        if (_profileCollection.ActiveProfileName == profileName)
        {
            SetActiveProfile(_profileCollection.ProfileNames[0]);
        }

        File.Delete(Path.Combine(ProfilesPath, profileName + ".profile"));
    }

    public Profile GetActiveProfile() => _activeProfile;

    protected void Awake()
    {
        I = this;

        string profileFilePath;
        // Mobile builds save under persistentDataPath, macOS under the user's Library/Application
        // Support, and other platforms under the roaming application data folder.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            profileFilePath = Application.persistentDataPath + "/saved/";
        }
        else if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor)
        {
            profileFilePath =
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Library", "Application Support", "DalvetraEntertainment", "TaldaRex", "BakingBustle 2", "SE");
        }
        else
        {
            profileFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "DalvetraEntertainment", "TaldaRex", "BakingBustle 2", "SE");
        }

        ProfilesPath = profileFilePath;
        _profileCollectionPath = Path.Combine(ProfilesPath, "profiles.collection");
        LoadProfileCollection();

        if (I.GetActiveProfile() == null)
        {
            Debug.LogFormat("Profile in {0} doesn't exist", profileFilePath);
        }
    }

    private void LoadProfileCollection()
    {
        // The directory doesn't exist. Create it.
        if (!Directory.Exists(ProfilesPath))
        {
            // A newly created folder holds nothing to read, so a fresh collection is created
            // below.
            Directory.CreateDirectory(ProfilesPath);
        }
        else if (File.Exists(_profileCollectionPath))
        {
            var profileCollectionSave = File.Open(_profileCollectionPath, FileMode.Open);
            try
            {
                var bf = new BinaryFormatter();
                _profileCollection = bf.Deserialize(profileCollectionSave) as ProfileCollection;
                profileCollectionSave.Close();
            }
            catch (Exception)
            {
                profileCollectionSave.Close();
                // An unreadable collection file is deleted and replaced by an empty collection,
                // which is not matched against profile files already on disk.
                File.Delete(_profileCollectionPath);
            }
        }

        if (_profileCollection == null)
        {
            _profileCollection = new ProfileCollection();
        }
        else
        {
            // Remove any profile files deleted from the folder. Add any new files that were not obtained from the profile collection before.
            List<string> profileFiles = Directory.GetFiles(ProfilesPath, "*.profile").Select(Path.GetFileNameWithoutExtension).ToList();
            // Example: the collection lists A and B, and the folder holds B.profile and C.profile;
            // the list becomes B, C.
            _profileCollection.ProfileNames.RemoveAll(p => !profileFiles.Contains(p));
            _profileCollection.ProfileNames.AddRange(profileFiles.Where(p => !_profileCollection.ProfileNames.Contains(p)));

            // If the current profile name did not exist in the profile file.
            if (!_profileCollection.ProfileNames.Contains(_profileCollection.ActiveProfileName))
            {
                // If the active name is no longer listed, the first remaining profile becomes
                // active, or none when the list is empty.
                _profileCollection.ActiveProfileName = _profileCollection.ProfileNames.Count > 0 ? _profileCollection.ProfileNames[0] : null;
                print(_profileCollection.ActiveProfileName);
            }
        }

        // With no active name nothing is loaded and _activeProfile stays null, which Awake then
        // only logs.
        if (!string.IsNullOrEmpty(_profileCollection.ActiveProfileName))
        {
            LoadActiveProfile();
        }
    }

    private void LoadActiveProfile()
    {
        string fileName = Path.Combine(ProfilesPath, _profileCollection.ActiveProfileName + ".profile");

        using (var file = File.Open(fileName, FileMode.Open))
        {
            try
            {
                var bf = new BinaryFormatter();
                _activeProfile = bf.Deserialize(file) as Profile;
                file.Close();
            }
            catch (Exception)
            {
                // On a failed read, the file is deleted and the name removed; then the first
                // remaining profile is activated, or the new player menu opens. Activation calls
                // back into this method, so the same recovery repeats if that file is unreadable
                // too.
                CorruptedProfileName = _profileCollection.ActiveProfileName;
                file.Close();
                File.Delete(fileName);
                _profileCollection.ProfileNames.Remove(_profileCollection.ActiveProfileName);
                // Clearing this keeps the SetActiveProfile call below from saving whichever
                // profile was active before.
                _activeProfile = null;
                CurrentProfileCorrupted = true;
                if (_profileCollection.ProfileNames.Count > 0)
                {
                    SetActiveProfile(_profileCollection.ProfileNames[0]);
                }
                else
                {
                    StartCoroutine(Menu<NewPlayerMenu>.OpenAnimated());
                }

                StartCoroutine(InvokeProfileCorruptEvent());

                return;
            }
        }
    }

    private IEnumerator InvokeProfileCorruptEvent()
    {
        // WaitUntil checks every frame, so the event fires on the first frame the main menu
        // instance exists.
        yield return new WaitUntil(()=>Menu<MainMenu>.I!=null);
        OnProfileCorrupted?.Invoke(CorruptedProfileName);
    }

    protected void OnDestroy()
    {
        SaveActiveProfile();
        SaveProfileCollection();
    }

    public void SaveActiveProfile()
    {
        // This happens, for example, after a failed load that left no profile to activate.
        if (_activeProfile == null)
        {
            Debug.LogError("_activeProfile none");
            return;
        }

        // The file is named after PlayerName, which is how LoadActiveProfile and the disk check in
        // LoadProfileCollection find it again.
        using (var file = File.Open(Path.Combine(ProfilesPath, _activeProfile.PlayerName + ".profile"), FileMode.OpenOrCreate, FileAccess.Write))
        {
            var bf = new BinaryFormatter();
            bf.Serialize(file, _activeProfile);
            file.Close();
        }
    }

    private void SaveProfileCollection()
    {
        // Errors are logged rather than thrown, so callers carry on with the collection held in
        // memory.
        try
        {
            var file = File.Open(_profileCollectionPath, FileMode.OpenOrCreate, FileAccess.Write);
            var bf = new BinaryFormatter();
            bf.Serialize(file, _profileCollection);
            file.Close();
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
    }
}
