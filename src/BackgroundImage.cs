/*
 * Sizes the attached texture to fill the screen, centred on the object's position.
 */
using JetBrains.Annotations;
using UnityEngine;

public class BackgroundImage : MonoBehaviour
{
	[UsedImplicitly]
	private void Start()
	{
		GUITexture t = GetComponent<GUITexture>();
		t.pixelInset = new Rect(-Screen.width * 0.5f, -Screen.height * 0.5f, Screen.width, Screen.height);
	}
}
