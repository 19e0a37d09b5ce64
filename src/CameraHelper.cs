/*
 * Tests whether a world-space box overlaps a camera's view frustum; the overloads build the box
 * from a center and size and default to the main camera.
 */
using UnityEngine;
using System.Xml.Serialization;

public static class CameraHelper
{
	//! Checks if an xyz location is on screen
	public static bool IsInMainCameraView(Vector3 _center, Vector3 _size) {return IsInMainCameraView(new Bounds(_center, _size));}
	//! Checks if an Bounds is on screen
	public static bool IsInMainCameraView(Bounds _bounds) {return IsInCameraView(Camera.main, _bounds);}
	
	public static bool IsInCameraView(Camera _cam, Bounds _bounds) {return GeometryUtility.TestPlanesAABB(GeometryUtility.CalculateFrustumPlanes(_cam), _bounds);}
}
