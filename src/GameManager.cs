using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static GameManager instance;
    public static bool isRunning;
    public static bool isContinueUsed;

    public UIManager uiManager;
    public LevelGenerator levelGenerator;
    public CameraController cameraController;

    private Vector3 playerStartPosition;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        playerStartPosition = levelGenerator.playerController.transform.position;
    }

    /// <summary>
    /// Opens the start menu with the hand animation; a swipe on the touch panel closes it.
    /// </summary>
    public void FirstLaunchProcess()
    {
        uiManager.handAnimation.SetActive(true);
        uiManager.setActivePanel(uiManager.panels.pnl_menu, true);
    }

    public void StartGame()
    {
        isRunning = true;
        uiManager.startGameAnim();
    }

    /// <summary>
    /// The player touched an enemy of the given row. The continue offer comes once a level.
    /// </summary>
    public void GameOver(int row)
    {
        if (!isRunning)
            return;
        isRunning = false;
        LevelGenerator.gameOverLine = row;
        uiManager.gamOverAnimation(() =>
        {
            if (isContinueUsed)
                uiManager.openRestartPanel();
            else
                uiManager.openContinuePanel();
        });
    }

    public void LevelCompleted()
    {
        if (!isRunning)
            return;
        isRunning = false;
        SaveLoadManager.increaseLevel();
        uiManager.openEndGamePanel();
    }

    /// <summary>
    /// Rebuilds the level and puts the player back. On a continue the bar keeps the fill it had at
    /// game over and only the rows above the lost one are built.
    /// </summary>
    public void resetGame(bool isContinue)
    {
        isRunning = false;
        isContinueUsed = isContinue;
        uiManager.speedUpTimer();
        uiManager.alreadyFilled = isContinue ? uiManager.imgs.img_bar.fillAmount : 0f;
        uiManager.resetFillAmount();
        uiManager.closePercentageTexts();
        levelGenerator.destroyLevel();
        levelGenerator.playerController.transform.position = playerStartPosition;
    }

    /// <summary>
    /// Reports the finished level to Play Games.
    /// </summary>
    public void SubmitAfterEndGame()
    {
        Social.ReportScore(SaveLoadManager.getLevel() - 1, GPGSIds.event_1, success =>
        {
            Debug.Log("Level report " + (success ? "sent" : "failed"));
        });
    }
}
