/*
 * This holds labelled colour sets for the core sprite, its aura and the background camera. It
 * picks one set at random on startup and fades all three colours to a chosen set on request.
 * SetColor records the current colours as start points and resets the timer. A coroutine ticking
 * every Defined.INTERVAL30 seconds then waits out the delay and lerps toward the target until the
 * duration has passed. Time advances by the fixed interval rather than by measured time, and it
 * does not advance while the UI is paused.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ColorPalette : Singleton<ColorPalette>
{
	/// <summary>
	///単色が可能な要素をまとめた構造体。
	/// </summary>
	[System.Serializable]
	public struct sPHASECOLOR_W_LABEL
	{
		public eCOLORLABEL colorLabel;
		public sPHASECOLOR color;
	}
	
	
	/*
	 *	Member Fields
	 */

	// inspector 
	[SerializeField] SpriteRenderer centerSprite;				// 中心核のメインスプライト
	[SerializeField] SpriteRenderer centerAuraSprite;			// 中心核の発光スプライト
	[SerializeField] Camera backgroundCamera;					// カメラ自身の背景色フィールド
	[SerializeField] List<sPHASECOLOR_W_LABEL> phaseColors = new List<sPHASECOLOR_W_LABEL>();	// ラベル付きの配色構造体リスト

	// private fields

	// animation
	private bool isDone = true;							// 動作終了フラグ（動作時はfalse）
	private sPHASECOLOR targetColor;					// 目標の配色要素
	private Color centerStartingColor = Color.white;	// 中心核のメインスプライトの起動時配色
	private Color backgroundStartingColor = Color.white;// 背景の起動時配色
	private Color centerAuraStartingColor = Color.white;// 中心核の発光スプライトの起動時配色
	private float _pastTime;			// 経過時間 刻時
	private float _delay;				// delay進行時間
	private float _time = 1f;			// 補間進行時間

	
	/*
	 *	Property
	 */
	
	public List<sPHASECOLOR_W_LABEL> PhaseColors
	{
		get { return phaseColors; }
	}

	public sPHASECOLOR TargetColor
	{
		get { return targetColor; }
	}


	/*
	 *	MonoBehaviour
	 */
	
	void Awake()
	{
		// initialize objects
		var c = phaseColors[Random.Range(0,phaseColors.Count)].color;
		
		// Integer Random.Range excludes its maximum, so any index from 0 to Count-1 can be chosen.
		// An empty list throws on the line above.
		centerSprite.color = c.CenterColor;
		centerAuraSprite.color = c.CenterAuraColor;
		backgroundCamera.backgroundColor = c.BackgroundColor;

		// start coroutine
		StartCoroutine(CoroutineUpdate());
	}

	IEnumerator CoroutineUpdate()
	{
		// Take delay 0.5 and time 1. The colours stay put for 15 ticks. The Lerp fraction then
		// climbs and clamps at 1, and isDone is set on the first tick where elapsed time exceeds
		// 1.
		while (true)
		{
			// 定期更新
			yield return new WaitForSeconds(Defined.INTERVAL30);

			// 遅延・ポーズ中で処理を飛ばす
			if (isDone || (Singleton<UIManager>.Instance.Phase == eUI_PHASE.PAUSE))
			{
				// do nothing and wait next coroutineupdate()
				continue;
			}

			// 計測
			_pastTime += Defined.INTERVAL30;

			// 遅延中
			if (_pastTime < _delay)
			{
				// do nothing and wait next coroutineupdate()
				continue;
			}
			// アニメーション中
			else
			{
				// 実際の経過時間(_pastTime - _delay)を時間で正規化する
				float actualTimePast = _pastTime - _delay;

				// アニメーション
				// centerの色を変える
				centerSprite.color = Color.Lerp(centerStartingColor, targetColor.CenterColor, actualTimePast / _time);

				// CenterAuraの色を変える
				centerAuraSprite.color = Color.Lerp(centerAuraStartingColor, targetColor.CenterAuraColor, actualTimePast / _time);

				// backgroundCameraの色を変える
				backgroundCamera.backgroundColor = Color.Lerp(backgroundStartingColor, targetColor.BackgroundColor, actualTimePast / _time);

				// 時間切れで終了
				if (_time < actualTimePast)
					isDone = true;
			}
		}
	}

	public void SetColor(eCOLORLABEL label, float delay, float time)
	{
		targetColor = GetColor(label);

		// Starting from the colours currently shown lets a new call interrupt a running fade
		// without a jump.
		centerStartingColor = centerSprite.color;
		centerAuraStartingColor = centerAuraSprite.color;
		backgroundStartingColor = backgroundCamera.backgroundColor;

		_delay = delay;
		_time = time;

		_pastTime = 0;
		// Clearing isDone arms the coroutine, which picks up the new target on its next tick.
		isDone = false;
	}
	
	/// <summary>
	/// An unknown label makes Find return the default labelled struct rather than failing.
	/// </summary>
	sPHASECOLOR GetColor(eCOLORLABEL label)
	{
		return phaseColors.Find(x=>x.colorLabel == label).color;
	}
}
