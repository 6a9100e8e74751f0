using LitJson;

public class InvenHelper
{
    private static Net_ST network = Net_ST.I;

    /// <summary>
    /// Checks the balance first, so WealthManager's shortage popup is never shown from here.
    /// </summary>
    public static bool SpendGem(int amount)
    {
        int gemCount = network.INVEN_GEM;

        if (gemCount >= amount)
        {
            Singleton<WealthManager>.Instance.SpendGem(amount);
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 특정 아이템의 개수를 얻는것. 
    /// </summary>
    /// <param name="id">아이템 ID 인벤 데이터 참고</param>
    /// <returns>음수일 경우 오류</returns>
    public static int GetItemCount(int id)
    {
        JsonData INVEN_DATA = network.JSON_INVEN_NOW;
        if (INVEN_DATA == null)
            return -1;

        JsonData item_List = INVEN_DATA[ "item_list" ];

        for ( int i = 0; i < item_List.Count; i++ )
        {
            int item_id = int.Parse( item_List[ i ][ "id" ].ToString() );
            if ( item_id == id )
            {
                return int.Parse( item_List[ i ][ "count" ].ToString() );
            }
        }
        return -1;
    }



    /// <summary>
    /// 특정 아이템의 개수를 증가 시키는것
    /// </summary>
    /// <param name="id">인벤DB의 ID</param>
    /// <param name="amount">증가 시킬 개수</param>
    public static void BuyItem(int id, int amount, MonoBehaviour_Event handler)
    {
        // Request in the form "id:amount"; the handler gets the reply.
        string put = id.ToString() + ":" + amount.ToString();
        network.Call_InvenBuy(handler, put);
    }



    /// <summary>
    /// 특정 아이템을 감소 시키는것
    /// </summary>
    /// <param name="id">인벤DB에 있는 ID</param>
    /// <param name="amount">감소 시킬 개수 (음수가 들어올시 오류)</param>
    /// <returns>
    /// FALSE : amount가 음수이거나 해당 아이템이 갯수부족.
    /// TRUE : amount만큼의 아이템이 제거되면서 서버에 반영됨. 보내자 마자 BreakTime 시작.
    /// </returns>
    public static bool UseItem(int id, int amount, MonoBehaviour_Event handler)
    {
        if (amount < 0)
            return false;

        // A missing item counts as -1, so it always fails when amount is 0 or more.
        if (GetItemCount(id) < amount)
        {
            return false;
        }

        network.Call_InvenUse(handler, id.ToString() + ":" + amount.ToString());
        return true;
    }
}
