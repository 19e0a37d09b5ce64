// Can be used to output frames per second

using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Shows a smoothed median frame rate on a tk2d text mesh. Each frame stores one rate sample in a
/// 60-entry ring buffer, seeded with 30. Every fifth index, the buffer is sorted and its median is
/// blended with the previously shown value.
/// </summary>
[AddComponentMenu("Utilities/HUDFPS")]
public class HUDFPS2 : MonoBehaviour
{
	public tk2dTextMesh txtMesh;
	public int nbDecimal = 1;
	
	private string sFPS = string.Empty;
	
	private float[] timeHistory;
	private int timeHistoryIdx;
	private float fpsLastFrame;
	
	void Start()
	{
		timeHistory = new float[60];
	
		for( int i = 0 ; i < timeHistory.Length ; ++i )
		{
			timeHistory[i] = 30;
		}
		
		timeHistoryIdx = 0;
		fpsLastFrame = 10f;
	}
	
	void Update()
	{
		// The index moves before the write, so the first sample lands in slot 1. Because deltaTime
		// is scaled by timeScale, dividing timeScale by it gives the unscaled rate.
		timeHistoryIdx++;
		timeHistoryIdx %= timeHistory.Length;
		timeHistory[timeHistoryIdx] = Time.timeScale / Time.deltaTime;
		
		if (timeHistoryIdx % 5 == 0)
        {
			List<float> list = new List<float>();
            foreach (float value in timeHistory)
            {
                list.Add(value);
            }
            list.Sort();
            // Sorting a copy keeps the ring order intact. Index 30 of 60 is the upper median.
            float fpsTmp = list[timeHistory.Length / 2];
			
			// Example: a median of 60 and a last shown value of 40 give 50.002, which prints as
			// 50.0 when nbDecimal is 1.
			fpsTmp = fpsTmp * 0.5001f + fpsLastFrame * 0.4999f;
			
			sFPS = fpsTmp.ToString("f" + Mathf.Clamp(nbDecimal, 0, 10));
			fpsLastFrame = fpsTmp;				
			
			txtMesh.text = sFPS;
		}
	}
} 
