// Stand-in for TextMeshPro: text components that hold their text.
using UnityEngine;

namespace TMPro;

public class TMP_Text : MonoBehaviour
{
    public string text { get; set; }
}

public class TextMeshPro : TMP_Text { }

public class TextMeshProUGUI : TMP_Text { }
