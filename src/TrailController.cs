/*
 * Moves a trail object along a path that repeats. MoveTrail splits listPoint so that no gap is
 * over 0.5 units, turns the points into offsets from the first one, and replays those offsets from
 * the path's end, one point per frame. Each new pass starts at the last point reached. When the
 * object crosses the left or right viewport edge, the rest of the pass is mirrored in x, and later
 * passes may run in the flipped x direction. Crossing the top or bottom edge stops the coroutine,
 * plays the fail sound and hands cleanup to GameManager. listPoint must be filled before
 * StartMoving.
 */
using System.Collections.Generic;
using UnityEngine;
using BeltezaGames;

public class TrailController : MonoBehaviour
{
    [HideInInspector]
    public bool IsMoving { get; private set; }
    private TrailRenderer trailRender;
    /// <summary>
    /// Set when a side edge mirrored the current pass. It is read and cleared after the pass to
    /// decide whether turn flips.
    /// </summary>
    private bool isReflect;
    /// <summary>
    /// Keeps one crossing from mirroring again on every frame while the object stays at or past a
    /// side edge.
    /// </summary>
    private bool isOutOfCamera;
    [HideInInspector]
    public List<Vector2> listPoint = new List<Vector2>();
    /// <summary>
    /// Viewport x of the last mirror that flipped turn, and of the latest mirror. Zero means no
    /// flip has happened yet.
    /// </summary>
    private float previousX;
    private float currentX;

    private void Start()
    {
        trailRender = GetComponent<TrailRenderer>();
    }
    public void StartMoving()
    {
        IsMoving = true;
        StartCoroutine(MoveTrail());
    }

    public void StopMovingAndDestroy()
    {
        IsMoving = false;
        // The destroy is delayed by the trail's time so the drawn trail can fade out first.
        Destroy(gameObject, trailRender.time);
    }

    System.Collections.IEnumerator MoveTrail()
    {
        // Works on a copy, so the inserts below leave listPoint unchanged.
        List<Vector2> currentList = ListCopyOf(listPoint);
        for (int i = 1; i < currentList.Count; i++)
        {
            float distance = (currentList[i] - currentList[i - 1]).magnitude;
            if (distance > 0.5f)
            {
                // Inserts the midpoint, then steps i back so the new, shorter gap is checked
                // again. For example, a 1.2-unit gap ends as four gaps of 0.3 units.
                currentList.Insert(i, (currentList[i] + currentList[i - 1]) / 2);
                i--;
            }
        }

        List<float> listDistanceX = new List<float>();
        List<float> listDistanceY = new List<float>();
        // Needs at least one point in listPoint.
        Vector2 fixedPoint = currentList[0];
        for (int i = 1; i < currentList.Count; i++)
        {
            // The x offset is stored negated (first minus point) while y is point minus first.
            // Subtracting x back later restores the path's own x direction.
            float distanceX = fixedPoint.x - currentList[i].x;
            float distanceY = currentList[i].y - fixedPoint.y;
            listDistanceX.Add(distanceX);
            listDistanceY.Add(distanceY);
        }

        List<Vector2> movingList = new List<Vector2>();
        Vector2 startPoint = currentList[currentList.Count - 1];
        for (int i = 0; i < listDistanceX.Count; i++)
        {
            // For a path from (0,0) to (1,2), the next pass starting at (1,2) reaches (2,4).
            Vector2 vect = new Vector2(startPoint.x - listDistanceX[i], startPoint.y + listDistanceY[i]);
            movingList.Add(vect);
        }

        // Either 1 or -1. It multiplies the x offsets of each new pass, and -1 mirrors that pass
        // horizontally.
        int turn = 1;
        while (true)
        {
            for (int i = 0; i < movingList.Count; i++)
            {
                if(!IsMoving)
                {
                    yield break;
                }
                if(GameManager.Instance.GameState == GameState.FinishLevel)
                {
                    Destroy(gameObject, trailRender.time);
                    yield break;
                }
                transform.position = movingList[i];
                // Mirrors only on entering the out-of-view state. The state is refreshed by
                // CheckOutOfCamera each frame.
                if(IsReflect() && !isOutOfCamera)
                {
                    currentX = Camera.main.WorldToViewportPoint(transform.position).x;
                    isReflect = true;
                    isOutOfCamera = true;
                    float fixedPointX = movingList[i].x;
                    for (int j = i + 1; j < movingList.Count; j++)
                    {
                        // Reflects each remaining point about the x where the edge was hit, so x
                        // becomes 2*fixedPointX - x.
                        float reflectedDistanceX = (fixedPointX - movingList[j].x) * 2;
                        movingList[j] = new Vector2(movingList[j].x + reflectedDistanceX, movingList[j].y);
                    }
                }
                
                CheckOutOfCamera();

                yield return null;
            }
            Vector2 lastPoint = movingList[movingList.Count - 1];

            movingList.Clear();
            movingList.Add(lastPoint);

            if(isReflect)
            {
                isReflect = false;
                // Flips on the first mirror, or when this mirror's viewport x is more than 0.5
                // from the last flip, meaning the other side edge. A repeat on the same side keeps
                // turn as it is.
                if(previousX == 0 || Mathf.Abs(currentX - previousX) > 0.5)
                {
                    previousX = currentX;
                    turn *= -1;
                }
                
            }
            for (int i = 0; i < listDistanceX.Count; i++)
            {
                Vector2 vect = new Vector2(lastPoint.x - turn * listDistanceX[i], lastPoint.y + listDistanceY[i]);
                movingList.Add(vect);
            }
        }
    }

    List<Vector2> ListCopyOf(List<Vector2> givenList)
    {
        List<Vector2> tempList = new List<Vector2>();

        for(int i = 0; i < givenList.Count; i++)
        {
            tempList.Add(givenList[i]);
        }
        return tempList;
    }


    void CheckOutOfCamera()
    {
        Vector3 screenPos = Camera.main.WorldToViewportPoint(transform.position);
        if(screenPos.x >= 1.0f || screenPos.x <= 0.0f)
        {
            isOutOfCamera = true;
        }
        else
        {
            isOutOfCamera = false;
        }
    }
    bool IsReflect()
    {
        Vector3 screenPos = Camera.main.WorldToViewportPoint(transform.position);
        if(screenPos.x >= 1.0f || screenPos.x <= 0.0f)
        {
            return true;
        }
        else if (screenPos.y >= 1.0f || screenPos.y <= 0.0f)
        {
            // Top or bottom edge: stops MoveTrail and every other coroutine on this object, and
            // returns false so no mirroring happens.
            StopAllCoroutines();
            SoundManager.Instance.PlaySound(SoundManager.Instance.fail, true, 1f);
            GameManager.Instance.DestroyCurrentTrail();
            GameManager.Instance.ForceActiveAllColoredDot();
            return false;
        }
        return false;
    }
}
