/*
 * Plays a particle burst again and again at random local positions. Each round hides the child
 * object, moves to a random point between minPos and maxPos, recolors the particles and waits a
 * random time between minTime and maxTime. It then shows the child, plays a sound, and waits until
 * the first particle system has finished before the next round starts. With isColorChangeOnly set,
 * the particles are only recolored once at start.
 */
using System.Collections;
using UnityEngine;

public class ParticleController : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem[] particles;
    [SerializeField]
    private float minTime;
    [SerializeField]
    private float maxTime;
    [SerializeField]
    private Vector3 minPos;
    [SerializeField]
    private Vector3 maxPos;
    [SerializeField]
    private bool isColorChangeOnly;

    private GameObject childObj;

    // Start is called before the first frame update
    void Start()
    {
        // Assigned here, which runs after the first OnEnable; that is why OnEnable treats a null
        // childObj as the first activation.
        childObj = transform.GetChild(0).gameObject;

        if (isColorChangeOnly)
        {
            ChangeParticleColor();
        }
        else
        {
            RandomAppear();
        }
    }

    void OnEnable()
    {
        // On the first activation Start begins the cycle, so only a later re-enable starts it here.
        if (isColorChangeOnly || childObj == null)
        {
            return;
        }

        StartCoroutine(ParticleWorking());
    }

    private IEnumerator ParticleWorking()
    {
        // Only particles[0] is polled, so the length of a round follows that one system alone.
        yield return new WaitWhile(() => particles[0].IsAlive());
        RandomAppear();
    }

    private void RandomAppear()
    {
        childObj.SetActive(false);
        transform.localPosition = CommonUtil.GetRandomRangeVec3(minPos, maxPos);
        ChangeParticleColor();
        var time = Random.Range(minTime, maxTime);

        StartCoroutine(DelayMethod(time, () =>
        {
            childObj.SetActive(true);
            SingletonBehaviour<SoundPlayManager>.Instance.PlaySeHanabi();
            StartCoroutine(ParticleWorking());
        }));
    }

    private void ChangeParticleColor()
    {
        Color tmpCol;
        foreach (var particle in particles)
        {
            tmpCol = CommonData.stageThemePlayerColorMap[UserData.nowStageThema].GetEnemyColorMin();
            // Replaces each particle's RGB with the stage theme's enemy minimum color and keeps
            // the particle's own alpha.
            particle.startColor = CommonUtil.SetColor(tmpCol.r, tmpCol.g, tmpCol.b, particle.startColor.a);
        }
    }

    private IEnumerator DelayMethod(float waitTime, System.Action action)
    {
        yield return new WaitForSeconds(waitTime);
        action();
    }
}
