/*
 * Holds localization keys for a slide's header and content, plus an optional image.
 */
using UnityEngine;

[System.Serializable]
public class HelpSlide 
{
	public string headerKey;
	public string contentKey;
	public Texture2D image;
	
	public HelpSlide(string header, Texture2D image, string content)
	{
		headerKey = header;
		this.image = image;
		contentKey = content;
	}
}
