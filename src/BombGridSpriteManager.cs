/*
 * Controls the tile sprites of a bomb preview. Awake caches every child, hides its sprite and
 * deactivates the whole object. SetSprites later shows only the tiles whose world position lies
 * strictly inside the grid's border.
 */
using UnityEngine;

public class BombGridSpriteManager : MonoBehaviour {

    Transform[] tiles;

    void Awake()
    {
        tiles = new Transform[transform.childCount];
        for (int i = 0; i < transform.childCount; i++ )
        {
            tiles[i] = transform.GetChild(i);
            tiles[i].GetComponent<SpriteRenderer>().enabled = false;
        }
        gameObject.SetActive(false);
    }

	// Update is called once per frame
	void Update () {
	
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
        // Positions are world coordinates compared with grid sizes. With 8 columns, x must be
        // above 0 and below 7, so integer x from 1 to 6 shows and the outer ring stays hidden.
        if(pos.x < PuzzleGrid.instance.columns_number-1 &&
            pos.x > 0 &&
            pos.y < PuzzleGrid.instance.rows_number-1 &&
            pos.y > 0) {
                obj.GetComponent<SpriteRenderer>().enabled = true; 
            } else {
                obj.GetComponent<SpriteRenderer>().enabled = false; 
            }
    }
}
