/*
 * Opens url in the system browser, either on click or through delayOpen, which can be invoked by
 * name. setExternalURL replaces the address.
 */
using System;
using UnityEngine;

public class BBLoadExternalURLAction : MonoBehaviour
{	
	// --------------------------------------------------------------------------------
	public String url;
	
	public String urlKey;
	
	
	// --------------------------------------------------------------------------------
	public void setExternalURL(String newUrl)
	{
		url = newUrl;
	}
	
	
	// --------------------------------------------------------------------------------
	private void OnClick()
	{
		// The url is passed to Application.OpenURL exactly as stored.
		Application.OpenURL(url);
	}
	
	
	public void delayOpen()
	{
		Application.OpenURL(url);
	}
}
