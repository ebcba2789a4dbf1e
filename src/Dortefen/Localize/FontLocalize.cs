using UnityEngine;

namespace Dortefen.Localize
{
    /// <summary>
    /// 言語ごとのフォント切り替え
    /// value is the language index (Localization.GetLanguageIndex) whose font the text uses.
    /// </summary>
    public class FontLocalize : MonoBehaviour
    {
        public int value;
    }
}
