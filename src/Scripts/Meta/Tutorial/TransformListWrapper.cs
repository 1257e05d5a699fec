/*
 * Serializable holder giving read-only indexing and a count over an inspector-set list of
 * Transforms.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
class TransformListWrapper
{
    public Transform this[int i] => _list[i];
    public int Length => _list.Count;
    
    [SerializeField] private List<Transform> _list = new ();
}
