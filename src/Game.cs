/*
 * Fades the scene in from opaque and shows the HUD only once the fade ends; also loads the game or
 * menu scene by name.
 */
using JetBrains.Annotations;
using UnityEngine;

[UsedImplicitly]
public class Game : MonoBehaviour
{
	#region Constants

	public const float Epsilon = 0.01f;

    #endregion

    #region Event handlers

    [UsedImplicitly]
    private void Start()
	{
		// The HUD stays hidden until the fade-in callback turns it back on.
		HUD.Instance.enabled = false;
		Task.Create<FadeScreen>(0.5f, true)
		    .StartAlpha(1f)
		    .EndAlpha(0f)
		    .EndCallback(delegate
		{ 
		    HUD.Instance.enabled = true;
		    UI.ShadeColor = ShadeColor.Black;
		})
		    .Run();
	}

	#endregion
	#region Public Methods

	public static void Restart()
	{
		Application.LoadLevel("Game");
	}

	public static void ToMainMenu()
	{
		Application.LoadLevel("Menu");
	}

	#endregion
}
