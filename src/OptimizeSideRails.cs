/*
 * For each divisor k from 1 to 99, sums the remainders, and also the quotient plus remainder, over
 * the fixed counts. It logs both sums for each k and then the smallest quotient-plus-remainder
 * total. Example for k = 2: 98 adds 49 + 0 and 55 adds 27 + 1.
 */
using UnityEngine;

public class OptimizeSideRails : MonoBehaviour {

	// Use this for initialization
	void Start () {
		var rest = new int[] { 98, 142, 55, 54, 43, 93, 93, 93, 93, 59, 57, 23, 23, 65, 65, 65, 65 };
		int[] bestRest = new int[100];
		int[] workValue = new int[bestRest.Length];

		workValue.Initialize();
		bestRest.Initialize();

		int bestValue = 99999;

		for (int parkingObjects = 1; parkingObjects < workValue.Length; parkingObjects++){
			for ( int pillar = 0; pillar < rest.Length; pillar++){
				bestRest[parkingObjects] += rest[pillar] % parkingObjects;
				workValue[parkingObjects] += (rest[pillar]/parkingObjects) + (rest[pillar] % parkingObjects);
			}
			if(workValue[parkingObjects] < bestValue){
				bestValue = workValue[parkingObjects];
			}
			Debug.Log(parkingObjects+"  "+bestRest[parkingObjects]+"  "+workValue[parkingObjects]);
		}
		Debug.Log("best: "+bestValue);
	}
}
