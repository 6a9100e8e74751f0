/// <summary>
/// 테스트용 콘솔 명령 (CUDLR)
/// </summary>
public static class GameObjectCommands
{
    /// <summary>
    /// 모든 에피소드를 열고 별이 없는 스테이지를 모두 클리어(별 3개) 처리한다.
    /// </summary>
    public static void Clear(string[] args)
    {
        EpisodeData _ep = Singleton<DataManager>.Instance.episodeData;
        if (_ep == null)
        {
            // 진행 데이터를 아직 받지 못함
            return;
        }

        foreach (EpisodeInfo _info in _ep.data)
        {
            _info.opened = true;
            for (int i = 0; i < _info.star.Length; i++)
            {
                if (_info.star[i] <= 0)
                    _info.star[i] = 3;
            }
        }
        _ep.SaveStatus();
    }
}
