/*
 * Drives the game's UI: references grouped in serializable containers, panels faded in and out, a
 * height-based progress bar, and the continue, restart, rate and end-game flows that hand control
 * back to GameManager. setActivePanel never deactivates a panel; it tweens the alpha of every
 * child Button, Slider, Image and Text through DOTween, enabling components before a fade-in and
 * disabling them after a fade-out. Time.timeScale is shared state: slowDownTimer drops it to 0.2
 * at game over, and tween and delay durations are multiplied by it. The continue countdown uses
 * realtime waits and ends in GameManager.resetGame unless GameManager.isRunning turns true first.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using DG.Tweening;

public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Serializable groupings let the inspector assign these references in nested foldouts; each
    /// group is reached through the btns, imgs, txts, inps, slds and panels fields.
    /// </summary>
    [Serializable]
    public class Texts
    {
        public Text txt_lvlStart, txt_lvlEnd, txt_timer, txt_restartStage, txt_continueStage, txt_csvCode, 
        txt_review, txt_rate, txt_tapToRestart, txt_continueQ;
        /// <summary>
        /// World-space TextMesh objects, placed by the set*LineHeight methods rather than by a
        /// canvas layout.
        /// </summary>
        public TextMesh txt_welcome, line25, line50, line75, bestLine, successRate, swipeText;
    }

    [Serializable]
    public class Buttons
    {
        public Button btn_noAds, btn_restorePurchase, btn_buildMode, btn_submit, btn_rate, btn_continue, btn_noThanks;
    }

    [Serializable]
    public class InputFields
    {
        public InputField inp_review;
    }

    [Serializable]
    public class Images
    {
        public Image img_bar, img_flash, img_continueCountDownBar, img_vibrationLine;
    }

    [Serializable]
    public class Sliders
    {
        public Slider sld_vibration;
    }

    [Serializable]
    public class Panels
    {
        public GameObject pnl_menu, pnl_restart, pnl_continue, pnl_rate, pnl_gameEnd,
        pnl_inGame, pnl_settings, pnl_touch;
    }

    public Buttons btns;
    public Images imgs;
    public Texts txts;
    public InputFields inps;
    public Sliders slds;
    public Panels panels;
    public GameObject handAnimation, fpsIndicator, buildButton, restartButton;
    /// <summary>
    /// Player height that counts as a full bar in LateUpdate; a player at y equal to max_Y yields a
    /// fill of 1.
    /// </summary>
    public static float max_Y;
    /// <summary>
    /// Only isSuccessRateInfoShown is initialized; isEndGameShown starts false.
    /// </summary>
    public bool isEndGameShown, isSuccessRateInfoShown = true;
    /// <summary>
    /// Compared with 25, 50 and 75 in setBestLineHeight to hide marker lines that would overlap the
    /// best line.
    /// </summary>
    public int percentage;
    /// <summary>
    /// noThanksDelay is in real seconds; alreadyFilled is the bar's baseline fraction, which the
    /// height-based fill starts from.
    /// </summary>
    public float fillRate, noThanksDelay = 2f, alreadyFilled;
    public GameObject Music;
    /// <summary>
    /// Index 0 is shown while music is audible, index 1 while it is muted.
    /// </summary>
    public Sprite[] MusicIcon = new Sprite[2];
    private void LateUpdate()
    {
        // Maps height onto the span above the baseline: with alreadyFilled 0.2, y 5 and max_Y 10,
        // fill is 0.2 + 0.8 × 0.5 = 0.6.
        fillRate = alreadyFilled + (1f - alreadyFilled) * (GameManager.instance.levelGenerator.playerController.transform.position.y / max_Y);
        // The bar is written only while the game runs, for values up to 1 and above the baseline,
        // so overshoot past max_Y leaves the last value in place.
        if (fillRate <= 1f && GameManager.isRunning && fillRate > alreadyFilled)
            imgs.img_bar.fillAmount = fillRate;
    }
    private void Start()
    {
        LocalizationManager.SetPermaTexts();
        if (SaveLoadManager.getAdminRights() == 55)
        {
            fpsIndicator.SetActive(true);
            buildButton.SetActive(true);
            restartButton.SetActive(true);
        }
        if (SaveLoadManager.hasNoAds())
            btns.btn_noAds.gameObject.SetActive(false);
        // Shows the saved vibration setting on the slider when it is off.
        if (!SaveLoadManager.vibrationActive())
            slds.sld_vibration.value = 0f;
    }
    public void startGameAnim()
    {
        handAnimation.SetActive(false);
        setActivePanel(panels.pnl_menu, false);
    }
    public void resetFillAmount()
    {
        fillRate = alreadyFilled;
        imgs.img_bar.fillAmount = alreadyFilled;
    }
    /// <summary>
    /// Shows or hides a panel purely through alpha and component enabling; bg_a is the alpha the
    /// panel's own background Image fades in to, e.g. 0.9 for restart and continue.
    /// </summary>
    public void setActivePanel(GameObject pnl, bool isActive, float bg_a = 1f)
    {
        // Moves the progress bar's container onto the continue panel while it is shown and back to
        // the in-game panel on hide.
        if (pnl == panels.pnl_continue)
            imgs.img_bar.transform.parent.SetParent(isActive ? panels.pnl_continue.transform : panels.pnl_inGame.transform);
        // Passing true includes inactive children for buttons, sliders and images; texts are
        // collected only from active objects.
        Button[] buttons = pnl.GetComponentsInChildren<Button>(true);
        foreach (Button b in buttons)
            StartCoroutine(ActivateButton(b, isActive));
        Slider[] sliders = pnl.GetComponentsInChildren<Slider>(true);
        foreach (Slider s in sliders)
            StartCoroutine(ActivateSlider(s, isActive));
        Image[] images = pnl.GetComponentsInChildren<Image>(true);
        Image bg = pnl.GetComponent<Image>();
        foreach (Image img in images)
            StartCoroutine(ActivateImage(img, isActive, bg, bg_a));
        Text[] texts = pnl.GetComponentsInChildren<Text>();
        if (texts.Length > 0)
            foreach (Text t in texts)
                StartCoroutine(ActivateText(t, isActive));
    }
    /// <summary>
    /// Components are enabled before a fade-in, left enabled during a fade-out and disabled only
    /// when the tween completes, so hidden elements still animate out.
    /// </summary>
    IEnumerator ActivateButton(Button b, bool isActive)
    {
        // The no-thanks button appears noThanksDelay real seconds later; multiplying by timeScale
        // cancels the slowed clock that WaitForSeconds uses.
        if (b.gameObject.name == "btn_noThanks" && isActive)
            yield return new WaitForSeconds(noThanksDelay * Time.timeScale);
        // Interactability changes at once, so a fading-out button already rejects clicks.
        b.interactable = isActive;
        b.enabled |= isActive;
        Color color = new Color(b.image.color.r, b.image.color.g, b.image.color.b, isActive ? 1 : 0);
        // DOTween runs on scaled time, so 0.45 × timeScale keeps the fade near 0.45 real seconds:
        // at timeScale 0.2 it is 0.09 scaled seconds.
        b.image.DOColor(color, 0.45f * Time.timeScale).OnComplete(() => { b.enabled &= isActive; });
    }
    IEnumerator ActivateSlider(Slider s, bool isActive)
    {
        s.interactable = isActive;
        s.enabled |= isActive;
        Color color = new Color(s.image.color.r, s.image.color.g, s.image.color.b, isActive ? 1 : 0);
        s.image.DOColor(color, 0.45f * Time.timeScale).OnComplete(() => { s.enabled &= isActive; });
        // Needed only so this method is an iterator that StartCoroutine accepts.
        yield break;
    }
    IEnumerator ActivateImage(Image i, bool isActive, Image bg, float bg_a)
    {
        // Matches the no-thanks button's own Image so its graphic waits along with the button.
        if (i.gameObject.name == "btn_noThanks" && isActive)
            yield return new WaitForSeconds(noThanksDelay * Time.timeScale);
        i.enabled |= isActive;
        Color color = new Color(i.color.r, i.color.g, i.color.b, isActive ? 1 : 0);
        // The panel background takes bg_a when shown and fades to 0 when hidden.
        if (i == bg)
        {
            if (isActive)
                color.a = bg_a;
        }
        i.DOColor(color, 0.45f * Time.timeScale).OnComplete(() => { i.enabled &= isActive; });
    }
    IEnumerator ActivateText(Text t, bool isActive)
    {
        // Matches the label that sits directly under the no-thanks button.
        if (t.transform.parent.name == "btn_noThanks" && isActive)
            yield return new WaitForSeconds(noThanksDelay * Time.timeScale);
        t.enabled |= isActive;
        // The level code text fades in to half alpha; every other text goes to 1.
        Color color = new Color(t.color.r, t.color.g, t.color.b, !isActive ? 0 : t.transform == txts.txt_csvCode.transform ? 0.5f : 1);
        t.DOColor(color, 0.45f * Time.timeScale).OnComplete(() => { t.enabled &= isActive; });
    }
    public void setLevelTexts(int i)
    {
        // Level 7 shows "7" at the bar's start and "8" at its end; the stage texts use the saved
        // level instead of i.
        txts.txt_lvlStart.text = i.ToString();
        txts.txt_lvlEnd.text = (i + 1).ToString();
        txts.txt_restartStage.text = txts.txt_continueStage.text = txts.txt_welcome.text = LocalizationManager.Stage + SaveLoadManager.getLevel();
        txts.txt_csvCode.text = GameManager.instance.levelGenerator.levelNumber;
    }
    public void PreserveZ(Transform transform)
    {
        // Zeroes local z while keeping x and y, so the world placements below sit flat in their
        // parent's plane.
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
    }
    public void setWelcomeTextHeight(float f)
    {
        txts.txt_welcome.gameObject.transform.position = Vector2.up * f;
        PreserveZ(txts.txt_welcome.gameObject.transform);
    }
    public void set25LineHeight(float height, float width)
    {
        txts.line25.gameObject.SetActive(true);
        // x sits 0.05 left of width; width 3 gives x 2.95.
        txts.line25.gameObject.transform.position = Vector3.up * height + Vector3.right * (width - 0.05f);
        PreserveZ(txts.line25.gameObject.transform);
    }
    public void set50LineHeight(float height, float width)
    {
        txts.line50.gameObject.SetActive(true);
        txts.line50.gameObject.transform.position = Vector3.up * height + Vector3.right * (width - 0.05f);
        PreserveZ(txts.line50.gameObject.transform);
    }
    public void set75LineHeight(float height, float width)
    {
        txts.line75.gameObject.SetActive(true);
        txts.line75.gameObject.transform.position = Vector3.up * height + Vector3.right * (width - 0.05f);
        PreserveZ(txts.line75.gameObject.transform);
    }
    public void setBestLineHeight(float height, Color playerColor, float width)
    {
        txts.bestLine.gameObject.SetActive(true);
        txts.bestLine.gameObject.transform.position = Vector3.up * height + Vector3.right * (width - 0.05f);
        PreserveZ(txts.bestLine.gameObject.transform);
        // Hides any quarter marker within two points of the best line: percentage 52 hides the 50
        // line, 53 keeps it; call this after the set*LineHeight methods.
        if (Mathf.Abs(percentage - 25) < 3)
            txts.line25.gameObject.SetActive(false);
        if (Mathf.Abs(percentage - 50) < 3)
            txts.line50.gameObject.SetActive(false);
        if (Mathf.Abs(percentage - 75) < 3)
            txts.line75.gameObject.SetActive(false);
        txts.bestLine.text = LocalizationManager.Best;
        txts.bestLine.color = playerColor;
    }
    public void closePercentageTexts()
    {
        txts.line25.gameObject.SetActive(false);
        txts.line50.gameObject.SetActive(false);
        txts.line75.gameObject.SetActive(false);
        txts.bestLine.gameObject.SetActive(false);
    }
    public void setSuccessRateText()
    {
        if (!isSuccessRateInfoShown)
            return;
        // Started by name so it can be stopped by name; StopAllCoroutines in closeContinuePanel
        // also ends it.
        StartCoroutine("fetchRate");
    }
    IEnumerator fetchRate()
    {
        string link = @"http://stats.example/log3d.php?level=" + GameManager.instance.levelGenerator.levelNumber + "&status=data";
        WWW www = new WWW(link);
        yield return www;
        // Empty text fails !Contains first, so text[0] is only read when a '|' exists; a lone "|"
        // or a non-digit first character hides the rate.
        if (www.text == "|" || !www.text.Contains("|") || !Char.IsNumber(www.text[0]))
            txts.successRate.gameObject.SetActive(false);
        else
        {
            txts.successRate.gameObject.SetActive(true);
            string[] numbers = www.text.Split('|');
            // Rate is first ÷ second × 100, truncated and capped at 100, or 0 when the second is 0.
            // For example, "37|120" gives 30.83, shown as 30%.
            float attempts = float.Parse(numbers[1]);
            int rate = attempts > 0 ? (int)((float.Parse(numbers[0]) / attempts) * 100f) : 0;
            if (rate > 100)
                rate = 100;
            txts.successRate.text = rate + "%";
        }
        // Releases the request once its text has been read.
        www.Dispose();
    }
    public void gamOverAnimation(Action onComplete)
    {
        // Time is slowed first, so the 1 × 0.2 scaled-second flash lasts about one real second.
        slowDownTimer();
        imgs.img_flash.enabled = true;
        imgs.img_flash.DOColor(new Color(0.6f, 0.6f, 0.6f, 0), 1f * Time.timeScale).OnComplete(() =>
        {
            // Restores the flash to white and disabled before handing off; time scale stays slowed
            // until speedUpTimer.
            imgs.img_flash.enabled = false;
            imgs.img_flash.color = Color.white;
            onComplete();
        });
    }
    public void slowDownTimer()
    {
        Time.timeScale = 0.2f;
        // Multiplies rather than sets, so two calls take 0.02 to 0.004 and then 0.0008;
        // speedUpTimer restores 0.02.
        Time.fixedDeltaTime *= 0.2f;
    }
    public void speedUpTimer()
    {
        Time.timeScale = 1f;
        Time.fixedDeltaTime = 0.02f;
    }
    public void openRestartPanel()
    {
        setActivePanel(panels.pnl_restart, true, 0.9f);
        // Passes the saved level, as a string, to ClickObject.OnIntersClick.
        ClickObject.OnIntersClick(SaveLoadManager.getLevel().ToString());
    }
    public void OnMusic()
    {
        // Flips volume around 1: 1 becomes 0, 0.3 becomes 0.7.
        Music.GetComponent<AudioSource>().volume = 1 - Music.GetComponent<AudioSource>().volume;

        if (Music.GetComponent<AudioSource>().volume < 0.5f)
        {
            // Reaches the icon through the no-ads button's parent, first child, then its first
            // child, so it depends on that hierarchy order.
            btns.btn_noAds.transform.parent.GetChild(0).GetChild(0).GetComponent<Image>().sprite = MusicIcon[1];
        }
        else
        {
            btns.btn_noAds.transform.parent.GetChild(0).GetChild(0).GetComponent<Image>().sprite = MusicIcon[0];
        }
    }
    public void openSettingsPanel()
    {
        // The background Image stays enabled until a fade-out completes, so a tap during that fade
        // opens the panel again.
        setActivePanel(panels.pnl_settings, !panels.pnl_settings.GetComponent<Image>().enabled);
    }
    public void closeSettingsPanel()
    {
        setActivePanel(panels.pnl_settings, false);
    }
    public void openContinuePanel()
    {
        // Bar and text are reset to ten before the panel fades in and the countdown starts.
        imgs.img_continueCountDownBar.fillAmount = 1f;
        txts.txt_timer.text = "10";
        setActivePanel(panels.pnl_continue, true, 0.9f);
        startTimer();
        ClickObject.OnIntersClick(SaveLoadManager.getLevel().ToString());
    }
    public void openRatePanel()
    {
        setActivePanel(panels.pnl_rate, true);
    }
    public void closeRatePanel()
    {
        setActivePanel(panels.pnl_rate, false);
    }
    public void openEndGamePanel()
    {
        setActivePanel(panels.pnl_gameEnd, true);
    }
    public void closeEndGamePanel()
    {
        setActivePanel(panels.pnl_gameEnd, false);
        GameManager.instance.resetGame(false);
        GameManager.instance.SubmitAfterEndGame();
    }
    private void startTimer()
    {
        StartCoroutine("countDownForContinue");
    }
    IEnumerator countDownForContinue()
    {
        // Drains the bar from 1 to 0 over ten seconds while the text counts down separately.
        StartCoroutine(imgs.img_continueCountDownBar.fillRateCoroutine(1f, 0f, 10));
        // Realtime waits keep the countdown at real seconds while timeScale is 0.2; the text reads
        // 9 after one second and 0 after ten.
        yield return new WaitForSecondsRealtime(1f);
        for (int i = 9; i >= 0; i--)
        {
            txts.txt_timer.text = i.ToString();
            // The countdown stops once the game is running again.
            if (GameManager.isRunning)
                break;
            if (i == 0)
            {
                yield return new WaitForSecondsRealtime(0.2f);
                // closeContinuePanel calls StopAllCoroutines, which also ends this coroutine.
                closeContinuePanel(false);
            }
            yield return new WaitForSecondsRealtime(1f);
        }
    }
    public void toggleVibration(Slider slider)
    {
        // Vibration is on only with the slider at its maximum; the crossed-out line image shows
        // while it is off.
        bool val = Mathf.Approximately(slider.value, slider.maxValue);
        SaveLoadManager.setVibrationStatus(val);
        imgs.img_vibrationLine.gameObject.SetActive(!val);
        // The setting is saved first, so this feedback vibrates only when vibration has just been
        // turned on.
        VibrationManager.Vibrate(HapticTypes.Selection);
    }
    public void toggleVibrationWithButton()
    {
        // Sets the slider opposite to the saved state: 0 when on, 1 when off.
        slds.sld_vibration.value = SaveLoadManager.vibrationActive() ? 0 : 1;
    }
    public void closeContinuePanel(bool isContinue)
    {
        // Halts the countdown, bar fill, rate request and any pending panel-fade coroutines;
        // DOTween tweens already running are not coroutines and continue.
        StopAllCoroutines();
        StopCoroutine("countDownForContinue");
        setActivePanel(panels.pnl_restart, false);
        setActivePanel(panels.pnl_continue, false);
        // If play has resumed, only the panels are hidden.
        if (GameManager.isRunning)
            return;
        // Declining resets at once; continuing waits 0.2 real seconds, then calls resetGame(true).
        if (!isContinue)
            GameManager.instance.resetGame(false);
        else
            StartCoroutine("resetGameCoroutine");
    }
    IEnumerator resetGameCoroutine()
    {
        yield return new WaitForSecondsRealtime(0.2f);
        GameManager.instance.resetGame(true);
    }
    public void closeRestartPanel()
    {
        setActivePanel(panels.pnl_restart, false);
        GameManager.instance.resetGame(false);
    }
    public void SwapRatePopupObjects(bool isReview)
    {
        // Review mode shows submit, the input field and review text; otherwise the rate button and
        // rate text.
        btns.btn_submit.gameObject.SetActive(isReview);
        btns.btn_rate.gameObject.SetActive(!isReview);
        inps.inp_review.text = string.Empty;
        inps.inp_review.gameObject.SetActive(isReview);
        txts.txt_rate.gameObject.SetActive(!isReview);
        txts.txt_review.gameObject.SetActive(isReview);
        // Both buttons start disabled whichever mode is shown.
        btns.btn_submit.interactable = false;
        btns.btn_rate.interactable = false;
    }
}
