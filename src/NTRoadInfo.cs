using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class NTRoadInfo
{
    protected const float ROTATION_EPSILON = .0001f;
    protected const float EPSILON_CORNER_FACTOR = 1.5f;

    public enum DirectionOrder
    {
        forward = 0,
        backwards = 1,
        both = 2
    }
    
    public int Index;
    public NTNodeInfo Start;//Starting node of road
    public NTNodeInfo End;//Ending node of road
    public NTNodeInfo[] Nodes;//array of nodes which compose road
    public Spline spline;//Road spline (only used for ingame purposes, not for map editor since it uses RoadContainer's spline)
    public Pair<int, NTNodeInfo>[] SplineNodeIndexes;//Array of linking spline nodes to node indexes
    public List<SplineObject> Objects;
    public int nLanes;//number of lanes of the road
    public bool mIL;//invert lanes? This allow you to just switch the index of the lane for usage from 0 to n to n to 0, useful when switching active nodes in the editor which would require changing lots of values

    public List<int> StartExits;//Road to branch out to (array of road indexes)
    public List<int> EndExits;//Road to branch out to (array of road indexes)

    [NonSerialized]
    public NTRoadExit[] StartRoadExits;//Road to branch out to (array of road indexes)

    [NonSerialized]
    public NTRoadExit[] EndRoadExits;//Road to branch out to (array of road indexes)
    


    [NonSerialized]
    public NTNodeInfo[] Ends;
    [NonSerialized]
    public NTRoadInfo[] StartRoads;
    [NonSerialized]
    public NTRoadInfo[] EndRoads;
    
    public NTRoadExit[] StartTeleports;
    public NTRoadExit[] EndTeleports;
    public NTRoadExit[] StartAllRoadExits;
    public NTRoadExit[] EndAllRoadExits;

    public class NTRoadExit
    {
        public NTRoadExit(NTRoadInfo _road, bool _direction)
        {
            Road = _road;
            Direction = _direction;
        }

        public NTRoadInfo Road
        {
            get;
            private set;
        }
        public bool Direction
        {
            get;
            private set;
        }
        public NTRoadExit[] Exits
        {
            get
            {
                return Direction ? Road.EndRoadExits : Road.StartRoadExits;
            }
        }
        public NTRoadExit[] AllExits
        {
            get
            {
                return Direction ? Road.EndAllRoadExits : Road.StartAllRoadExits;
            }
        }
        public bool IsEnd
        {
            get
            {
                return Exits == null;
            }
        }
        public override int GetHashCode()
        {
            return Road.Index * 2 + (Direction ? 1 : 0);
        }
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            NTRoadExit comparing = obj as NTRoadExit;
            if ((object)comparing == null)
            {
                return false;
            }

            return Road.Index == comparing.Road.Index && Direction == comparing.Direction;
        }
        public static bool operator ==(NTRoadExit a, NTRoadExit b)
        {
            if (object.ReferenceEquals(a, b))
            {
                return true;
            }

            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            return a.Equals(b);
        }

        public static bool operator !=(NTRoadExit a, NTRoadExit b)
        {
            return !(a == b);
        }
    }

    public float DistanceLength { get { return spline.Size; } }

    public bool InvertLanes { get { return mIL; } }



    public Quaternion GetRotationIn(float _T, float _dir)
    {
        return spline.RotationBetween(_T, _T + (ROTATION_EPSILON * _dir), EasingType.Linear, true, true);
    }

    public string Dump()
    {
        return Index + " From: " + Start.ID + " to " + End.ID + " Length: " + Nodes.Length;
    }

    public float Width
    {
        get
        {
            return nLanes * NTRoadInfo.LANE_WIDTH;
        }
    }

    internal int IndexOf(NTNodeInfo Source)
    {
        int i = Nodes.Length - 1;
        while (i >= 0)
        {
            if (Nodes[i].Equals(Source))
            {
                break;
            }
            i--;
        }

        return i;
    }


    //Direction: True-> forward  False->backwards
    public bool GetDirection(int lane)
    {
        if (EndRoadExits != null && EndRoadExits.Length > 0)
        {
            if (StartRoadExits == null || StartRoadExits.Length == 0)
            {
                return true;
            }
        }
        if (EndRoadExits == null || EndRoadExits.Length == 0)
        {
            if (StartRoadExits != null && StartRoadExits.Length > 0)
            {
                return false;
            }
        }
        return lane < nLanes / 2;
    }

    #region Statics
    public const float NTROAD_MINSIZE_FOR_NEWCAR = 20f;//CHANGED IN 0.9.6. WAS 15f;(because of issues when a lot of cars stay too close to each other and cannot move.
    public const float LANE_WIDTH = 6f;
    #endregion


    //------------------ road information
    public bool IsCut(bool _isForward)
    {
        return !_isForward && (StartRoads == null || StartRoads.Length == 0) ||
            _isForward && (EndRoads == null || EndRoads.Length == 0);
    }

    /// <summary>
    /// returns true in case there's any road index to visit
    /// </summary>
    /// <param name="_isForward"></param>
    /// <returns></returns>
    public bool AllowsDirection(bool _isForward)
    {
        return !_isForward && StartRoadExits != null && StartRoadExits.Length > 0 ||
            _isForward && (EndRoadExits != null && EndRoadExits.Length > 0);
    }

    public bool AllowDirectionOrTeleporting(bool _isForward) 
    {
        return !_isForward && StartAllRoadExits != null && StartAllRoadExits.Length > 0 ||
            _isForward && (EndAllRoadExits != null && EndAllRoadExits.Length > 0);
    }

    public bool IsDoubleDirectionRoad()
    {
        return AllowsDirection(true) && AllowsDirection(false);
    }

    public bool IsOnlyOneDirection()
    {
        return !IsDoubleDirectionRoad();
    }
    protected bool IsLeft(Vector3 a, Vector3 b, Vector3 c)
    {
        return ((b.x - a.x) * (c.z - a.z) - (b.z - a.z) * (c.x - a.x)) > 0;
    }
    /// <summary>
    /// gets the current lane based on the projected position on road
    /// </summary>
    /// <param name="_projection"></param>
    /// <param name="lane"></param>
    /// <param name="_projectedPos"></param>
    /// <param name="extraDistance"></param>
    /// <returns></returns>
    public bool CheckLanePosition(Vector3 _position, float _projection, Vector3 _projectedPos, out int lane, out float extraDistance)
    {
        extraDistance = 0;
        bool isLeft = false;
        if (_projection < 0.999f)
        {
            Vector3 futureProjectionPoint = spline.Interp(_projection - 0.001f, EasingType.Linear, true, true);
            isLeft = IsLeft(_projectedPos, futureProjectionPoint, _position);
        }
        else
        {
            Vector3 futureProjectionPoint = spline.Interp(_projection + 0.001f, EasingType.Linear, true, true);
            isLeft = IsLeft(futureProjectionPoint, _projectedPos, _position);
        }
        float distance2 = (_projectedPos-_position).ToVector2_XZ().sqrMagnitude;

        float maxDistance2 = (Width / 2)* (Width / 2);

        float bestDistance = LANE_WIDTH*LANE_WIDTH;

        float distance = Mathf.Sqrt(distance2);
        float distFromExit = isLeft ? Width / 2 - distance : distance + Width / 2;
        lane = Mathf.Clamp(Mathf.FloorToInt(distFromExit / LANE_WIDTH), 0, nLanes-1);

        float epsilon = EPSILON_CORNER_FACTOR / spline.Size;
        extraDistance = Mathf.Clamp( distance2 - bestDistance*(nLanes/2f), 0, Single.MaxValue);
        return !(distance2 > maxDistance2 || _projection < epsilon || _projection > (1 - epsilon));
    }
    public float GetLaneOffset(int _lane)
    {
        int lane = GetLaneFiltered(_lane);
        return NTRoadInfo.LANE_WIDTH + (-(NTRoadInfo.LANE_WIDTH * nLanes / 2) - NTRoadInfo.LANE_WIDTH / 2 + lane * NTRoadInfo.LANE_WIDTH);
    }

    public int GetLaneFiltered(int _lane)
    {
        return InvertLanes ? nLanes - _lane - 1 : _lane;
    }

    public int GetRandomLaneFromDirection(bool _direction)
    {
        if (IsDoubleDirectionRoad())
        {
            return !_direction ? nLanes - 1 : 0;
        }
        return UnityEngine.Random.Range(0, nLanes);
    }

    public int GetOuterLaneFromDirection(bool _direction)
    {
        return !_direction ? nLanes - 1 : 0;
    }

    public Vector3 GetLanePerpendicularOnRoad(int _lane, float _projectedT)
    {
        Vector3 travelDir = spline.Velocity(_projectedT, EasingType.Linear, true, true).normalized;
        float lateralLaneOffset = GetLaneOffset(_lane);
        Vector3 lateralDir = (travelDir.ToVector2_XZ().Perpendicular() * lateralLaneOffset).ToVector3_XZ();
        return lateralDir;
    }
}
