/*
 * On start, shuffles the colour list in place and paints the image with its first entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RandomColorizer : MonoBehaviour
{
	[SerializeField] Image imageToColor;
	[SerializeField] List<Color> colors;
	
	void Start () 
	{
		UnityCore.Math.Permutations.Shuffle.FisherYates(colors);
		imageToColor.color = colors[0];
	}
}
