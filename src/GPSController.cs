/*
 * Drives a GPS display with one arrow sprite for the current turn and a text label for the
 * distance. Awake caches each sprite's GameObject and hides them all. SetDirection swaps which
 * arrow is shown only when the direction changes, and pulses the button when it does.
 * SetDistanceToTarget rewrites the label through a StringBuilder created in OnEnable, so the
 * component must have been enabled before it is called.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class GPSController : MonoBehaviour
{
	public tk2dSprite SpriteLeft;
	public tk2dSprite SpriteRight;
	public tk2dSprite SpriteForward;
	public tk2dSprite SpriteUTurn;
	
	GameObject SpriteLeftGO;
	GameObject SpriteRightGO;
	GameObject SpriteForwardGO;
	GameObject SpriteUTurnGO;
	
	public tk2dTextMesh TextMesh;
	
	StringBuilder stringBuilder;
	
	
	public enum GPSDirection
	{
		None = 5,
		Forward = 8,
		Left = 6,
		Right = 4,
		Back = 2
		
	}
	
	public GPSDirection CurrentDirection = GPSDirection.None;
	
	
	void Awake()
	{
		SpriteLeftGO = SpriteLeft.gameObject;
		SpriteRightGO = SpriteRight.gameObject;
		SpriteForwardGO = SpriteForward.gameObject;
		SpriteUTurnGO = SpriteUTurn.gameObject;
	
		SpriteLeftGO.SetActive(false);
		SpriteRightGO.SetActive(false);
		SpriteForwardGO.SetActive(false);
		SpriteUTurnGO.SetActive(false);
	}
	
	void OnEnable()
	{
		stringBuilder = new StringBuilder(12);	
	}
	
	public void SetDirection(GPSDirection _direction)
	{
		// A repeated direction is ignored, so the pulse is not restarted on every call.
		if (CurrentDirection != _direction)
		{
			GetComponent<ButtonPulsar>().StartPulse();
			// The old arrow is hidden before CurrentDirection is overwritten, because
			// DisableDirection needs the previous value.
			DisableDirection(CurrentDirection);
			CurrentDirection = _direction;
			EnableDirection(CurrentDirection);
		}
	}
	
	public void SetDistanceToTarget(float _dist)
	{
		stringBuilder.Remove(0, stringBuilder.Length);
		// The raw distance is scaled and rounded to one decimal. For example, a scaled value of
		// 3.456 becomes "3.5 km"; the decimal separator follows the current culture.
		stringBuilder.AppendFormat("{0:f1} km", _dist * Props.GPS_KM_FACTOR);
		TextMesh.text = stringBuilder.ToString();
	}
	
	GameObject GetSpriteGO(GPSDirection _dir)
	{
		switch (_dir)
		{
		case GPSDirection.Right:
			return SpriteRightGO;

		case GPSDirection.Left:
			return SpriteLeftGO;

		case GPSDirection.Forward:
			return SpriteForwardGO;

		case GPSDirection.Back:
			return SpriteUTurnGO;		
		}
		// None, or any value not listed, returns null. Both callers check for None before using
		// the result.
		return null;
	}
	
	tk2dSprite GetSprite(GPSDirection _dir)
	{
		switch (_dir)
		{
		case GPSDirection.Right:
			return SpriteRight;

		case GPSDirection.Left:
			return SpriteLeft;

		case GPSDirection.Forward:
			return SpriteForward;

		case GPSDirection.Back:
			return SpriteUTurn;		
		}
		return null;
	}
	
	void DisableDirection(GPSDirection _dir)
	{
		if (_dir != GPSDirection.None)
		{
			GetSpriteGO(_dir).SetActive(false);			
		}
	}
	
	void EnableDirection(GPSDirection _dir)
	{
		// The label is shown only together with an arrow, and switching to None hides it.
		if (_dir != GPSDirection.None)
		{			
			TextMesh.gameObject.SetActive(true);	
			GetSpriteGO(_dir).SetActive(true);
		}
		else
		{
			TextMesh.gameObject.SetActive(false);
		}
	}
}
