/*
 * Turns touches on two on-screen buttons into a horizontal input value by writing the static
 * CustomInput.Axis. The value is -1 while the left button is held, 1 while the right one is held,
 * and 0 when the finger lifts or slides off. Both buttons need a UIEventTrigger component, since
 * every handler is attached to it rather than to the UIButton.
 */
using UnityEngine;

public class MoveWidgetScript : MonoBehaviour
{

    [SerializeField] private UIButton moveLeftButton;
    [SerializeField] private UIButton moveRightButton;

    /// <summary>
    /// Handlers are added once, in Awake.
    /// </summary>
    private void Awake()
    {
        // Press and drag-over both set the direction, so sliding a finger onto the button from
        // elsewhere starts movement without a fresh press.
        moveLeftButton.GetComponent<UIEventTrigger>().onPress.Add(new EventDelegate(() =>
                                                                                    {
                                                                                        CustomInput.Axis = -1f;
                                                                                    }));
        moveLeftButton.GetComponent<UIEventTrigger>().onDragOver.Add(new EventDelegate(() =>
                                                                                    {
                                                                                        CustomInput.Axis = -1f;
                                                                                    }));

        // Release and drag-out both reset the axis to 0, so lifting the finger or sliding it off
        // the button stops movement.
        moveLeftButton.GetComponent<UIEventTrigger>().onRelease.Add(new EventDelegate(() =>
                                                                                    {
                                                                                        CustomInput.Axis = 0f;
                                                                                    }));
        moveLeftButton.GetComponent<UIEventTrigger>().onDragOut.Add(new EventDelegate(() =>
                                                                                    {
                                                                                        CustomInput.Axis = 0f;
                                                                                    }));

        // The right button mirrors the left with 1 instead of -1. When a finger slides from one
        // button to the other, drag-out of the first writes 0 and drag-over of the second writes
        // the new direction, so the value kept is whichever handler runs last.
        moveRightButton.GetComponent<UIEventTrigger>().onPress.Add(new EventDelegate(() =>
                                                                                    {
                                                                                        CustomInput.Axis = 1f;
                                                                                    }));
        moveRightButton.GetComponent<UIEventTrigger>().onRelease.Add(new EventDelegate(() =>
                                                                                    {
                                                                                        CustomInput.Axis = 0f;
                                                                                    }));
        moveRightButton.GetComponent<UIEventTrigger>().onDragOut.Add(new EventDelegate(() =>
                                                                                    {
                                                                                        CustomInput.Axis = 0f;
                                                                                    }));
        moveRightButton.GetComponent<UIEventTrigger>().onDragOver.Add(new EventDelegate(() =>
                                                                                    {
                                                                                        CustomInput.Axis = 1f;
                                                                                    }));
    }
}
