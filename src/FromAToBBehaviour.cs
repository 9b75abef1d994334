/*
 * Moves the object through its list of points in a loop, starting from its own position, tweening
 * each leg at a constant speed and starting the next leg when one completes. After the last point
 * it either jumps back to the start or, with comeBackSameWay, follows the route in reverse.
 */
using System.Collections.Generic;
using UnityEngine;

public class FromAToBBehaviour : MonoBehaviour
{
    public bool comeBackSameWay;
    public float delay;

    public List<Vector3> points = new List<Vector3>();
    private List<Vector3> originalPoints = new List<Vector3>();
    public float speed = 10f;
    
    void Start() {
        points.Insert(0, transform.position);
        originalPoints.AddRange(points);

        if (delay > 0) {
            LeanTween.delayedCall(delay, () => {
                GoToNextPoint();
            });
        }
        else GoToNextPoint();
    }

    private void GoToNextPoint() {
        // When only the current point is left, the list is refilled. Without comeBackSameWay it
        // uses the original order and teleports to the start; with it, the stored order is
        // reversed, so A,B,C becomes C,B,A on the way back.
        if (points.Count - 1 == 0) {

            if (!comeBackSameWay) points.Clear();
            else originalPoints.Reverse();
            points.AddRange(originalPoints);
            transform.position = points[0];
        }

        points.RemoveAt(0);
        
        transform.LookAt(points[0]);
        
        float distance = Vector3.Distance(transform.position, points[0]);
        // Duration is distance over speed, so 20 units at speed 10 take 2 s.
        LeanTween.moveLocal(this.gameObject, points[0], distance / speed).setOnComplete(GoToNextPoint);

    }
}
