using UnityEngine;

public class Glass : MonoBehaviour
{
    // Index into levelGenerator.fracturedObstacles: the shape of this glass.
    public int glassType;

    /// <summary>
    /// The player breaks the glass: it gives way to its fractured prefab.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.GetComponent<PlayerController>() == null)
            return;
        LevelGenerator levelGenerator = GameManager.instance.levelGenerator;
        GameObject pieces = Instantiate(levelGenerator.fracturedObstacles[glassType], transform.position, transform.rotation, null);
        pieces.transform.localScale = transform.localScale;
        levelGenerator.allObstacles.Add(pieces);
        Destroy(gameObject);
    }
}
