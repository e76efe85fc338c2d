/*
 * Reserves non-overlapping grid areas for units on a navigation layer. Init builds a Granulator
 * for the "Default" layer: its bounding rect cut into square cells of seedSize, with mask marking
 * usable cells (1) and net holding the id of the unit that owns each cell (0 when free).
 * CalculatePosition snaps a requested world position to a cell center and claims a square of cells
 * for the unit. When that square is blocked it falls back to SearchArea's outward ring scan.
 * Markers remembers each unit's square so it is released when the same unit asks again or dies;
 * before Init runs, positions come back unchanged.
 */
using System;
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class WorldGranulationController
{
  static bool external_lib = false;

  /// <summary>
  /// Current reservation per unit id; at most one per id, since MarkRegion uses Add.
  /// </summary>
  private Dictionary<int, Marker> Markers = null;
  private Dictionary<string, Granulator> Granulators = null;
  
  public WorldGranulationController()
  {
    Granulators = new Dictionary<string, Granulator>();
    Markers = new Dictionary<int, Marker>();
  }
  
  public void CreateAndSaveData(string baseFileName, float seedSize)
  {
    if (!Application.isPlaying)
    {
      string[] surfacesNames = NavMeshBuilder.Instance.GetSurfacesNamesArray();
      foreach (string surfaceName in surfacesNames)
      {
        int surfaceIndex = Array.IndexOf<string>(surfacesNames, surfaceName);
        Collider surfaceCollider = NavMeshBuilder.Instance.surfacesObjects[surfaceIndex].GetComponent<Collider>();
      }
    }
  }
  
  
  public void Init(float seedSize)
  {
    // Builds only in play mode and when a terrain controller exists; the level name becomes the
    // base of the mask file name.
    if (Application.isPlaying)
    {
      TerrainController tCtrl = BattleControllers.GetTerrainController();
      if(tCtrl!=null)
      {
        Collider pCollider = tCtrl.GetWorldCollider();
          
        Rect rect = ContoursController.Instance.GetRealBoundingRectForNavigationLayer("Default");
        BuildSpaceNetData(rect, "Default", seedSize, Application.loadedLevelName);
      }
    }
  }
  
  public void DeInit()
  {
  }
  
  // EVENT
  private void DieReceiver(ObvoNexGameObject sender)
  {
    // Releases the dead unit's cells and stops listening for its death.
    int unitId = sender.GetId();
    
    TryUnmark(unitId);
    
    Unit u = sender.GetComponent<Unit>();
    if(u!=null)
    {
      u.DeadObserver.UnSubscribe(DieReceiver);
    }
  }
  
  private void TryUnmark(int id)
  {
    Marker m = new Marker();
    if(Markers.TryGetValue(id,out m))
    {
      // The reserved square spans radius - 1 cells on each side of the center: radius 3 at (10,
      // 10) clears columns and rows 8 to 12.
      int lx = m.x - m.radius + 1;
      int hx = m.x + m.radius - 1;
      int ly = m.y - m.radius + 1;
      int hy = m.y + m.radius - 1;
      
      for (int i = lx; i <= hx; i++)
      {
        for (int j = ly; j <= hy; j++)
        {
          m.granulator.net[i, j] = 0;
        }
      }
      
      Markers.Remove(id);
    }
  }
  
  // public methods
  public Vector3 CalculatePosition(Vector3 requestedPosition,
                                   string layer,
                                   float radius, 
                                   GameObject targetObject,
                                   GranulationResultQualityPredicate qualityPredicate = null,
                                   object userData = null)
  {
    Vector3 granulatedPosition = requestedPosition;
    
    if(Granulators.ContainsKey(layer))
    {
      Granulator gn = Granulators[layer];
      if(gn!=null)
      {
        // modifying radius
        int intRadius = 0;
        // Converts the world radius to whole cells, rounding up, with at least one: radius 2.5
        // with seedSize 1 gives 3, radius 2.0 gives 2, radius 0 gives 1.
        if (radius > 0.0f)
        {
          float realRadius = radius / gn.seedSize;
          intRadius = Mathf.FloorToInt(realRadius);
          
          float frac = realRadius - Mathf.Floor(realRadius);
          
          if(frac > Mathf.Epsilon)
          {
            intRadius++;
          }
        }
        
        
        if(intRadius < 1)
        {
          intRadius = 1;
        }
        
        
        // logic
        if(requestedPosition.x >= gn.startPosition.x &&
           requestedPosition.x <= (gn.startPosition.x + gn.dimensionX * gn.seedSize) &&
           requestedPosition.z >= gn.startPosition.y &&
           requestedPosition.z <= (gn.startPosition.y + gn.dimensionY * gn.seedSize))
        {
          
          // Only a living Unit gets a reservation; for any other object id stays -1 and the
          // requested position comes back unchanged. Alive units are subscribed to DeadObserver so
          // their cells are released on death.
          int id = -1;
          Unit unit = targetObject.GetComponent<Unit>();
          
          if(unit != null)
          {
            id = unit.GetId();
            if(unit.IsAlive())
            {
              unit.DeadObserver.Subscribe(DieReceiver);
            }
            else
            {
              id = -1;
            }
          }
          
          if(id >= 0)
          {
          
            // The grid's second axis is world z; startPosition comes from Rect.min, so its y holds
            // the z origin. Example: start x -50, seedSize 2, requested x -45.3 gives 4.7 / 2 =
            // 2.35, cell 2, center -50 + 4 + 1 = -45.
            granulatedPosition.x = (requestedPosition.x - gn.startPosition.x) / gn.seedSize;
            granulatedPosition.z = (requestedPosition.z - gn.startPosition.y) / gn.seedSize;
            
            int x = (int)granulatedPosition.x;
            int y = (int)granulatedPosition.z;
            
            granulatedPosition.x = ((float)gn.startPosition.x) + x * gn.seedSize + ((float)gn.seedSize) / 2.0f;
            granulatedPosition.z = ((float)gn.startPosition.y) + y * gn.seedSize + ((float)gn.seedSize) / 2.0f;
            
            // Drops the unit's previous square first, so it cannot block the new one and
            // MarkRegion's Dictionary.Add does not meet a duplicate key.
            TryUnmark(id);
            
            // With cell radius 3 the claimed square becomes radius 4, that is 7 by 7 cells.
            intRadius++; // for border
            
            int xOffset = 0;
            int yOffset = 0;
            
            if(IsRegionGranted(gn, x , y, intRadius, id, ref xOffset, ref yOffset))
            {
              MarkRegion(gn, x, y, intRadius, id);
            }
            else
            {
              int tx = x;
              int ty = y;
              
              // SearchArea moves tx and ty to the chosen center; when it finds none, an error is
              // logged and the snapped position is returned with no cells reserved.
              bool isAreaGranted = SearchArea(gn, ref tx, ref ty, intRadius, id, qualityPredicate, userData);
              
              if(isAreaGranted == true)
              {
                MarkRegion(gn, tx, ty, intRadius, id);
                granulatedPosition.x = ((float)gn.startPosition.x) + tx * gn.seedSize + ((float)gn.seedSize) / 2.0f;
                granulatedPosition.z = ((float)gn.startPosition.y) + ty * gn.seedSize + ((float)gn.seedSize) / 2.0f;
              }
              else
              {
                DebugExtension.LogError("ops...");
              }
            }
          }
        }
      }
    }
    
    return granulatedPosition;
  }
  
  /// <summary>
  /// Grants the square of side 2 * radius - 1 around (xPos, yPos) when it lies wholly inside the
  /// grid and every cell has mask 1 and is free or owned by id. xOffset and yOffset receive the
  /// largest column and row index, relative to the square's low corner, of any blocking cell; both
  /// stay 0 when the square leaves the grid.
  /// </summary>
  private bool IsRegionGranted(Granulator granulator, int xPos, int yPos, int radius, int id, ref int xOffset, ref int yOffset)
  {
    bool result = false;
    
    
    int offset = 0;
    
    
    xOffset = 0;
    yOffset = 0;
    
    // Keeps lx >= 0 and hx <= dimensionX - 1; for radius 4 on a 50-wide grid, xPos must be 3 to
    // 46.
    if( xPos >= (radius - 1) && 
        xPos < ((granulator.dimensionX - radius) + 1) && 
        yPos >= (radius - 1) && 
        yPos < ((granulator.dimensionY - radius) + 1))
    {
      int lx = xPos - radius + 1;
      int hx = xPos + radius - 1;
      
      int ly = yPos - radius + 1;
      int hy = yPos + radius - 1;
      
      result = true;
      
      for (int i = lx; i <= hx; i++)
      {
        for (int j = ly; j <= hy; j++)
        {
          if ((granulator.mask[i, j] != 1)
          || (granulator.net[i, j] != 0 && granulator.net[i, j] != id))
          {
            result = false;
            
            offset = i - lx;
            if ( offset > xOffset)
              xOffset = offset;
            
            offset = j - ly;
            if ( offset > yOffset)
              yOffset = offset;
            
          }
        }
      }
    }
    
    return result;
  }
  
  /// <summary>
  /// Claims the square with the same bounds as IsRegionGranted, writing id into every cell and
  /// recording a Marker; a square outside the grid is neither marked nor recorded.
  /// </summary>
  private void MarkRegion(Granulator granulator, int xPos, int yPos, int radius, int id)
  {
    if( xPos >= (radius - 1) && 
        xPos < ((granulator.dimensionX - radius) + 1) && 
        yPos >= (radius - 1) && 
        yPos < ((granulator.dimensionY - radius) + 1))
    {
      int lx = xPos - radius + 1;
      int hx = xPos + radius - 1;
      
      int ly = yPos - radius + 1;
      int hy = yPos + radius - 1;
      
      Marker m = new Marker();
      m.x = xPos;
      m.y = yPos;
      m.radius = radius;
      m.granulator = granulator;
      
      Markers.Add(id, m);
      
      for (int i = lx; i <= hx; i++)
      {
        for (int j = ly; j <= hy; j++)
        {
          granulator.net[i, j] = id;
        }
      }
    }
  }
  
  /// <summary>
  /// Steps value by offset and clamps it. limit 0 means a lower bound of 0, any other limit an
  /// upper bound of limit - 1. Returns false when clamping happened, which stops that edge from
  /// growing: with limit 50, value 49 plus 1 becomes 49 again and yields false.
  /// </summary>
  private bool CheckActual(ref int value, int limit, int offset)
  {
    bool result = true;
  
    value = value + offset;
    
    if(limit != 0)
    {
      if (value >= limit)
      {
        value = limit - 1;
        result = false;
      }
    }
    else
    {
      if (value < 0)
      {
        value = 0;
        result = false;
      }
    }
    
    return result;
  }
  
  public enum GranulationResultQuality
  {
    CURRENT_IS_BEST = 0,
    NEW_IS_BETTER = 1,
    NEW_IS_WORSE = 2
  };
  
  /// <summary>
  /// Compares the world-space cell centers (y 0) of a new candidate and the current best;
  /// NEW_IS_BETTER replaces the best, CURRENT_IS_BEST ends the search with the current best,
  /// NEW_IS_WORSE keeps looking.
  /// </summary>
  public delegate GranulationResultQuality GranulationResultQualityPredicate(Vector3 newResult,
                                                                             Vector3 currentResult,
                                                                             object userData);
  
  private bool TryToCheckResult( Granulator gn,
                                 int newXPos,
                                 int newYPos,
                                 ref int curXPos,
                                 ref int curYPos,
                                 GranulationResultQualityPredicate qualityPredicate,
                                 object userData)
  {
    GranulationResultQuality quality = GranulationResultQuality.CURRENT_IS_BEST;
    
    // The first candidate, found while current is still -1, is always stored. Without a predicate
    // it is accepted at once; with one, the search goes on so later candidates can be compared.
    if(curXPos < 0 || curYPos<0)
    {
      curXPos = newXPos;
      curYPos = newYPos;
      quality = ( qualityPredicate != null ) ? GranulationResultQuality.NEW_IS_BETTER: GranulationResultQuality.CURRENT_IS_BEST;
    }
    else
    {
      if(qualityPredicate!=null)
      {
        Vector3 v = new Vector3(gn.startPosition.x + newXPos * gn.seedSize + ((float)gn.seedSize) / 2.0f,
                                0.0f,
                                gn.startPosition.y + newYPos * gn.seedSize + ((float)gn.seedSize) / 2.0f);
        
        Vector3 current = new Vector3(gn.startPosition.x + curXPos * gn.seedSize + ((float)gn.seedSize) / 2.0f,
                                      0.0f,
                                      gn.startPosition.y + curYPos * gn.seedSize + ((float)gn.seedSize) / 2.0f);
        
        quality = qualityPredicate(v, current, userData);
        
        if(quality==GranulationResultQuality.NEW_IS_BETTER)
        {
          curXPos = newXPos;
          curYPos = newYPos;
        }
      }
    }
    
    return (quality==GranulationResultQuality.CURRENT_IS_BEST);
  }
  
  /// <summary>
  /// Scans square rings around (xPos, yPos), growing by one cell per pass: l1pos and l2pos are the
  /// left and right columns, h1pos and h2pos the bottom and top rows. Each pass tests the full
  /// bottom and top rows, then the left and right columns between them, for a grantable center. The
  /// loop ends when TryToCheckResult accepts a candidate or all four edges are clamped at the grid
  /// border.
  /// </summary>
  private bool SearchArea(Granulator granulator, ref int xPos, ref int yPos, int radius, int id, GranulationResultQualityPredicate qualityPredicate,object userData)
  {
    
    bool result = false;
    bool l1 = true;
    bool l2 = true;
    bool h1 = true;
    bool h2 = true;
    
    int l1pos = xPos;
    int l2pos = xPos;
    int h1pos = yPos;
    int h2pos = yPos;
    
    int resPosX = -1;
    int resPosY = -1;
    
    while (l1 || l2 || h1 || h2)
    {
      if (l1)
      {
        l1 = CheckActual(ref l1pos, 0, -1);
      }
      
      if (l2)
      {
        l2 = CheckActual(ref l2pos, granulator.dimensionX, +1);
      }
      
      if (h1)
      {
        h1 = CheckActual(ref h1pos, 0, -1);
      }
      
      if (h2)
      {
        h2 = CheckActual(ref h2pos, granulator.dimensionY, +1);
      }
      
      int xOffset = 0;
      int yOffset = 0;
      
      // lower
      for (int i = l1pos; i <= l2pos && result==false; i++)
      {
        if (IsRegionGranted(granulator, i, h1pos, radius, id, ref xOffset, ref yOffset))
        {
          result = TryToCheckResult(granulator,
                                    i,
                                    h1pos,
                                    ref resPosX,
                                    ref resPosY,
                                    qualityPredicate,
                                    userData);
        }
        else
        {
          // Skips centers whose square would still contain the blocking cell: with radius 3 and a
          // blocked cell at relative column 4, the next center tried is i + 5, whose square starts
          // one column past that cell.
          i = i + xOffset; //optimisation
        }
      }
      
      // upper
      for (int i = l1pos; i <= l2pos && result==false; i++)
      {
        if (IsRegionGranted(granulator, i, h2pos, radius, id, ref xOffset, ref yOffset))
        {
          result = TryToCheckResult(granulator,
                                    i,
                                    h2pos,
                                    ref resPosX,
                                    ref resPosY,
                                    qualityPredicate,
                                    userData);
        }
        else
        {
          i = i + xOffset; //optimisation
        }
      }
      
      // Predicate-accepted candidates in resPosX/resPosY can persist across passes. They are
      // reported once some candidate returns CURRENT_IS_BEST, or when the rings reach the grid edges.
      int minY = h1pos+1;
      // Corners belong to the row scans, so the column scans cover only rows strictly between
      // h1pos and h2pos.
      int maxY = h2pos-1;
      
      // left
      for (int j = minY; j <= maxY && result==false; j++)
      {
        if (IsRegionGranted(granulator, l1pos, j, radius, id, ref xOffset, ref yOffset))
        {
          result = TryToCheckResult(granulator,
                                    l1pos,
                                    j,
                                    ref resPosX,
                                    ref resPosY,
                                    qualityPredicate,
                                    userData);
        }
        else
        {
          j = j + yOffset; //optimisation
        }
      }
      
      // right
      for (int j = minY; j <= maxY && result==false; j++)
      {
        if (IsRegionGranted(granulator, l2pos, j, radius, id, ref xOffset, ref yOffset))
        {
          result = TryToCheckResult(granulator,
                                    l2pos,
                                    j,
                                    ref resPosX,
                                    ref resPosY,
                                    qualityPredicate,
                                    userData);
        }
        else
        {
          j = j + yOffset; //optimisation
        }
      }
      
      if (result)
      {
        xPos = resPosX;
        yPos = resPosY;
        break;
      }
    } // while
    
    if (!result && resPosX >= 0 && resPosY >= 0)
    {
      xPos = resPosX;
      yPos = resPosY;
      result = true;
    }
    
    return result;
  }
  
  /// <summary>
  /// Builds a layer's grid once; later calls with the same name do nothing. Cell counts truncate,
  /// so a bounds width of 101 with seedSize 2 gives 50 columns and the last partial strip is left
  /// out.
  /// </summary>
  private void BuildSpaceNetData( Rect bounds, string Name, float seedSize, string baseFileName)
  {
    if (!Granulators.ContainsKey(Name))
    {
      Granulator gn = new Granulator();
      gn.seedSize = seedSize;
      gn.dimensionX = (int)(bounds.width / seedSize);
      gn.dimensionY = (int)(bounds.height / seedSize);
      DebugExtension.Log ("granulator " + Name + " " + gn.dimensionX + " " + gn.dimensionY);
      gn.startPosition = bounds.min;
      
      Vector3 position = Vector3.zero;
      position.y = 1.0f;
      
      gn.net = new int[gn.dimensionX, gn.dimensionY];
      bool needToLoadFromPolygons = false;
      // A mask read from the archive is used as is; otherwise each cell center, raised to y 1, is
      // tested against the layer's navigation polygon and marked 1 when inside.
      gn.mask = LoadMaskFromFile(baseFileName, Name);
      if(gn.mask == null)
      {
        gn.mask = new int[gn.dimensionX, gn.dimensionY];
        needToLoadFromPolygons = true;
      }
      
      for (int i = 0; i < gn.dimensionX; i++)
      {
        for (int j = 0; j < gn.dimensionY; j++)
        {
          position.x = gn.startPosition.x + gn.seedSize * i + seedSize / 2.0f;
          position.z = gn.startPosition.y + gn.seedSize * j + seedSize / 2.0f;
          if(needToLoadFromPolygons)
          {  
            if(ZalranexNavigation.Instance.GetNavigationForLayer(Name).isInPoligon(0, position))
            {
              gn.mask[i, j] = 1;
            }
            else
            {
              gn.mask[i, j] = 0;
            }
          }
          
          gn.net[i, j] = 0;
        }
      }
      
      Granulators.Add(Name, gn);
    }
    
  }
  
  /// <summary>
  /// Reads the mask entry from the archive at Application.dataPath: two Int32 dimensions, then
  /// every value with x in the outer loop and y in the inner, the layout SaveMaskToFile writes. A
  /// missing entry returns null after an error log, and exceptions are logged as warnings; a null
  /// result makes BuildSpaceNetData fall back to the polygon test.
  /// </summary>
  private int[,] LoadMaskFromFile(string baseFileName, string granulatorName)
  {
    int[,] result = null;
    
    try
    {
      byte[] dataFromMask = ZipLib.ReadFileFromArchive(Application.dataPath, GetMaskFileNameBeginningFromAssets(baseFileName, granulatorName));
      if (dataFromMask == null)
      {
        DebugExtension.LogError("Error !!! File " + GetMaskFileNameBeginningFromAssets(baseFileName, granulatorName) + " Cannot Be read !!!");
        return null;
      }
      Stream baseWorldGranulatorMaskFile = new MemoryStream(dataFromMask);
      
      int dimensionX = ReadIntFromStream(baseWorldGranulatorMaskFile);
      int dimensionY = ReadIntFromStream(baseWorldGranulatorMaskFile);
      
      result = new int[dimensionX, dimensionY];
      
      for (int i = 0; i < dimensionX; i++)
      {
        for (int j = 0; j < dimensionY; j++)
        {
          result[i,j] = ReadIntFromStream(baseWorldGranulatorMaskFile);
        }
      }
      baseWorldGranulatorMaskFile.Close();
    }
    catch (Exception e)
    {
      DebugExtension.LogWarning(e);
    }

    return result;
  }

  
  /// <summary>
  /// Writes only in the editor, to the StreamingAssets path from GetMaskFileName, in the format
  /// LoadMaskFromFile reads.
  /// </summary>
  private void SaveMaskToFile(int[,] mask, string baseFileName, string granulatorName )
  {
    if(Application.isEditor)
    {
      string filename = GetMaskFileName(baseFileName, granulatorName);
      FileStream baseWorldGranulatorMaskFile = File.OpenWrite(filename);
      
      WriteIntToStream(mask.GetLength(0), baseWorldGranulatorMaskFile);
      WriteIntToStream(mask.GetLength(1), baseWorldGranulatorMaskFile);
      
      for (int i = 0; i < mask.GetLength(0); i++)
      {
        for (int j = 0; j < mask.GetLength(1); j++)
        {
          WriteIntToStream(mask[i,j], baseWorldGranulatorMaskFile);
        }
      }
      
      baseWorldGranulatorMaskFile.Flush();
      baseWorldGranulatorMaskFile.Close();
    }
  }
  
  /// <summary>
  /// Outside play mode, removes the Default mask file and its .meta companion; a failed delete is
  /// ignored.
  /// </summary>
  public static void DeleteOldData(string baseFileName)
  {
     if(!Application.isPlaying)
     {
       string bound1 = GetMaskFileName(baseFileName, "Default");
       
       try
       {
         File.Delete(bound1);
       }
       catch (Exception)
       {
       }
       
       try
       {
         File.Delete(bound1 + ".meta");
       }
       catch (Exception)
       { 
       }
     }
  }
  
  /// <summary>
  /// Example: base "Levels/Map01.unity" and granulator "Default" give
  /// GranulatorMasks/Map01_Default.gmask under Application.streamingAssetsPath.
  /// </summary>
  private static string GetMaskFileName(string baseFileName, string granulatorName)
  {
    baseFileName  = Path.GetFileNameWithoutExtension(baseFileName);
    string filename = Path.Combine("GranulatorMasks", (baseFileName + "_" + granulatorName + ".gmask"));
    string pathPrefix = Application.streamingAssetsPath;
    filename = Path.Combine(pathPrefix, filename);
    
    return filename;
  }
  
  /// <summary>
  /// Same name as GetMaskFileName but relative and prefixed with assets/, used as the entry path
  /// inside the archive that LoadMaskFromFile opens.
  /// </summary>
  private static string GetMaskFileNameBeginningFromAssets(string baseFileName, string granulatorName)
  {
    baseFileName  = Path.GetFileNameWithoutExtension(baseFileName);
    string filename = Path.Combine("GranulatorMasks", (baseFileName + "_" + granulatorName + ".gmask"));
    
    filename = "assets" + "/" + filename;
    
    return filename;
  }
  
  /// <summary>
  /// Stores value as four bytes in Int32Converter's Byte1 to Byte4 order; ReadIntFromStream
  /// reassembles them in the same order.
  /// </summary>
  private void WriteIntToStream(int value, FileStream stream)
  {
    Int32Converter val = new Int32Converter(value);
    stream.WriteByte(val.Byte1);
    stream.WriteByte(val.Byte2);
    stream.WriteByte(val.Byte3);
    stream.WriteByte(val.Byte4);
  }
  
  private int ReadIntFromStream(Stream stream)
  {
    Int32Converter val = new Int32Converter(0);
    val.Byte1 = (byte)stream.ReadByte();
    val.Byte2 = (byte)stream.ReadByte();
    val.Byte3 = (byte)stream.ReadByte();
    val.Byte4 = (byte)stream.ReadByte();
    return val.Value;
  }

  /// <summary>
  /// One layer's grid: net[x, y] holds the owning unit id, 0 when free, and mask[x, y] is 1 for
  /// usable cells. startPosition is the world x and z of the grid's low corner.
  /// </summary>
  private class Granulator
  {
    public int dimensionX;
    public int dimensionY;
    public float seedSize;
    public Vector2 startPosition;
    public int[,] net;
    public int[,] mask;
  }
  
  private class Marker
  {
    public int x;
    public int y;
    public int radius;
    public Granulator granulator;
  }
}
