/*
 * Holds the shared constants for page flow: resource folder paths, prefab name prefixes, and the
 * enums that buttons and managers pass to PageFlowManager. Each path constant is built by
 * appending a folder to the one above it, so changing a parent path moves every path under it.
 */
namespace Dortefen.PageFlow
{
    // ページフロー定数
    public class PageFlowConst
    {
        // --------------------
        // 定数
        // --------------------
        // ----- リソースパス -----
        public const string UIResourcePath = "";                                                                //UI Path      
        /// <summary>
        /// Every Screen subfolder below appends to this constant, so changing it moves all of them.
        /// </summary>
        public const string UIResourcePathScreen = UIResourcePath + "Screen/";                                  //Screen以下Path
        public const string UIResourcePathScreenUI = UIResourcePathScreen + "UI/";                              //Screen以下Path
        public const string UIResourcePathScreenMain = UIResourcePathScreen + "Main/";                          //Screen以下Path
        public const string UIResourcePathScreenBG = UIResourcePathScreen + "BG/";                              //Screen以下Path
        /// <summary>
        /// Popup sits under the Screen folder, not beside it, because it appends to
        /// UIResourcePathScreen.
        /// </summary>
        public const string UIResourcePathPopup = UIResourcePathScreen + "Popup/";                              //ポップアップpath

        // ----- プレフィックス -----
        public const string UIPrefabNamePrefixScreenUI = "UI_";                                 //Screen以下Path
        /// <summary>
        /// Spelled ScreeMain; references must use this exact spelling.
        /// </summary>
        public const string UIPrefabNamePrefixScreeMain = "Main_";                              //Screen以下Path
        public const string UIPrefabNamePrefixScreenBG = "BG_";                                 //Screen以下Path

        // --------------------
        // 列挙型
        // --------------------


        // ----- ページ遷移関連 -----

        // ページ遷移パターン

        public enum PageFlowPattern
        {
            /// <summary>
            /// Default pattern for every flow button here.
            /// </summary>
            Normal,
            ScreenDisable,
            BackScreenActive,
        }

        // ページ遷移フェードパターン

        public enum PageFlowFadePattern
        {
            /// <summary>
            /// Explicit values mean a cast from int maps 0, 2 and 3 to these names, while other
            /// integers give unnamed values.
            /// </summary>
            None = 0,
            /// <summary>
            /// Default fade for every flow button here.
            /// </summary>
            AllFade = 2,
            SlowAllFade = 3,
        }

        /// <summary>
        /// ボタン押下時SE区分
        /// 名称は任意となります
        /// 省略したい場合はNoneを使用してください
        /// </summary>
        public enum ButtonPressSE
        {
            /// <summary>
            /// The three non-None members are named like the three play methods of
            /// AbstractPageFlowSoundManager.
            /// </summary>
            None,    // 無し
            Decide,  // 決定
            Cancel,  // キャンセル
            Decide2, // 決定2
        }
    }
}
