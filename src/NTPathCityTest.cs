/*
 * Holds a serialized list of CityData and has no behavior of its own.
 */
using UnityEngine;
using System.Collections.Generic;

public class NTPathCityTest : MonoBehaviour
{

	public List<CityData> mFetchedCities;

}
