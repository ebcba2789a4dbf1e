using UnityEngine;
using UnityEngine.UI;

namespace Dortefen.Fade
{
    /// <summary>
    /// 画面全体のフェード管理クラス
    /// Out covers the screen (the image's alpha goes from 0 to 1) and leaves it covered; In clears
    /// it (alpha 1 to 0) and then hides the image. The fade runs on unscaled time, so it also runs
    /// while the game's time scale is 0.
    /// </summary>
    public class FadeManager : MonoBehaviour
    {
        static FadeManager instance;
        public static FadeManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = (FadeManager)FindObjectOfType(typeof(FadeManager));
                }
                return instance;
            }
        }

        /// <summary>
        /// フェードの種類
        /// </summary>
        public enum FadeType
        {
            In,
            Out,
        }

        /// <summary>
        /// 画面全体を覆う画像。未設定なら子オブジェクト "FadeImage" に作る
        /// </summary>
        [SerializeField]
        private Image fadeImage;

        private FadeType fadeType;
        private float fadeSeconds;
        private float fadeTime;
        private bool isFade;

        void Awake()
        {
            if (fadeImage == null)
            {
                GameObject obj = new GameObject("FadeImage");
                obj.transform.SetParent(transform, false);
                fadeImage = obj.AddComponent<Image>();
                fadeImage.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
                obj.SetActive(false);
            }
        }

        void Update()
        {
            if (!isFade)
            {
                return;
            }
            fadeTime += Time.unscaledDeltaTime;
            UpdateAlpha();
        }

        /// <summary>
        /// 画面全体のフェードを開始する
        /// </summary>
        /// <param name="type">In: 覆われた状態から消える / Out: 透明から覆う</param>
        /// <param name="seconds">フェードにかける秒数</param>
        public void PlayAll(FadeType type, float seconds)
        {
            fadeType = type;
            fadeSeconds = seconds;
            fadeTime = 0.0f;
            isFade = true;
            fadeImage.gameObject.SetActive(true);
            UpdateAlpha();
        }

        /// <summary>
        /// フェード中かどうか
        /// </summary>
        public bool IsFade()
        {
            return isFade;
        }

        private void UpdateAlpha()
        {
            float rate = fadeSeconds > 0.0f ? Mathf.Clamp01(fadeTime / fadeSeconds) : 1.0f;
            Color color = fadeImage.color;
            color.a = fadeType == FadeType.Out ? rate : 1.0f - rate;
            fadeImage.color = color;

            if (rate >= 1.0f)
            {
                isFade = false;
                if (fadeType == FadeType.In)
                {
                    fadeImage.gameObject.SetActive(false);
                }
            }
        }
    }
}
