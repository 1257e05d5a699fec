/*
 * Keeps the list of profile names and which one is active. The constructor creates the list, so it
 * is never null on creation.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ProfileCollection
{
    private string _activeProfileName;
    private List<string> _profileNames;

    public string ActiveProfileName
    {
        get => _activeProfileName;
        set => _activeProfileName = value;
    }

    public List<string> ProfileNames => _profileNames;

    public ProfileCollection()
    {
        _profileNames = new List<string>();
    }
}
