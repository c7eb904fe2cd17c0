/*
 * Turns the player's contacts into game results: an Enemy ends the run at its row, and the finish
 * line completes the level.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public void setColorAndShape(Color color, int index)
    {
        GetComponent<MeshRenderer>().material.color = color;
    }

    /// <summary>
    /// GameOver returns early once isRunning is false, so a second enemy touched in the same run
    /// changes nothing.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        // Obstacles are named by their row.
        if (collision.gameObject.CompareTag("Enemy"))
            GameManager.instance.GameOver(collision.gameObject.name.ToInt("row of the enemy hit"));
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject == GameManager.instance.levelGenerator.finishLine)
            GameManager.instance.LevelCompleted();
    }
}
