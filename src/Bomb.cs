/*
 * Shows an animated bomb on a maze block. Once its animation stops, it opens every wall between
 * that block and its existing neighbours, then destroys itself. PlaceBomb must run first, because
 * Update reads the block it stores.
 */
using UnityEngine;

public class Bomb : MonoBehaviour {
    public UISpriteAnimation anim;
    public UISprite sprite;
    MazeBlockBehavior current = null;
    /// <summary>
    /// Limits the wall clearing to the first frame the animation is seen stopped; any later frame
    /// returns before touching walls.
    /// </summary>
    bool once = true;
    public void SetSize(int size)
    {
        sprite.width = sprite.height = size;
    }
    public void PlaceBomb(MazeBlockBehavior block)
    {
        sprite.enabled = true;
        anim.enabled = true;
        anim.ResetToBeginning();
        transform.position = block.transform.position;
        current = block;
    }
    // Update is called once per frame
    void Update()
    {

        if (anim.isPlaying == false)
        {
            if (once)
                once = false;
            else
                return;

            // A side is opened only when a neighbour exists, so the maze's outer walls stay. Both
            // the block's flag and the neighbour's opposite flag are cleared so the passage agrees
            // from either side.
            if (current.TopBlock != null)
            {
                current.wallTop = false;
                current.TopBlock.wallBottom = false;

                // Wall objects may be missing on either side, so each one is hidden only if
                // present.
                if (current.top != null)
                    current.top.gameObject.SetActive(false);

                if (current.TopBlock.bottom != null)
                    current.TopBlock.bottom.gameObject.SetActive(false);
            }

            if (current.BottomBlock != null)
            {
                current.wallBottom = false;
                current.BottomBlock.wallTop = false;

                if (current.bottom != null)
                    current.bottom.gameObject.SetActive(false);

                if (current.BottomBlock.top != null)
                    current.BottomBlock.top.gameObject.SetActive(false);
            }

            if (current.LeftBlock != null)
            {
                current.wallLeft = false;
                current.LeftBlock.wallRight = false;

                if (current.left != null)
                    current.left.gameObject.SetActive(false);

                if (current.LeftBlock.right != null)
                    current.LeftBlock.right.gameObject.SetActive(false);
            }

            if (current.RightBlock != null)
            {
                current.wallRight = false;
                current.RightBlock.wallLeft = false;

                if (current.right != null)
                    current.right.gameObject.SetActive(false);

                if (current.RightBlock.left != null)
                    current.RightBlock.left.gameObject.SetActive(false);
            }

            Destroy(gameObject);
        }
    }
}
