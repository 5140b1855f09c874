// Stand-in for TextMeshPro's TextMeshProUGUI (the TextMeshPro package is not available here).
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
    }
}
