/*
 * Runs one wave of enemies placed as children of this object. Init prepares every child enemy and
 * finds the highest HP. It colors target enemies relative to that HP, recolors blind-type
 * non-targets and counts only targets toward the maximum. It then hides them all. Update reveals
 * the wave after 3 s unless ShowEnemy is called sooner, and revealing also restarts the
 * environment sounds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dortefen.PageFlow;

public class WaveController : MonoBehaviour
{
    private List<GameObject> enemiesObjects;
    private int enemyCountMax;
    private int nowEnemyCount;

    private float lateShowCount;

    private const float LATE_SHOW_TIME = 3.0f;

    private bool isShown;

    private int enemyMaxHp;
    public int EnemyMaxHp
    {
        get
        {
            return enemyMaxHp;
        }
    }

    private void Update()
    {
        CalcLateShow();
    }

    public void Init()
    {
        // Starts from all enemies; non-target ones are subtracted in the loop below.
        enemyCountMax = transform.GetComponentsInChildren<EnemyController>().Length;
        enemiesObjects = new List<GameObject>();
        foreach (EnemyController controller in transform.GetComponentsInChildren<EnemyController>())
        {
            controller.Init();
        }

        // Runs after each controller's Init, so the HP values it reads are already set.
        enemyMaxHp = GetAliveEnemyGreatestHP();

        foreach (EnemyController controller in transform.GetComponentsInChildren<EnemyController>())
        {
            enemiesObjects.Add(controller.gameObject);
            if (!controller.IsTarget())
            {
                enemyCountMax--;
                if (controller.GetReflectorType().Equals(WaveData.ObjectType.Blind))
                {
                    ChangeBlindColor(controller.gameObject);
                }
            }
            else
            {
                SingletonBehaviour<WaveManager>.Instance.SetEnemyMaterialColor(controller.gameObject, controller.MaxHP, enemyMaxHp);
            }
            // Every enemy is hidden until ShowEnemy reactivates the list collected here.
            controller.gameObject.SetActive(false);
        }
        lateShowCount = 0;
        isShown = false;
        nowEnemyCount = enemyCountMax;
    }

    public int GetMaxEnemyCount()
    {
        return enemyCountMax;
    }

    public int GetNowEnemyCount()
    {
        // Recounts living enemies on every call rather than tracking deaths.
        // GetComponentsInChildren skips inactive objects by default, so hidden enemies are not
        // counted.
        nowEnemyCount = 0;
        foreach (EnemyController controller in transform.GetComponentsInChildren<EnemyController>())
        {
            if (!controller.IsDead())
            {
                nowEnemyCount++;
            }
        }
        return nowEnemyCount;
    }

    private void CalcLateShow()
    {
        if (isShown)
        {
            return;
        }

        lateShowCount += Time.deltaTime;
        // The reveal happens once; ShowEnemy sets isShown, which stops further counting.
        if (lateShowCount > LATE_SHOW_TIME)
        {
            ShowEnemy();
        }
    }

    public void ShowEnemy()
    {
        isShown = true;
        foreach (GameObject enemieObj in enemiesObjects)
        {
            enemieObj.SetActive(true);
        }
        // Stops the current environment sound before starting this wave's. The enemies are
        // activated first so the lookups in PlayEnvironmentSe can find them.
        SingletonBehaviour<SoundPlayManager>.Instance.StopSeEnviroment();
        PlayEnvironmentSe();
    }

    public void DestroyAllEnemy()
    {
        // Only active enemies are found and destroyed; Unity removes them at the end of the frame.
        foreach (EnemyController controller in transform.GetComponentsInChildren<EnemyController>())
        {
            Destroy(controller.gameObject);
        }
    }

    private void ChangeBlindColor(GameObject obj)
    {
        if(obj.GetComponentInChildren<BlindController>() != null)
        {
            obj.GetComponentInChildren<BlindController>().ChangeParticleColor(CommonData.blindColorMap[UserData.nowStageThema]);
        }
    }

    /// <summary>
    /// Returns 0 when no active enemy is alive.
    /// </summary>
    public int GetAliveEnemyGreatestHP()
    {
        int tmpHP = 0;
        foreach (EnemyController controller in transform.GetComponentsInChildren<EnemyController>())
        {
            if(!controller.IsDead() && tmpHP < controller.NowHP)
            {
                tmpHP = controller.NowHP;
            }
        }
        return tmpHP;
    }

	public void PlayEnvironmentSe()
	{
        // A wave with both blind and portal children plays both sounds.
        if(gameObject.GetComponentInChildren<BlindController>() != null)
        {
            SingletonBehaviour<SoundPlayManager>.Instance.PlaySeFog();
        }

        if (gameObject.GetComponentInChildren<PortalController>() != null)
        {
            SingletonBehaviour<SoundPlayManager>.Instance.PlaySeWarp();
        }
	}
}
