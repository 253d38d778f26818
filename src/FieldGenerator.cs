/*
 * Builds the field of mounds from the row and column positions in Constants. Default clears any
 * earlier mounds, then instantiates the prefab at each grid point and wires each mound's
 * Pollenator to the parent GameController. The created mounds are exposed read-only through
 * Mounds.
 */
using System.Collections.Generic;
using UnityEngine;

public class FieldGenerator : MonoBehaviour
{
    [SerializeField]
    private GameObject MoundPrefab;

    private readonly List<GameObject> mounds = new List<GameObject>();

    public IEnumerable<GameObject> Mounds => this.mounds;

    /// <summary>
    /// Even rows hold two outer mounds and odd rows three inner ones, so the three rows give seven
    /// mounds.
    /// </summary>
    public void Default()
    {
        this.ClearMounds();

        for (var i = 0; i < Constants.RowYs.Length; i++)
        {
            // Rows alternate their layout by index parity, which gives a staggered grid; the x
            // list a row uses depends only on i.
            if (i % 2 == 0)
            {
                for (var x = 0; x < Constants.ColumnOuterXs.Length; x++)
                {
                    this.CreateMound().transform.position =
                        new Vector2(Constants.ColumnOuterXs[x], Constants.RowYs[i]);
                }
            }
            else
            {
                for (var x = 0; x < Constants.ColumnInnerXs.Length; x++)
                {
                    this.CreateMound().transform.position =
                        new Vector2(Constants.ColumnInnerXs[x], Constants.RowYs[i]);
                }
            }
        }
    }

    private GameObject CreateMound()
    {
        // Mounds are parented to this object so they move with it, and GetComponentInParent also
        // checks this object itself before walking up the hierarchy.
        var instance = Instantiate(this.MoundPrefab, transform);
        instance.GetComponent<Pollenator>().GameController = this.GetComponentInParent<GameController>();
        this.mounds.Add(instance);

        return instance;
    }

    private void ClearMounds()
    {
        // The null check skips mounds already destroyed elsewhere, since Unity's == treats
        // destroyed objects as null. The list is cleared afterwards so no stale references remain.
        foreach (var mound in mounds)
        {
            if (mound != null)
            {
                Destroy(mound);
            }
        }

        this.mounds.Clear();
    }
}
