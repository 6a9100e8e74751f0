/*
 * Every frame, mirrors gem, gold and two heart counters from Net_ST.I into labels, rewriting a
 * label only when its cached value has changed. It also sets panel visibility, the box collider
 * and the box animation from the second heart count.
 */
using UnityEngine;

public class ScriptwidgetMoney : MonoBehaviour
{
	public UILabel m_Label_Gem;
	public UILabel m_Label_Gold;
	public UILabel m_Label_Heart;
	public UILabel m_Label_Heart_Min;
	public UILabel m_Label_Heart_Sec;
	public UILabel m_Label_Heart2;
	public UILabel m_Label_Heart2_Min;
	public UILabel m_Label_Heart2_Sec;

	public AF_SPRITE_ANI m_BoxAni;

	public GameObject m_num_panel;
	public GameObject m_time_panel;

	/// <summary>
	/// The caches start at -1, so the first UpdateMoney writes every label as long as the counters
	/// are never -1.
	/// </summary>
	private int INVEN_GEM = -1;
	private int INVEN_GOLD = -1;
	private int INVEN_HEART = -1;
	private int INVEN_HEART_SEC = -1;
	private int INVEN_HEART2 = -1;
	private int INVEN_HEART2_SEC = -1;
	// Use this for initialization
	void Start ()
	{

	}

	// Update is called once per frame
	void Update () 
	{
		UpdateMoney();
	}

	public void UpdateMoney()
	{
		if(INVEN_GEM != Net_ST.I.INVEN_GEM)
		{
			INVEN_GEM = Net_ST.I.INVEN_GEM;		
			m_Label_Gem.text = Net_ST.I.INVEN_GEM.ToString();
		}
		
		if(INVEN_GOLD != Net_ST.I.INVEN_GOLD)
		{
			INVEN_GOLD = Net_ST.I.INVEN_GOLD;		
			m_Label_Gold.text = Net_ST.I.INVEN_GOLD.ToString();
		}
		
		// The label also shows INVEN_HEART_MAX, but it refreshes only when INVEN_HEART changes, so
		// a change to the max alone stays hidden until then.
		if(INVEN_HEART != Net_ST.I.INVEN_HEART)
		{
			INVEN_HEART = Net_ST.I.INVEN_HEART;		
			m_Label_Heart.text = Net_ST.I.INVEN_HEART.ToString() + "/" + Net_ST.I.INVEN_HEART_MAX.ToString();
		}
		
		// Splits seconds into minutes and two-digit seconds; for example, 125 shows "2" and "05".
		if(INVEN_HEART_SEC != Net_ST.I.INVEN_HEART_SEC)
		{
			INVEN_HEART_SEC = Net_ST.I.INVEN_HEART_SEC;		
			m_Label_Heart_Min.text = (Net_ST.I.INVEN_HEART_SEC/60).ToString();
			m_Label_Heart_Sec.text = (Net_ST.I.INVEN_HEART_SEC%60).ToString("D2");
		}
		
		if(INVEN_HEART2 != Net_ST.I.INVEN_HEART2)
		{
			INVEN_HEART2 = Net_ST.I.INVEN_HEART2;		
			m_Label_Heart2.text = Net_ST.I.INVEN_HEART2.ToString();
		}

		if(INVEN_HEART2_SEC != Net_ST.I.INVEN_HEART2_SEC)
		{
			INVEN_HEART2_SEC = Net_ST.I.INVEN_HEART2_SEC;		
			m_Label_Heart2_Min.text = (Net_ST.I.INVEN_HEART2_SEC/60).ToString();
			m_Label_Heart2_Sec.text = (Net_ST.I.INVEN_HEART2_SEC%60).ToString("D2");
		}
		
		// Unlike the labels, these are set every frame. The time panel shows whenever INVEN_HEART2
		// is not at INVEN_HEART2_MAX.
		m_num_panel.SetActive(Net_ST.I.INVEN_HEART2>0);
		m_time_panel.SetActive(Net_ST.I.INVEN_HEART2!=Net_ST.I.INVEN_HEART2_MAX);

		m_BoxAni.gameObject.GetComponent<BoxCollider>().enabled = Net_ST.I.INVEN_HEART2 > 0;

		// SetAnimation is called only when the current animation ID differs from the one wanted
		// for the count.
		if(Net_ST.I.INVEN_HEART2 > 0)
		{
			if(m_BoxAni.GetAnimationID() != 40009)
			{
				m_BoxAni.SetAnimation(40009);
			}
		}
		else
		{
			if(m_BoxAni.GetAnimationID() != 40010)
			{
				m_BoxAni.SetAnimation(40010);
			}
		}
	}
}
