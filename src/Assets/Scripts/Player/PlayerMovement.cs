/*
 * Plans the player's route as two parallel queues: the targets clicked and a path to each one.
 * Each new path starts where the previous queued path ended, so the route chains from one target
 * to the next. MoveState takes paths from the front of PathsQueue and the matching reachable from
 * the front of ReachablesQueue. A right click removes the newest queued target or, when none is
 * queued, asks the current walk to stop. MovementSpeed comes from the level config when
 * Loader.OnLoaded fires.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
public class PlayerMovement : MonoBehaviour
{
    /// <summary>
    /// Both queues are filled in step by EnqueueMovement. While a walk is in progress its path is
    /// already gone, but its reachable stays at the front, so ReachablesQueue can be one longer.
    /// </summary>
    public List<Reachable> ReachablesQueue { get; } = new List<Reachable>();
    public List<List<Vector2>> PathsQueue { get; } = new List<List<Vector2>>();
    public float MovementSpeed { get; private set; }
    public bool CancellationEnabled
    {
        get; set;
    } = true;

    private WalkableArea _walkableArea;
    /// <summary>
    /// This is the end point of the last queued path, used as the start of the next one. A null
    /// value means the next path starts from the player's current position.
    /// </summary>
    private Vector2? _prevPathEndpoint;

    public static event Action<Reachable> OnReachableRemoved;
    public static event Action<bool> OnCancelPressed;
    public void EnqueueMovement(Reachable reachable)
    {
        var path = CalculatePath(_prevPathEndpoint, reachable);
        _prevPathEndpoint = path.Last();
        ReachablesQueue.Add(reachable);
        PathsQueue.Add(path);
    }
    private void OnEnable()
    {
        _walkableArea = FindObjectOfType<WalkableArea>();
        // MovementSpeed stays 0 until Loader raises OnLoaded.
        Loader.OnLoaded += InitMovementSpeed;
    }
    public void Update()
    {
        if (CancellationEnabled)
        {
            if (Input.GetMouseButtonDown(1))
            {
                if (PathsQueue.Count > 0)
                {
                    TriggerReachableRemoved(ReachablesQueue[ReachablesQueue.Count - 1]);
                    // Here the removed path's first point is the previous path's end, so later
                    // paths still chain from there. For example, with queued paths A and B,
                    // cancelling B sets the endpoint to A's last point. When only one path and its
                    // reachable remain, nothing is left to chain from.
                    if (ReachablesQueue.Count != PathsQueue.Count || PathsQueue.Count > 1)
                    {
                        var destPath = PathsQueue[PathsQueue.Count - 1];
                        _prevPathEndpoint = destPath.First();
                    }
                    else
                    {
                        _prevPathEndpoint = null;
                    }
                    ReachablesQueue.RemoveAt(ReachablesQueue.Count - 1);
                    PathsQueue.RemoveAt(PathsQueue.Count - 1);
                    OnCancelPressed?.Invoke(false);
                }
                else
                {
                    // With no queued path left, true tells MoveState to stop the walk already in
                    // progress.
                    _prevPathEndpoint = null;
                    OnCancelPressed?.Invoke(true);
                }
            }
        }
    }

    public void TriggerReachableRemoved(Reachable reachable) => OnReachableRemoved?.Invoke(reachable);
    private void InitMovementSpeed(BaseLevelConfig config) => MovementSpeed = config.PlayerMovementSpeed;
    private List<Vector2> CalculatePath(Vector2? lastPos, Reachable dest)
    {
        // The transform's z coordinate is dropped when converting to Vector2.
        var start = lastPos ?? transform.position;
        var end = dest.ReachPoint;

        return _walkableArea.GetPathPoints(start, end);
    }

    /// <summary>
    /// Draws red lines between consecutive points. A path with fewer than two points draws nothing.
    /// </summary>
    private void DrawShortestPathDebug(List<Vector2> path)
    {
        var color = Color.red;
        for (int i = 0; i < path.Count - 1; i++)
        {
            Debug.DrawLine(path[i], path[i+1], color);
        }
    }

    private void OnDisable()
    {
        Loader.OnLoaded -= InitMovementSpeed;
    }
}
