using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 首次启动时显示的界面
/// </summary>
public class StartLoadingUI : BaseUI
{	
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
	
	}
}
