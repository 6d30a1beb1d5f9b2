/*
 * A one-shot switch. The first entry sets the flag, activates the skin, plays the switch sound and
 * reports the symbol to the level script, which is what gates count. Later entries do nothing.
 */
using UnityEngine;
using Common;
using Shared;

public class CellSymbolSwitch : CellTypeObject<ICellSymbolSwitchSkin>
{
	public CellSymbolType symbol;

	/// <summary>
	/// Not written by SerializeToBson, so every loaded switch starts unactivated.
	/// </summary>
	private bool _isActivated;

	#region Cell behaviour

	public override CellType cellType
	{
		get { return CellType.SymbolSwitch; }
	}

	protected override void InitCellBehaviour()
	{
		base.InitCellBehaviour();
		cellSkinInterface.InitSymbol(symbol);
	}

	public override void PlayerActionEnterCell()
	{
		base.PlayerActionEnterCell();
		// The flag is set before the side effects, so each switch adds its symbol at most once.
		if (!_isActivated)
		{
			_isActivated = true;
			Activate();
			LevelPlayScript.instance.SymbolSwitchAdd(symbol);
		}
	}

	private void Activate()
	{
		cellSkinInterface.Activate();
		AudioManager.PlaySound(SoundClipType.SymbolSwitch);
	}

	#endregion Cell behaviour
	#region Editor level file serialization/deserialization

	public override BsonObject SerializeToBson()
	{
		BsonObject typeObjectData = base.SerializeToBson() ?? new BsonObject();
		typeObjectData["symbol"] = BsonValue.FromEnum(symbol);
		return typeObjectData;
	}

	public override void DeserializeFromBson(BsonObject typeObjectData)
	{
		symbol = typeObjectData["symbol"].GetEnum<CellSymbolType>();
	}

	#endregion Editor level file serialization/deserialization
}
