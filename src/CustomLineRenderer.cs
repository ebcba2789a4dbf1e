/*
 * Draws a closed outline with a LineRenderer in local space and, if the GameObject has a
 * PolygonCollider2D, gives it the same vertices. Awake sets up the renderer with a tinted copy of
 * the assigned material. SetPollygonShape then builds the vertex loop, either a regular polygon of
 * radius 50 starting at its bottom point or a fixed triangle for Player. It repeats the first
 * vertex at the end so the line closes.
 */
using System.Collections.Generic;
using UnityEngine;

// カスタムできるLineRenderer(ぴったりに敷けないための処理)
public class CustomLineRenderer : MonoBehaviour {
    /// <summary>
    /// Values 0–5 give value+3 sides, so Hexagon (3) draws 6 sides; Player is handled as its own
    /// fixed triangle.
    /// </summary>
    public enum ShapeType {
        // --三角
        Triangle = 0,
        // --四角
        Quadrangle,
        // --五角
        Pentagon,
        // --六角
        Hexagon,
        // --七角
        Heptagon,
        // --八角
        Octagon,
        // --プレイヤー
        Player = 10000,
    }
    /// <summary>
    /// Also used by GetNearValue as the inset in front of each next vertex.
    /// </summary>
    const float BLOCK_LINE_VALUE = 0.1f; //< ラインの太さ
    [SerializeField]
    Color color; //< カスタム用カラー
    [SerializeField]
    Material material; //< カスタム用のマテリアル

    private Vector3[] pos;  //< 頂点座標
    private PolygonCollider2D collider2d; //< 頂点に合わせて作成するコライダー
    private LineRenderer lineRenderer; //< LineRenderer
    private ShapeType shapeType; //< エネミーの形タイプ

    #region System
    // アウェイクで発動する処理
    void Awake() {
        InitLineRenderer(); // ラインを初期化する

    }
    #endregion

    #region Method
    // 敷き詰められるように計算した座標を計算する
    private static List<Vector3> CalcLinePoints(Vector3[] srcPos) {
        // Inserts, before each next vertex, a point inset 0.1 on every axis that differs. For
        // example, (0,0),(1,0) becomes (0,0),(0.9,0),(1,0). An empty array makes the final index
        // -1 and throws.
        var calcPos = new List<Vector3>();
        for (int i = 0; i < srcPos.Length - 1; i++) {
            calcPos.Add(srcPos[i]);
            calcPos.Add(GetNearVector(srcPos[i], srcPos[i + 1]));
        }
        calcPos.Add(srcPos[srcPos.Length - 1]);
        return calcPos;
    }
    // LINE初期化
    void InitLineRenderer() {
        // Adds a LineRenderer if there is none, so the later setup always has one to configure.
        if (gameObject.GetComponent<LineRenderer>() == null) {
            gameObject.AddComponent<LineRenderer>();
        }

        lineRenderer = gameObject.GetComponent<LineRenderer>();
        lineRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        lineRenderer.receiveShadows = false;
        lineRenderer.useWorldSpace = false;
        // Copied so each line gets its own material, and only the copy takes the color.
        lineRenderer.material = new Material(material);
        lineRenderer.sharedMaterial.color = color;
        lineRenderer.SetWidth(BLOCK_LINE_VALUE, BLOCK_LINE_VALUE);
    }
    // 線の頂点座標を設定
    void SetPoints(Vector3[] srcPos) {
        // The count includes the repeated closing vertex, e.g. 5 points for a square.
        lineRenderer.SetVertexCount(srcPos.Length);
        for (int i = 0; i < srcPos.Length; i++) {
            lineRenderer.SetPosition(i, srcPos[i]);
        }
    }
    // ぴったり敷き詰められる座標を返す
    static Vector3 GetNearVector(Vector3 srcValue, Vector3 destValue) {
        return CommonUtil.SetVector3(GetNearValue(srcValue.x, destValue.x), GetNearValue(srcValue.y, destValue.y), GetNearValue(srcValue.z, destValue.z));
    }
    // ぴったり敷き詰められる値を返す
    static float GetNearValue(float srcValue, float destValue) {
        // Uses exact float comparison; the last return is reached only when a value is NaN.
        if (srcValue == destValue) {
            return destValue;
        }
        if (srcValue > destValue) {
            return destValue + BLOCK_LINE_VALUE;
        }
        if (srcValue < destValue) {
            return destValue - BLOCK_LINE_VALUE;
        }
        return destValue;
    }

    // 頂点をコライダーに適応
    private void ApplyVertexToCollider(Vector3[] srcPos) {
        // ポリゴンコライダーないの場合処理しない
        if (gameObject.GetComponent<PolygonCollider2D>() == null) {
            return;
        }
        collider2d = gameObject.GetComponent<PolygonCollider2D>();
        var path = new Vector2[srcPos.Length];
        for (int i = 0; i < srcPos.Length; i++) {
            path[i] = CommonUtil.SetVector2(srcPos[i].x, srcPos[i].y);
        }
        // Writes path 0 only and drops z.
        collider2d.SetPath(0, path);
    }
    // 多角形の頂点をセット(外部用)
    public void SetPollygonShape(int value) {
        var n = 0;
        // The value is offset by 3, so 2 gives a pentagon and a 6-entry array. At -3 the vertex
        // list is empty and reading its first entry throws.
        var vertex = value + 3;
        pos = new Vector3[vertex + 1];
        for (int i = 0; i < vertex; i++) {
            pos[n++] = CommonUtil.SetVector3(CalcPolygonPosition(vertex)[i].x, CalcPolygonPosition(vertex)[i].y, 0);
        }
        pos[n++] = CommonUtil.SetVector3(CalcPolygonPosition(vertex)[0].x, CalcPolygonPosition(vertex)[0].y, 0);
        // 頂点をコライダーに適応
       ApplyVertexToCollider(pos);
        // ラインの頂点をセット
        SetPoints(pos);
    }
    // 多角形の頂点をセット
    public void SetPollygonShape(ShapeType value) {
        shapeType = value;
        int n = 0;
        switch (shapeType) {
            case ShapeType.Player:
                // プレイヤーの形
                pos = new Vector3[4];
                pos[n++] = CommonUtil.SetVector3(-50f, -50f, 0);
                pos[n++] = CommonUtil.SetVector3(50f, -50f, 0);
                pos[n++] = CommonUtil.SetVector3(0, 50f, 0);
                pos[n++] = CommonUtil.SetVector3(-50f, -50f, 0);
                // 頂点をコライダーに適応
                ApplyVertexToCollider(pos);
                // ラインの頂点をセット
                SetPoints(pos);
                break;
            default:
                // 敵の形
                var vertex = (int)value + 3;
                pos = new Vector3[vertex + 1];
                for (int i = 0; i < vertex; i++) {
                    pos[n++] = CommonUtil.SetVector3(CalcPolygonPosition(vertex)[i].x, CalcPolygonPosition(vertex)[i].y, 0);
                }
                pos[n++] = CommonUtil.SetVector3(CalcPolygonPosition(vertex)[0].x, CalcPolygonPosition(vertex)[0].y, 0);
                // 頂点をコライダーに適応
                ApplyVertexToCollider(pos);
                // ラインの頂点をセット
                SetPoints(pos);
                break;
        }
    }
    // 多角形の頂点座標を計算
    private List<Vector2> CalcPolygonPosition(int n) {
        const float RADIUS = 50f;
        // 360度を分割する角度を計算する
        float rad_seg = (2 * Mathf.PI) / n;
        float x, y;
        var position = new List<Vector2>();

        for (int i = 0; i < n; i++) {
            x = Mathf.Cos(rad_seg * i + 3*Mathf.PI / 2) * RADIUS;
            y = Mathf.Sin(rad_seg * i +3 * Mathf.PI / 2) * RADIUS;
            position.Add(CommonUtil.SetVector2(x, y));
        }
        return position;
    }
    #endregion
}
