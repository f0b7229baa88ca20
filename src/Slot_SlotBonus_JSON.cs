/// <summary>
/// Slot bonus request packets and the handler for their result. GetSlotBonus and RefreshSlotBonus
/// send packets with fixed IDs and return true as soon as they are sent, without waiting for a
/// reply. The result arrives through _JSONPG_StoC_GetSlotBonusResult, which closes the wait panel
/// before anything else.
/// </summary>
public class JSONPG_CtoS_GetSlotBonus
{
	public int 	PKID = 650;
}

public class JSONPG_CtoS_RefreshSlotBonus
{
	public int PKID = 652;
}

public class JSONPG_StoC_GetSlotBonusResult
{
	public int PKID = 651;
	public ENUM_GetSlotBonusResult 	emResult;
	public int 						iIndex;
}


public class JsonSlot_SlotBonus : BaseHandler {
	
	public JsonSlot_SlotBonus( GameFramework.NetGameApplication gameApplication ) : base( gameApplication )
	{
	}
	
	protected override void initServerHandler( )
	{
        registerServerListener(PacketID.ENUM_JSONPG_StoC_GetSlotBonusResult, typeof(JSONPG_StoC_GetSlotBonusResult), _JSONPG_StoC_GetSlotBonusResult);
	}

	static public bool GetSlotBonus()
	{
		JSONPG_CtoS_GetSlotBonus pkGetSlotBonus = new JSONPG_CtoS_GetSlotBonus();
		SwdServerService.send( pkGetSlotBonus );
		
		return true;
	}

	static public bool RefreshSlotBonus()
	{
		JSONPG_CtoS_RefreshSlotBonus pkRefreshSlotBonus = new JSONPG_CtoS_RefreshSlotBonus();
		SwdServerService.send( pkRefreshSlotBonus );
		
		return true;
	}


	private void _JSONPG_StoC_GetSlotBonusResult(object data)
	{
		JSONPG_StoC_GetSlotBonusResult packetData = data as JSONPG_StoC_GetSlotBonusResult;
		Singleton<GUIWaitServerResponse>.instance.CloseEX();

		// Any non-success result shows an error and leaves role and reward state untouched.
		// ProgressError shows string 7202 alone, and other codes append the numeric result through
		// string 7106.
		if (packetData.emResult != ENUM_GetSlotBonusResult.ENUM_GetSlotBonusRs_Success)
		{
			string errorMag = string.Empty;
			switch (packetData.emResult)
			{
			case ENUM_GetSlotBonusResult.ENUM_GetSlotBonusRs_ProgressError:
				{
					errorMag = GameDataDB.StrID(7202);	//刷新錯誤
				}break;

			default:
				{
					errorMag = GameDataDB.StrID(7202) + string.Format(GameDataDB.StrID(7106), (int)packetData.emResult);
				}break;
			}
			
			Singleton<GUIMessageBox>.instance.Show(errorMag, GameDataDB.StrID(7101), ENUM_MessageBoxType.OK);
			return;
		}

		// On success the role data is updated first, and then the reward GUI marks the same index
		// as received.
		Project2App.instance.roleSystem.SetRoleSlotBonusData_state(packetData.iIndex);
		Singleton<GUISlotReward>.instance.SetRewardItemGot(packetData.iIndex);
	}
}
