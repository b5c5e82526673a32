/*
 * Holds one entry's IDs, a URL, three textures, and a start and end time.
 */
using UnityEngine;
using System;

public class RequiteData{
	public string objectID, id, url;
	public Texture2D texture, bannerTexture, iconTexture;
	
	public DateTime start, end;
}
