/*
 * Pairs a layout level with the scene object holding that level's layout.
 */
using System;
using UnityEngine;

[Serializable]
public class LayoutLevelObject
{
	public	LayoutLevel	LayoutLevel;
	public	GameObject	LayoutObject;
}
