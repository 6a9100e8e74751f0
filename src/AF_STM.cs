using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// 제네시스 ANI 리소스 관리 : 경로마다 한 번만 불러오고 다음부터는 등록된 것을 돌려준다.
/// </summary>
public class AF_STM
{
#region SingleON PATTERN
    private static AF_STM instance = new AF_STM();
    private AF_STM() { }
    public static AF_STM I { get { return AF_STM.instance; } }
#endregion

    private Dictionary<string, AF_SPRITE_DATA> m_dic_sprite = new Dictionary<string, AF_SPRITE_DATA>();
    private Dictionary<string, Texture> m_dic_texture = new Dictionary<string, Texture>();

    /// <summary>
    /// 제네시스 Binary 파일 (Resources 의 _filePath), 없으면 null
    /// </summary>
    public AF_SPRITE_DATA GetResource_Sprite(AF_SPRITE_ANI _owner, string _filePath)
    {
        AF_SPRITE_DATA _data;
        if (m_dic_sprite.TryGetValue(_filePath, out _data))
            return _data;

        TextAsset _asset = Resources.Load<TextAsset>(_filePath);
        if (_asset == null)
            return null;

        _data = JsonConvert.DeserializeObject<AF_SPRITE_DATA>(_asset.text, JsonHelper.JsonSerializerSettings);
        m_dic_sprite.Add(_filePath, _data);
        return _data;
    }

    /// <summary>
    /// 제네시스 이미지 (Resources 의 _filePath), 없으면 null
    /// </summary>
    public Texture GetResource_Texture(AF_SPRITE_ANI _owner, string _filePath)
    {
        Texture _texture;
        if (m_dic_texture.TryGetValue(_filePath, out _texture))
            return _texture;

        _texture = Resources.Load<Texture2D>(_filePath);
        if (_texture != null)
            m_dic_texture.Add(_filePath, _texture);
        return _texture;
    }

    /// <summary>
    /// 씬 종료시 등록된 리소스를 모두 비운다.
    /// </summary>
    public void Resource_Clear()
    {
        m_dic_sprite.Clear();
        m_dic_texture.Clear();
    }
}
