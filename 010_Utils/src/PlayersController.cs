/*
 * Builds and owns the match's players from the server descriptions, keeps their lookup by id,
 * their spawn points, the alliance pairs and the colored selection materials, and runs their
 * per-tick processing. Init must come first: it fills the spawn point table, and InitSelf uses
 * that table to decide which descriptions become players, adds a neutral player from GameOptions
 * when none was sent, and hands each player its selection materials. Later queries for allies,
 * opponents, spawn points and the freedom player read the state built there, and Process drives
 * every player each tick. The spawn point table is static, so it is shared by all instances until
 * DeInit clears it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class PlayersController
{
    /// <summary>
    /// Keys for the two selection material tables; each key maps to its own tinted copy made in
    /// InitSelectorsMaterials.
    /// </summary>
    private enum SelectionOwner
    {
        Local,
        Ally,
        Enemy,
        Neutral
    }

    /// <summary>
    /// Id given to the neutral player that InitSelf creates from GameOptions when no description
    /// marks a freedom player.
    /// </summary>
    private const int HCONST_FREEDOM_PLAYER_ID = 4;

    /// <summary>
    /// Filled only in InitSelf; it holds the same players as the array and answers id lookups and
    /// GetPlayersCount.
    /// </summary>
    private readonly Dictionary<int, Player> playersById = new Dictionary<int, Player>();
    /// <summary>
    /// Players keep description order among those that have a spawn point, with the neutral player
    /// last when it is added; Process, GetFreedomPlayer and GetRestorableMaterials iterate this
    /// array.
    /// </summary>
    private Player[] players;
    private int localPlayerId;
    /// <summary>
    /// Each entry is an unordered pair of player ids; SetAllies adds pairs and AreAllies matches
    /// them in either order.
    /// </summary>
    private List<int[]> alliesInfo;
    /// <summary>
    /// Static and keyed by player id, so it outlives the instance until DeInit; spawn point queries
    /// made before Init or after DeInit throw a NullReferenceException.
    /// </summary>
    private static Dictionary<int, Vector3> _spawnPoints = null;

    private Dictionary<SelectionOwner, Material> unitsSelectionMaterials =
        new Dictionary<SelectionOwner, Material>();

    private Dictionary<SelectionOwner, Material> buildingsSelectionMaterials =
        new Dictionary<SelectionOwner, Material>();

    public PlayersController()
    {
    }

    /// <summary>
    /// Clears only the shared spawn table; the players and materials stay on the instance.
    /// </summary>
    public static void DeInit()
    {
        _spawnPoints = null;
    }

    
    /// <summary>
    /// Spawn points are matched to descriptions by index, so levelOptions.spawnPoints needs at
    /// least as many entries as there are descriptions. A description whose slot is null gets no
    /// spawn point and is dropped from the players in InitSelf. A repeated description id with two
    /// spawn points makes Dictionary.Add throw.
    /// </summary>
    public void Init(LevelOptions levelOptions, int localPlayerId, PlayerDescription[] descriptions)
	{
        int playersNum = descriptions.Length;

        // Replaced on every Init, so the spawn points of any earlier Init are discarded for all
        // instances.
        _spawnPoints = new Dictionary<int, Vector3>();
        for (int i = 0; i < descriptions.Length; i++)
        {
            Vector3 pos = Vector2.zero;
            if (levelOptions.spawnPoints[i] != null)
            {
                pos = levelOptions.spawnPoints[i].transform.position;
                _spawnPoints.Add(descriptions[i].Id, pos);
            }
        }

	    InitSelf(playersNum, localPlayerId, descriptions, levelOptions);
	}
    
    private void InitSelf(int playersNum, int localPlayerId, PlayerDescription[] descriptions, LevelOptions levelOptions)
    {
        // The material tables are filled with Dictionary.Add, so calling Init twice on the same
        // instance throws for keys that already exist.
        InitSelectorsMaterials();

        this.localPlayerId = localPlayerId;
        // Sized by spawn points, not by descriptions. Example: three descriptions with spawn
        // points only for ids 1 and 2 give an array of two.
        players = new Player[_spawnPoints.Count];

		alliesInfo = new List<int[]>();

        bool serverSendFreedomPlayer = false;

        int playerInd = 0;
        for (int i = 0; i < playersNum; ++i)
        {
            // Skipping here keeps the array dense, because playerInd only advances for
            // descriptions that have a spawn point.
            if (!_spawnPoints.ContainsKey(descriptions[i].Id))
            {
                continue;
            }

            // Only the local player gets the Local selection color; every other described player
            // gets the Enemy one.
            descriptions[i].unitsSelectionMaterial = descriptions[i].Id == localPlayerId ?
                unitsSelectionMaterials[SelectionOwner.Local] :
                unitsSelectionMaterials[SelectionOwner.Enemy];

            descriptions[i].buildingsSelectionMaterial = descriptions[i].Id == localPlayerId ?
                buildingsSelectionMaterials[SelectionOwner.Local] :
                buildingsSelectionMaterials[SelectionOwner.Enemy];

            Player p = Player.CreateWithDescription(descriptions[i], levelOptions);

            players[playerInd++] = p;
            // Records whether any described player already is the freedom player; if one is, the
            // GameOptions fallback below is skipped.
            serverSendFreedomPlayer = serverSendFreedomPlayer || p.IsFreedomPlayer();
            playersById.Add(p.GetId(), p);
        }

        if (!serverSendFreedomPlayer)
        {
            int playersCount = 0;

            // One extra slot is reserved for the neutral player; if no "neutral_player" name
            // exists, that slot is removed again after the search.
            Player[] freedomedPlayers = new Player[_spawnPoints.Count + 1];
            // Copies the existing players into an array one longer; its last index equals
            // _spawnPoints.Count, which is where the neutral player goes.
            for(playersCount = 0; playersCount < players.Length; ++playersCount)
            {
                freedomedPlayers[playersCount] = players[playersCount];
            }
            players = freedomedPlayers;

            // Takes the first GameOptions player entry named neutral_player and uses the color
            // stored at that same index.
            for (playersCount = 0; playersCount < GameOptions.GetInstance().GetPlayerDescCount(); ++playersCount)
            {
                string name = GameOptions.GetInstance().GetPlayerName(playersCount);

                bool isfufreedome = (name == "neutral_player");

                if (!isfufreedome)
                {
                    continue;
                }

                serverSendFreedomPlayer = true;

                PlayerDescription playerDescription = new PlayerDescription();

                playerDescription.Id = HCONST_FREEDOM_PLAYER_ID; 
                playerDescription.FreedomPlayer = true;

                Color32 cl = GameOptions.GetInstance().GetPlayerColor(playersCount);
                playerDescription.Color.SetRGBA(cl.r, cl.g, cl.b, cl.a);

                playerDescription.unitsSelectionMaterial = unitsSelectionMaterials[SelectionOwner.Neutral];
                playerDescription.buildingsSelectionMaterial = buildingsSelectionMaterials[SelectionOwner.Neutral];
                 

                Player p = Player.CreateWithDescription(playerDescription, levelOptions);
                // _spawnPoints.Count still points at the reserved last slot here, because the
                // neutral spawn point is only added on the next line. Continuing the example, the
                // neutral player lands at index 2 and id 4 gets the spawn point (0,0,0).
                players[_spawnPoints.Count] = p;

                _spawnPoints.Add(playerDescription.Id, Vector3.zero);
                // Add throws if a described player already uses id 4.
                playersById.Add(p.GetId(), p);

                break;
            }

            if (!serverSendFreedomPlayer)
            {
                // With no neutral entry in GameOptions the reserved slot is dropped, so no null
                // entry is left in players.
                Array.Resize(ref players, players.Length - 1);
            }
        }

        // For every ordered pair that AreAllies accepts, the inner player takes the outer player's
        // fog colors, so with several allies the last one in array order wins. A player always
        // counts as its own ally.
        for (int i = 0; i < players.Length; ++i)
        {
		    Player playerAlly = players[i];
		
		    for (int j = 0; j < players.Length; ++j)
		    {
			    Player player = players[j];
			    if (AreAllies(playerAlly.GetId(), player.GetId()))
			    {
				    player.SetFogColors(playerAlly.GetFogColors());
			    }
		    }
        }
    }

    public Player GetLocalPlayer()
    {
        return GetPlayerById(localPlayerId);
    }

    /// <summary>
    /// Returns null for an unknown id rather than throwing; GetLocalPlayer inherits this when the
    /// local id did not become a player.
    /// </summary>
    public Player GetPlayerById(int id)
    {
        Player res = null;
        if (playersById.ContainsKey(id))
        {
            res = playersById[id];
        }
        return res;
    }

    public Vector3 GetSpawnPoint(Player player)
    {
        return GetSpawnPoint(player.GetId());
    }

    /// <summary>
    /// Also true for id 4 once InitSelf has added the neutral player, since it is stored with a
    /// zero spawn point.
    /// </summary>
    public bool IsSpawnPointExist(int playerId)
    {
        // This checks whether a spawn point was stored for the given id.
        bool result = _spawnPoints.ContainsKey(playerId);
        return result;
    }

    /// <summary>
    /// Scans the whole array, so if several players are freedom players the last one wins; returns
    /// null when there is none.
    /// </summary>
    public Player GetFreedomPlayer()
    {
        Player result = null;

        foreach (Player p in players)
        {
            if (p.IsFreedomPlayer())
            {
                result = p;
            }
        }

        return result;
    }

    /// <summary>
    /// Unknown ids get Vector3.zero, which is also the neutral player's stored point, so a zero
    /// result does not tell the two apart.
    /// </summary>
    public Vector3 GetSpawnPoint(int playerId)
    {
        Vector3 res = Vector3.zero;
        if (_spawnPoints.ContainsKey(playerId))
        {
            res = _spawnPoints[playerId];
        }
        return res;
    }

    /// <summary>
    /// Matches the array length after InitSelf, because every player put into the array is also
    /// added here and a duplicate id would have thrown.
    /// </summary>
    public int GetPlayersCount()
    {
        return playersById.Count;
    }

    /// <summary>
    /// Returns the internal array itself, not a copy.
    /// </summary>
    public System.Collections.ICollection GetPlayers()
    {
        return players;
    }

    public bool IsPlayerLocal(Player p)
    {
        return p.GetId() == localPlayerId;
    }

    /// <summary>
    /// A pair already allied in either order, or the same id given twice, is not stored again, so
    /// alliesInfo holds no duplicates. Pairs are only cleared when InitSelf resets the list.
    /// </summary>
    public void SetAllies(int playerId1, int playerId2)
    {
        if (AreAllies(playerId1, playerId2))
        {
            return;
        }

        int[] cur_allies_info = new int[2] { playerId1, playerId2 };

        alliesInfo.Add(cur_allies_info);
    }
		

    public int GetAliecesCnt()
    {
        return alliesInfo.Count;
    }

    /// <summary>
    /// Returns the stored pair array itself, or null when num is outside 0 to GetAliecesCnt() - 1.
    /// </summary>
    public int[] GetAliacePlayers(int num)
    {
        int[] result = null;

        if (num >= 0 && num < alliesInfo.Count)
        {
            result = alliesInfo[num];
        }

        return result;
    }

    /// <summary>
    /// Returns the ids of every player that is not this same object, not allied with it and not a
    /// freedom player; the order follows dictionary enumeration.
    /// </summary>
    public List<int> GetOppositePlayers(Player player)
    {
        List<int> result = new List<int>(1);

        foreach (KeyValuePair<int, Player> entry in playersById)
        {
            if (entry.Value != player && !AreAllies(player.GetId(), entry.Key) && !entry.Value.IsFreedomPlayer())
            {
                result.Add(entry.Key);
            }
        }

        return result;
    }

    /// <summary>
    /// Symmetric check: a pair added as (1, 2) also answers (2, 1). It scans the stored pairs
    /// linearly.
    /// </summary>
    public bool AreAllies(int playerId1, int playerId2)
    {
        bool result = playerId1 == playerId2;

        if (!result)
        {
            foreach (int[] ally_info in alliesInfo)
            {
                if (ally_info[0] == playerId1 && ally_info[1] == playerId2 ||
                    ally_info[0] == playerId2 && ally_info[1] == playerId1)
                {
                    result = true;
                    break;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Every player runs Process before any runs CheckDeath, so each death check sees the whole
    /// tick's effects from all players.
    /// </summary>
    public void Process()
    {
        foreach (Player player in players)
        {
            player.Process();
        }

        foreach (Player player in players)
        {
            player.CheckDeath();
        }
    }

    /// <summary>
    /// Both selection resources must load, since Instantiate is called on them directly. Each owner
    /// gets its own instance, so setting _Color on one copy leaves the loaded asset and the other
    /// copies unchanged.
    /// </summary>
    private void InitSelectorsMaterials()
    {
        Material parentMaterial = Resources.Load(GameOptions.GetInstance().unitsSelectionMaterialName) as Material;

        // copying tampered with other player materials
        Material unitsSelectionMaterialLocal = UnityEngine.Object.Instantiate(parentMaterial) as Material;
        Material unitsSelectionMaterialAllies = UnityEngine.Object.Instantiate(parentMaterial) as Material;
        Material unitsSelectionMaterialEnemy = UnityEngine.Object.Instantiate(parentMaterial) as Material;
        Material unitsSelectionMaterialNeutral = UnityEngine.Object.Instantiate(parentMaterial) as Material;

        // coloring selector materials
        unitsSelectionMaterialLocal.SetColor("_Color", GameOptions.GetInstance().unitsSelectionColorLocal);
        unitsSelectionMaterialAllies.SetColor("_Color", GameOptions.GetInstance().unitsSelectionColorAllies);
        unitsSelectionMaterialEnemy.SetColor("_Color", GameOptions.GetInstance().unitsSelectionColorEnemy);
        unitsSelectionMaterialNeutral.SetColor("_Color", GameOptions.GetInstance().unitsSelectionColorNeutral);

        // binding selector materials with right key
        unitsSelectionMaterials.Add(SelectionOwner.Local, unitsSelectionMaterialLocal);
        unitsSelectionMaterials.Add(SelectionOwner.Ally, unitsSelectionMaterialAllies);
        unitsSelectionMaterials.Add(SelectionOwner.Enemy, unitsSelectionMaterialEnemy);
        unitsSelectionMaterials.Add(SelectionOwner.Neutral, unitsSelectionMaterialNeutral);


        parentMaterial = Resources.Load(GameOptions.GetInstance().buildingsSelectionMaterialName) as Material;

        // copying tampered with other player materials
        Material buildingsSelectionMaterialLocal = UnityEngine.Object.Instantiate(parentMaterial) as Material;
        Material buildingsSelectionMaterialAllies = UnityEngine.Object.Instantiate(parentMaterial) as Material;
        Material buildingsSelectionMaterialEnemy = UnityEngine.Object.Instantiate(parentMaterial) as Material;
        Material buildingsSelectionMaterialNeutral = UnityEngine.Object.Instantiate(parentMaterial) as Material;

        // coloring selector materials
        buildingsSelectionMaterialLocal.SetColor("_Color", GameOptions.GetInstance().buildingsSelectionColorLocal);
        buildingsSelectionMaterialAllies.SetColor("_Color", GameOptions.GetInstance().buildingsSelectionColorAllies);
        buildingsSelectionMaterialEnemy.SetColor("_Color", GameOptions.GetInstance().buildingsSelectionColorEnemy);
        buildingsSelectionMaterialNeutral.SetColor("_Color", GameOptions.GetInstance().buildingsSelectionColorNeutral);

        // binding selector materials with right key
        buildingsSelectionMaterials.Add(SelectionOwner.Local, buildingsSelectionMaterialLocal);
        buildingsSelectionMaterials.Add(SelectionOwner.Ally, buildingsSelectionMaterialAllies);
        buildingsSelectionMaterials.Add(SelectionOwner.Enemy, buildingsSelectionMaterialEnemy);
        buildingsSelectionMaterials.Add(SelectionOwner.Neutral, buildingsSelectionMaterialNeutral);
    }

    /// <summary>
    /// Concatenates each player's cached materials in players order into a new list on each call.
    /// </summary>
    public List<Material> GetRestorableMaterials()
    {
        List<Material> result = new List<Material>();

        foreach (Player player in players)
        {
            List<Material> playerCachedMaterials = player.GetCachedMaterials();
            result.AddRange(playerCachedMaterials);
        }

        return result;
    }
}
