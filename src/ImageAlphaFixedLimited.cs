/*
 * Keeps an Image no more opaque than it was at Awake: each LateUpdate lowers any higher alpha back
 * to that value, leaving lower alpha and the RGB channels alone.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ImageAlphaFixedLimited : MonoBehaviour {

	Image image;
	float defaultAlpha;
	Color color;

	void Awake()
	{
		image = GetComponent<Image>();

		// 画像に元から設定してあるAlpha値を取得
		defaultAlpha = image.color.a;	
	}

	void LateUpdate()
	{
		// Alpha値がデフォルトの値より高い場合は強制的にデフォルト値をセット
		if(image.color.a > defaultAlpha) {

			color = image.color;
			color.a = defaultAlpha;

			image.color = color;
		}
	}
}
