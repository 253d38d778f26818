/*
 * Each frame, scans the game controller's growers and records the nearest one and its distance.
 * The distance is measured from a point fixed relative to this object at Start, and other
 * components read the two resulting properties.
 */
using UnityEngine;

public class ClosestMound : MonoBehaviour
{
    [SerializeField]
    private GameController GameController;

    private const float BaseAdjustment = 0.95f;

    private Vector3 baseOffset;

    private void Start()
    {
        var bounds = this.GetComponent<SpriteRenderer>().bounds;
        // The measuring point is the sprite's horizontal centre at 95% of its top y coordinate.
        // Storing it as baseOffset keeps that point relative to the transform as the object moves.
        var pos = new Vector3(bounds.center.x, bounds.max.y * BaseAdjustment);

        this.baseOffset = transform.position - pos;
    }

    private void Update()
    {
        this.FindClosestMound();
    }

    public GanjaGrower GanjaGrower { get; private set; }

    public float DistanceToMound { get; private set; }

    private void FindClosestMound()
    {
        // With no growers, GanjaGrower stays null and DistanceToMound stays float.MaxValue, which
        // reads as out of range for any finite threshold.
        var minDistance = float.MaxValue;
        GanjaGrower result = null;
        foreach (var mound in this.GameController.GanjaGrowers)
        {
            float distance = Vector3.Distance(
                mound.transform.position,
  transform.position - baseOffset);

            // Because the comparison is strict, a tie keeps the grower that came first in
            // enumeration order.
            if (distance < minDistance)
            {
                minDistance = distance;
                result = mound;
            }
        }

        this.GanjaGrower = result;
        this.DistanceToMound = minDistance;
    }
}
