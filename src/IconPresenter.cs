/*
 * Keeps a single icon as a child of this object, replacing any earlier one. The icon is placed
 * either at the bottom of the plant's sprite or just below the farmer's position.
 */
using UnityEngine;

public class IconPresenter : MonoBehaviour
{
    private GameObject icon;

    public void ShowIconOnPlant(GameObject iconPrefab)
    {
        if (icon != null)
        {
            Destroy(icon);
        }

        icon = Instantiate(iconPrefab, transform);

        var spriteExtentY = GetComponent<SpriteRenderer>().bounds.extents.y;
        var iconSpriteExtentY = icon.GetComponent<SpriteRenderer>().bounds.extents.y;
        // Moves the icon down by the difference in half-heights, so the bottom edges line up when
        // both sprites are centred on their transforms.
        icon.transform.position = transform.position - new Vector3(0, spriteExtentY - iconSpriteExtentY);
        icon.GetComponent<SpriteRenderer>().sortingOrder = 100;
    }

    public void ShowIconOnFarmer(GameObject iconPrefab)
    {
        if (icon != null)
        {
            Destroy(icon);
        }

        icon = Instantiate(iconPrefab, transform);
        icon.transform.position = transform.position - new Vector3(0, 0.1f);
    }
}
