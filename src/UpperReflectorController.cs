/*
 * Animates the upper reflector object with iTween. Awake records its resting local position and
 * hides its view until Init shows it. NextStageMove dips it down and then, from the completion
 * callback, returns it to that resting height. TutorialMove slides it in from above while fading
 * its view in on a private material copy. It then swaps back to the default material and invokes
 * the caller's callback once the slide ends. iTween calls the completion and update handlers by
 * name on this GameObject.
 */
using System;
using UnityEngine;

public class UpperReflectorController : SingletonBehaviour<UpperReflectorController>
{
    [SerializeField]
    private Transform targetReflector;
    [SerializeField]
    private GameObject targetReflectorView;
    [SerializeField]
    private Material fadeBaseMaterial;
    [SerializeField]
    private Material defaultBaseMaterial;

    /// <summary>
    /// Local resting position captured in Awake; it is the target for returning after each
    /// next-stage dip.
    /// </summary>
    private Vector3 defaultUiPosition;

    private const float NextStageCameraMoveTime = 1.2f;
    private const float NextStageCameraMoveDistance = 1.0f;
    private const float NextStageMoveTime = 0.5f;

    private const float TutorialMoveTime = 2.0f;
    // Just above the UI camera's top edge (orthographic size 6.67), so the reflector slides down into place.
    private float TutorialMoveFromPositionY = 7.0f;
    private const float TutorialMoveDelayTime = 2.0f;

    private const float TutorialFadeTime = 0.5f;
    /// <summary>
    /// Per-instance copy of fadeBaseMaterial, so alpha changes don't touch the shared asset.
    /// </summary>
    private Material fadeMaterial;

    private void Awake()
    {
        targetReflector = transform;
        defaultUiPosition = targetReflector.localPosition;
        targetReflectorView.SetActive(false);
    }

    public void Init()
    {
        targetReflectorView.SetActive(true);
    }

    public void NextStageMove(float delay)
    {
        // The target is measured from the current position, not the resting one. From y 2.0 it
        // dips to 1.0 after delay + 0.2 s, then returns to 2.0.
        float y = targetReflector.localPosition.y - NextStageCameraMoveDistance;
        iTween.MoveTo(gameObject, iTween.Hash(
                "y", y,
                "delay", delay + 0.2f,
                "time", NextStageCameraMoveTime,
                "easetype", iTween.EaseType.easeInOutQuart,
                "isLocal", true,
                "oncomplete", nameof(OnNextStageCameraMoveCompleteCallback)
            ));
    }

    private void OnNextStageCameraMoveCompleteCallback()
    {
        iTween.MoveTo(gameObject, iTween.Hash(
                "y", defaultUiPosition.y,
                "time", NextStageMoveTime,
                "easetype", iTween.EaseType.easeInCubic,
                "isLocal", true
            ));
    }


    private void InitTutorial()
    {
        fadeMaterial = Instantiate(fadeBaseMaterial);
        targetReflectorView.GetComponent<MeshRenderer>().material = fadeMaterial;
        SetFadeMaterialAlpha(0.0f);
    }

    private void SetFadeMaterialAlpha(float alpha)
    {
        Color baseColor = fadeMaterial.GetColor("_Color");
        baseColor.a = alpha;
        fadeMaterial.SetColor("_Color", baseColor);
    }

    public void TutorialMove(Action callback)
    {
        InitTutorial();
        // MoveFrom jumps to y 7.0 and eases back to the current local position, starting after 2 s
        // and taking 2 s.
        iTween.MoveFrom(gameObject, iTween.Hash(
                "y", TutorialMoveFromPositionY,
                "delay", TutorialMoveDelayTime,
                "time", TutorialMoveTime,
                "easetype", iTween.EaseType.easeInOutCubic,
                "isLocal", true,
                "oncomplete", nameof(OnTutorialMoveCompleteCallback),
                "oncompleteparams", callback
            ));
        // The fade shares the 2 s delay but lasts only 0.5 s. The view is fully opaque at 2.5 s,
        // while the slide ends at 4 s.
        iTween.ValueTo(gameObject, iTween.Hash(
                "delay", TutorialMoveDelayTime,
                "from", 0.0f,
                "to", 1.0f,
                "time", TutorialFadeTime,
                "onupdate", nameof(OnTutorialFadeUpdateCallback),
                "oncomplete", nameof(OnTutorialFadeCompleteCallback)
            ));
    }

    private void OnTutorialMoveCompleteCallback(object callback)
    {
        // The callback arrives as an object through oncompleteparams, so it is cast back to
        // Action; a null callback is skipped.
        if (callback != null)
        {
            ((Action)callback)();
        }
    }

    private void OnTutorialFadeUpdateCallback(float value)
    {
        SetFadeMaterialAlpha(value);
    }

    private void OnTutorialFadeCompleteCallback()
    {
        // Puts back the default material once the fade ends, dropping the fade copy from the
        // renderer.
        targetReflectorView.GetComponent<MeshRenderer>().material = defaultBaseMaterial;
    }
}
