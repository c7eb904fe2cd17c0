/*
 * Supplies fixed Simplified Chinese strings for the UI through static read-only properties.
 * SetPermaTexts writes some of them into buttons, the slider label, the review placeholder and the
 * texts held by GameManager.instance.uiManager; the rest, such as Stage, Best and NoAds, are only
 * exposed for other code to read. Every property returns a constant, so only one language is ever
 * shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizationManager : MonoBehaviour
{
    /// <summary>
    /// Needs GameManager.instance and its uiManager fields to be set up already, since every line
    /// goes through them; each button's text is the first Text component found on it or its
    /// children.
    /// </summary>
    public static void SetPermaTexts()
    {
        GameManager.instance.uiManager.btns.btn_rate.GetComponentInChildren<Text>().text = RateIt;
        GameManager.instance.uiManager.btns.btn_submit.GetComponentInChildren<Text>().text = Submit;
        GameManager.instance.uiManager.btns.btn_continue.GetComponentInChildren<Text>().text = Continue;
        GameManager.instance.uiManager.btns.btn_noThanks.GetComponentInChildren<Text>().text = NoThanks;
        GameManager.instance.uiManager.btns.btn_restorePurchase.GetComponentInChildren<Text>().text = RestorePurchase;
        GameManager.instance.uiManager.slds.sld_vibration.GetComponentInChildren<Text>().text = Vibration;
        GameManager.instance.uiManager.inps.inp_review.placeholder.GetComponent<Text>().text = LetUsKnow;

        GameManager.instance.uiManager.txts.swipeText.text = SwipeToStart;
        // The continue question reuses the Continue string with " ?" appended.
        GameManager.instance.uiManager.txts.txt_continueQ.text = Continue + " ?";
        GameManager.instance.uiManager.txts.txt_review.text = MakeItBetter;
        GameManager.instance.uiManager.txts.txt_rate.text = EnjoyingTheGame;
        GameManager.instance.uiManager.txts.txt_tapToRestart.text = TapToRestart;
    }

    #region localKeyValues

    /// <summary>
    /// Ends with a space so a level number can be appended directly.
    /// </summary>
    public static string Stage
    {
        get { return "关卡 "; }
    }

    public static string SwipeToStart
    {
        get { return "滑动开始"; }
    }

    public static string Continue
    {
        get { return "继续"; }
    }

    public static string NoThanks
    {
        get { return "不用了, 谢谢"; }
    }

    public static string NoAds
    {
        get { return "无广告"; }
    }

    public static string Vibration
    {
        get { return "振动"; }
    }

    public static string RestorePurchase
    {
        get { return "恢复购买"; }
    }

    public static string TapToRestart
    {
        get { return "点击重试"; }
    }

    public static string RateIt
    {
        get { return "评分!"; }
    }

    public static string Submit
    {
        get { return "提交"; }
    }

    public static string Best
    {
        get { return "最好"; }
    }

    public static string LetUsKnow
    {
        get { return "让我们知道出了什么问题，我们将继续努力。"; }
    }

    public static string MakeItBetter
    {
        get { return "我们怎样才能让它变得更好?"; }
    }

    public static string EnjoyingTheGame
    {
        // The newline and the rich-text size tag put the smaller second line under the question
        // when the Text component allows rich text.
        get { return "享受比赛?\n<size=40>(选择1-5星)</size>"; }
    }

    #endregion //localKeyValues
}
