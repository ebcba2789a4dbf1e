using System.Collections.Generic;

namespace Dortefen.Localize
{
    /// <summary>
    /// ローカライズの定数
    /// </summary>
    public static class LocalizeConst
    {
        /// <summary>
        /// 言語キーと設定画面に表示する言語名
        /// The order is the column order of the localization text, so a key's position here is its
        /// language index; the settings arrows cycle through the keys in this order.
        /// </summary>
        public static readonly Dictionary<string, string> localizeSettingsViewMap = new Dictionary<string, string>()
        {
            { "Japanese", "日本語" },
            { "Chinese_Traditional", "繁體中文" },
            { "Chinese_Simplified", "简体中文" },
            { "German", "Deutsch" },
            { "Italian", "Italiano" },
            { "Spanish", "Español" },
            { "Swedish", "Svenska" },
            { "French", "Français" },
            { "Russian", "Русский" },
            { "Korean", "한국어" },
            { "Polish", "Polski" },
            { "English", "English" },
        };
    }
}
