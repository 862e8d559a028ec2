/*
 * Shows the end-of-round results and offers restart, menu, share and audio toggles. Create
 * attaches it to the "Holder" object. Start measures the text, centres the block, reads the medal
 * state from the player statistics and starts a fade to half shade. Nothing is drawn until that
 * fade ends, when a success or failure sound plays. Restart and Menu clear the render flag and
 * fade to opaque before loading the next scene.
 */
using JetBrains.Annotations;
using UnityEngine;

public class GameOverScreen : MonoBehaviour
{
	#region Constants

	private const float BlockWidth = 500f;
	private const float TextWidth = 500f;
	
	private const float SpaceAfterTitle = 50f;
	private const float SpaceBetweenTextLines = 10f;
	private const float SpaceBeforeExtraTextLines = 20f;
	private const float SpaceBetweenExtraTextLines = 0f;
	private const float SpaceBeforeTipLine = 0f;
	private const float SpaceBeforeButtons = 210f;

	private const float ButtonHeight = 70f;
	private const float ButtonWidth = 150f;
	private const float VerticalSpaceBetweenButtons = 80f;
	
	/// <summary>
	/// Horizontal offsets of the side buttons from the centre. On the top row, Menu sits at −170
	/// and Tweet at +170; on the lower row, Sounds sits at −100 and Music at +100.
	/// </summary>
	private const float ButtonCenterOffsetLarge = 170f;
	private const float ButtonCenterOffsetSmall = 100f;

	#endregion

	#region Variables

	private PlayerStatistics _playerStats;
	private UI _ui;
	private Sound _sound;
	private float _titleHeight;
	private float _lineHeight;
	private float _smallLineHeight;
	private float _blockTop;
	private bool _overheat;
	/// <summary>
	/// Phase of the pulsing alpha for the extra lines, in radians, kept between 0 and 2π.
	/// </summary>
	private float _t;
	/// <summary>
	/// Gates OnGUI. It stays false until the opening fade completes and turns false again once a
	/// scene change begins, so the panel is hidden under both fades.
	/// </summary>
	private bool _render;

	private float _timeTillNextMedal;
	private bool _renderNewMedal;

	#endregion

	#region Public Methods

	public static void Create(bool overheat)
	{
		GameOverScreen screen = GameObject.Find("Holder").AddComponent<GameOverScreen>();
		// Unity runs Start after AddComponent returns, so this flag is set before Start and OnGUI
		// read it.
		screen._overheat = overheat;
	}

	#endregion
	
	#region MonoBehaviour Messages
	
	[UsedImplicitly]
	private void Start()
	{
		_ui = UI.Instance;
		_playerStats = PlayerStatistics.Instance;
		_sound = Sound.Instance;
		_titleHeight = _ui.GetLineHeight("Title", FontSize.Large);
		_lineHeight = _ui.GetLineHeight("Line", FontSize.Normal);
		_smallLineHeight = _ui.GetLineHeight("Tip", FontSize.Small);
		float blockHeight = CalculateHeight();
		_blockTop = _ui.GetCenteredBlockTop(blockHeight);
		if (_playerStats.LastWonMedal != null)
		{
			_renderNewMedal = true;
		}

		if (_playerStats.LastNextMedal != null)
		{
			// Computed once. With a next medal at 60 and a round of 42.5, the label reads 17.50
			// seconds.
			_timeTillNextMedal = _playerStats.LastNextMedal.Time - _playerStats.LastTime;
		}
		Task.Create<FadeScreen>(0.3f, false).StartAlpha(0f).EndAlpha(0.5f).EndCallback(delegate
		{            
			_render = true;
			if (_playerStats.WasAnyAchievement)
			{
				_sound.PlayAchievementSound();
			}
			else
			{
				_sound.PlayFailureSound();
			}
		}).Run();
	}

	[UsedImplicitly]
	private void OnGUI()
	{
		if (!_render)
		{
			return;
		}
		_ui.ShadeScreen(0.5f);
		float currentTop = _blockTop;
		RenderTitle(currentTop);
		RenderText(currentTop += _titleHeight + SpaceAfterTitle);
		// The restart row sits below two line heights of stats plus gaps. Menu and Tweet share its
		// top, and the sound row comes 80 lower.
		RenderRestartButton(currentTop += 2 * _lineHeight + SpaceBetweenTextLines + SpaceBeforeButtons);
		RenderMenuButton(currentTop);
		RenderShareButton(currentTop);
		RenderSoundsButton(currentTop += VerticalSpaceBetweenButtons);
		RenderMusicButton(currentTop);
	}

	#endregion

	#region Private Methods

	private float CalculateHeight()
	{
		return 2 * _lineHeight + SpaceBetweenTextLines + _titleHeight + SpaceAfterTitle + SpaceBeforeButtons + VerticalSpaceBetweenButtons + ButtonHeight;
	}
	
	private void RenderRestartButton (float top)
	{
		// Pressing Return triggers the same restart as the button.
		if (_ui.RenderCenteredButton("Restart", ButtonWidth, ButtonHeight, top) || Input.GetKeyDown(KeyCode.Return))
		{
			_sound.PlayButtonSound();
			// Clearing the flag hides the panel while the screen fades from half shade to opaque.
			// Game.Restart runs only when that fade ends.
			_render = false;
			Task.Create<FadeScreen>(0.5f, false)
				.StartAlpha(0.5f)
                .EndAlpha(1f)
			    .EndCallback(Game.Restart)
			    .Run();
		}
	}

	private void RenderShareButton(float top)
	{
		if (_ui.RenderCenteredButton("Tweet", ButtonWidth, ButtonHeight, top, ButtonCenterOffsetLarge))
		{
			_sound.PlayButtonSound();
			// Picks one of three messages. A new best with a medal names both the time and the
			// medal, a new best without one gives only the time, and otherwise the last round's
			// time is shared.
			string message = _playerStats.LastResultWasBest
				? _playerStats.LastWonMedal != null 
					? string.Format("My new best result in #CubicRoll is {0:F} seconds and a {1} medal! Try to beat my score at http://games.example/cubicroll/", _playerStats.BestTime, _playerStats.LastWonMedal.Name)
					: string.Format("My new best result in #CubicRoll is {0:F} seconds! Try to beat my score at http://games.example/cubicroll/", _playerStats.BestTime)
				: string.Format("I've managed to survive for {0:F} seconds in #CubicRoll! Try yourself at http://games.example/cubicroll/", _playerStats.LastTime);
			// The message is escaped so that its spaces and '#' reach the share page as query
			// text.
			Application.OpenURL("http://twitter.com/intent/tweet?text=" + WWW.EscapeURL(message));
		}
	}

	private void RenderSoundsButton(float top)
	{
		if (_ui.RenderCenteredButton("Sounds: " + (_sound.MuteSounds ? "off" : "on"), ButtonWidth, ButtonHeight, top, -ButtonCenterOffsetSmall))
		{
			_sound.PlayButtonSound();
			// The label is rebuilt from the flag on every OnGUI call, so it shows the new state on
			// the next draw.
			_sound.MuteSounds = !_sound.MuteSounds;
		}
	}

	private void RenderMusicButton(float top)
	{
		if (_ui.RenderCenteredButton("Music: " + (_sound.MuteMusic ? "off" : "on"), ButtonWidth, ButtonHeight, top, ButtonCenterOffsetSmall))
		{
			_sound.PlayButtonSound();
			_sound.MuteMusic = !_sound.MuteMusic;
		}
	}

	private void RenderMenuButton(float top)
	{
		if (_ui.RenderCenteredButton("Menu", ButtonWidth, ButtonHeight, top, -ButtonCenterOffsetLarge))
		{
			_sound.PlayButtonSound();
			_render = false;
		    Task.Create<FadeScreen>(0.5f, false)
                .StartAlpha(0.5f)
		        .EndAlpha(1f)
		        .EndCallback(Game.ToMainMenu)
		        .Run();
		}
	}
	
	private void RenderTitle(float top)
	{
		_ui.RenderCenteredLabel(_overheat ? "Overheat!" : "Wasted", BlockWidth, _lineHeight, top, TextAnchor.MiddleCenter, FontSize.Large, 2);
	}

	private void RenderText(float top)
	{
		_ui.RenderCenteredLabel("Round time", TextWidth, _lineHeight, top, TextAnchor.MiddleLeft, FontSize.Normal, 2);
		_ui.RenderCenteredLabel(_playerStats.LastTime.ToString("F"), TextWidth, _lineHeight, top, TextAnchor.MiddleRight, FontSize.Normal, 2);
		_ui.RenderCenteredLabel("Gathered coolers", TextWidth, _lineHeight, top += _lineHeight + SpaceBetweenTextLines, TextAnchor.MiddleLeft, FontSize.Normal, 2);
		_ui.RenderCenteredLabel(
			string.Format("{0:D} / {1:F}%", _playerStats.LastGatherCount, _playerStats.LastGatherPercent),
			TextWidth, _lineHeight, top, TextAnchor.MiddleRight, FontSize.Normal, 2);
		_ui.RenderCenteredLabel("Mistakes", TextWidth, _lineHeight, top += _lineHeight + SpaceBetweenTextLines, TextAnchor.MiddleLeft, FontSize.Normal, 2);
		_ui.RenderCenteredLabel(
			string.Format("{0:D} / {1:F}%", _playerStats.LastMistakesCount, _playerStats.LastMistakesPercent),
			TextWidth, _lineHeight, top, TextAnchor.MiddleRight, FontSize.Normal, 2);
		// The pulse timer lives in a draw method, and OnGUI can run several times per frame, so it
		// advances on the repaint alone. It wraps at 2π to keep the float small.
		if (Event.current.type == EventType.Repaint) _t += Time.deltaTime;
		if (_t >= 2.0 * Mathf.PI)
		{
		    _t = 0f;
		}
		// |sin t| runs from 0 to 1 and back twice per 2π cycle. Since t advances by real frame
		// time, the lines pulse about every π seconds.
		_ui.SetAlpha(Mathf.Abs(Mathf.Sin(_t)));
		top += _lineHeight + SpaceBeforeExtraTextLines;
		// Each optional line that is drawn moves top down by one line, so the lines after it stack
		// beneath it.
		if (_playerStats.LastResultWasBest)
		{
			_ui.RenderCenteredLabel("New best result!", TextWidth, _lineHeight, top, TextAnchor.MiddleCenter, FontSize.Normal, 2, Color.yellow);
			top += _lineHeight;
		}

		var lastWonMedal = _playerStats.LastWonMedal;
		var lastNextMedal = _playerStats.LastNextMedal;

		if (_renderNewMedal)
		{
			_ui.RenderCenteredLabel(
				string.Format("You won {0} medal!", lastWonMedal.Name),
				TextWidth, _lineHeight, top, TextAnchor.MiddleCenter, FontSize.Normal, 2, lastWonMedal.Color);
			// The top moves after the medal line only when a next-medal line follows it.
			if (lastNextMedal != null)
			{
				top += _lineHeight;
			}
		}

		if (lastNextMedal != null)
		{
			string text = string.Format("{0:F} seconds to {1} medal", _timeTillNextMedal, lastNextMedal.Name);
			// The next-medal line shrinks to the small font when another highlighted line sits
			// above it.
			FontSize font = (_renderNewMedal || _playerStats.LastResultWasBest) ? FontSize.Small : FontSize.Normal;
			_ui.RenderCenteredLabel(text, TextWidth, _smallLineHeight, top, TextAnchor.MiddleCenter, font, 2);
		}
		// Restores full opacity so later GUI drawing is not left at the pulse alpha.
		_ui.SetAlpha(1f);
	}

	#endregion
}
