/*
 * Fades a full-screen shade between two alpha values while the task runs, drawing each frame
 * through the shared UI; Run must run before OnGUI, since that is where _ui is set.
 */
using JetBrains.Annotations;
using UnityEngine;

public class FadeScreen : Task
{
    private UI _ui;
    private float _startAlpha;
    private float _endAlpha;


    public FadeScreen()
    {
    }


    public FadeScreen StartAlpha(float alpha)
    {
        _startAlpha = alpha;
        return this;
    }

    public FadeScreen EndAlpha(float alpha)
    {
        _endAlpha = alpha;
        return this;
    }


    public override void Run()
    {
        base.Run();
        _ui = UI.Instance;
    }


    [UsedImplicitly]
    private void OnGUI()
    {
        // Linear blend over the run: with start 1 and end 0, halfway through gives 1 + (0 - 1) *
        // 0.5 = 0.5.
        var alpha = _startAlpha + (_endAlpha - _startAlpha)*_time/_duration;
        _ui.ShadeScreen(alpha);
    }
}
