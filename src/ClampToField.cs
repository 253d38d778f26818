/*
 * Keeps this object's sprite inside the field sprite's bounds. Start caches the field's world
 * bounds and half of this sprite's size, and LateUpdate clamps the position after the frame's
 * movement has been applied.
 */
using UnityEngine;

public class ClampToField : MonoBehaviour
{
    [SerializeField]
    private Transform Field;

    private Bounds fieldBounds;
    private float offsetWidth;
    private float offsetHeight;

    private void Start()
    {
        var fieldSprite = this.Field.GetComponent<SpriteRenderer>().bounds;
        var farmerSprite = this.transform.GetComponent<SpriteRenderer>().bounds;

        this.fieldBounds = fieldSprite;
        // The half-size insets keep the whole sprite inside the field. For example, a field
        // spanning x -4..4 and a sprite 1 wide give a centre range of -3.5..3.5. The bounds are
        // cached only once, so later changes to the field are not picked up.
        this.offsetWidth = farmerSprite.size.x / 2;
        this.offsetHeight = farmerSprite.size.y / 2;
    }

    private void LateUpdate()
    {
        Vector3 viewPos = this.transform.position;

        viewPos.x = Mathf.Clamp(
            viewPos.x,
            this.fieldBounds.min.x + offsetWidth,
            this.fieldBounds.max.x - offsetWidth);

        viewPos.y = Mathf.Clamp(
            viewPos.y,
            this.fieldBounds.min.y + offsetHeight,
            this.fieldBounds.max.y - offsetHeight);

        this.transform.position = viewPos;
    }
}
