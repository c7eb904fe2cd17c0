using UnityEngine;

public class ColorSwap : MonoBehaviour
{
    // The colour index the player takes when passing this laser.
    public int color;

    void OnTriggerEnter(Collider other)
    {
        LevelGenerator levelGenerator = GameManager.instance.levelGenerator;
        if (other.gameObject != levelGenerator.playerController.gameObject)
            return;
        levelGenerator.playerController.setColorAndShape(levelGenerator.materials[color].color, color);
        // Lasers are named by their row; the rows below it, already passed, swap friend and enemy.
        levelGenerator.SwapFriendEnemy(gameObject.name.ToInt("row of the laser"));
    }
}
