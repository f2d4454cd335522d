using UnityEngine;
public class BBConfigTextMesh : MonoBehaviour
{
	public string configKey;
	public Color textColor;
	public float maxWidth;
	
	private TextMesh theMesh;
	
	void Start()
	{
		theMesh = (TextMesh)GetComponent(typeof(TextMesh));
		theMesh.text = BBConfigManager.instance.stringForKey(configKey);
		renderer.material.color = textColor;
		
		Vector3 transScale = transform.localScale;
		// Shrinks all three scale axes by 0.5 at a time until the rendered width fits maxWidth, or
		// until one more step would leave no size.
		while(renderer.bounds.size.x > maxWidth && transScale.x > 0.5f)
		{
			transScale.x -= 0.5f;
			transScale.y -= 0.5f;
			transScale.z -= 0.5f;
			transform.localScale = transScale;
		}
		
		BBFontController.setLabelFont(theMesh);
		
		
		if(BBNotificationServer.instance != null)
		{
			BBNotificationServer.instance.addObserver(gameObject,"BBConfigDidUpdate");
		}
	}
	
	/// <summary>
	/// The text changes with config, but the scale fitted in Start is not redone.
	/// </summary>
	public void BBConfigDidUpdate()
	{
		theMesh.text = BBConfigManager.instance.stringForKey(configKey);
	}
}
