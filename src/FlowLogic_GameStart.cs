/*
 * Post-process step of a page flow that initialises the Game Center service and the game manager,
 * then runs the base post-process.
 */
using System.Collections;
using System.Collections.Generic;
using Dortefen.PageFlow;
using UnityEngine;
using UnityEngine.UI;

public class FlowLogic_GameStart : FlowBaseLogic
{
	///<summary>
	///PostProcess
	///</summary>
	public override IEnumerator ExecutePostProcess()
	{
		Casual.GameCenter.GameCenterServiceManager.Instance.Init(true);

		GameManager.Instance.Init(false);

		yield return base.ExecutePostProcess();
	}
}
