// Stand-in for Fingers' d-pad script and gesture recognizers (the Fingers asset is not available here).
using System;
using UnityEngine;

namespace DigitalRubyShared
{
    public enum FingersDPadItem
    {
        Up,
        Right,
        Down,
        Left
    }

    public class TapGestureRecognizer
    {
    }

    public class PanGestureRecognizer
    {
    }

    public class FingersDPadScript : MonoBehaviour
    {
        public Action<FingersDPadScript, FingersDPadItem, TapGestureRecognizer> DPadItemTapped;
        public Action<FingersDPadScript, FingersDPadItem, PanGestureRecognizer> DPadItemPanned;
    }
}
