/*
 * Builds a grid of block GameObjects from maze text, sized to fit between two corner objects, and
 * answers path questions about it. Load removes the previous grid, parses the text through Maze,
 * and creates one block per cell with its wall flags and wall sprites. It then links neighbours in
 * a second pass. The start and finish properties and the distance search read the state Load
 * leaves, so Load must run before them.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 미로 파일을 읽어 칸(MazeBlockBehavior)을 만든다. mappedObject[column][row], row 0 is the top.
/// Cells are laid out between GameManager.lefttop and rightbottom: Height rows fill the area's height, and the
/// first min(Width, Height) columns are centred on x 0, so a wider (big) maze runs on to the right.
/// </summary>
public class MazeLoader : Singleton<MazeLoader>
{
    Maze current;
    MazeBlockBehavior[][] mapped;
    GameObject root;
    /// <summary>
    /// False while a load is in progress; Load clears it first and sets it only after the neighbour
    /// links are made.
    /// </summary>
    bool loadDone = false;

    public float blockSize;

    public Maze CurrentMaze { get { return current; } }

    public MazeBlockBehavior[][] mappedObject { get { return mapped; } }

    public bool IsMazeLoadDone()
    {
        return loadDone;
    }

    public MazeBlockBehavior StartBlock { get { return mapped[current.startX][current.startY]; } }

    public MazeBlockBehavior FinishBlock { get { return mapped[current.finishX][current.finishY]; } }

    public void Load(string text, GameObject lefttop, GameObject rightbottom)
    {
        loadDone = false;
        if (root != null)
        {
            // Destroying the old root takes every block and wall of the last maze with it; Unity
            // completes the destroy at the end of the frame.
            Destroy(root);
        }
        current = new Maze(text);

        Vector3 lt = lefttop.transform.localPosition;
        Vector3 rb = rightbottom.transform.localPosition;
        // Example: an area 600 wide and 400 tall with a 10x5 maze gives view 5 and sizes 120 and
        // 80, so blocks are 80; columns 0 to 4 are centred and the rest run on to the right.
        int view = Mathf.Min(current.Width, current.Height);
        blockSize = Mathf.Min((rb.x - lt.x) / view, (lt.y - rb.y) / current.Height);
        float cx = (lt.x + rb.x) / 2f;
        float cy = (lt.y + rb.y) / 2f;

        root = new GameObject("Maze");
        root.transform.SetParent(lefttop.transform.parent, false);

        mapped = new MazeBlockBehavior[current.Width][];
        for (int x = 0; x < current.Width; x++)
        {
            mapped[x] = new MazeBlockBehavior[current.Height];
            for (int y = 0; y < current.Height; y++)
            {
                GameObject go = new GameObject("Block_" + x + "_" + y);
                go.transform.SetParent(root.transform, false);
                // Row 0 is placed highest, since the position's y falls as the grid row y grows.
                go.transform.localPosition = new Vector3(cx + (x - (view - 1) / 2f) * blockSize, cy + ((current.Height - 1) / 2f - y) * blockSize, 0);

                MazeBlockBehavior block = go.AddComponent<MazeBlockBehavior>();
                // Each flag is read from the cell's own side of the text, so two neighbours share
                // one wall character and both get a flag and a sprite for it.
                block.wallTop = current.IsWall(x, y, 0, -1);
                block.wallBottom = current.IsWall(x, y, 0, 1);
                block.wallLeft = current.IsWall(x, y, -1, 0);
                block.wallRight = current.IsWall(x, y, 1, 0);
                block.top = block.wallTop ? MakeWall(go, "top", 0, 0.5f) : null;
                block.bottom = block.wallBottom ? MakeWall(go, "bottom", 0, -0.5f) : null;
                block.left = block.wallLeft ? MakeWall(go, "left", -0.5f, 0) : null;
                block.right = block.wallRight ? MakeWall(go, "right", 0.5f, 0) : null;
                mapped[x][y] = block;
            }
        }

        // Links need every block to exist, hence this second pass; blocks on the edge get null on
        // their outer sides.
        for (int x = 0; x < current.Width; x++)
        {
            for (int y = 0; y < current.Height; y++)
            {
                MazeBlockBehavior block = mapped[x][y];
                block.TopBlock = y > 0 ? mapped[x][y - 1] : null;
                block.BottomBlock = y < current.Height - 1 ? mapped[x][y + 1] : null;
                block.LeftBlock = x > 0 ? mapped[x - 1][y] : null;
                block.RightBlock = x < current.Width - 1 ? mapped[x + 1][y] : null;
            }
        }
        loadDone = true;
    }

    UISprite MakeWall(GameObject block, string side, float dx, float dy)
    {
        GameObject go = new GameObject(side);
        go.transform.SetParent(block.transform, false);
        go.transform.localPosition = new Vector3(dx * blockSize, dy * blockSize, 0);
        UISprite sprite = go.AddComponent<UISprite>();
        sprite.spriteName = "wall";
        return sprite;
    }

    /// <summary>
    /// Moves from each block to the finish through the open sides (breadth-first from the finish).
    /// </summary>
    public Dictionary<MazeBlockBehavior, int> DistanceToFinish()
    {
        Dictionary<MazeBlockBehavior, int> dist = new Dictionary<MazeBlockBehavior, int>();
        Queue<MazeBlockBehavior> queue = new Queue<MazeBlockBehavior>();
        // Example: the finish gets 0, its open neighbours 1 and theirs 2; blocks cut off from the
        // finish get no key at all.
        dist[FinishBlock] = 0;
        queue.Enqueue(FinishBlock);
        while (queue.Count > 0)
        {
            MazeBlockBehavior b = queue.Dequeue();
            foreach (MazeBlockBehavior n in OpenNeighbours(b))
            {
                if (!dist.ContainsKey(n))
                {
                    dist[n] = dist[b] + 1;
                    queue.Enqueue(n);
                }
            }
        }
        return dist;
    }

    public List<MazeBlockBehavior> OpenNeighbours(MazeBlockBehavior b)
    {
        List<MazeBlockBehavior> list = new List<MazeBlockBehavior>();
        // A side counts as open only with no wall flag and a neighbour present, so the outer edge
        // never leads out even where its wall character is missing.
        if (!b.wallTop && b.TopBlock != null) list.Add(b.TopBlock);
        if (!b.wallBottom && b.BottomBlock != null) list.Add(b.BottomBlock);
        if (!b.wallLeft && b.LeftBlock != null) list.Add(b.LeftBlock);
        if (!b.wallRight && b.RightBlock != null) list.Add(b.RightBlock);
        return list;
    }
}
