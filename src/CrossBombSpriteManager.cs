/*
 * Controls the tile sprites of a cross-bomb preview. Awake caches the children, hides their
 * sprites and deactivates the object. SetSprites enables only the tiles lying strictly inside the
 * grid's outer border.
 */
using UnityEngine;

public class CrossBombSpriteManager : MonoBehaviour {

    Transform[] tiles;

    public PuzzlePieceContainer container;

    void Awake()
    {
        tiles = new Transform[transform.childCount];
        for (int i = 0; i < transform.childCount; i++)
        {
            tiles[i] = transform.GetChild(i);
            tiles[i].GetComponent<SpriteRenderer>().enabled = false;
        }
        gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetSprites()
    {
        for (int i = 0; i < tiles.Length; i++)
        {
            CheckBounds(tiles[i].transform.position, tiles[i].gameObject);
        }
    }

    void CheckBounds(Vector3 pos, GameObject obj)
    {
        // With 6 rows, y must be above 0 and below 5. A tile at y 0 or y 5 on the edge row is
        // hidden, so only inner cells show.
        if (pos.x < PuzzleGrid.instance.columns_number - 1 &&
            pos.x > 0 &&
            pos.y < PuzzleGrid.instance.rows_number - 1 &&
            pos.y > 0)
        {
            obj.GetComponent<SpriteRenderer>().enabled = true;
        }
        else
        {
            obj.GetComponent<SpriteRenderer>().enabled = false;
        }
    }

}
