using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The dotted aim line: traced from the bullet toward the touch, bounced off the side walls, up to the
/// first bubble met. Super aim (isAim) draws it much longer and previews what the shot would take.
/// </summary>
public class ArrowController : MonoBehaviour
{
    public bool isAim;
    public int currentID;
    /// <summary>
    /// Dot looks by currentID (bubble id - 1; 4 for a power); the last one serves any higher id.
    /// </summary>
    public Sprite[] dotSprites;
    public float dotSpacing = 0.3f;
    public float lineLength = 4f;
    public float aimLineLength = 30f;
    /// <summary>
    /// Range of a bubble centre between the walls, from the board.
    /// </summary>
    public float minX;
    public float maxX;

    public List<Vector3> points = new List<Vector3>();
    public List<BubbleHolder> previewBubbles = new List<BubbleHolder>();

    private const float STEP = 0.05f;
    private BubbleBoard board;
    private ShootController shootController;
    private List<SpriteRenderer> dots = new List<SpriteRenderer>();
    private Vector3 lastTarget;
    private Vector3 lastFrom;
    private bool shown;

    void Start()
    {
        board = FindObjectOfType<BubbleBoard>();
        shootController = FindObjectOfType<ShootController>();
        minX = board.transform.position.x;
        maxX = minX + 11.5f * BubbleHolder.BUBBLE_RADIUS;
    }

    public void EnableAim()
    {
        isAim = true;
        if (shown)
        {
            ChangePosition(lastTarget, lastFrom);
        }
    }

    /// <summary>
    /// Hides the preview; the super aim itself stays on (the next bullet re-enables it).
    /// </summary>
    public void DisableAim()
    {
        previewBubbles.Clear();
        if (shown)
        {
            Draw();
        }
    }

    public void UpdateDotColor(Bubble bubble)
    {
        Colored.Color color = bubble.GetColor();
        UpdateArrow(bubble, color != Colored.NONE ? (int)color - 1 : 4);
    }

    public void UpdateArrow(Bubble bubble, int id)
    {
        currentID = id;
        if (shown)
        {
            Draw();
        }
    }

    public void ChangePosition(Vector3 target, Vector3 from)
    {
        lastTarget = target;
        lastFrom = from;
        shown = true;
        Trace(from, target - from, isAim ? aimLineLength : lineLength);
        previewBubbles.Clear();
        if (isAim)
        {
            Preview(points[points.Count - 1]);
        }
        Draw();
    }

    public void Hide()
    {
        shown = false;
        points.Clear();
        previewBubbles.Clear();
        Draw();
    }

    private void Trace(Vector3 from, Vector3 direction, float length)
    {
        points.Clear();
        points.Add(from);
        Vector2 dir = ((Vector2)direction).normalized;
        float top = board.transform.position.y;
        Vector3 p = from;
        for (float travelled = 0f; travelled < length; travelled += STEP)
        {
            p = p + (Vector3)(dir * STEP);
            if (p.x < minX || p.x > maxX)
            {
                float wall = p.x < minX ? minX : maxX;
                p = new Vector3(2f * wall - p.x, p.y, p.z);
                dir = new Vector2(-dir.x, dir.y);
                points.Add(new Vector3(wall, p.y, p.z));
            }
            if (p.y >= top || board.MeetAnyBubble(p))
            {
                break;
            }
        }
        points.Add(p);
    }

    /// <summary>
    /// What the loaded bullet would take if it landed where the line ends: at the ceiling, the top
    /// cell below; else the free cell nearest the end beside the bubble met.
    /// </summary>
    private void Preview(Vector3 end)
    {
        BubbleHolder bullet = shootController.GetLoadedBubble();
        Position cell = null;
        if (end.y >= board.transform.position.y)
        {
            float column = (end.x - board.transform.position.x) / BubbleHolder.BUBBLE_RADIUS;
            cell = new Position(Mathf.Min(11, Mathf.Max(0, Mathf.RoundToInt(column))), 0);
        }
        else
        {
            BubbleHolder met = null;
            float best = float.PositiveInfinity;
            foreach (BubbleHolder holder in board.getBubbleList())
            {
                if (holder != null && Vector3.Distance(holder.transform.position, end) < best)
                {
                    best = Vector3.Distance(holder.transform.position, end);
                    met = holder;
                }
            }
            if (met != null)
            {
                cell = board.GetNearestBallPosition(end, met);
            }
        }
        if (bullet == null || cell == null)
        {
            return;
        }
        List<BubbleHolder> around = new List<BubbleHolder>();
        foreach (Position position in cell.AllAround())
        {
            BubbleHolder neighbour = board.getBubbleList().Find(h => h != null && h.Position.Equals(position));
            if (neighbour != null)
            {
                around.Add(neighbour);
            }
        }
        // Link and place the bullet there for the emulation only, then undo it with the kill marks
        // the powers' emulation leaves on the board.
        List<BubbleHolder> ownLinks = bullet.linkedBubbles;
        Position ownPosition = bullet.Position;
        List<BubbleHolder> marked = board.getBubbleList().FindAll(h => h != null && h.markedToKill);
        bullet.linkedBubbles = around;
        bullet.Position = cell;
        around.ForEach(h => h.linkedBubbles.Add(bullet));
        List<BubbleHolder> taken = new AimImpact(bullet, board.getBubbleList()).KillListEmulation();
        around.ForEach(h => h.linkedBubbles.Remove(bullet));
        board.getBubbleList().ForEach(h =>
        {
            if (h != null)
            {
                h.markedToKill = marked.Contains(h);
            }
        });
        bullet.linkedBubbles = ownLinks;
        bullet.Position = ownPosition;
        foreach (BubbleHolder holder in taken)
        {
            if (holder != bullet && !previewBubbles.Contains(holder))
            {
                previewBubbles.Add(holder);
            }
        }
    }

    /// <summary>
    /// Dots at equal spacing along the traced line.
    /// </summary>
    private void Draw()
    {
        int used = 0;
        float next = 0f;
        float start = 0f;
        for (int i = 1; i < points.Count; i++)
        {
            float segment = Vector3.Distance(points[i - 1], points[i]);
            for (; segment > 0f && next <= start + segment; next += dotSpacing)
            {
                PlaceDot(used++, Vector3.Lerp(points[i - 1], points[i], (next - start) / segment));
            }
            start += segment;
        }
        for (int i = used; i < dots.Count; i++)
        {
            dots[i].gameObject.SetActive(false);
        }
    }

    private void PlaceDot(int index, Vector3 position)
    {
        if (index == dots.Count)
        {
            GameObject dot = new GameObject("Dot");
            dot.transform.SetParent(transform);
            dots.Add(dot.AddComponent<SpriteRenderer>());
        }
        SpriteRenderer renderer = dots[index];
        renderer.gameObject.SetActive(true);
        renderer.transform.position = position;
        if (dotSprites != null && dotSprites.Length > 0)
        {
            renderer.sprite = dotSprites[Mathf.Min(currentID, dotSprites.Length - 1)];
        }
    }
}
