/*
 * Builds the 3D backdrop for the current stage theme from a table that maps each theme to object
 * recipes plus fog and light colours. Init clears the previous backdrop, resets the background
 * light, spawns a ground, scatters randomly scaled objects over the ground's extent, shifts the
 * parent, and applies fog and a looping light spin. CreateCubeObjs gives every recipe one material
 * copy shared by all its instances. Start must run before Init, because Init restores the light
 * angle captured there. MoveFogParticleObj is a separate entry point that only relocates the fog
 * object along Z.
 */
using System.Collections.Generic;
using UnityEngine;

public class BackgroundManager : SingletonBehaviour<BackgroundManager>
{
    [SerializeField]
    private GameObject cubeParentObject;
    [SerializeField]
    private GameObject fogParticleObj;

    /// <summary>
    /// Light rotation captured in Start; Init resets to it before adding a new spin, and it stays
    /// zero if Init runs before Start.
    /// </summary>
    private Vector3 defaultBgLightAngle;
    /// <summary>
    /// Corners of the scatter area, set in Init from groundScale before any CreateCubeObjs call; Y
    /// is zero on both, so random Y is always 0.
    /// </summary>
    private Vector3 positionMin = default(Vector3);
    private Vector3 positionMax = default(Vector3);

    /// <summary>
    /// Added to half the ground's Z extent to place the parent: with Z scale 150, the local Z is
    /// 750 + (-200) = 550.
    /// </summary>
    private const float GroundOffsetPositionZ = -200;

    private Vector3 groundScale = new Vector3(20, 10, 150);

    private string LAYER_NAME_BACKGROUND = "Background";

    /// <summary>
    /// X is the linear fog start distance and Y the end distance.
    /// </summary>
    private Vector2 FogDistance = new Vector2(20, 50);

    /// <summary>
    /// Themes that pass one colour get it as fog colour and a white light; themes that pass two set
    /// both. A theme missing from this table makes Init throw KeyNotFoundException.
    /// </summary>
    private Dictionary<CommonData.StageTheme, BGPattern> bgPatternMap = new Dictionary<CommonData.StageTheme, BGPattern>()
    {
        { CommonData.StageTheme.Noon, new BGPattern(new BGPattern.BGObjPattern[]
        { new BGPattern.BGObjPattern("Prefabs/Background/Cube", new Vector3(5, 5, 5), new Vector3(25, 100, 25), 400,
                CommonUtil.SetColorWith255(80, 80, 80), CommonUtil.SetColorWith255(60, 60, 60))},
             CommonUtil.SetColorWith255(200,200,200), CommonUtil.SetColorWith255(200,200,200)) },
        { CommonData.StageTheme.Evening, new BGPattern(new BGPattern.BGObjPattern[]
        { new BGPattern.BGObjPattern("Prefabs/Background/Cube", new Vector3(5, 5, 5), new Vector3(25, 100, 25), 400,
                                    CommonUtil.SetColorWith255(0, 0 , 0), CommonUtil.SetColorWith255(128, 0, 0))},
                        CommonUtil.SetColorWith255(50,0,0), CommonUtil.SetColorWith255(50,0,0)) },
        { CommonData.StageTheme.Night, new BGPattern(new BGPattern.BGObjPattern[]
        { new BGPattern.BGObjPattern("Prefabs/Background/Cube", new Vector3(5, 5, 5), new Vector3(25, 100, 25), 400,
                CommonUtil.SetColorWith255(12, 0, 64), CommonUtil.SetColorWith255(0, 0, 24))},
            CommonUtil.SetColorWith255(40,40,120), CommonUtil.SetColorWith255(0,0,40)) },
        { CommonData.StageTheme.Ocean, new BGPattern(new BGPattern.BGObjPattern[]
        { new BGPattern.BGObjPattern("Prefabs/Background/Rock", new Vector3(20, 20, 20), new Vector3(40, 30, 40), 200,
                                    Color.gray, null)}, CommonUtil.SetColorWith255(0,60,100)) },
        { CommonData.StageTheme.Forest, new BGPattern(new BGPattern.BGObjPattern[]
        { new BGPattern.BGObjPattern("Prefabs/Background/Cone", new Vector3(30, 80, 30), new Vector3(30, 100, 30), 175,
                                CommonUtil.SetColorWith255(180, 245, 180), CommonUtil.SetColorWith255(0, 0, 0)),
            new BGPattern.BGObjPattern("Prefabs/Background/Rock", new Vector3(10, 20, 10), new Vector3(10, 20, 10), 50,
                                    Color.gray, null)}, CommonUtil.SetColorWith255(50,100,80)) },
        { CommonData.StageTheme.Plain, new BGPattern(new BGPattern.BGObjPattern[]
        { new BGPattern.BGObjPattern("Prefabs/Background/Rock", new Vector3(10, 40, 10), new Vector3(20, 50, 20), 100,
                                    Color.gray, null),
            new BGPattern.BGObjPattern("Prefabs/Background/Cylinder", new Vector3(30, 10, 30), new Vector3(60, 10, 60), 50,
                                    Color.green, null)}, CommonUtil.SetColorWith255(180, 200, 60)) },
        { CommonData.StageTheme.Desert, new BGPattern(new BGPattern.BGObjPattern[]
        { new BGPattern.BGObjPattern("Prefabs/Background/Hanpen", new Vector3(20, 40, 20), new Vector3(20, 40, 20), 50,
                                    CommonUtil.SetColorWith255(255, 255, 120), null),
            new BGPattern.BGObjPattern("Prefabs/Background/Pyramid", new Vector3(70, 50, 70), new Vector3(70, 50, 70), 50,
                                    CommonUtil.SetColorWith255(255, 255, 120), null)}, CommonUtil.SetColorWith255(140,90,40)) },
        { CommonData.StageTheme.Flower, new BGPattern(new BGPattern.BGObjPattern[]
        { new BGPattern.BGObjPattern("Prefabs/Background/Hanpen", new Vector3(20, 10, 20), new Vector3(50, 50, 50),400,
                                CommonUtil.SetColorWith255(255, 200, 0), CommonUtil.SetColorWith255(255, 200, 0))},CommonUtil.SetColorWith255(255,128,128)) },
        { CommonData.StageTheme.Sky, new BGPattern(new BGPattern.BGObjPattern[]
        { new BGPattern.BGObjPattern("Prefabs/Background/Cylinder", new Vector3(10, 100, 10), new Vector3(10, 100, 10), 200,
                                    CommonUtil.SetColorWith255(180, 160, 255), CommonUtil.SetColorWith255(48, 48, 48))},
                        CommonUtil.SetColorWith255(140,140,255), CommonUtil.SetColorWith255(140,140,255)) },
        { CommonData.StageTheme.Hell1, new BGPattern(new BGPattern.BGObjPattern[]
        { new BGPattern.BGObjPattern("Prefabs/Background/Cone", new Vector3(6, 100, 6), new Vector3(6, 100, 6), 600,
                                    CommonUtil.SetColorWith255(48, 0, 0), CommonUtil.SetColorWith255(48, 0, 0))}, CommonUtil.SetColorWith255(0,0,0), CommonUtil.SetColorWith255(0,0,0)) },
        { CommonData.StageTheme.Hell2, new BGPattern(new BGPattern.BGObjPattern[]
        { new BGPattern.BGObjPattern("Prefabs/Background/Cone", new Vector3(6, 100, 6), new Vector3(6, 100, 6), 600,
                                    CommonUtil.SetColorWith255(36, 0, 36), CommonUtil.SetColorWith255(36, 0, 36))}, CommonUtil.SetColorWith255(0,0,0), CommonUtil.SetColorWith255(0,0,0)) },
        { CommonData.StageTheme.Hell3, new BGPattern(new BGPattern.BGObjPattern[]
        { new BGPattern.BGObjPattern("Prefabs/Background/Cone", new Vector3(6, 100, 6), new Vector3(6, 100, 6), 600,
                                    CommonUtil.SetColorWith255(0, 0, 48), CommonUtil.SetColorWith255(0, 0, 48))}, CommonUtil.SetColorWith255(0,0,0), CommonUtil.SetColorWith255(0,0,0)) }
    };

/// <summary>
/// Per-theme recipe: which objects to scatter plus fog and light colours, with gray fog and white
/// light used when the constructor gets null.
/// </summary>
public class BGPattern
{
    public BGObjPattern[] bgObjPatterns;
    public Color fogColor;
    public Color defaultFogColor = CommonUtil.SetColorWith255(128, 128, 128);

    public Color lightColor;
    public Color defaultLightColor = Color.white;


    public BGPattern(BGObjPattern[] bgObjPatterns,
            Color? fogColor = null, Color? lightColor = null)
    {
        this.bgObjPatterns = bgObjPatterns;
        // Nullable parameters allow "not given" to fall back to the instance defaults, which are
        // initialised before the constructor body runs.
        this.fogColor = fogColor == null ? this.defaultFogColor : (Color)fogColor;
        this.lightColor = lightColor == null ? this.defaultLightColor : (Color)lightColor;

    }

    /// <summary>
    /// One kind of scattered object: prefab path, per-axis scale range, count, and material
    /// colours; an omitted albedo is white and an omitted emission is black.
    /// </summary>
    public class BGObjPattern
    {
        /// <summary>
        /// Also compared by exact string in CreateCubeObjs to choose scale shaping, so paths must
        /// match those literals.
        /// </summary>
        public string cubeObjName;
        public Vector3 cubeScaleMin;
        public Vector3 cubeScaleMax;

        public int createQuantity;
        public Color cubeAlbedoColor;
        public Color defaultCubeAlbedoColor = Color.white;

        public Color cubeEmissionColor;
        public Color defaultCubeEmissionColor = Color.black;

        public BGObjPattern(string cubeObjName, Vector3 cubeScaleMin, Vector3 cubeScaleMax, int createQuantity = 400,
            Color? cubeAlbedoColor = null, Color? cubeEmissionColor = null)
        {
            this.cubeObjName = cubeObjName;

            this.cubeScaleMin = cubeScaleMin;
            this.cubeScaleMax = cubeScaleMax;

            this.createQuantity = createQuantity;
            this.cubeAlbedoColor = cubeAlbedoColor == null ? this.defaultCubeAlbedoColor : (Color)cubeAlbedoColor;
            this.cubeEmissionColor = cubeEmissionColor == null ? this.defaultCubeEmissionColor : (Color)cubeEmissionColor;

        }
    }
}

    private void Start()
    {
        defaultBgLightAngle = SingletonBehaviour<GameManager>.Instance.GetMainBackgroundDirectionalLight().transform.eulerAngles;
    }

    public void Init()
    {
        // Destroy is deferred to frame end, so old children still exist while the new backdrop is
        // being spawned.
        DeleteCubeObjs();

        Light mainBackgroundDirectionalLigh = SingletonBehaviour<GameManager>.Instance.GetMainBackgroundDirectionalLight();
        mainBackgroundDirectionalLigh.transform.eulerAngles = defaultBgLightAngle;

        // UserData.nowStageThema must be set before Init.
        BGPattern bgPattern = bgPatternMap[UserData.nowStageThema];

        GameObject ground = Dortefen.Utility.InstantiateUtil.Instantiate(cubeParentObject,
                                                            "Prefabs/Background/Ground");
        ground.transform.localScale = groundScale;
        ground.transform.localEulerAngles = CommonUtil.SetVector3(0, 0, 0);

        CommonUtil.SetLayerRecursively(ground, LayerMask.NameToLayer(LAYER_NAME_BACKGROUND));

        // The extent is ten units per ground scale unit: scale (20, 10, 150) gives X from -100 to
        // 100 and Z from -750 to 750.
        positionMin = CommonUtil.SetVector3(groundScale.x * -10 / 2, 0, groundScale.z * -10 / 2);
        positionMax = CommonUtil.SetVector3(groundScale.x * 10 / 2, 0, groundScale.z * 10 / 2);

        foreach (BGPattern.BGObjPattern bgObjPattern in bgPattern.bgObjPatterns)
        {
            CreateCubeObjs(bgObjPattern);
        }

        // Runs after spawning, so all objects move with the parent; with the example extent,
        // scattered Z spans -200 to 1300 in the parent's space.
        cubeParentObject.transform.localPosition = CommonUtil.SetVector3(0, 0, groundScale.z * 10 / 2 + GroundOffsetPositionZ);

        RenderSettings.fogColor = bgPattern.fogColor;
        RenderSettings.fogMode = FogMode.Linear;
        RenderSettings.fogStartDistance = FogDistance.x;
        RenderSettings.fogEndDistance = FogDistance.y;
        // The same fog colour goes to the scene fog and to ScreenFogController so both match.
        SingletonBehaviour<ScreenFogController>.Instance.SetColor(bgPattern.fogColor);

        mainBackgroundDirectionalLigh.color = bgPattern.lightColor;

        // Adds a full turn every 60 seconds, looping linearly; the angle reset above keeps each
        // Init starting from the same orientation.
        iTween.RotateAdd(mainBackgroundDirectionalLigh.gameObject, iTween.Hash(
            "y", 360f,
            "time", 60f,
            "looptype", iTween.LoopType.loop,
            "easetype", iTween.EaseType.linear
        ));
    }

    private void CreateCubeObjs(BGPattern.BGObjPattern bgObjPattern)
    {
        // Copies the prefab's shared material once per recipe, so the colour changes below leave
        // the prefab asset alone, and all instances of the recipe share one material.
        Material cubeMaterial = Instantiate(Dortefen.Utility.ResourcesLoadUtil.GetGameObj(bgObjPattern.cubeObjName)
                            .GetComponentInChildren<MeshRenderer>().sharedMaterial);
        cubeMaterial.SetColor("_Color", bgObjPattern.cubeAlbedoColor);
        cubeMaterial.SetColor("_EmissionColor", bgObjPattern.cubeEmissionColor);

        // A createQuantity of zero or less spawns nothing, though the material copy is still made.
        for (var i = 0; i < bgObjPattern.createQuantity; i++)
        {
            GameObject Obj = Dortefen.Utility.InstantiateUtil.Instantiate(cubeParentObject, bgObjPattern.cubeObjName);
            Obj.GetComponentInChildren<MeshRenderer>().sharedMaterial = cubeMaterial;

            // Each axis is drawn independently between the recipe's min and max.
            Obj.transform.localScale = CommonUtil.GetRandomRangeVec3(bgObjPattern.cubeScaleMin, bgObjPattern.cubeScaleMax);

            if (bgObjPattern.cubeObjName == "Prefabs/Background/Cone" || bgObjPattern.cubeObjName == "Prefabs/Background/Cylinder")
            {
                // Forces Z to equal X so cones and cylinders keep a round footprint, e.g. (12, 90,
                // 27) becomes (12, 90, 12).
                Obj.transform.localScale = CommonUtil.SetVector3(Obj.transform.localScale.x, Obj.transform.localScale.y, Obj.transform.localScale.x);
            }
            else if (bgObjPattern.cubeObjName == "Prefabs/Background/Pyramid")
            {
                // Pyramids scale uniformly by the random X, so their Y and Z ranges have no
                // effect.
                Obj.transform.localScale = CommonUtil.SetVector3(Obj.transform.localScale.x, Obj.transform.localScale.x, Obj.transform.localScale.x);
            }

            Vector3 calPos = CommonUtil.GetRandomRangeVec3(positionMin, positionMax);
            // Y is set to half the object's height scale rather than the random Y, lifting it by
            // that amount above the parent's origin.
            Obj.transform.localPosition = CommonUtil.SetVector3(calPos.x, Obj.transform.localScale.y / 2, calPos.z);

            CommonUtil.SetLayerRecursively(Obj, LayerMask.NameToLayer(LAYER_NAME_BACKGROUND));
        }
    }

    public void MoveFogParticleObj(float positionZ)
    {
        // The object is disabled during the move and enabled again afterwards, so behaviour that
        // runs on enable starts again at the new position.
        fogParticleObj.SetActive(false);

        Vector3 fogPos = fogParticleObj.transform.position;
        fogPos.z = positionZ;
        fogParticleObj.transform.position = fogPos;

        fogParticleObj.SetActive(true);
    }

    private void DeleteCubeObjs()
    {
        foreach (Transform child in cubeParentObject.transform)
        {
            Destroy(child.gameObject);
        }
    }
}
