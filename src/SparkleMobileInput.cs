/*
 * Tracks up to five touches each frame and turns them into simple gestures. Positions and start
 * positions sit in two five-entry lists indexed by touch order; one touch sets fingerMove, two
 * touches compare their current distance with their starting distance to set pinchIn or pinchOut,
 * and no touches clear all three flags.
 */
using UnityEngine;
using System.Collections.Generic;

public class SparkleMobileInput : MonoBehaviour
{
    public static SparkleMobileInput instance;

    public List<Vector2> touchesPosition = new List<Vector2>();
    public List<Vector2> touchesStartPosition = new List<Vector2>();

    public Vector2 touchInputPosition = Vector2.zero;

    public bool pinchIn = false;
    public bool pinchOut = false;
    public bool fingerMove = false;

    void OnEnable()
    {
        instance = this;
        // Both lists are filled to five entries so Update can index touches 0 to 4 directly.
        for (int i = 0; i < 5; i++)
        {
            touchesPosition.Add(Vector2.zero);
            touchesStartPosition.Add(Vector3.zero);
        }
    }

    void Update()
    {
         
        Touch[] tTouches = Input.touches;

        // Touches beyond the fifth are ignored.
        int tsize = Mathf.Clamp(tTouches.Length, 0, 5);     //bugfix for correct range of current touches.

        if (tsize > 0)
        {
            for (int i = 0; i < tsize; i++)
            {
                touchesPosition[i] = tTouches[i].position;
                if (!UICamera.hoveredObject)
                    touchInputPosition = tTouches[i].position;
                if (tTouches[i].phase == TouchPhase.Began)
                {
                    touchesStartPosition[i] = tTouches[i].position;
                }
            }

            // With three or more touches none of the gesture flags change.
            if (tTouches.Length == 1)
            {
                fingerMove = true;
                pinchIn = false;
                pinchOut = false;
            }

            if (tTouches.Length == 2)
            {
                fingerMove = false;
                float distanceNow = Vector3.Distance(touchesPosition[0], touchesPosition[1]);
                float distanceAtStart = Vector3.Distance(touchesStartPosition[0], touchesStartPosition[1]);

                // A 100-pixel margin: with 200 pixels between the start points, 320 now sets
                // pinchOut, 90 sets pinchIn, and 150 leaves both flags as they were.
                if (distanceNow > (distanceAtStart + 100))
                {
                    pinchOut = true;
                    pinchIn = false;
                }
                else if (distanceNow < (distanceAtStart - 100))
                {
                    pinchOut = false;
                    pinchIn = true;
                }
            }
        }
        else
        {
            fingerMove = false;
            pinchIn = false;
            pinchOut = false;
        }
    }
}
