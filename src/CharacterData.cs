/*
 * A serializable ownership table for 24 characters, saved as part of DataManager's combined save.
 * OnFirstPlay starts with only the first character owned. BuyCharacter charges gems through
 * WealthManager; on success it marks the character owned, refreshes the character select UI and
 * saves everything.
 */
using UnityEngine;

[System.Serializable]
public class CharacterData
{
    public bool[] own;

    public void OnFirstPlay()
    {
        own = new bool[24];
        for (int i = 0; i < own.Length; i++)
        {
            own[i] = false;
        }
        // Character 0 is owned from the start; all others begin unowned.
        own[0] = true;
        Singleton<DataManager>.Instance.SaveAllData();
    }

    public bool BuyCharacter(int index, int price)
    {
        if(own[index] == false)
        {
            EventDelegate evt = null;

            // The refresh delegate is built before spending so it can run right after ownership
            // flips. It stays null when there is no "UI Root" or CharacterSelectUI, and the
            // purchase still goes ahead.
            GameObject root = GameObject.Find("UI Root");
            if(root != null)
            {
                CharacterSelectUI cui = root.GetComponentInChildren<CharacterSelectUI>();
                if(cui != null)
                {
                    evt = new EventDelegate(cui, "SetDirty");
                }
            }

            if (Singleton<WealthManager>.Instance.SpendGem(price))
            {
                own[index] = true;
                if(evt != null)
                {
                    evt.Execute();
                }
                Singleton<DataManager>.Instance.SaveAllData();
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            // A character that is already owned returns false without charging; an index outside
            // 0–23 throws.
            return false;
        }
    }

    public void RefreshCharacterUI()
    {
        
    }
}
