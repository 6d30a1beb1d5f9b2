/*
 * A gate that stays locked until the level holds at least symbolCountRequired switches of its
 * symbol. Entering while it is locked schedules a bounce back along the last link. Init passes the
 * required count and the symbol to the skin. The sync on enable shows the current count and the
 * unlocked state without animation. SymbolAdded updates the count with animation and plays the
 * unlock once the total is reached.
 */
using Common;
using UnityEngine;
using Shared;

public class CellSymbolGate : CellTypeObject<ICellSymbolGateSkin>
{
	public CellSymbolType symbol;

	/// <summary>
	/// Limited to 1 to 3 in the inspector; it is compared against the level's running count of this
	/// symbol.
	/// </summary>
	[Range(1, 3)]
	public int symbolCountRequired = 1;

	#region Cell behaviour

	public override CellType cellType
	{
		get { return CellType.SymbolGate; }
	}

	protected override void InitCellBehaviour()
	{
		base.InitCellBehaviour();
		cellSkinInterface.Init(symbolCountRequired);
		cellSkinInterface.InitSymbol(symbol);
	}

	protected override void SyncCellBehaviourOnInit()
	{
		base.SyncCellBehaviourOnInit();

		int symbolCount = LevelPlayScript.instance.SymbolsCount(symbol);
		// A count of zero leaves the skin as Init set it.
		if (symbolCount > 0)
		{
			cellSkinInterface.UpdateSymbolsCount(symbolCount, true);
		}

		// Example: required 2 and count 2 gives unlocked, because the test is strictly less-than.
		bool isLocked = (symbolCount < this.symbolCountRequired);
		if (!isLocked)
		{
			cellSkinInterface.SetUnlocked(true);
		}
	}

	public override void PlayerActionEnterCell()
	{
		base.PlayerActionEnterCell();
		int symbolCount = LevelPlayScript.instance.SymbolsCount(symbol);
		bool isLocked = (symbolCount < this.symbolCountRequired);
		if (isLocked)
		{
			// The skin plays its bounce only if a last link existed and a move was scheduled.
			bool bounceStarted = this.PerformBounceBackMove(SoundClipType.SymbolGateBounceBackMove);
			if (bounceStarted)
			{
				this.cellSkinInterface.BounceBackMove();
			}
		}
	}

	/// <summary>
	/// count is taken as the current total for symbolAdded; other symbols are ignored. The unlock
	/// sound and animation run on every matching call whose count reaches the requirement, so with
	/// 2 required, counts 2 and 3 both trigger them.
	/// </summary>
	public void SymbolAdded(CellSymbolType symbolAdded, int count)
	{
		if (this.symbol == symbolAdded)
		{
			this.cellSkinInterface.UpdateSymbolsCount(count, false);
		}

		if (this.symbol == symbolAdded &&
			this.symbolCountRequired <= count)
		{
			AudioManager.PlaySound(SoundClipType.SymbolGateActivated);
			this.cellSkinInterface.SetUnlocked(false);
		}
	}

	#endregion Cell behaviour

	#region Editor level file serialization/deserialization

	public override BsonObject SerializeToBson()
	{
		BsonObject typeObjectData = base.SerializeToBson() ?? new BsonObject();
		typeObjectData["symbol"] = BsonValue.FromEnum(symbol);
		typeObjectData["symbolCountRequired"] = symbolCountRequired;
		return typeObjectData;
	}

	public override void DeserializeFromBson(BsonObject typeObjectData)
	{
		symbol = typeObjectData["symbol"].GetEnum<CellSymbolType>();
		// Both keys are read without a presence check.
		symbolCountRequired = (int)typeObjectData["symbolCountRequired"];
	}

	#endregion Editor level file serialization/deserialization
}
