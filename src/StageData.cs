/*
 * JSON layout of the stage table in Data/Stage: a list of per-stage entries.
 * EpisodeData.ClearStage pays each entry's Bonus on first clear.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class StageData
{
    public int StageNumber;
    public int Type;
    public int Type2;
    public int Type3;
    public int Bonus;
}

public class StageDataList
{
    public List<StageData> stageDataList;
}
