/*
 * Turns player actions in a battle into commands that can be stored as bytes and rebuilt on the
 * receiving side. Each concrete command packs a descriptor string and then its own fields into a
 * BattleCommandData, and unpacks them in the same order. BattleCommandFactory.Init uses reflection
 * to map each descriptor to that type's static CreateFromData. CommandFromData reads only the
 * leading descriptor and hands the whole data to the matching constructor. Apply then looks up the
 * player through BattleControllers and calls the matching Player or building method.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;

using UnityEngine;

using Network.Data.Battle;

/// <summary>
/// Base battle command class all others are derrived from.   
/// </summary>
public abstract class BattleCommandBase
{
    /// <summary>
    /// Returns the string that PackData writes first. Each concrete command returns its own static
    /// GetCommandDescription here, so the packed prefix matches the factory key for its type.
    /// </summary>
    protected abstract string GetDescription();
    
	/// <summary>
	/// Constructor. Creates a new command for the given move number.
	/// </summary>
	protected BattleCommandBase(long createdMoveNumber)
	{
		// The creating constructor records only the move number. The byte array is filled later,
		// when Data is read and PackData runs.
		data = new BattleCommandData(createdMoveNumber);
	}
	
    /// <summary>
    /// Constructor. Deserialize the command and prepare it to be Executed.
    /// </summary>
    protected BattleCommandBase(BattleCommandData data)
	{
		// The deserializing constructor keeps the received data but does not parse it. Each
		// concrete deserializing constructor calls UnpackData itself, after this constructor and
		// any intermediate ones have run.
		this.data = data;
	}
	
	/// <summary>
	/// Packs the command into a byte array.
	/// </summary>
	protected abstract void PackData();
	
	/// <summary>
	/// Unpacks the command to an object.
	/// </summary>
	protected abstract void UnpackData();
	
    /// <summary>
    /// Command data.
    /// </summary>
    public BattleCommandData Data { get { PackData(); return data; } }
	
	/// <summary>
	/// Applies this instance.
	/// </summary>
	public abstract void Apply();
	
	/// <summary>
	/// Every PackData ends here and replaces the stored bytes with a freshly written array.
	/// </summary>
	protected void SetDataArray(byte[] dataArray)
	{
		data.Data = dataArray;
	}
	
	protected byte[] GetDataArray()
	{
		return data.Data;
	}
	
	/// <summary>
	/// Shared by Data, SetDataArray and GetDataArray. The Data getter calls PackData before
	/// returning, so every read rebuilds the bytes from the current field values.
	/// </summary>
	private BattleCommandData data;	
}

/// <summary>
/// Battle commands factory binds strings to specific types in custom assemblies.
/// All descendants of BattleCommandBase class that have correct GetCommandDescription() method and CreateFromData() method
/// will be included.
/// </summary>
public static class BattleCommandFactory
{
	/// <summary>
	/// Must run before CommandFromData, because the lookup table is null until this method fills
	/// it.
	/// </summary>
	public static void Init()
    {
		// get map of descriptors to delegates for create methods
		creationTable = new Dictionary<string, CreateCommandFromDataDelegate>();
		Type[] types = TypesCollector.CollectDescendantsOfType<BattleCommandBase>(false);
		foreach (var type in types)
		{
			// Each command type declares its own public static GetCommandDescription and
			// CreateFromData with `new`, so these lookups find that type's copies. Invoke(null,
			// null) works only on a static, parameterless method.
			MethodInfo getCommandDescriptionMethod = type.GetMethod("GetCommandDescription");
			MethodInfo createFromDataMethod = type.GetMethod("CreateFromData");
			string commandDescription = getCommandDescriptionMethod.Invoke(null, null) as string;
			// Binds the static CreateFromData to the private delegate type, so its signature must
			// be BattleCommandData in and BattleCommandBase out.
			CreateCommandFromDataDelegate del = Delegate.CreateDelegate(typeof(CreateCommandFromDataDelegate), createFromDataMethod) as CreateCommandFromDataDelegate;
			// Dictionary.Add throws ArgumentException when a descriptor appears twice, so every
			// command type needs a distinct descriptor.
			creationTable.Add(commandDescription, del);
		}
    }
    
	public static void Deinit()
    {
		// After this call, CommandFromData fails on the null table until Init runs again.
		creationTable = null;
    }
	
	public static BattleCommandBase CommandFromData(BattleCommandData data)
	{		
		// Only the leading length-prefixed string is read here, from a separate stream. The
		// command's own UnpackData parses the array again from the start.
		byte[] dataArray = data.Data; 
		MemoryStream s = new MemoryStream(dataArray);
		BinaryReader reader = new BinaryReader(s);
		string commandDescriptor = reader.ReadString();
		
		BattleCommandBase result;
		CreateCommandFromDataDelegate createMethod;
		// For example, data beginning with "Move" selects MoveCommand.CreateFromData, which runs
		// new MoveCommand(data) and so UnpackData.
		if (creationTable.TryGetValue(commandDescriptor, out createMethod))
		{
			result = createMethod(data);	
		}
		else
		{
			// Data whose descriptor no loaded type registered is rejected with a generic
			// Exception.
			throw new Exception("BattleCommandFactory.BattleCommandBase: Unknown command type");
		}
		return result;
	}
	
	/// <summary>
	/// Create command delegate. 
	/// </summary>
	private delegate BattleCommandBase CreateCommandFromDataDelegate(BattleCommandData data);
	
	private static Dictionary<string, CreateCommandFromDataDelegate> creationTable;
}

/// <summary>
/// Adds a unit type to the player and unit pair and overrides both the packing and the unpacking,
/// so its layout is descriptor, playerId, unitId, type.
/// </summary>
public class AirBaseGetUnitCommand: UnitActionCommand
{	
	// Constructor to create a command.
	public AirBaseGetUnitCommand(long createdMoveNumber, int playerId, int unitId, UnitType type)
		:base(createdMoveNumber, playerId, unitId)
	{
		this.type = type;
	}

	// Constructor to deserialize a command.
	public AirBaseGetUnitCommand(BattleCommandData data)
		:base(data)
	{
		UnpackData();
	}

	public new static string GetCommandDescription()
	{
		return "AirBaseGetUnit";
	}
	
	public new static BattleCommandBase CreateFromData(BattleCommandData data)
	{
		return new AirBaseGetUnitCommand(data);
	}
	
	#region BattleCommand

	protected override string GetDescription()
	{
		return GetCommandDescription();
	}
	
	protected override void PackData()
	{
		MemoryStream dataStream = new MemoryStream();
		BinaryWriter writer = new BinaryWriter(dataStream);

		// UnpackData reads these four values back in exactly this order, so the two methods must
		// change together.
		writer.Write(GetDescription());
		writer.Write(playerId);
		writer.Write(unitId);
		writer.Write((int)type);
		writer.Close();
		// GetBuffer returns the stream's whole internal array, which can be longer than the bytes
		// written. UnpackData reads only its own fields in order, so any extra bytes are never
		// read.
		byte[] dataArray = dataStream.GetBuffer();
		SetDataArray(dataArray);
	}

	protected override void UnpackData()
	{
		byte[] dataArray = GetDataArray(); 
		MemoryStream dataStream = new MemoryStream(dataArray, false);
		BinaryReader reader = new BinaryReader(dataStream);
		string commandDescriptor = reader.ReadString();
		// A wrong descriptor is only reported through Debug.Assert, and reading still continues.
		Debug.Assert(commandDescriptor == GetDescription());
		playerId = reader.ReadInt32();
		unitId = reader.ReadInt32();
		// The int is cast straight to UnitType, so a value that names no member still becomes an
		// enum value.
		type = (UnitType)reader.ReadInt32();
	}

	public override void Apply()
	{
		Player player = BattleControllers.GetPlayersController().GetPlayerById(playerId);
		// unitId is looked up as a building id here. The `as` cast yields null both for a missing
		// building and for one that is not an AirBaseObject.
		AirBaseObject airBase = player.GetBuildingById(unitId) as AirBaseObject;
		if (airBase == null)
		{
			throw new Exception("AirBaseGetUnitCommand: got wrong object by playerId and unitId");
		}
		
		// Including NonPublic lets the call reach CanCreateUnit whatever its access. The unit type
		// is passed as the only argument, and any return value is discarded.
		MethodInfo method = typeof(AirBaseObject).GetMethod("CanCreateUnit", BindingFlags.NonPublic 
			| BindingFlags.Public 
			| BindingFlags.Instance );
		
		method.Invoke(airBase, new object[] { type });
	}
	#endregion
	protected UnitType type;
}
/// <summary>
/// Has no fields of its own. It uses UnitActionCommand's packing, which writes "BomberMode" through
/// the virtual GetDescription, followed by playerId and unitId.
/// </summary>
public class BomberModeCommand: UnitActionCommand
{	
	// Constructor to create a command.
	public BomberModeCommand(long createdMoveNumber, int playerId, int unitId)
		:base(createdMoveNumber, playerId, unitId)
	{
	}
		
	// Constructor to deserialize a command.
	public BomberModeCommand(BattleCommandData data)
		:base(data)
	{
		UnpackData();
	}

	public new static string GetCommandDescription()
	{
		return "BomberMode";
	}
	
	public new static BattleCommandBase CreateFromData(BattleCommandData data)
	{
		return new BomberModeCommand(data);
	}
	
	#region BattleCommand
	
	protected override string GetDescription()
	{
		return GetCommandDescription();
	}
		
	public override void Apply()
	{
		Player player = BattleControllers.GetPlayersController().GetPlayerById(playerId);
		BomberUnit bomberUnit = player.GetUnitById(unitId) as BomberUnit;
		if (bomberUnit == null)
		{
			throw new Exception("BomberModeCommand: got wrong unit type by playerId and unitId");
		}
		
		// Runs OnFinishBombIt by name through Unity's Invoke with a zero delay, instead of calling
		// it directly.
		bomberUnit.Invoke("OnFinishBombIt", 0.0f);
	}
	
	#endregion
}
/// <summary>
/// Uses the same byte layout as AirBaseGetUnitCommand, but resolves the id to a LandingBaseObject.
/// </summary>
public class LandingBaseGetUnitCommand: UnitActionCommand
{	
	// Constructor to create a command.
	public LandingBaseGetUnitCommand(long createdMoveNumber, int playerId, int unitId, UnitType type)
		:base(createdMoveNumber, playerId, unitId)
	{
		this.type = type;
	}
		
	// Constructor to deserialize a command.
	public LandingBaseGetUnitCommand(BattleCommandData data)
		:base(data)
	{
		UnpackData();
	}

	public new static string GetCommandDescription()
	{
		return "LandingBaseGetUnit";
	}
	
	public new static BattleCommandBase CreateFromData(BattleCommandData data)
	{
		return new LandingBaseGetUnitCommand(data);
	}
	
	#region BattleCommand
	
	protected override string GetDescription()
	{
		return GetCommandDescription();
	}
	
	protected override void PackData()
	{
		MemoryStream dataStream = new MemoryStream();
		BinaryWriter writer = new BinaryWriter(dataStream);
		
		writer.Write(GetDescription());
		writer.Write(playerId);
		writer.Write(unitId);
		writer.Write((int)type);
		writer.Close();
		byte[] dataArray = dataStream.GetBuffer();
		SetDataArray(dataArray);
	}
	
	protected override void UnpackData()
	{
		byte[] dataArray = GetDataArray(); 
		MemoryStream dataStream = new MemoryStream(dataArray, false);
		BinaryReader reader = new BinaryReader(dataStream);
		string commandDescriptor = reader.ReadString();
		Debug.Assert(commandDescriptor == GetDescription());
		playerId = reader.ReadInt32();
		unitId = reader.ReadInt32();
		type = (UnitType)reader.ReadInt32();
	}
	
	public override void Apply()
	{
		Player player = BattleControllers.GetPlayersController().GetPlayerById(playerId);
		LandingBaseObject landingBase = player.GetBuildingById(unitId) as LandingBaseObject;
		if (landingBase == null)
		{
			throw new Exception("LandingBaseGetUnitCommand: got wrong object by playerId and unitId");
		}		
		
		MethodInfo method = typeof(LandingBaseObject).GetMethod("CanCreateUnit", BindingFlags.NonPublic 
			| BindingFlags.Public 
			| BindingFlags.Instance );
		
		// The unit type is handed to CanCreateUnit through reflection, as in the air base command.
		method.Invoke(landingBase, new object[] { type });
	}
	#endregion

	protected UnitType type;
}
/// <summary>
/// Layout is descriptor, playerId, unitId, then x, y and z as 4-byte floats. For "Move" that is 1
/// length byte plus 4 characters, then 8 bytes of ids and 12 of floats, 25 bytes in all.
/// </summary>
public class MoveCommand : BattleCommandBase
{
	int	playerId;
	int	unitId;
	Vector3	destPoint;
		
	public MoveCommand(long createdMoveNumber, int playerId, int unitId, Vector3 destPoint)
		:base(createdMoveNumber)
	{
		this.playerId = playerId;
		this.unitId = unitId;
		this.destPoint = destPoint;
	}

	// Constructor to deserialize a command.
	public MoveCommand(BattleCommandData data)
		:base(data)
	{
		UnpackData();
	}
	
	public static new string GetCommandDescription()
	{
		return "Move";
	}
	
	public static new BattleCommandBase CreateFromData(BattleCommandData data)
	{
		return new MoveCommand(data);
	}
	
	protected override string GetDescription()
	{
		return GetCommandDescription();
	}	

	protected override void PackData() 
	{
		MemoryStream dataStream = new MemoryStream();
		BinaryWriter writer = new BinaryWriter(dataStream);
		
		writer.Write(GetDescription());
		writer.Write(playerId);
		writer.Write(unitId);
		writer.Write(destPoint.x);
		writer.Write(destPoint.y);
		writer.Write(destPoint.z);
		writer.Close();
		byte[] dataArray = dataStream.GetBuffer();
		SetDataArray(dataArray);
	}
	
	protected override void UnpackData()
	{
		byte[] dataArray = GetDataArray(); 
		MemoryStream dataStream = new MemoryStream(dataArray, false);
		BinaryReader reader = new BinaryReader(dataStream);
		string commandDescriptor = reader.ReadString();
		Debug.Assert(commandDescriptor == MoveCommand.GetCommandDescription()
			, "Wrong command descriptor.");
		playerId = reader.ReadInt32();
		unitId = reader.ReadInt32();
		// Each component is then overwritten in the same x, y, z order PackData wrote them.
		destPoint = Vector3.zero;
		destPoint.x = reader.ReadSingle();
		destPoint.y = reader.ReadSingle();
		destPoint.z = reader.ReadSingle();
	}
	
	public override void Apply()
	{
		Player player = BattleControllers.GetPlayersController().GetPlayerById(this.playerId);
		// The move is carried out by Player.FinishMoveUnit, which receives the unpacked id and
		// point.
		player.FinishMoveUnit(this.unitId, this.destPoint);
	}
}
public class PlayerCaptureBuildingCommand: BattleCommandBase
{
	// Constructor to create a command.
	public PlayerCaptureBuildingCommand(long createdMoveNumber, int playerId, int buildingId)
		:base(createdMoveNumber)
	{
		this.playerId = playerId;
		this.buildingId = buildingId;
	}
		
	// Constructor to deserialize a command.
	public PlayerCaptureBuildingCommand(BattleCommandData data)
		:base(data)
	{
		UnpackData();
	}
	
	public static new string GetCommandDescription()
	{
		return "CaptureBuilding";
	}
	
	public static new BattleCommandBase CreateFromData(BattleCommandData data)
	{
		return new PlayerCaptureBuildingCommand(data);
	}
	
	#region BattleCommand
	
	protected override string GetDescription()
	{
		return GetCommandDescription();
	}
	
	protected override void PackData()
	{
		MemoryStream dataStream = new MemoryStream();
		BinaryWriter writer = new BinaryWriter(dataStream);
		
		// Layout is descriptor, playerId, buildingId. UnpackData reads these in the same order.
		writer.Write(GetDescription());
		writer.Write(playerId);
		writer.Write(buildingId);
		writer.Close();
		byte[] dataArray = dataStream.GetBuffer();
		SetDataArray(dataArray);
	}
	
	protected override void UnpackData()
	{
		byte[] dataArray = GetDataArray(); 
		MemoryStream dataStream = new MemoryStream(dataArray, false);
		BinaryReader reader = new BinaryReader(dataStream);
		string commandDescriptor = reader.ReadString();
		Debug.Assert(commandDescriptor == PlayerCaptureBuildingCommand.GetCommandDescription()
			, "Wrong command descriptor.");
		playerId = reader.ReadInt32();
		buildingId = reader.ReadInt32();
	}
	
	public override void Apply()
	{
		Player player = BattleControllers.GetPlayersController().GetPlayerById(this.playerId);
		player.FinishCaptureNewBuilding(this.buildingId);
	}
	
	#endregion

	protected int playerId;
	
	protected int buildingId;
}
/// <summary>
/// Layout is descriptor, playerId, controlTowerId, the point's x, y, z, then buildingType as an
/// int. With the 14-character "CreateBuilding" this comes to 15 + 8 + 12 + 4 = 39 bytes.
/// </summary>
public class PlayerCreateBuildingCommand : BattleCommandBase
{
	// Constructor to create a command.
	public PlayerCreateBuildingCommand(long createdMoveNumber, int playerId
		, int controlTowerId, Vector3 buildingPoint, BuildingType buildingType)
		:base(createdMoveNumber)
	{
		this.playerId = playerId;
		this.controlTowerId = controlTowerId;
		this.buildingPoint = buildingPoint;
		this.buildingType = buildingType;
	}
	
	// Constructor to deserialize a command.
	public PlayerCreateBuildingCommand(BattleCommandData data)
		:base(data)
	{
		UnpackData();
	}
	
	public static new string GetCommandDescription()
	{
		return "CreateBuilding";
	}
	
	public static new BattleCommandBase CreateFromData(BattleCommandData data)
	{
		return new PlayerCreateBuildingCommand(data);
	}
	
	#region BattleCommand
	
	protected override string GetDescription()
	{
		return GetCommandDescription();
	}
	
	protected override void PackData()
	{
		MemoryStream dataStream = new MemoryStream();
		BinaryWriter writer = new BinaryWriter(dataStream);
		
		writer.Write(GetDescription());
		writer.Write(playerId);
		writer.Write(controlTowerId);
		writer.Write(buildingPoint.x);
		writer.Write(buildingPoint.y);
		writer.Write(buildingPoint.z);
		writer.Write((int)buildingType);
		writer.Close();
		byte[] dataArray = dataStream.GetBuffer();
		SetDataArray(dataArray);
	}
	
	protected override void UnpackData()
	{
		byte[] dataArray = GetDataArray(); 
		MemoryStream dataStream = new MemoryStream(dataArray, false);
		BinaryReader reader = new BinaryReader(dataStream);
		string commandDescriptor = reader.ReadString();
		Debug.Assert(commandDescriptor == PlayerCreateBuildingCommand.GetCommandDescription()
			, "Wrong command descriptor.");
		playerId = reader.ReadInt32();
		controlTowerId = reader.ReadInt32();
		buildingPoint = Vector3.zero;
		buildingPoint.x = reader.ReadSingle();
		buildingPoint.y = reader.ReadSingle();
		buildingPoint.z = reader.ReadSingle();
		// buildingType comes last, after the three floats. Moving it in PackData without changing
		// it here would shift every later read.
		buildingType = (BuildingType)reader.ReadInt32();
	}
	
	public override void Apply()
	{
		Player player = BattleControllers.GetPlayersController().GetPlayerById(playerId);
		player.FinishCreateBuilding(controlTowerId, buildingPoint, buildingType);
	}
	#endregion

	protected int playerId;
	
	protected int controlTowerId;
	
	protected Vector3 buildingPoint;
	
	protected BuildingType buildingType;
}
/// <summary>
/// Shared base for commands that name a player and a unit. It packs descriptor, playerId and
/// unitId, and derived types may extend or reuse that layout.
/// </summary>
public abstract class UnitActionCommand: BattleCommandBase
{
	public UnitActionCommand(long createdMoveNumber, int playerId, int unitId)
		:base(createdMoveNumber)
	{
		this.playerId = playerId;
		this.unitId = unitId;
	}
	
	// Constructor to deserialize a command.
	public UnitActionCommand(BattleCommandData data)
		:base(data)
	{
	}

	protected override void PackData()
	{
		MemoryStream dataStream = new MemoryStream();
		BinaryWriter writer = new BinaryWriter(dataStream);
		
		// GetDescription is virtual, so the derived command's descriptor is written here, for
		// example "BomberMode".
		writer.Write(GetDescription());
		writer.Write(playerId);
		writer.Write(unitId);
		writer.Close();
		byte[] dataArray = dataStream.GetBuffer();
		SetDataArray(dataArray);
	}
	
	protected override void UnpackData()
	{
		byte[] dataArray = GetDataArray(); 
		MemoryStream dataStream = new MemoryStream(dataArray, false);
		BinaryReader reader = new BinaryReader(dataStream);
		string commandDescriptor = reader.ReadString();
		// Deserializing subclasses call UnpackData from their own constructors, so the virtual
		// GetDescription already resolves to the derived descriptor.
		Debug.Assert(commandDescriptor == GetDescription());
		playerId = reader.ReadInt32();
		unitId = reader.ReadInt32();
	}

	protected int playerId;
	protected int unitId;
}
/// <summary>
/// Layout is descriptor, playerId, unitId, then behaviorType as a second length-prefixed string.
/// </summary>
public class UnitSetBehaviorCommand : BattleCommandBase
{
	// Constructor to create a command.
	public UnitSetBehaviorCommand(long createdMoveNumber, int playerId, int unitId, string behaviorType)
		:base(createdMoveNumber)
	{
		this.playerId = playerId;
		this.unitId = unitId;
		this.behaviorType = behaviorType;
	}
	
	// Constructor to deserialize a command.
	public UnitSetBehaviorCommand(BattleCommandData data)
		:base(data)
	{
		UnpackData();
	}
	
	public static new string GetCommandDescription()
	{
		return "SetBehavior";
	}
	
	public static new BattleCommandBase CreateFromData(BattleCommandData data)
	{
		return new UnitSetBehaviorCommand(data);
	}
	
	#region BattleCommand
	
	protected override string GetDescription()
	{
		return GetCommandDescription();
	}	
	
	protected override void PackData() 
	{
		MemoryStream dataStream = new MemoryStream();
		BinaryWriter writer = new BinaryWriter(dataStream);
		
		writer.Write(GetDescription());
		writer.Write(playerId);
		writer.Write(unitId);
		// BinaryWriter.Write(string) throws ArgumentNullException on null, so behaviorType must be
		// set before Data is read.
		writer.Write(behaviorType);
		writer.Close();
		byte[] dataArray = dataStream.GetBuffer();
		SetDataArray(dataArray);
	}
	
	protected override void UnpackData()
	{
		byte[] dataArray = GetDataArray(); 
		MemoryStream dataStream = new MemoryStream(dataArray, false);
		BinaryReader reader = new BinaryReader(dataStream);
		string commandDescriptor = reader.ReadString();
		Debug.Assert(commandDescriptor == UnitSetBehaviorCommand.GetCommandDescription()
			, "Wrong command descriptor.");
		playerId = reader.ReadInt32();
		unitId = reader.ReadInt32();
		behaviorType = reader.ReadString();
	}
	
	public override void Apply()
	{
		Player player = BattleControllers.GetPlayersController().GetPlayerById(playerId);
		player.FinishSetBehaviorTypeForUnit(unitId, behaviorType);
	}
	
	#endregion

	protected int playerId;
	
	protected int unitId;
	
	protected string behaviorType;	
}
/// <summary>
/// Layout is descriptor, playerId, unitId, targetPlayerId, targetId, then targetIsBuilding as one
/// byte. With "SetTarget" that is 10 + 16 + 1 = 27 bytes.
/// </summary>
public class UnitSetTargetCommand : BattleCommandBase
{
		
	// Constructor to create a command.
	public UnitSetTargetCommand(long createdMoveNumber, int playerId, int unitId,
		int targetPlayerId, int targetId, bool targetIsBuilding)
		:base(createdMoveNumber)
	{
		this.playerId = playerId;
		this.unitId = unitId;
		this.targetPlayerId = targetPlayerId;
		this.targetId = targetId;
		this.targetIsBuilding = targetIsBuilding;
	}
	
	// Constructor to deserialize a command.
	public UnitSetTargetCommand(BattleCommandData data)
		:base(data)
	{
		UnpackData();
	}
	
	public static new string GetCommandDescription()
	{
		return "SetTarget";
	}
	
	public static new BattleCommandBase CreateFromData(BattleCommandData data)
	{
		return new UnitSetTargetCommand(data);
	}
	
	#region BattleCommand
	
	protected override string GetDescription()
	{
		return GetCommandDescription();
	}
	
	protected override void PackData()
	{

		MemoryStream dataStream = new MemoryStream();
		BinaryWriter writer = new BinaryWriter(dataStream);
		
		writer.Write(GetDescription());
		writer.Write(playerId);
		writer.Write(unitId);
		writer.Write(targetPlayerId);
		writer.Write(targetId);
		writer.Write(targetIsBuilding);
		writer.Close();
		byte[] dataArray = dataStream.GetBuffer();
		SetDataArray(dataArray);
	}
	
	protected override void UnpackData()
	{

		byte[] dataArray = GetDataArray(); 
		MemoryStream dataStream = new MemoryStream(dataArray, false);
		BinaryReader reader = new BinaryReader(dataStream);
		string commandDescriptor = reader.ReadString();
		Debug.Assert(commandDescriptor == UnitSetTargetCommand.GetCommandDescription()
			, "Wrong command descriptor.");
		playerId = reader.ReadInt32();
		unitId = reader.ReadInt32();
		targetPlayerId = reader.ReadInt32();
		targetId = reader.ReadInt32();
		targetIsBuilding = reader.ReadBoolean();
	}
	
	public override void Apply()
	{
		Player player = BattleControllers.GetPlayersController().GetPlayerById(playerId);
		// The target is identified by owner id and object id, and targetIsBuilding picks between
		// buildings and units.
		player.FinishSetTargetForUnit(unitId, targetPlayerId, targetId, targetIsBuilding);
	}
	
	#endregion

	protected int playerId;
	
	protected int unitId;
	
	protected int targetPlayerId;
	
	protected int targetId;
	
	protected bool targetIsBuilding;	
}
