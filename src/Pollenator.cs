/*
 * Places a pollination zone instance on its mound and reports which plants that zone reaches.
 * MatureFemalePlantsInRange filters the game controller's growers for unfertilized mature females
 * and keeps those whose sprite centre lies inside the zone sprite's bounds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Pollenator : MonoBehaviour
{
    [SerializeField]
    private GameObject PollenationZonePrefab;

    private GameController gameController;

    private GameObject pollenationZone;

    private void Start()
    {
        this.pollenationZone = Instantiate(this.PollenationZonePrefab, transform);
        this.pollenationZone.transform.position = transform.position;
    }

    /// <summary>
    /// This property is write-only. FieldGenerator sets it when it creates each mound, and it must
    /// be set before MatureFemalePlantsInRange runs.
    /// </summary>
    public GameController GameController
    {
        set => this.gameController = value;
    }

    public List<GameObject> MatureFemalePlantsInRange()
    {
        var matureFemales = new List<GameObject>();
        // The zone is tested as the axis-aligned world bounds of its sprite, so it acts as a
        // rectangle whatever the sprite's shape.
        var zone = this.pollenationZone.GetComponent<SpriteRenderer>().bounds;

        var growers = this.gameController.GanjaGrowers.Where(
            x => x.HasGanja && x.GanjaGrowthStage == GrowthStage.Mature && x.GanjaSex == Sex.Female && !x.GanjaIsFertilized);

        foreach (var grower in growers)
        {
            // The test uses the centre of the mound's own SpriteRenderer, not the plant sprite.
            var center = grower.GetComponent<SpriteRenderer>().bounds.center;

            if (zone.Contains(center))
            {
                matureFemales.Add(grower.gameObject);
            }
        }

        return matureFemales;
    }
}
