/*
 * Keeps one child instance of a chosen prefab, in edit mode as well as at runtime, and finds it
 * again by a name built from the prefab's name and instance ID. Awake creates the instance only
 * when no child with that name exists, so reloading adds no duplicates. DestroyObj and
 * GetInstantiateObj look the child up by the same name.
 */
using UnityEngine;
using Dortefen.Utility;

/// <summary>
/// EditorScriptから使用するためにシーンインスタンス自動生成用のクラスを独立
/// </summary>
[ExecuteInEditMode]
public class StageObjectInstantiate : MonoBehaviour
{
	[SerializeField]
	private GameObject instantiateObj;

	/// <summary>
	/// 読み込み後に必ず最初に呼び出される処理
	/// </summary>
	private void Awake() {
		// ExecuteInEditMode makes this run in the editor too.
		InstantiateObj();
	}

	/// <summary>
	/// オブジェクトをインスタンス化して登録する
	/// </summary>
	public void InstantiateObj() {
		
		//インスタンス化オブジェクトが存在するとき
		if (this.instantiateObj != null)
		{
			//インスタンス化する名前を取得
			var instantiateName = GetInstantiateName ();

			//インスタンス化していなければインスタンス化して管理登録
			if (this.transform.Find (instantiateName) == null)
			{
				var obj = InstantiateUtil.Instantiate (this.gameObject, this.instantiateObj);
				obj.name = instantiateName;

				//位置は生成元のままにする
				obj.transform.localRotation = this.instantiateObj.transform.localRotation;
				obj.transform.localScale = this.instantiateObj.transform.localScale;
			}

		}
	}

	/// <summary>
	/// オブジェクトインスタンスを破棄する
	/// </summary>
	public void DestroyObj() {

		var findObj = this.transform.Find (GetInstantiateName ());
		// DestroyImmediate is used because Destroy cannot be called in edit mode.
		if (findObj != null)
		{
			//インスタンス化されているものは不要なので破棄
			DestroyImmediate (findObj.gameObject);
		}

	}

	/// <summary>
	/// インスタン化する名前を作る
	/// <remarks>
	/// 本体を同じGameObjectにインスタン化する時IDで管理する必要がある
	/// </remarks>
	/// </summary>
	private string GetInstantiateName() {
		// E.g. a prefab named Rock gives "Rock_[id]"; instantiateObj must be set before this is
		// called.
		return string.Format ("{0}_[{1}]", this.instantiateObj.name, this.instantiateObj.GetInstanceID ().ToString ());
	}

	/// <summary>
	/// インスタンスオブジェクトを取得
	/// <remarks>
	/// 取得できない時は,null
	/// <hr/>
	/// インスペクタでセットしたもの以外でもインスタンス化してアタッチできていれば返す
	/// </remarks>
	/// </summary>
	/// <returns>インスタンスオブジェクト</returns>
	public GameObject GetInstantiateObj() {
		
		GameObject outputObj = null;

		var findObj = this.transform.Find (GetInstantiateName());
		if (findObj != null)
		{
			outputObj = findObj.gameObject;
		}

		return outputObj;
	}
}
