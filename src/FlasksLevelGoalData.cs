/*
 * Holds the id, image size, offset and sprites of one flask level goal.
 */
using System;
using UnityEngine;

[Serializable]
public class FlasksLevelGoalData
{
	public int id;
	public Vector2 sizeImage;
	public Vector2 offsetImage;
	public Sprite backgroundImage;
	public Sprite backgroundOverlayImage;
}
