using System;
using JetBrains.Annotations;
using UnityEngine;

/// <summary>
/// A timed job on a GameObject of its own. It waits until Run, then _time grows each frame up to
/// _duration, where the end callback runs once.
/// </summary>
public class Task : MonoBehaviour
{
    protected float _time;
    protected float _duration;
    private bool _destroyOnEnd;
    private Action _endCallback = () => { };


    /// <summary>
    /// The task starts disabled, so none of its messages run before Run. With destroyOnEnd false it
    /// stays after its end, e.g. a fade holding its end alpha until the scene is replaced.
    /// </summary>
    public static T Create<T>(float duration, bool destroyOnEnd) where T : Task
    {
        var task = new GameObject(typeof(T).Name).AddComponent<T>();
        task.enabled = false;
        task._duration = duration;
        task._destroyOnEnd = destroyOnEnd;
        return task;
    }

    public Task EndCallback(Action callback)
    {
        _endCallback = callback;
        return this;
    }

    public virtual void Run()
    {
        enabled = true;
    }


    [UsedImplicitly]
    private void Update()
    {
        if (_time >= _duration) return;
        _time = Mathf.Min(_time + Time.deltaTime, _duration);
        if (_time < _duration) return;
        _endCallback();
        if (_destroyOnEnd) Destroy(gameObject);
    }
}
