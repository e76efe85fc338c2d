/*
 * Collects the scene's HCDecoration objects at battle start and initializes them with the
 * terrain's extended bounds; in fast geometry mode, secondary ones are destroyed instead. The kept
 * list is what Deinit and GetDecorations use, and Init needs the terrain controller to exist
 * already.
 */
using System.Collections.Generic;
using UnityEngine;
using Utils;
using Utils.Quality;

public class DecorationController
{
    private List<HCDecoration> decorations;
    private bool geometryFastMode;

    public DecorationController()
    {
    }
    
    public void Init()
    {
        // Compares the integer value of the geometry quality, so values 0 and 1 turn on fast mode.
        geometryFastMode = (int)QualityController.Instance.GetGeometryQuality() <= 1;

        var areas = BattleControllers.GetTerrainController().GetExtendedTerrainBounds();

		decorations = new List<HCDecoration>();
        // Init decorator controller
        HCDecoration[] objs = Object.FindObjectsOfType<HCDecoration>();

        for (int i = 0, count = objs.Length; i < count; ++i)
        {
            HCDecoration decor = objs[i];
            if (decor.secondatyObject && geometryFastMode)
            {
                // Destroyed secondary decorations are never added to the list, so they get neither
                // Init nor Deinit.
                Object.Destroy(decor.gameObject);
            }
            else
            {
				decorations.Add(decor);
                decor.Init(areas);
            }
        }
    }

    public void Deinit()
    {
        HCDecoration[] objs = Object.FindObjectsOfType<HCDecoration>();
        
        // Walks the list built in Init, so only the decorations kept there are deinitialized.
        foreach(HCDecoration decor in decorations)
        {
            decor.Deinit();
        }
    }

    public List<HCDecoration> GetDecorations()
    {
        return decorations;
    }
}
