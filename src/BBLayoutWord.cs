using UnityEngine;

/// <summary>
/// One pooled word of the layout: a TextMesh whose renderer bounds give the word's width.
/// </summary>
public class BBLayoutWord : BBLayoutItem
{
	private TextMesh textMesh;
	
	public void cacheMesh()
	{
		textMesh = GetComponent<TextMesh>();
	}
	
	public void setMeshFont(Font font)
	{
		textMesh.font = font;
	}
	
	/// <summary>
	/// The size is the height of a line of text in layout units.
	/// </summary>
	public void setFontSize(float size)
	{
		textMesh.fontSize = Mathf.RoundToInt(size);
	}
	
	public void setContent(string content)
	{
		textMesh.text = content;
	}
	
	/// <summary>
	/// Squeezes or stretches the word across, e.g. 0.98 for a tight line; sent by BBLayoutLine.
	/// </summary>
	public void compress(float factor)
	{
		Vector3 scale = transform.localScale;
		scale.x = factor;
		transform.localScale = scale;
	}
}
