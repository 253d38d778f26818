/*
 * Each frame, reads the sibling ClosestMound to decide whether the player is within
 * MaxDistanceToMound of a mound, and exposes both that result and the mound. It moves a single,
 * lazily created highlight onto that mound or hides it.
 */
using UnityEngine;

[RequireComponent(typeof(ClosestMound))]
public class MoundSelector : MonoBehaviour
{
    [SerializeField]
    private float MaxDistanceToMound = 0.15f;

    [SerializeField]
    private GameObject MoundHighlightPrefab;

    private ClosestMound closest;

    private GameObject highlightInstance;

    private void Start()
    {
        // RequireComponent guarantees that ClosestMound is present on this object.
        this.closest = this.GetComponent<ClosestMound>();

        // This call also forces the highlight to exist, hidden, before the first frame.
        this.DisableHighlight();
    }

    private void Update()
    {
        // Reads ClosestMound's last result, which may come from the previous frame because the
        // Update order between components is not fixed by default. With no mounds the distance is
        // float.MaxValue, so that case counts as out of range.
        if (this.closest.DistanceToMound < this.MaxDistanceToMound)
        {
            this.InRangeOfMound = true;
            this.HighlightMound(this.closest.GanjaGrower);
        }
        else
        {
            this.InRangeOfMound = false;
            this.DisableHighlight();
        }
    }

    public bool InRangeOfMound { get; private set; }

    public GanjaGrower GanjaGrower => this.closest.GanjaGrower;

    private GameObject HighlightInstance
    {
        get
        {
            // The highlight is recreated whenever the instance is missing, including after it was
            // destroyed along with a mound it was parented to.
            if (this.highlightInstance == null)
            {
                this.highlightInstance = Instantiate(this.MoundHighlightPrefab);
            }

            return this.highlightInstance;
        }
    }

    private void HighlightMound(GanjaGrower mound)
    {
        if (mound == null)
            return;

        this.EnableHighlight();
        // Reparenting ties the highlight's lifetime to the mound it currently marks.
        this.HighlightInstance.transform.SetParent(mound.transform);
        this.HighlightInstance.transform.position = mound.transform.position;
    }

    private void DisableHighlight()
    {
        this.HighlightInstance.SetActive(false);
    }

    private void EnableHighlight()
    {
        this.HighlightInstance.SetActive(true);
    }
}
