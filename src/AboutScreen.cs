/*
 * Draws a credits panel over a half-shaded screen and leads back to the main menu. Start caches
 * the shared UI, menu and sound objects and measures the line heights once. OnGUI then lays the
 * rows out from top to bottom, starting at a block top that centres their summed height. The Back
 * button hands control back by enabling the menu screen and disabling this one.
 */
using JetBrains.Annotations;
using UnityEngine;

public class AboutScreen : MonoBehaviour
{
	#region Constants

	private const float BlockWidth = 500f;
	
	private const float SpaceAfterTitle = 100f;
	private const float SpaceBetweenTextLines = 0f;
	private const float SpaceBeforeButtons = 100f;

	private const int RowsCount = 2;
	
	private const float ButtonHeight = 70f;
	private const float ButtonWidth = 150f;

	#endregion

	#region Variables

	private UI _ui;
	private MainMenuScreen _mainMenu;
	private Sound _sound;
	
	private float _lineHeight;
	private float _titleHeight;
	private float _blockTop;

	#endregion 

	#region Properties

	/// <summary>
	/// Searches the loaded scene on every read rather than caching the result.
	/// </summary>
	public static AboutScreen Instance
	{
		get { return FindObjectOfType<AboutScreen>(); }
	}

	#endregion

	#region MonoBehaviour Messages

	[UsedImplicitly]
	private void Start()
	{
		_ui = UI.Instance;
		_mainMenu = MainMenuScreen.Instance;
		_sound = Sound.Instance;
		_lineHeight = _ui.GetLineHeight("Line", FontSize.Normal);
		_titleHeight = _ui.GetLineHeight("Title", FontSize.Large);
		float blockHeight = CalculateHeight();
		_blockTop = _ui.GetCenteredBlockTop(blockHeight);
	}

	[UsedImplicitly]
	private void OnGUI()
	{
		_ui.ShadeScreen(0.5f);
		// Each += moves the running top past the row just drawn plus its gap. The total matches
		// the sum in CalculateHeight, so the block stays centred.
		float currentTop = _blockTop;
		RenderTitle(currentTop);
		RenderTextLine("Coding, art and audio by Dalmefen Jalroro", currentTop += _titleHeight + SpaceAfterTitle);
		RenderTextLine("Copyright © 2014", currentTop += _lineHeight);
		RenderBackButton(currentTop += _lineHeight + SpaceBeforeButtons);
	}

	#endregion

	#region Private Methods

	private float CalculateHeight()
	{
		// With a title of 60 and lines of 30, say: 60 + 100 + 2 × 30 + 0 + 100 + 70 = 390.
		return _titleHeight + SpaceAfterTitle + _lineHeight * RowsCount + SpaceBetweenTextLines + SpaceBeforeButtons + ButtonHeight;
	}
	
	private void RenderTextLine(string text, float top)
	{
		
		_ui.RenderCenteredLabel(text, BlockWidth, _lineHeight, top, TextAnchor.MiddleCenter, FontSize.Normal, 2);
	}

	private void RenderBackButton(float top)
	{
		if (_ui.RenderCenteredButton("Back", ButtonWidth, ButtonHeight, top))
		{
			_sound.PlayButtonSound();
			_mainMenu.enabled = true;
			enabled = false;
		}
	}
	
	private void RenderTitle(float top)
	{
		_ui.RenderCenteredLabel("About Cubic Roll", BlockWidth, _titleHeight, top, TextAnchor.MiddleCenter, FontSize.Large, 2);
	}

	#endregion
}
