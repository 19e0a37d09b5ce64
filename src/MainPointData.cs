/*
 * Tracks which road a moving point is on by pairing a coarse search over the roads of its
 * 1024-unit tile with the fine spline projection inherited from PointData. UpdateProjection drives
 * it. While the point is outside a road, it re-derives the tile and fetches that tile's record.
 * Once the point has moved past DistanceThreshold, it also picks the road whose node segments come
 * nearest. The inherited projection then refines T and the lane on that road. mTilePos, mTileInfo,
 * mLastPos and mCurrentRoad carry state between calls, and ExtraPointData reads mCurrentRoad to
 * follow the same road.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MainPointData : PointData
{
    public NTNodeDatabaseManager.TileInfo mTileInfo;
    public Vector2 mTilePos;

    /// <summary>
    /// Position of the last nearest-road search; it starts at zero, so a first call within
    /// DistanceThreshold of the origin runs no search.
    /// </summary>
    protected Vector3 mLastPos;

    public NTRoadInfo mCurrentRoad;


    public float DistanceThreshold = 1;

    public MainPointData()
    {
        mLastPos = Vector3.zero;
    }

    public override NTRoadInfo Road
    {
        get
        {
            return mCurrentRoad;
        }
    }

    /// <summary>
    /// The road search runs only while the point is outside a road; once inside, only the windowed
    /// projection and lane check run, keeping T continuous along mCurrentRoad.
    /// </summary>
    public override void UpdateProjection(Vector3 _position, NTRoadInfo.NTRoadExit[] _roads = null)
    {
        if (IsInsideOfRoad == false)
        {
            CheckTilePosition(_position, _roads);

            if (mCurrentRoad != null)
            {
                CheckLanePosition(_position, mCurrentRoad);
            }
        }

        if (mCurrentRoad != null)
        {
            base.UpdateProjection(_position, mCurrentRoad);
        }
    }

    public void CheckTilePosition(Vector3 _position, NTRoadInfo.NTRoadExit[] _roads = null)
    {
        Vector2 _tempTilePos = GetTilePos(_position);

        // Refetching only on a tile change keeps the dictionary lookup off the per-call path; a
        // tile missing from the database leaves mTileInfo null until the point enters another
        // tile.
        if (_tempTilePos != mTilePos)
        {
            mTilePos = _tempTilePos;
            FetchNearestNodes();
        }

        //PERF
        if ((_position - mLastPos).sqrMagnitude > DistanceThreshold * DistanceThreshold)
        {
            // The enclosing test compares squared distances, so with DistanceThreshold 1 a step of
            // (0.6, 0, 0.6) gives 0.72 and skips the search.
            if (mTileInfo != null)
            {
                mLastPos = _position;

                IsValid = true;
                FindNearestRoad(_position, _roads);

                // Inside means the XZ distance to the spline is under half the road width: width 8
                // gives 16 on SqrDistance2D, so 3.9 units off (15.21) is inside and 4 is not.
                IsInsideOfRoad = mCurrentRoad != null && SqrDistance2D < (mCurrentRoad.Width / 2) * (mCurrentRoad.Width / 2);
            }
            else
            {
                IsValid = false;
                IsInsideOfRoad = false;
            }
        }
    }

    

    public void FetchNearestNodes()
    {
        Dictionary<Vector2, NTNodeDatabaseManager.TileInfo> tiles = NTNodeDatabaseManager.Inst.TileInfos;

        // On a miss TryGetValue writes the default null into mTileInfo, so the previous tile's
        // record is not kept.
        if (tiles.TryGetValue(mTilePos, out mTileInfo))
        {
            return;
        }
        else
        {
            Debug.Log("Tile " + mTilePos + " was not found in DB");
        }
    }

    public Vector2 GetTilePos(Vector3 _pos)
    {
        // Example: x 2500, z -10 gives (2, -1); flooring keeps negative coordinates in their own
        // tile instead of rounding toward zero.
        return new Vector2(Mathf.FloorToInt(_pos.x / 1024.0f), Mathf.FloorToInt(_pos.z / 1024.0f));
    }

    /// <summary>
    /// Scans each segment between consecutive nodes of the candidates (the given exits, otherwise
    /// all tile roads) and keeps the road with the smallest squared 3D distance; ties keep the
    /// first, and roads with fewer than two nodes add nothing. T then comes from projecting onto
    /// the whole spline of that road.
    /// </summary>
    public void FindNearestRoad(Vector3 _position, NTRoadInfo.NTRoadExit[] _roads = null)
    {
        float _smallestDist = float.MaxValue;
        int _nodeID = 0;

        bool _foundRoad = false;

        if (_roads == null)
        {
            for (int j = 0; j < mTileInfo.Roads.Count; j++)
            {
                NTRoadInfo road = mTileInfo.Roads[j];

                for (int i = 0; i < road.Nodes.Length - 1; i++)
                {
                    NTNodeInfo _nodeInfo = road.Nodes[i];
                    // Only segments whose start node lies in the current tile count, even when an
                    // exit list is supplied.
                    if (_nodeInfo.TileX == mTileInfo.TilePos.x && _nodeInfo.TileY == mTilePos.y)
                    {
                        Vector3 _nearestPoint = Mathfx.NearestPointStrict(road.Nodes[i].position, road.Nodes[i + 1].position, _position);
                        float _dist = (_nearestPoint - _position).sqrMagnitude;

                        if (_dist < _smallestDist)
                        {
                            _foundRoad = true;

                            _nodeID = road.Nodes[i].ID;
                            mCurrentRoad = road;

                            _smallestDist = _dist;
                        }
                    }
                }
            }
        }
        else
        {
            for (int j = 0; j < _roads.Length; j++)
            {
                NTRoadInfo road = _roads[j].Road;
                for (int i = 0; i < road.Nodes.Length - 1; i++)
                {
                    NTNodeInfo _nodeInfo = road.Nodes[i];
                    if (_nodeInfo.TileX == mTileInfo.TilePos.x && _nodeInfo.TileY == mTilePos.y)
                    {
                        Vector3 _nearestPoint = Mathfx.NearestPointStrict(road.Nodes[i].position, road.Nodes[i + 1].position, _position);
                        float _dist = (_nearestPoint - _position).sqrMagnitude;

                        if (_dist < _smallestDist)
                        {
                            _foundRoad = true;

                            _nodeID = road.Nodes[i].ID;
                            mCurrentRoad = road;

                            _smallestDist = _dist;
                        }
                    }
                }
            }
        }

        if (_foundRoad)
        {
            T = mCurrentRoad.spline.BruteForceProjection(_position);
            ProjectedPosition = mCurrentRoad.spline.Interp(T);
            SqrDistance2D = (ProjectedPosition - _position).ToVector2_XZ().sqrMagnitude;
            // LastNodePassed is the start node of the nearest segment.
            LastNodePassed = NTNodeDatabaseManager.Inst.DB.GetNode(_nodeID);
        }

        // With no segment found, mCurrentRoad is cleared and IsValid undone, so CheckTilePosition
        // reports the point as outside any road.
        if (!_foundRoad)
        {
            Debug.LogWarning("No road near the player");
            mCurrentRoad = null;
            IsValid = false;
            return;
        }
    }

    /// <summary>
    /// Projects onto each tile road's spline directly instead of its segments and logs the elapsed
    /// milliseconds; it sets neither LastNodePassed nor IsValid and keeps mCurrentRoad when nothing
    /// is found.
    /// </summary>
    public void FindNearestRoad2(Vector3 _position)
    {
        float _smallestDist = float.MaxValue;
        System.Diagnostics.Stopwatch lStopWatch = new System.Diagnostics.Stopwatch();
        lStopWatch.Start();
        bool _foundRoad = false;
        for (int j = 0; j < mTileInfo.Roads.Count; j++)
        {
            NTRoadInfo road = mTileInfo.Roads[j];

            float t = road.spline.BruteForceProjection(_position);
            Vector3 _projectedPos = road.spline.Interp(t, EasingType.Linear, true, true);

            float _dist = (_projectedPos - _position).sqrMagnitude;  
          
            if (_dist < _smallestDist)
            {
                _foundRoad = true;

                T = t;
                ProjectedPosition = _projectedPos;
                mCurrentRoad = road;

                _smallestDist = _dist;

            }

        }

        if (_foundRoad)
        {
            SqrDistance2D = (ProjectedPosition - _position).ToVector2_XZ().sqrMagnitude;
        }
        lStopWatch.Stop();

        UnityEngine.Debug.Log("FNR2 -> Found road in: " + lStopWatch.ElapsedMilliseconds);

        if (!_foundRoad)
        {
            Debug.LogWarning("No road near the player");

            return;
        }
    }



}
