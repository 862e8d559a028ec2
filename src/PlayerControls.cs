/*
 * Turns arrow presses into rotate commands queued on the player; while the player is frozen, any
 * other held key unfreezes it and starts the in-game music. Left wins over right in the same
 * frame.
 */
using JetBrains.Annotations;
using UnityEngine;

public class PlayerControls : MonoBehaviour
{
    private Player _player;

    [UsedImplicitly]
    private void Start()
    {
        _player = Player.Instance;
    }

    [UsedImplicitly]
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.LeftArrow)) {
            _player.EnqueueControlCommand(PlayerControlCommand.RotateLeft);
        } else if (Input.GetKeyDown(KeyCode.RightArrow)) {
            _player.EnqueueControlCommand(PlayerControlCommand.RotateRight);
        } else if (Input.anyKey && _player.Frozen) {
            _player.Frozen = false;
            Sound.Instance.PlayInGameMusic();
        }
    }
}
