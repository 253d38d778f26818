/*
 * Keeps this object's sprite on screen. Start converts the top-right screen corner to world space
 * and caches the sprite's half extents, and LateUpdate clamps the position into a range that is
 * symmetric about the world origin.
 */
using UnityEngine;

public class ClampToScreen : MonoBehaviour
{
    private Vector2 screenDimensions;
    private float farmerWidth;
    private float farmerHeight;

    private void Start()
    {
        // The top-right pixel mapped to world space gives the positive corner, and the negative
        // corner is taken as its mirror. For example, corner (8, 4.5) with a half-width of 0.5
        // gives x in -7.5..7.5.
        this.screenDimensions = Camera.main.ScreenToWorldPoint(
            new Vector3(Screen.width, Screen.height, Camera.main.transform.position.z));

        var farmerSprite = this.transform.GetComponent<SpriteRenderer>().bounds;
        this.farmerWidth = farmerSprite.extents.x;
        this.farmerHeight = farmerSprite.extents.y;
    }

    // LateUpdate is called after Update each frame
    private void LateUpdate()
    {
        Vector3 viewPos = transform.position;

        viewPos.x = Mathf.Clamp(viewPos.x,
            -this.screenDimensions.x + farmerWidth,
            this.screenDimensions.x - this.farmerWidth);

        viewPos.y = Mathf.Clamp(viewPos.y,
            -this.screenDimensions.y + farmerHeight,
            this.screenDimensions.y - this.farmerHeight);

        transform.position = viewPos;
    }
}
