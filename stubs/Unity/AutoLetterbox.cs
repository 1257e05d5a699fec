// Stand-in for the AutoLetterbox package: ForceCameraRatio keeps the ratio it is given (no letterbox is drawn).
using UnityEngine;

namespace AutoLetterbox
{
    public class ForceCameraRatio : MonoBehaviour
    {
        public Vector2 ratio = new Vector2(16f, 9f);
    }
}
