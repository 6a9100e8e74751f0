/*
 * Keeps the values this game shares between screens: the nickname, the new-mail text, the
 * main-menu view states, the attendance count and the option flags. The option flags are loaded
 * through Net_ST.I.LOADTEXT when the single instance is first built. Their setters keep the value
 * in a field and write it back through Net_ST.I.SAVETEXT. Changing the notification option also
 * reschedules the weekly local pushes through STM.
 */
using System;
using UnityEngine;

///----------
/// 저장값이 필요한 데이터들이 저장되는 정보창고
///----------
public class STD
{	
	/// <summary>
	/// The instance is created on first access, so the constructor's option loads run at that
	/// moment; every later read returns the same object.
	/// </summary>
	public static STD I
	{
		get
		{
			if (instance == null)
				instance = new STD ();
			
			return instance;
		}
	}

#region SD_Variable
    public string m_myNick = string.Empty;
    public string m_myNewMail = "0";
    public VIEW_STATE m_isView_MainPolicy;
    public VIEW_STATE m_isView_MainNotice;
    public VIEW_STATE m_isView_MainAttendance;
    public VIEW_STATE m_isView_MainOthergame;
    public int m_attendanceCount = 0;

    public int m_server_app_ver = 0;
#endregion

    #region [저장되는 데이터 처리]
    /// <summary>
    /// This value is not cached: each get reads the stored text again, and only the exact text
    /// "true" counts as true.
    /// </summary>
    public bool MAINMENU_POLICY {
        get { return Net_ST.I.LOADTEXT("MAINMENU_POLICY", "false") == "true"; }
        set { Net_ST.I.SAVETEXT("MAINMENU_POLICY", value ? "true" : "false"); }
    }

    public bool OPTION_BGM
    {
        get { return m_isBGM; }
        set
        {
            m_isBGM = value;
            Net_ST.I.SAVETEXT("OPTION_BGM", value ? "true" : "false");
        }
    }

    public bool OPTION_FX
    {
        get { return m_isFX; }
        set
        {
            m_isFX = value;
            Net_ST.I.SAVETEXT("OPTION_FX", value ? "true" : "false");
        }
    }

    public bool OPTION_NOTI
    {
        get { return m_isNOTI; }
        set
        {
            // The field is set before Local_Push runs because Local_Push reads OPTION_NOTI to
            // decide whether to schedule anything.
            m_isNOTI = value;
            Net_ST.I.SAVETEXT("OPTION_NOTI", value ? "true" : "false");
            Local_Push();
        }
    }

    /// <summary>
    /// Passes string.Empty in the same argument slot the other loads use for their fallback.
    /// </summary>
    public string PLAYING_STAGE
    {
        get { return Net_ST.I.LOADTEXT("PLAYING_STAGE", string.Empty); }
        set { Net_ST.I.SAVETEXT("PLAYING_STAGE", value); }
    }

    #endregion
        

    ///----------
    /// [시스템에 의해 인스턴스는 하나로 유지된다]
    ///
    /// singleton
    ///----------
    private STD()
    {
        // 저장된 옵션 값 불러오기
        m_isBGM = Net_ST.I.LOADTEXT("OPTION_BGM", "true") == "true";
        // The fallback argument is "true", so a flag is false only when the loaded text is
        // something other than "true".
        m_isFX = Net_ST.I.LOADTEXT("OPTION_FX", "true") == "true";
        m_isNOTI = Net_ST.I.LOADTEXT("OPTION_NOTI", "true") == "true";
    }

#region SingleON PATTERN
	private static STD instance = null;
#endregion

#region [옵션 조절 값]
    private bool m_isBGM = true;
    private bool m_isFX = true;
    private bool m_isNOTI = true;
#endregion

#region 루팡 메이즈 로컬 푸쉬 관련
    /// 로컬 푸쉬 --> 기존 예약 취소 후 토요일 12시 30분 기준 4주간, 별 : 100 푸쉬
    public void Local_Push()
    {
        // All earlier local notifications are cancelled first, so repeated calls replace the
        // schedule instead of adding to it, and turning the option off leaves none scheduled from
        // here.
        STM.I.Local_PUSH_CancelAll();

        if (OPTION_NOTI)
        {
            // Finds the next Saturday at 12:30 local time. On a Wednesday at 10:00 the loop steps
            // to Thursday, Friday, then Saturday. On a Saturday at 12:45 seven days are added. On
            // a Saturday at 09:00 today is kept.
            DateTime _start = DateTime.Now;

            // 토요일이면...
            if (_start.DayOfWeek == DayOfWeek.Saturday)
            {
                // 토요일 12시 30분 넘긴 경우 다음 토요일 위해 일주일 추가
                if (_start.Hour > 12 || (_start.Hour == 12 && _start.Minute >= 30))
                {
                    _start = _start.AddDays(7);
                }
            }
            // 토요일이 아니면...
            else
            {
                // 다음 토요일까지 하루씩 이동
                for (; _start.DayOfWeek != DayOfWeek.Saturday; _start = _start.AddDays(1)) { }
            }
            // Keeps the found date but replaces its time of day with 12:30:00.
            _start = new DateTime(_start.Year, _start.Month, _start.Day, 12, 30, 0);

            // Four notifications are scheduled, each seven days after the previous one. Each delay
            // is whole seconds from now, truncated by the int cast. Each Debug.Log reports the
            // delay of the next notification to be scheduled, and the last one repeats the fourth.
            STM.I.Local_PUSH(STM.I.Trans("루팡 메이즈"), STM.I.Trans("별 : 100"), (int)(_start - DateTime.Now).TotalSeconds);
            _start = _start.AddDays(7);
            Debug.Log("푸쉬 - " + (_start - DateTime.Now).TotalSeconds);
            STM.I.Local_PUSH(STM.I.Trans("루팡 메이즈"), STM.I.Trans("별 : 100"), (int)(_start - DateTime.Now).TotalSeconds);
            _start = _start.AddDays(7);
            Debug.Log("푸쉬 - " + (_start - DateTime.Now).TotalSeconds);
            STM.I.Local_PUSH(STM.I.Trans("루팡 메이즈"), STM.I.Trans("별 : 100"), (int)(_start - DateTime.Now).TotalSeconds);
            _start = _start.AddDays(7);
            Debug.Log("푸쉬 - " + (_start - DateTime.Now).TotalSeconds);
            STM.I.Local_PUSH(STM.I.Trans("루팡 메이즈"), STM.I.Trans("별 : 100"), (int)(_start - DateTime.Now).TotalSeconds);
            Debug.Log("푸쉬 - " + (_start - DateTime.Now).TotalSeconds);
        }
    }
    #endregion
}
