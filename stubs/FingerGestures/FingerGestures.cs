// Stands in for the FingerGestures asset (FingerGestures): the static gesture events the game listens to,
// raised by the host (a tap from the example's `tap` command, drags and pinches from a test).
using UnityEngine;

public static class FingerGestures
{
    public delegate void TapEventHandler(Vector2 fingerPos, int tapCount);
    public delegate void DragMoveEventHandler(Vector2 fingerPos, Vector2 delta);
    public delegate void PinchMoveEventHandler(Vector2 fingerPos1, Vector2 fingerPos2, float delta);

    public static event TapEventHandler OnTap;
    public static event DragMoveEventHandler OnDragMove;
    public static event PinchMoveEventHandler OnPinchMove;

    public static void RaiseTap(Vector2 fingerPos, int tapCount) { OnTap?.Invoke(fingerPos, tapCount); }
    public static void RaiseDragMove(Vector2 fingerPos, Vector2 delta) { OnDragMove?.Invoke(fingerPos, delta); }
    public static void RaisePinchMove(Vector2 fingerPos1, Vector2 fingerPos2, float delta) { OnPinchMove?.Invoke(fingerPos1, fingerPos2, delta); }
}

namespace UnityEngine
{
    public static partial class Host
    {
        /// <summary>A one-finger tap at a screen point.</summary>
        public static void Tap(Vector2 screenPos)
        {
            FingerGestures.RaiseTap(screenPos, 1);
            Engine.EndOfFrame();
        }
        /// <summary>A tap on the ground at world (x, z), through the main camera.</summary>
        public static void TapGround(float x, float z)
        {
            Camera cam = Camera.main;
            Vector3 p = cam.WorldToScreenPoint(new Vector3(x, 0, z));
            Tap(new Vector2(p.x, p.y));
        }
    }
}
