/*
 * A project asset holding the list of level configs. The indexer reads by position and throws when
 * the index is out of range.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Game/LevelConfigCollection")]
public class LevelConfigsCollection : ScriptableObject
{
    [SerializeField] private List<BaseLevelConfig> _configs = new List<BaseLevelConfig>();

    public BaseLevelConfig this[int i] => _configs[i];
}
