using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;



public static class NTPathFinder
{
	public class PathResult{
		
		public NTRoadInfo.NTRoadExit[] Roads;
		
		public float DistanceCalculated;
		public PathResult() {}
		
		public Vector3 Interpolate(float _distance, Vector3 _orig, Vector3 _target)
		{
			float distClamped = Mathf.Clamp(_distance, 0, DistanceCalculated); //We must not get out of the bounds
			
			if (Roads.Length == 1) //Only one road, so it's just straightforward interpolation
			{
				return Vector3.Lerp(_orig, _target, DistanceCalculated > 0 ? distClamped / DistanceCalculated : 0);
			}
			else if (Roads.Length > 1)
			{	
				//First, start
				NTRoadInfo.NTRoadExit start = Roads[0]; 
				float distStart = Vector3.Distance(_orig, start.Direction ? start.Road.End.position : start.Road.Start.position);
				if (distStart >= distClamped) //Not necessarily, but it could stop in route without having reached any road
				{
					return Vector3.Lerp(_orig, start.Direction ? start.Road.End.position : start.Road.Start.position, distClamped / distStart);
				}
				distClamped -= distStart; //Substract this distance for the rest of roads
				
				
				//Then, middle parts
				for (int i = 1; i < Roads.Length - 1; i++) //First and last are start and destination, so we start at 1...
				{
					NTRoadInfo.NTRoadExit mid = Roads[i];
					if (distClamped <= mid.Road.DistanceLength) //It has to stop here!
					{
						float perc = distClamped / mid.Road.DistanceLength;
						if (!mid.Direction) //If it's the opposite direction, just invert the percentage
						{
							perc = 1 - perc;
						}
						return mid.Road.spline.Interp(perc, EasingType.Linear, true, true);
					}
					else
					{
						distClamped -= mid.Road.DistanceLength;
					}					
				}
				
				//Finally, end (which is in the opposite direction, so we calculate from the other point
				NTRoadInfo.NTRoadExit end = Roads[Roads.Length - 1]; 
				Vector3 endStart = end.Direction ? end.Road.Start.position : end.Road.End.position;
				float distEnd = Vector3.Distance(endStart, _target); //Not necessarily, but it could stop in route without having reached this road
				return Vector3.Lerp(endStart, _target, distClamped / distEnd);
			}
			return Vector3.zero;
		}
		
		
		/// <summary>
		/// Recalculates the distance to target, from a starting point.
		/// Used when it doesn't have the starting point (usually start there is the truck pos).
		/// </summary>
		/// <param name="_orig">_orig.</param>
		/// <param name="_target">_target.</param>
		public void PrecalculateDistanceToTarget(Vector3 _orig, Vector3 _target)
		{
			float distance = 0;
			
			if (Roads.Length > 0) //Calculate from truck position to the first of the roads 
			{
				NTRoadInfo.NTRoadExit start = Roads[0]; 
				distance += Vector3.Distance(_orig, start.Direction ? start.Road.End.position : start.Road.Start.position);
			}
			else //No roads, so we don't need precalculation... but an starting position has been provided, so we add it to the distance and then go to the second part of the function
			{
				distance += Vector3.Distance(_orig, _target);
			}
			
			PrecalculateDistanceToTarget(_target);
			DistanceCalculated += distance;
		}

		/// <summary>
		/// Recalculates the distance to target, if we already have a starting point.
		/// </summary>
		/// <param name="_target">_target.</param>
		public void PrecalculateDistanceToTarget(Vector3 _target)
		{
			float distance = 0;
			if (Roads.Length > 1) //Sum the lengths of the roads after the start
			{
				NTRoadInfo.NTRoadExit mid = Roads[Roads.Length - 1]; 

				float partialDistance = 0;
				//All the road lengths except the start, which we have already calculated
				for (int i = 1; i < Roads.Length; i++) //The first one is the start, so we start at 1...
				{
					partialDistance += Roads[i].Road.DistanceLength;
				}
				distance += partialDistance;
			}
			else
			{
				distance = 0;
			}
			
			DistanceCalculated = distance;
		}
	}
	
	
	
	class Path : IEnumerable<NTRoadInfo.NTRoadExit>
	{
		
		
		private Path(NTRoadInfo.NTRoadExit lastStep, Path previousSteps, float totalCost)
		{
			this.LastStep = lastStep;
			this.PreviousSteps = previousSteps;
			this.TotalCost = totalCost;
		}
		
		
		public Path(NTRoadInfo.NTRoadExit start) : this(start, null, 0) {}
		
		public NTRoadInfo.NTRoadExit LastStep { get; private set; }
		public Path PreviousSteps { get; private set; }
		public float TotalCost { get; private set; }
		
		public Path AddStep(NTRoadInfo.NTRoadExit step, float stepCost)
		{
			return new Path(step, this, TotalCost + stepCost);
		}
		
		public IEnumerator<NTRoadInfo.NTRoadExit> GetEnumerator()
		{
			Path p = this;
			while (p != null)
			{
				yield return p.LastStep;
				p = p.PreviousSteps;
			}
		}
		
		
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
		
	}
	
	
	
	public class PriorityQueue<P, D> 
		where P : IComparable
	{ 
		internal struct Node
		{
			internal P priority;
			internal D data;
			public Node (P p, D d) 
			{
				priority = p; 
				data = d; 
			}
			public static bool operator < (Node a, Node b)
			{
				return a.priority.CompareTo(b.priority) < 0;
			}
			public static bool operator > (Node a, Node b)
			{
				return a.priority.CompareTo(b.priority) >= 0;
			}
		}
		
		
		Node[] nodes = new Node[1];
		int position = 1; 
		
		public PriorityQueue () 
		{
		}    
		
		public bool IsEmpty 
		{
			get { return position <= 1; }
		}
		
		public void Enqueue(P priority, D data) 
		{
			Node newNode = new Node(priority, data);
			
			if (position >= nodes.Length) Array.Resize(ref nodes, nodes.Length * 2);
			
			nodes[position] = newNode;
			Swim(position);
			position++;
		}
		
		public D Dequeue() 
		{
			if (position <= 1) throw new System.InvalidOperationException("Priority Queue is empty");
			
			D minimum = nodes[1].data;
			
			position--;
			
			nodes[1] = nodes[position];
			
			Sink(1);
			
			return minimum;
		}
		
		public D Peek()
		{
			if (position <= 1) throw new System.InvalidOperationException("Priority Queue is empty");
			
			return nodes[1].data;
		}    
		
		void Sink(int n)
		{    
			int min = n << 1;
			
			min = MinNode(min, min + 1);
			
			while (min < position && nodes[n] > nodes[min])
			{    
				Node swap = nodes[n];
				nodes[n] = nodes[min];
				nodes[min] = swap;
				
				n = min;
				min = n << 1;
				min = MinNode(min, min + 1);
			}
		}
		
		void Swim(int n)
		{            
			int half = n >> 1;
			
			while (n > 1 && nodes[n] < nodes[half])
			{   
				Node swap = nodes[n];
				nodes[n] = nodes[half];
				nodes[half] = swap;
				
				n = half;
				half = n >> 1;
			}
		}
		
		int MinNode(int a, int b)
		{
			return b < position ? (nodes[a] < nodes[b] ? a : b) : (a < position ? a : position);
		}
	}
	
	
	private static float distanceFunc(NTRoadInfo.NTRoadExit a, NTRoadInfo.NTRoadExit b)
	{
		return a.Road.DistanceLength;
	}
	
	private static float estimateFunc(NTRoadInfo.NTRoadExit current, Vector3 target)
	{
		Vector3 currentPos = current.Direction ? current.Road.End.position : current.Road.Start.position;
		
		return (currentPos - target).sqrMagnitude;
	}
	
	public static PathResult ComputePath (NTRoadInfo _road, NTNodeInfo _target)
	{		
		if (_target.Roads == null)
			return null;
		
		//Calculate directed exits
		
		//First the exits of the start
		List<NTRoadInfo.NTRoadExit> start = new List<NTRoadInfo.NTRoadExit>();
		if (_road.AllowDirectionOrTeleporting(true))
			start.Add(new NTRoadInfo.NTRoadExit(_road, true));
		if (_road.AllowDirectionOrTeleporting(false))
			start.Add(new NTRoadInfo.NTRoadExit(_road, false));
		
		//Now, the target roads
		List<NTRoadInfo.NTRoadExit> target = new List<NTRoadInfo.NTRoadExit>();
		for (int i = 0; i < _target.Roads.Length; i++)
		{
			NTRoadInfo road = _target.Roads[i];
			if (road.AllowDirectionOrTeleporting(true) || road.IsCut(true))
				target.Add(new NTRoadInfo.NTRoadExit(road, true));
			if (road.AllowDirectionOrTeleporting(false) || road.IsCut(false))
				target.Add(new NTRoadInfo.NTRoadExit(road, false));
		}
		
		if (start.Count == 0)
		{
			Debug.LogError("No start! The current road in which the car is projected doesn't have any exit!. Maybe something is wrong in the database or the level?");
		}
		if (target.Count == 0)
		{
			Debug.LogError("No end! The target node doesn't have any road. Maybe something is wrong in the database or the level?");
		}

		PathResult result = ComputePath(start, target, _target.position);
		if (result != null)
			result.PrecalculateDistanceToTarget(_target.position);
		return result;
	}
	
	
	public static PathResult ComputePath (NTRoadInfo _road, bool _direction, NTNodeInfo _target)
	{		
		
		
		
		//Calculate directed exits
		
		//First the exit of the (only) road
		List<NTRoadInfo.NTRoadExit> start = new List<NTRoadInfo.NTRoadExit>();
		start.Add(new NTRoadInfo.NTRoadExit(_road, _direction));
		
		//Now, the target roads
		List<NTRoadInfo.NTRoadExit> target = new List<NTRoadInfo.NTRoadExit>();
		for (int i = 0; i < _target.Roads.Length; i++)
		{
			NTRoadInfo road = _target.Roads[i];
			if (road.AllowDirectionOrTeleporting(true) || road.IsCut(true))
				target.Add(new NTRoadInfo.NTRoadExit(road, true));
			if (road.AllowDirectionOrTeleporting(false) || road.IsCut(false))
				target.Add(new NTRoadInfo.NTRoadExit(road, false));
		}
				
		PathResult result = ComputePath(start, target, _target.position);
		if (result != null)
			result.PrecalculateDistanceToTarget(_target.position);
		return result;
	}
	
	
	public static PathResult ComputePath (NTNodeInfo _start, NTNodeInfo _target)
	{		 
		//Calculate directed exits
		//First the exits of the start
		List<NTRoadInfo.NTRoadExit> start = new List<NTRoadInfo.NTRoadExit>();
		for (int i = 0; i < _start.Roads.Length; i++)
		{
			NTRoadInfo road = _start.Roads[i];
			if (road.AllowDirectionOrTeleporting(true))
				start.Add(new NTRoadInfo.NTRoadExit(road, true));
			if (road.AllowDirectionOrTeleporting(false))
				start.Add(new NTRoadInfo.NTRoadExit(road, false));
		}
		
		//Now, the target roads
		List<NTRoadInfo.NTRoadExit> target = new List<NTRoadInfo.NTRoadExit>();
		for (int i = 0; i < _target.Roads.Length; i++)
		{
			NTRoadInfo road = _target.Roads[i];
			if (road.AllowDirectionOrTeleporting(true) || road.IsCut(true))
				target.Add(new NTRoadInfo.NTRoadExit(road, true));
			if (road.AllowDirectionOrTeleporting(false) || road.IsCut(false))
				target.Add(new NTRoadInfo.NTRoadExit(road, false));
		}
		
		PathResult result = ComputePath(start, target, _target.position);
		if (result != null)
			result.PrecalculateDistanceToTarget(_start.position, _target.position);
		return result;
	}
	
	
	
	public static PathResult ComputePath (NTNodeInfo _start, bool _startDirection, NTNodeInfo _target, bool _targetDirection)
	{		 
		//Calculate directed exits
		//First the exits of the start
		List<NTRoadInfo.NTRoadExit> start = new List<NTRoadInfo.NTRoadExit>();
		for (int i = 0; i < _start.Roads.Length; i++)
		{
			NTRoadInfo road = _start.Roads[i];
			if (road.AllowDirectionOrTeleporting(_startDirection))
				start.Add(new NTRoadInfo.NTRoadExit(road, _startDirection));
		}
		
		//Now, the target roads
		List<NTRoadInfo.NTRoadExit> target = new List<NTRoadInfo.NTRoadExit>();
		for (int i = 0; i < _target.Roads.Length; i++)
		{
			NTRoadInfo road = _target.Roads[i];
			if (road.AllowDirectionOrTeleporting(_targetDirection) || road.IsCut(_targetDirection))
				target.Add(new NTRoadInfo.NTRoadExit(road, _targetDirection));
		}
		Vector3 targetPos = _target.position;
		PathResult result = ComputePath(start, target, targetPos);
		if (result != null)
			result.PrecalculateDistanceToTarget(_start.position, _target.position);
		return result;
	}
	
	
	
	public static PathResult ComputePath(List<NTRoadInfo.NTRoadExit> lstart, List<NTRoadInfo.NTRoadExit> lend, Vector3 heuristicTargetPos)
	{
		
		PathResult result = null;
		Path path = FindPath(lstart, lend, heuristicTargetPos);
		
		if (path != null) 
		{
			result = new PathResult();
			List<NTRoadInfo.NTRoadExit> lpath = new List<NTRoadInfo.NTRoadExit>();
			foreach (NTRoadInfo.NTRoadExit step in path)
				lpath.Insert(0, step);
			result.Roads = lpath.ToArray();
		}
		return result;
	}
	
	
	static Path FindPath(List<NTRoadInfo.NTRoadExit> start, List<NTRoadInfo.NTRoadExit> destination, Vector3 _targetPos)
	{
		//Uses the priority queue technique
		
		var closed = new HashSet<NTRoadInfo.NTRoadExit>();
		var queue = new PriorityQueue<float, Path>();
		
		// Add a path for each start
		foreach (var entry in start)
		{
			var path = new Path(entry);
			queue.Enqueue(0, path);
		}
		
		while (!queue.IsEmpty) 
		{
			var path = queue.Dequeue();
			
			if (closed.Contains(path.LastStep)) continue;    
			if (destination.Contains(path.LastStep)) return path;
			if (path.LastStep.IsEnd) continue;
			
			closed.Add(path.LastStep);
			
			// Add a new path for each exit of the current road
			foreach (var exit in path.LastStep.AllExits)
			{
				
				// calculate cost, add the cost to "so far" (TotalCost is our "so far")
				var cost = distanceFunc(path.LastStep, exit);
				var newPath = path.AddStep(exit, cost);
				queue.Enqueue(newPath.TotalCost, newPath);
			}
		}
		
		return null;
	}
}
