/*
 * Records in shared App fields which button is being pressed, so other code can tell a finished
 * tap from a drag: press sets the current object, release moves it to the previous slot, and
 * leaving the button clears both.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using VelriNex;

public class UIEventButtonController : Button
{
    /// <summary>
    /// 長押しでボタンを連打し得る処理が走る可能性があるので
    /// 押してるオブジェクト記憶をして、対象以外をおさえたら無効にする
    /// </summary>
    /// <param name="eventData"></param>
    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);

        App.uiEventNowTouchObj = this.gameObject;
        App.uiEventOldTouchObj = null;
    }

    /// <summary>
    /// 抜けた時にOld
    /// </summary>
    /// <param name="eventData"></param>
    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        // A release after the pointer has left leaves both fields null, because the exit already
        // cleared the current object.
        App.uiEventOldTouchObj = App.uiEventNowTouchObj;
        App.uiEventNowTouchObj = null;
        }

    /// <summary>
    /// 範囲外になると両方無効化
    /// </summary>
    /// <param name="eventData"></param>
    public override void OnPointerExit(PointerEventData eventData)
    {
        base.OnPointerExit(eventData);
        App.uiEventOldTouchObj = null;
        App.uiEventNowTouchObj = null;
    }

}
