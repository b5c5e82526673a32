/*
 * Holds one news entry: its text and an image texture.
 */
using UnityEngine;

public class NewsData{
	public string text;
	public Texture2D texture2D;
}
