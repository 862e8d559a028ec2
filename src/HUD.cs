/*
 * Draws the in-round overlay: instructions while the player is frozen, and otherwise the mistake
 * count, play time and an overheat bar. Start subscribes to the player's cooler and mistake
 * events; each one starts a short visual cue, which Update and OnGUI then fade back out. The bar
 * styles come from the UI skin, either at once or when the UI signals that it has initialized.
 */
using JetBrains.Annotations;
using UnityEngine;

public class HUD : MonoBehaviour
{
	#region Constants

	private const float CooldownAlphaSpeed = 1f;
	private const float MistakeColorSpeed = 1f;

	#endregion

	#region Variables

	private UI _ui;
	private Player _player;
	private GUIStyle _heatLevelBg;
	private GUIStyle _heatLevelFg;
	private float _cooldownLabelAlpha;
	/// <summary>
	/// Starts white; a mistake turns it red, and it then climbs back to white.
	/// </summary>
	private Color _mistakesLabelColor = Color.white;

	#endregion

	#region Properties

	public static HUD Instance
	{
		get { return FindObjectOfType<HUD>(); }
	}

	#endregion
	
	#region MonoBehaviour Messages

	[UsedImplicitly]
	private void Start()
	{
		_ui = UI.Instance;
		_player = Player.Instance;
		_player.GatheredCooler += OnPlayerGatheredCooler;
		_player.MadeMistake += OnPlayerMistake;
		// The skin may not be loaded yet when this Start runs. In that case the style lookup waits
		// for the Initialized event.
		if (_ui.Skin != null)
		{
			InitStyles();
		}
		else
		{
			_ui.Initialized += InitStyles;
		}
	}

	#endregion

	#region Private Methods

	private void OnPlayerMistake()
	{
		_mistakesLabelColor = new Color(1f, 0f, 0f);
	}

	private void OnPlayerGatheredCooler()
	{
		_cooldownLabelAlpha = 1f;
	}

	private void InitStyles()
	{
		_heatLevelBg = _ui.Skin.GetStyle("HeatLevelBackground");
		_heatLevelFg = _ui.Skin.GetStyle("HeatLevelForeground");
	}

	[UsedImplicitly]
	private void OnGUI()
	{
		if (_player.Frozen)
		{
			RenderHelp();
		}
		else
		{
			RenderMistakes();
			RenderTime();
			RenderOverheat();
		}
	}

	private void RenderHelp()
	{
		float top = Screen.height * 0.5f;
		// The help lines start at mid-screen and step down 40 each.
		_ui.RenderCenteredLabel("Rotate sideways to stay on the track", Screen.width, 200, top, TextAnchor.MiddleCenter, FontSize.Normal, 2);
		_ui.RenderCenteredLabel("Survive for as long as possible", Screen.width, 200, top += 40f, TextAnchor.MiddleCenter, FontSize.Normal, 2);
		_ui.RenderCenteredLabel("Collect coolers to decrease overheat", Screen.width, 200, top += 40f, TextAnchor.MiddleCenter, FontSize.Normal, 2);
		_ui.RenderCenteredLabel("Avoid mistaken moves", Screen.width, 200, top += 40f, TextAnchor.MiddleCenter, FontSize.Normal, 2);
		_ui.RenderCenteredLabel("(press any key to play)", Screen.width, 200, top += 40f, TextAnchor.MiddleCenter, FontSize.Small, 2);
	}
	
	[UsedImplicitly]
	private void Update()
	{
		if (_cooldownLabelAlpha > 0f)
		{
			// At a speed of 1, the cooler label fades from full to invisible in one second of game
			// time.
			_cooldownLabelAlpha -= Time.deltaTime * CooldownAlphaSpeed;
		}
	}
	
	private void RenderOverheat()
	{
		_ui.RenderCenteredBox(_heatLevelBg, 150f, 30f, 10f, 0f);
		// An overheat of 0.25, for instance, gives a bar 140 × 0.25 = 35 wide at alpha 0.75.
		_ui.SetAlpha(0.5f + _player.Overheat);
		_ui.RenderCenteredBox(_heatLevelFg, 140f * _player.Overheat, 20f, 15f, 0f);
		if (_cooldownLabelAlpha > 0f)
		{
			_ui.SetAlpha(_cooldownLabelAlpha);
			_ui.RenderCenteredLabel(string.Format("-{0}% overheat", Cooler.CooldownAmountPercentString), 150f, 30f, 10f, TextAnchor.MiddleCenter, FontSize.Small, 0);
		}
		// Resets the alpha so that later labels are drawn opaque.
		_ui.SetAlpha(1f);
	}
	
	private void RenderMistakes()
	{
		// Checks only green. Blue rises in step with it, so both reach white together. It steps on
		// the repaint alone, once a frame, as OnGUI also runs for other events.
		if (_mistakesLabelColor.g < 1f && Event.current.type == EventType.Repaint)
		{
			// At speed 1, the red label returns to white in about one second.
			float colorDelta = Time.deltaTime * MistakeColorSpeed;
			_mistakesLabelColor.g += colorDelta;
			_mistakesLabelColor.b += colorDelta;
		}
		_ui.RenderCenteredLabel("Mistakes: " + _player.MistakesCount, Screen.width * 0.96f, 50f, 1f,
			TextAnchor.MiddleLeft, FontSize.Normal, 2, _mistakesLabelColor);
	}

	private void RenderTime()
	{
		_ui.RenderCenteredLabel("Time: " + _player.PlayTime.ToString("F"), Screen.width * 0.96f, 50f, 1f,
			TextAnchor.MiddleRight, FontSize.Normal, 2);
	}

	#endregion
}
