/*
 * OnFinished invokes the handler stored by SetHandler, or destroys this component's game object
 * when no handler was set.
 */
using System;
using UnityEngine;

public class AnimationCustomEnd : MonoBehaviour
{
    private Action endHandler;

    public void SetHandler(Action handler)
    {
        endHandler = handler;
    }

    public void OnFinished()
    {
        if (endHandler != null)
            endHandler();
        else
            Destroy(gameObject);
    }
}
