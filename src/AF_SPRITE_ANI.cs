using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 제네시스 모듈을 실행하는 클래스 입니다.
/// </summary>
[ExecuteInEditMode]
public class AF_SPRITE_ANI : MonoBehaviour
{
    /// <summary>
    /// 바이너리 빌드된 제네시스 모듈 클래스 입니다.
    /// </summary>
    public AF_SPRITE_DATA m_ResData = null;

    /// <summary>
    /// 제네시스 모듈 제작시의 이미지 객체 입니다.
    /// </summary>
    private Texture m_ResTexture = null;

    /// <summary>
    /// 현재 재생할 애니메이션의 단방향 키 값입니다.
    /// </summary>
    public int m_visual_id = 0;

    /// <summary>
    /// 출력시 계산을 위해 임시 변수에 저장해놓습니다.
    /// </summary>
    private int m_visual_id_back = 0;

    /// <summary>
    /// (* 사용 금지) 다음 애니메이션 자동 플레이를 위한 설정 값입니다.
    /// </summary>
    public bool m_isNextAuto = false;

    /// <summary>
    /// 애니메이션 재생\정지 설정 값입니다.
    /// </summary>
    public bool m_isPause = false;

    /// <summary>
    /// (* 사용 금지) m_isNextAuto 가 true일 경우 애니메이션 종료 후 다음 애니메이션을 재생시키기 위해 설정해놓는 변수값입니다.
    /// </summary>
    public int m_next_visual_id = 0;

    /// <summary>
    /// NGUI 출력을 위해 자동으로 설정되는 값입니다.
    /// </summary>
    private bool m_isNGUI_back = false;

    /// <summary>
    /// NGUI 출력 값 입니다.
    /// </summary>
    public bool m_isNGUI = false;

    /// <summary>
    /// NGUI 출력시 보이는 순서를 설정할 수 있습니다.
    /// </summary>
    private int m_depthNGUI = 0;

    /// <summary>
    /// 제네시스 모듈 출력을 위해 제네시스 모듈 실제 출력 시간값입니다.
    /// </summary>
    private float m_dt = 0f;

    /// <summary>
    /// 현재 재생할 애니메이션의 이름 값입니다.
    /// </summary>
    private string m_visual_name = string.Empty;

    /// <summary>
    /// 출력시 계산을 위해 임시 변수에 저장해놓습니다.
    /// </summary>
    private string m_visual_name_back = string.Empty;

    /// <summary>
    /// (* 사용 금지) 출력시 계산을 위해 임시 변수에 저장해놓습니다.
    /// </summary>
    private AF_SPRITE_DATA.ANIMATION m_nowAnimation = null;

    /// <summary>
    /// 자동 업데이트 여부 입니다.
    /// </summary>
    public bool m_isAutoUpdate = true;

    /// <summary>
    /// 출력중인 제네시스 모듈의 루프 여부값입니다.
    /// </summary>
    public bool m_isLoop = true;

    /// <summary>
    /// (* 사용 금지) m_isNextAuto 가 true일 경우 애니메이션 종료 후 다음 애니메이션을 재생시키기 위해 설정해놓는 변수값입니다.
    /// </summary>
    private string m_next_visual_name = string.Empty;

    /// <summary>
    /// 출력 색상에 곱해지는 색상 값입니다.
    /// </summary>
    public Color m_Color = Color.white;

    /// <summary>
    /// 최초 출력시 한 번만 Mesh 설정을 하기 위해 설정하는 값입니다.
    /// </summary>
    private bool m_isMeshReset = true;

    /// <summary>
    /// 최초 출력시 Texture 값을 설정하기 위해 있는 값입니다.
    /// </summary>
    private bool m_isTextureReset = true;

    /// <summary>
    /// 외부에서 사용할 수 있는 설정해야할 제네시스 Binary 파일이 저장된 위치 값입니다.
    /// </summary>
    public string m_mesh_name = string.Empty;

    /// <summary>
    /// 로딩을 최소화 하기 위해 임시 변수에 저장 해놓는 값입니다.
    /// </summary>
    private string m_mesh_name_back = string.Empty;

    /// <summary>
    /// 제네시스 ANI 가 가진 애니메이션의 ID값 Key 값입니다.
    /// </summary>
    private List<int> aniIds = new List<int>();

    /// <summary>
    /// 제네시스 ANI 가 가진 애니메이션의 Name 값 Key 값입니다.
    /// </summary>
    private List<string> aniNames = new List<string>();

    /// <summary>
    /// 현재 재생중인 제네시스 슬롯 정보입니다.
    /// </summary>
    public Dictionary<AF_SPRITE_DATA.LAYER, AF_SPRITE_DATA.TICK> m_NowSlots = new Dictionary<AF_SPRITE_DATA.LAYER, AF_SPRITE_DATA.TICK>();

    /// <summary>
    /// 현재 재생중인 제네시스 이벤트 정보입니다.
    /// </summary>
    public Dictionary<AF_SPRITE_DATA.LAYER, AF_SPRITE_DATA.TICK> m_NowEvents = new Dictionary<AF_SPRITE_DATA.LAYER, AF_SPRITE_DATA.TICK>();

    public string m_path_spb = string.Empty;

    public string m_path_png = string.Empty;

    private List<Vector3> _vertices = new List<Vector3>();

    private List<Vector2> _uv = new List<Vector2>();

    private List<int> _triangles = new List<int>();

    private List<Color32> _colors = new List<Color32>();

    private AF_SPRITE_DATA.TICK __rateTick = new AF_SPRITE_DATA.TICK();

    private SxMatrix __matrix = new SxMatrix();

    #region Set
    /// <summary>
    /// 출력할 애니메이션을 ID 값으로 설정합니다.
    /// </summary>
    /// <param name="_id">애니메이션 ID</param>
    public void SetAnimation(int _id)
    {
        // Resetting the time and pause state here means every SetAnimation call starts from frame
        // 0.
        Init();

        m_visual_id = _id;

        // 실행 시점 이전에 Animation Job을 실행한다.
        Rendering(false);
    }

    /// <summary>
    /// 출력할 애니메이션을 이름 값으로 설정합니다.
    /// </summary>
    /// <param name="_name">애니메이션 이름</param>
    public void SetAnimation(string _name)
    {
        Init();

        m_visual_name = _name;

        // 실행 시점 이전에 Animation Job을 실행한다.
        Rendering(false);
    }

    /// <summary>
    /// 출력 대상이 될 제네시스 Binary 파일의 Animation key 값 중 ID 값을 반환합니다.
    /// </summary>
    /// <returns>활성화된 Animation Key</returns>
    public int GetAnimationID()
    {
        return m_visual_id;
    }

    /// <summary>
    /// 출력 대상이 될 제네시스 Binary 파일의 Animation key 값 중 이름 값을 반환합니다.
    /// </summary>
    /// <returns>활성화된 Animation Key</returns>
    public string GetAnimationName()
    {
        return m_visual_name;
    }

    /// <summary>
    /// (* 사용 금지) 자동으로 실행될 다음 Animation 값을 선언합니다.
    /// </summary>
    /// <param name="_id">다음 애니메이션 ID</param>
    public void SetNextAnimation(int _id)
    {
        m_next_visual_id = _id;
        // Throws when the id is unknown, because IndexOf returns -1. This pairing also assumes
        // both key lists are in the same order.
        m_next_visual_name = aniNames[aniIds.IndexOf(_id)];
    }

    /// <summary>
    /// (* 사용 금지) 자동으로 실행될 다음 Animation 값을 선언합니다.
    /// </summary>
    /// <param name="_name">다음 애니메이션 이름</param>
    public void SetNextAnimation(string _name)
    {
        m_next_visual_name = _name;
        m_next_visual_id = aniIds[aniNames.IndexOf(_name)];
    }

    /// <summary>
    /// (* 사용 금지) 자동으로 실행될 다음 Animation ID 값을 반환합니다.
    /// </summary>
    public int GetNextAnimationID()
    {
        return m_next_visual_id;
    }

    /// <summary>
    /// (* 사용 금지) 자동으로 실행될 다음 Animation 이름 값을 반환합니다.
    /// </summary>
    public string GetNextAnimationName()
    {
        return m_next_visual_name;
    }
    #endregion

    /// <summary>
    /// ANI 파일 출력을 위해 바이너리 빌드된 제네시스 모듈의 Animation key 리스트을 반환합니다.
    /// </summary>
    public List<int> Get_AniIDs()
    {
        return aniIds;
    }

    /// <summary>
    /// ANI 파일 출력을 위해 바이너리 빌드된 제네시스 모듈의 Animation key 리스트을 반환합니다.
    /// </summary>
    public List<string> Get_AniNAMEs()
    {
        return aniNames;
    }

    /// <summary>
    /// 바이너리 빌드된 제네시스 모듈에 설정된 슬롯 Key 값으로, 현재 출력 중인 슬롯의 위치 목록을 반환합니다.
    /// </summary>
    /// <param name="_slot_id">바이너리 빌드된 제네시스 모듈에 설정된 슬롯 Key 값</param>
    public List<Vector2> Get_SlotPos(int _slot_id)
    {
        List<Vector2> result = new List<Vector2>();
        foreach (AF_SPRITE_DATA.LAYER key in m_NowSlots.Keys)
        {
            if (key.MODULE_INDEX == _slot_id)
            {
                result.Add(new Vector2(m_NowSlots[key].POS.x, m_NowSlots[key].POS.y));
            }
        }

        return result;
    }

    /// <summary>
    /// 출력할 제네시스 Binary 파일 경로를 변경합니다.
    /// </summary>
    /// <remarks>
    /// 애니메이션 플레이와 상관없이 변경 시점에 이미지 교체만 즉시 실행됩니다.
    /// </remarks>
    /// <param name="_path">제네시스 Binary 파일 경로</param>
    public void SetSprite(string _path)
    {
        m_mesh_name = _path;
        LoadSprite(m_mesh_name);
    }

    /// <summary>
    /// 호출시, 제네시스 ANI 객체의 재생 상태를 초기화 합니다.
    /// </summary>
    private void Init()
    {
        m_isPause = false;
        m_dt = 0f;
    }

    /// <summary>
    /// Unity GameObject 최초 실행시점에 처리할 내용을 정리 합니다.
    /// </summary>
    public void Awake()
    {
        m_isNGUI_back = m_isNGUI;
        SetNgui(m_isNGUI);

        Rendering(true);
    }

    /// <summary>
    /// Unity GameObject Component 실행 중일 때 반복되는 내용을 정리합니다.
    /// </summary>
    public void Update()
    {
        Rendering(true);
    }

    private void Rendering(bool isDelta = true)
    {
        // 실행 대상 Binary 파일 경로가 변경되었는지 확인
        if (m_mesh_name_back != m_mesh_name)
        {
            LoadSprite(m_mesh_name);
        }

        // NGUI vs Mesh_Filter 실행모드 변경여부 확인
        if (m_isNGUI_back != m_isNGUI)
        {
            SetNgui(m_isNGUI);
        }

        // 실행 대상 애니메이션 값이 변경되었는지 확인하여 수동값 변경인 경우 로직을 처리합니다.
        if (m_visual_name_back != m_visual_name)
        {
            SetVisual(m_visual_name);
        }
        // 실행 대상 애니메이션 값이 변경되었는지 확인하여 수동값 변경인 경우 로직을 처리합니다.
        if (m_visual_id_back != m_visual_id)
        {
            SetVisualID(m_visual_id);
        }

        if (m_ResData == null)
        {
            return;
        }

        // The mesh is drawn for the current time before advancing it, so a frame shows the time
        // reached on the previous update.
        GetList_Render(this);

        if (isDelta && m_isAutoUpdate && m_isPause == false)
        {
            Update(Time.deltaTime);
        }
    }

    /// <summary>
    /// Binary 제네시스 모듈을 불러와 Resource 관리 파일에 등록하여 파일을 생성합니다.
    /// 
    /// 인자로 넘겨주는 _filePath 값은 이미 Resource 관리 파일에 등록되어있다면 Resource 관리 파일을 통해 넘어온 값입니다.
    ///             
    /// 즉, Mesh_Filter 내에는 인자로 넘어오는 _filePath 값이 Resource 관리 파일에 등록되어있는지를 참조하는 로직이 포함되어있지 않습니다.
    /// </summary>
    /// <remarks>
    /// 애니메이션 시점과 상관없이 변경 시점에 이미지 교체만 즉시 실행됩니다.
    /// </remarks>
    /// <param name="_filePath">실행할 제네시스 Binary 파일명 입니다.</param>
    public void LoadSprite(string _filePath)
    {
        // This only loads when the path differs from the last one loaded. A failed load still
        // records the path, so the same path is not retried until the cache is cleared.
        if (m_mesh_name_back == m_mesh_name)
        {
            return;
        }

        // 제네시스 객체 상태를 초기화 합니다.
        Init();

        if (string.IsNullOrEmpty(_filePath))
        {
            return;
        }

        // 최초 호출시 초기화
        DestroyImmediate(GetComponent<MeshFilter>());

        if (GetComponent<Renderer>() == null)
        {
            gameObject.AddComponent<MeshRenderer>();
        }

        // A new material is created on each load, so the texture reset flag must be set again
        // afterwards.
        GetComponent<Renderer>().material = new Material(Shader.Find("Unlit/Transparent Colored"));

        m_ResData = AF_STM.I.GetResource_Sprite(this, _filePath);

        if (m_ResData != null)
        {
            // 제네시스 Binary 파일이 저장된 폴더에서 제네시스 사용하여 구현된 png 파일을 불러옵니다.
            string filePath = _filePath.Substring(0, _filePath.LastIndexOf("/") + 1) + m_ResData.img_Name;
            m_ResTexture = AF_STM.I.GetResource_Texture(this, filePath);

            m_isTextureReset = true;

            this.aniIds.Clear();
            this.aniNames.Clear();
            foreach (int key in m_ResData.animations_id.Keys)
            {
                this.aniIds.Add(key);
            }
            foreach (string key in m_ResData.animations_name.Keys)
            {
                this.aniNames.Add(key);
            }

            // An id of 0 means none was chosen, so the first animation in the dictionary becomes
            // the default. A resource with no animations throws here.
            if (this.m_visual_id == 0)
            {
                this.m_visual_id = this.aniIds[0];
            }

            SetVisualID(this.m_visual_id);
        }
        else
        {
            Debug.LogError("제네시스 바이너리 빌드 파일이 없음 : " + _filePath);
        }

        // 캐싱처리
        m_mesh_name_back = m_mesh_name;
    }

    /// <summary>
    /// 실행 대상 제네시스 객체의 Binary 파일이 생성되었는지를 확인합니다.
    /// </summary>
    public bool IsEmpty()
    {
        return (m_ResData == null);
    }

    /// <summary>
    /// 실행 대상 Binary 제네시스 모듈의 애니메이션 값을 변경합니다.
    /// </summary>
    /// <param name="id">해당 인자가 가진 ID를 실행합니다.</param>
    /// <returns>성공 유무</returns>
    private bool SetVisualID(int id)
    {
        try
        {
            if (m_ResData == null)
            {
                // Clearing the cached name forces LoadSprite past its unchanged-path guard and
                // loads again.
                m_mesh_name_back = string.Empty;
                LoadSprite(m_mesh_name);
            }

            if (m_ResData == null)
            {
                Debug.LogError("제네시스 바이너리 빌드 파일이 없음 : " + m_mesh_name);
                return false;
            }
            if (!m_ResData.animations_id.ContainsKey(id))
            {
                // An unknown id falls back to the first animation instead of failing.
                id = aniIds[0];
            }
            this.m_nowAnimation = m_ResData.animations_id[id];
        }
        catch
        {
            return false;
        }

        // Both back fields are synced so Rendering does not detect this change again on the next
        // frame.
        m_visual_name_back = m_visual_name = this.m_nowAnimation.DESC;
        m_visual_id_back = m_visual_id = this.m_nowAnimation.ID;
        m_isMeshReset = true;
        return true;
    }

    /// <summary>
    /// 실행 대상 Binary 제네시스 모듈의 애니메이션 값을 변경합니다.
    /// </summary>
    /// <param name="name">해당 인자가 가진 이름을 실행합니다.</param>
    private bool SetVisual(string name)
    {
        try
        {
            if (m_ResData == null)
            {
                LoadSprite(m_mesh_name);
            }

            if (m_ResData == null)
            {
                Debug.LogError("제네시스 바이너리 빌드 파일이 없음 : " + m_mesh_name);
                return false;
            }
            if (!m_ResData.animations_name.ContainsKey(name))
            {
                name = aniNames[0];
            }
            this.m_nowAnimation = m_ResData.animations_name[name];
        }
        catch
        {
            return false;
        }

        m_visual_name_back = m_visual_name = this.m_nowAnimation.DESC;
        m_visual_id_back = m_visual_id = this.m_nowAnimation.ID;
        m_isMeshReset = true;
        return true;
    }

    /// <summary>
    /// NGUI 출력시 출력될 Depth 값을 설정합니다.
    /// </summary>
    /// <param name="_depth">NGUI 출력 순서</param>
    public void SetDepth(int _depth)
    {
        m_depthNGUI = _depth;

        AF_NGUI af_ngui = GetComponent<AF_NGUI>();
        if (af_ngui != null)
        {
            af_ngui.depth = m_depthNGUI;
        }
    }

    /// <summary>
    /// NGUI 출력시 Binary 제네시스 모듈과 Component를 변경 합니다.
    /// </summary>
    /// <param name="isNgui">NGUI 출력 여부</param>
    private void SetNgui(bool isNgui)
    {
        AF_NGUI af_ngui = GetComponent<AF_NGUI>();

        if (isNgui)
        {
            if (af_ngui != null)
            {
                if (af_ngui.enabled)
                {
                    // Disabling and re-enabling an existing component makes it run its enable
                    // logic again.
                    af_ngui.enabled = false;
                    af_ngui.enabled = true;
                }
            }
            else
            {
                gameObject.AddComponent<AF_NGUI>();
            }
        }
        else
        {
            if (Application.isPlaying)
            {
                Destroy(af_ngui);
            }
            else
            {
                DestroyImmediate(af_ngui);
            }
        }

        m_isNGUI_back = m_isNGUI = isNgui;
    }

    #region Get
    /// <summary>
    /// 출력중인 제네시스 Binary 파일의 텍스처 객체를 반환합니다.
    /// </summary>
    public Texture GetTexture()
    {
        return m_ResTexture;
    }

    /// <summary>
    /// 프레임 값으로 현재 출력 중인 Binary 제네시스 모듈의 출력 시간 값을 설정합니다.
    /// </summary>
    public void SetFrame(float frame)
    {
        // This divides by FPS, so it requires an active animation with FPS above 0.
        m_dt = frame / m_nowAnimation.FPS;
    }

    /// <summary>
    /// 현재 출력 중인 Binary 제네시스 모듈의 프레임 값을 반환합니다.
    /// </summary>
    public int GetFrameNum()
    {
        return (int)(m_nowAnimation.FPS * m_dt);
    }

    /// <summary>
    /// 현재 출력 중인 Binary 제네시스 모듈의 FPS 값을 반환합니다.
    /// </summary>
    public int GetFps()
    {
        return m_nowAnimation.FPS;
    }
    #endregion

    /// <summary>
    /// 제네시스 ANI 객체가 출력될 때 애니메이션을 제어합니다.
    /// </summary>
    /// <param name="dt">경과 시간</param>
    public bool Update(float dt)
    {
        if (m_isPause == true)
        {
            return false;
        }

        if (m_nowAnimation == null)
        {
            return false;
        }

        // When FPS is 0 time never advances, which avoids dividing by zero.
        if (m_nowAnimation.FPS != 0)
        {
            float durationTime = (float)m_nowAnimation.MAX_FRAME / (float)m_nowAnimation.FPS;

            // This triggers only on the step that crosses the end. Without auto-next or looping,
            // the time stops just before the end and the component pauses.
            if (m_dt < durationTime && m_dt + dt >= durationTime)
            {
                // 재생 종료 후 다음 애니메이션을 자동으로 설정
                if (m_isNextAuto)
                {
                    if (this.Get_AniIDs().Contains(m_next_visual_id))
                    {
                        this.SetAnimation(m_next_visual_id);
                    }

                    m_isNextAuto = false;

                    return false;
                }
                else if (!m_isLoop)
                {
                    m_isPause = true;

                    return false;
                }
            }

            m_dt += dt;
            // Wraps time into the duration. For example, 1.9s plus 0.2s in a 2s clip gives 0.1s.
            m_dt %= durationTime;
        }

        return true;
    }

    public bool SetTime(float dt)
    {
        m_dt = dt;

        return true;
    }

    /// <summary>
    /// Mesh Render 값을 업데이트 합니다.
    /// </summary>
    /// <param name="_mb">출력 대상 컴포넌트</param>
    public void GetList_Render(MonoBehaviour _mb)
    {
        GetList_Render(_mb, m_nowAnimation == null ? 0f : m_nowAnimation.FPS * m_dt);
    }

    /// <summary>
    /// Mesh Render 값을 업데이트 합니다.
    /// </summary>
    /// <param name="_mb">출력 대상 컴포넌트</param>
    /// <param name="KeyNum">출력할 프레임</param>
    public void GetList_Render(MonoBehaviour _mb, int KeyNum)
    {
        GetList_Render(_mb, (float)KeyNum);
    }

    public void GetList_Render(MonoBehaviour _mb, float KeyNum)
    {
        if (m_ResData == null)
        {
            return;
        }

        if (m_isTextureReset || _mb.GetComponent<Renderer>().sharedMaterial.mainTexture == null)
        {
            try
            {
                _mb.GetComponent<Renderer>().sharedMaterial.mainTexture = GetTexture();
            }
            catch
            {
                return;
            }
            m_isTextureReset = false;
        }

        if (m_nowAnimation == null)
        {
            return;
        }

        // Wraps the frame into 0..MAX_FRAME-1. For example, frame 25.5 in a 20-frame animation
        // becomes 5.5. A zero MAX_FRAME pins the frame to 0 instead of dividing by zero.
        KeyNum = (m_nowAnimation.MAX_FRAME == 0) ? 0 : (KeyNum % m_nowAnimation.MAX_FRAME);

        var colorTemp = new Color32(0xff, 0xff, 0xff, 0x00);


        // Frame-swapping animations change the module, and so the UVs, every frame, which forces a
        // full rebuild each time.
        if (m_nowAnimation.IS_FRAME_ANI == true)
        {
            m_isMeshReset = true;
        }

        _vertices.Clear();
        _colors.Clear();
        _triangles.Clear();
        _uv.Clear();

        m_NowSlots.Clear();
        m_NowEvents.Clear();
        for (int iLayer = 0; iLayer < m_nowAnimation.LAYER_ARRAY.Length; iLayer++)
        {
            int NowKey = 0;
            __rateTick.SetInit();

            AF_SPRITE_DATA.MODULE _now_module = null;

            int iType = m_nowAnimation.LAYER_ARRAY[iLayer].MODULE_INDEX;

            if (m_nowAnimation.LAYER_ARRAY[iLayer].TICK_ARRAY == null)
            {
                continue;
            }

            // The module type is the MODULE_INDEX divided by 10000. Layers whose module id is
            // missing are skipped entirely, adding no vertices.
            if (iType / 10000 == (int)AF_SPRITE_DATA.E_MODULE.MODULE)
            {
                if (m_ResData.module_list.ContainsKey(iType) == false)
                {
                    continue;
                }
                _now_module = m_ResData.module_list[iType];
            }

            for (; NowKey < m_nowAnimation.LAYER_ARRAY[iLayer].TICK_ARRAY.Length; NowKey++)
            {
                AF_SPRITE_DATA.TICK KeyNow = m_nowAnimation.LAYER_ARRAY[iLayer].TICK_ARRAY[NowKey];

                // Ticks are assumed to be sorted by FRAME. Scanning stops at the first tick that
                // is later than the current frame.
                if (KeyNow.FRAME > KeyNum)
                {
                    break;
                }

                float could_link_chk = 0;
                if (KeyNow.LINKNEXT == true && NowKey + 1 < m_nowAnimation.LAYER_ARRAY[iLayer].TICK_ARRAY.Length)
                {
                    could_link_chk = m_nowAnimation.LAYER_ARRAY[iLayer].TICK_ARRAY[NowKey + 1].FRAME - KeyNow.FRAME;
                }

                // A tick is only interpolated when it links to a later next tick that has not been
                // reached yet. Otherwise the scan moves on and __rateTick stays empty for this
                // layer.
                if (could_link_chk > 0 && m_nowAnimation.LAYER_ARRAY[iLayer].TICK_ARRAY[NowKey + 1].FRAME > KeyNum)
                {
                    __rateTick.MiddleTick(KeyNow, m_nowAnimation.LAYER_ARRAY[iLayer].TICK_ARRAY[NowKey + 1], KeyNum);

                    // 프레임 동기값 확인
                    if (iType / 10000 == (int)AF_SPRITE_DATA.E_MODULE.MODULE)
                    {
                        Check_FrameAni(ref _now_module, __rateTick, iType, (int)FLOAT(KeyNum) - KeyNow.FRAME);
                    }

                    break;
                }
            }

            // 모듈의 경우
            Vector3 corner_LT = Vector3.zero;
            Vector3 corner_RT = Vector3.zero;
            Vector3 corner_LB = Vector3.zero;
            Vector3 corner_RB = Vector3.zero;

            Vector3 center = Vector3.zero;

            switch (iType / 10000)
            {
                case (int)AF_SPRITE_DATA.E_MODULE.MODULE:
                    if (__rateTick.isEmpty == false)
                    {
                        Vector2 zero = new Vector2(__rateTick.POS.x, __rateTick.POS.y);
                        __matrix.SetMatrix(__rateTick.SCALE.x, __rateTick.SCALE.y, __rateTick.ROT, __rateTick.FLIP_X, __rateTick.FLIP_Y);

                        if (m_nowAnimation.LAYER_ARRAY[iLayer].IS_TWIST == true)
                        {
                            // The L-L and T-T terms cancel, so each corner sits relative to the
                            // module pivot (CX, CY) plus the tick's per-corner offset. Y is
                            // negated because module coordinates grow downward and mesh Y grows
                            // upward.
                            corner_LT = __matrix.Translate(zero, new Vector3(_now_module.L - _now_module.L - _now_module.CX + __rateTick.LT.x, -(_now_module.T - _now_module.T - _now_module.CY - __rateTick.LT.y), 0));
                            corner_RT = __matrix.Translate(zero, new Vector3(_now_module.R - _now_module.L - _now_module.CX + __rateTick.RT.x, -(_now_module.T - _now_module.T - _now_module.CY - __rateTick.RT.y), 0));
                            corner_LB = __matrix.Translate(zero, new Vector3(_now_module.L - _now_module.L - _now_module.CX + __rateTick.LB.x, -(_now_module.B - _now_module.T - _now_module.CY - __rateTick.LB.y), 0));
                            corner_RB = __matrix.Translate(zero, new Vector3(_now_module.R - _now_module.L - _now_module.CX + __rateTick.RB.x, -(_now_module.B - _now_module.T - _now_module.CY - __rateTick.RB.y), 0));

                            // The twist centre is the average of the four deformed corners, so the
                            // quad bends around its middle instead of along one diagonal.
                            center = new Vector3((corner_LT.x + corner_RT.x + corner_LB.x + corner_RB.x) / 4.0f, (corner_LT.y + corner_RT.y + corner_LB.y + corner_RB.y) / 4.0f, 0);

                            _vertices.Add(corner_LB);
                            _vertices.Add(corner_LT);
                            _vertices.Add(center);
                            _vertices.Add(corner_RT);
                            _vertices.Add(corner_LB);
                            _vertices.Add(center);
                            _vertices.Add(corner_RB);
                            _vertices.Add(corner_RT);
                        }
                        else
                        {
                            _vertices.Add(__matrix.Translate(zero, new Vector3(_now_module.L - _now_module.L - _now_module.CX + __rateTick.LT.x, -(_now_module.T - _now_module.T - _now_module.CY - __rateTick.LT.y), 0)));
                            _vertices.Add(__matrix.Translate(zero, new Vector3(_now_module.R - _now_module.L - _now_module.CX + __rateTick.RT.x, -(_now_module.T - _now_module.T - _now_module.CY - __rateTick.RT.y), 0)));
                            _vertices.Add(__matrix.Translate(zero, new Vector3(_now_module.L - _now_module.L - _now_module.CX + __rateTick.LB.x, -(_now_module.B - _now_module.T - _now_module.CY - __rateTick.LB.y), 0)));
                            _vertices.Add(__matrix.Translate(zero, new Vector3(_now_module.R - _now_module.L - _now_module.CX + __rateTick.RB.x, -(_now_module.B - _now_module.T - _now_module.CY - __rateTick.RB.y), 0)));
                        }
                    }
                    else
                    {
                        // Module 이 비어있는 경우 Mesh에 값을 1픽셀씩 넣어줍니다.
                        float check = m_isMeshReset ? 0.001f : 0;

                        if (m_nowAnimation.LAYER_ARRAY[iLayer].IS_TWIST == true)
                        {
                            _vertices.Add(new Vector3(-check, -check, 0));
                            _vertices.Add(new Vector3(-check, check, 0));
                            _vertices.Add(new Vector3(0, 0, 0));
                            _vertices.Add(new Vector3(check, check, 0));
                            _vertices.Add(new Vector3(-check, -check, 0));
                            _vertices.Add(new Vector3(0, 0, 0));
                            _vertices.Add(new Vector3(check, -check, 0));
                            _vertices.Add(new Vector3(check, check, 0));
                        }
                        else
                        {
                            _vertices.Add(new Vector3(0, check, 0));
                            _vertices.Add(new Vector3(check, check, 0));
                            _vertices.Add(new Vector3(0, 0, 0));
                            _vertices.Add(new Vector3(check, 0, 0));
                        }
                    }

                    if (__rateTick.isEmpty == false)
                    {
                        // An exact white tint keeps the tick color unchanged. Otherwise each
                        // channel is scaled, for example red 200 times tint 0.5 gives 100.
                        if (m_Color == Color.white)
                        {
                            colorTemp = __rateTick.COLOR;
                        }
                        else
                        {
                            colorTemp.a = (byte)(__rateTick.COLOR.a * m_Color.a);
                            colorTemp.r = (byte)(__rateTick.COLOR.r * m_Color.r);
                            colorTemp.g = (byte)(__rateTick.COLOR.g * m_Color.g);
                            colorTemp.b = (byte)(__rateTick.COLOR.b * m_Color.b);
                        }
                    }
                    else
                    {
                        // Module이 비어있는 경우 출력하지 않습니다.
                        colorTemp.b = colorTemp.g = colorTemp.r = colorTemp.a = 0;
                    }

                    if (m_nowAnimation.LAYER_ARRAY[iLayer].IS_TWIST == true)
                    {
                        _colors.Add(colorTemp);
                        _colors.Add(colorTemp);
                        _colors.Add(colorTemp);
                        _colors.Add(colorTemp);
                        _colors.Add(colorTemp);
                        _colors.Add(colorTemp);
                        _colors.Add(colorTemp);
                        _colors.Add(colorTemp);
                    }
                    else
                    {
                        _colors.Add(colorTemp);
                        _colors.Add(colorTemp);
                        _colors.Add(colorTemp);
                        _colors.Add(colorTemp);
                    }

                    // UVs and triangles are only rebuilt on reset. Other frames rely on the vertex
                    // count and order staying exactly the same, so every layer must always emit
                    // the same number of vertices and colors.
                    if (m_isMeshReset)
                    {
                        if (m_nowAnimation.LAYER_ARRAY[iLayer].IS_TWIST == true)
                        {
                            Vector2[] uv_corner = new Vector2[4]{
                                             new Vector2((_now_module.L) / m_ResData.img_Width, 1f - _now_module.T / m_ResData.img_Height),
                                             new Vector2((_now_module.R) / m_ResData.img_Width, 1f - _now_module.T / m_ResData.img_Height),
                                             new Vector2((_now_module.L) / m_ResData.img_Width, 1f - _now_module.B / m_ResData.img_Height),
                                             new Vector2((_now_module.R) / m_ResData.img_Width, 1f - _now_module.B / m_ResData.img_Height)
                            };

                            // The twist centre's UV is the midpoint of the LT and RB corners,
                            // matching the averaged centre vertex.
                            Vector2 uv_center = (uv_corner[0] + uv_corner[3]) / 2;

                            // The UV order must match the vertex order above, two triangles around
                            // the centre per half: LB,LT,centre,RT then LB,centre,RB,RT.
                            _uv.Add(uv_corner[2]);
                            _uv.Add(uv_corner[0]);
                            _uv.Add(uv_center);
                            _uv.Add(uv_corner[1]);
                            _uv.Add(uv_corner[2]);
                            _uv.Add(uv_center);
                            _uv.Add(uv_corner[3]);
                            _uv.Add(uv_corner[1]);

                            #region Create Triangle
                            // Each earlier quad added 6 indices and 4 vertices, so Count/6*4 is
                            // the next vertex base. A twisted layer adds 12 indices and 8
                            // vertices, which keeps the same 6:4 ratio.
                            int iDest = _triangles.Count / 6 * 4;
                            _triangles.Add(iDest + 0);
                            _triangles.Add(iDest + 1);
                            _triangles.Add(iDest + 2);

                            _triangles.Add(iDest + 2);
                            _triangles.Add(iDest + 1);
                            _triangles.Add(iDest + 3);

                            _triangles.Add(iDest + 4);
                            _triangles.Add(iDest + 5);
                            _triangles.Add(iDest + 6);

                            _triangles.Add(iDest + 6);
                            _triangles.Add(iDest + 5);
                            _triangles.Add(iDest + 7);
                            #endregion //* Create Triangle
                        }
                        else
                        {
                            _uv.Add(new Vector2((_now_module.L) / m_ResData.img_Width, 1f - _now_module.T / m_ResData.img_Height));
                            _uv.Add(new Vector2((_now_module.R) / m_ResData.img_Width, 1f - _now_module.T / m_ResData.img_Height));
                            _uv.Add(new Vector2((_now_module.L) / m_ResData.img_Width, 1f - _now_module.B / m_ResData.img_Height));
                            _uv.Add(new Vector2((_now_module.R) / m_ResData.img_Width, 1f - _now_module.B / m_ResData.img_Height));

                            #region Create Triangle
                            int iDest = _triangles.Count / 6 * 4;
                            _triangles.Add(iDest + 0);
                            _triangles.Add(iDest + 1);
                            _triangles.Add(iDest + 2);
                            _triangles.Add(iDest + 2);
                            _triangles.Add(iDest + 1);
                            _triangles.Add(iDest + 3);
                            #endregion //* Create Triangle
                        }
                    }
                    break;

                case (int)AF_SPRITE_DATA.E_MODULE.EVENT:
                    // Event의 경우
                    if (__rateTick.isEmpty == false)
                    {
                        // The entry keeps this tick, so the next layers fill a new one. Dictionary.Add
                        // throws if a layer appears twice.
                        m_NowEvents.Add(m_nowAnimation.LAYER_ARRAY[iLayer], __rateTick);
                        __rateTick = new AF_SPRITE_DATA.TICK();
                    }
                    break;
                case (int)AF_SPRITE_DATA.E_MODULE.SLOT:
                    // Slot 인 경우
                    if (__rateTick.isEmpty == false)
                    {
                        m_NowSlots.Add(m_nowAnimation.LAYER_ARRAY[iLayer], __rateTick);
                        __rateTick = new AF_SPRITE_DATA.TICK();
                    }
                    break;
                default:
                    break;
            }
        }

        // VERTEX
        if (_mb.GetComponent<MeshFilter>() == null)
        {
            _mb.gameObject.AddComponent<MeshFilter>();
        }
        Mesh now_Mesh = _mb.GetComponent<MeshFilter>().sharedMesh;

        if (now_Mesh == null)
        {
            now_Mesh = new Mesh();
        }

        // Clearing is required before assigning a vertex list of a different length. Without it,
        // existing triangles could index past the new vertices.
        if (m_isMeshReset)
        {
            now_Mesh.Clear();
        }

        now_Mesh.SetVertices(_vertices);
        now_Mesh.SetColors(_colors);

        if (m_isMeshReset)
        {
            now_Mesh.uv = _uv.ToArray();

            now_Mesh.triangles = _triangles.ToArray();
            now_Mesh.name = "Plane";
            now_Mesh.RecalculateNormals();
            now_Mesh.RecalculateBounds();

            if (_mb.GetComponent<MeshFilter>() == null)
            {
                _mb.gameObject.AddComponent<MeshFilter>();
            }
            _mb.GetComponent<MeshFilter>().mesh = now_Mesh;
            if (_mb.GetComponent<MeshRenderer>() == null)
            {
                _mb.gameObject.AddComponent<MeshRenderer>();
            }
            m_isMeshReset = false;
        }
    }

    #region SCRIPT
    /// <summary>
    /// 바이너리 빌드된 제네시스 모듈에 저장된 스크립트 리스트를 반환합니다.
    /// </summary>
    public List<string> GetScript_List()
    {
        if (m_ResData == null)
        {
            return null;
        }

        return new List<string>(m_ResData.script_name.Keys);
    }

    /// <summary>
    /// 바이너리 빌드된 제네시스 모듈에 저장된 스크립트 값을 반환합니다.
    /// </summary>
    /// <param name="_key">스크립트 Key 값</param>
    public string GetScript(string _key)
    {
        if (m_ResData == null || m_ResData.script_name.ContainsKey(_key) == false)
        {
            return null;
        }

        return m_ResData.script_name[_key];
    }
    #endregion

    /// <summary>
    /// 제네시스 모듈에 슬롯 값 중 프레임 애니메이션으로 변경
    /// </summary>
    /// <param name="_module">출력할 모듈</param>
    /// <param name="rateTick">보간된 틱 정보</param>
    /// <param name="_id">기준 모듈 ID</param>
    /// <param name="_overFrame">틱 시작 이후 경과 프레임</param>
    void Check_FrameAni(ref AF_SPRITE_DATA.MODULE _module, AF_SPRITE_DATA.TICK rateTick, int _id, int _overFrame)
    {
        if (rateTick == null)
        {
            return;
        }
        // TagFRAME packs three decimal fields: millions = playback mode, thousands = frame count,
        // units = frames per step. Example: 2004003 gives mode 2, 4 frames, 3 ticks per frame.
        int playMode = rateTick.TagFRAME / 1000000;
        int frameCount = (rateTick.TagFRAME / 1000) % 1000;
        int ticksPerFrame = rateTick.TagFRAME % 1000;
        int set_Index = 0;

        // All three fields must be positive; any zero leaves the module unchanged, which also
        // keeps the divisions below from hitting zero.
        if (playMode > 0 && frameCount > 0 && ticksPerFrame > 0)
        {
            switch (playMode)
            {
                // Mode 1 plays forward: with 4 frames and 3 ticks per frame, elapsed 7 gives
                // (7/3)%4 = 2.
                case 1:
                    set_Index = (_overFrame / ticksPerFrame) % (frameCount);
                    break;
                // Mode 2 plays backward: the same elapsed 7 gives 4-1-2 = 1.
                case 2:
                    set_Index = frameCount - 1 - ((_overFrame / ticksPerFrame) % (frameCount));
                    break;
                // Mode 3 ping-pongs over a period of 2n-2 steps. With n=4 the steps run
                // 0,1,2,3,2,1. When n is 1 the period is 0, so the index stays 0.
                case 3:
                    set_Index = (frameCount > 1) ? _overFrame / ticksPerFrame % (frameCount * 2 - 2) : 0;
                    if (set_Index >= frameCount)
                    {
                        set_Index = frameCount * 2 - set_Index - 2;
                    }
                    break;
            }

            // Index 0 keeps the layer's own module. Index k picks the k-th key after _id in
            // module_list's enumeration order, so frames must be stored right after the base
            // module. If too few keys follow, the base module stays.
            if (set_Index > 0)
            {
                bool isFind = false;
                foreach (int key in m_ResData.module_list.Keys)
                {
                    if (isFind)
                    {
                        set_Index--;
                        if (set_Index <= 0)
                        {
                            _module = m_ResData.module_list[key];
                            break;
                        }
                    }
                    else
                    {
                        if (_id == key)
                        {
                            isFind = true;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// FLOAT 값의 x.xxxx 까지만 표현하기 위해 소수점 이하 4번째 자리 이후를 절삭
    /// </summary>
    /// <param name="Num">절삭할 값</param>
    public float FLOAT(float Num)
    {
        // Adds 1e-5 toward the sign and truncates to four decimals, so a value like 2.99999
        // becomes 3.0 rather than 2.9999. The long cast truncates toward zero, which keeps the
        // result symmetric for negatives.
        return (long)((Num + ((Num < 0) ? -1e-5 : 1e-5)) * 10000) / 10000.0f;
    }
}

class SxMatrix
{
    public struct MATRIX_SET
    {
        public float sX;
        public float sY;

        public float Rot;

        public bool flip_X;
        public bool flip_Y;
    }
    MATRIX_SET m_matrixSet = new MATRIX_SET();

    public SxMatrix()
    {
    }

    public void SetMatrix(float sX, float sY, float Rot, bool flip_X, bool flip_Y)
    {
        m_matrixSet.sX = sX;
        m_matrixSet.sY = sY;
        // Degrees are converted to radians here. Translate then flips, scales and rotates in that
        // order before moving to zero.
        m_matrixSet.Rot = Rot * Mathf.PI / 180;

        m_matrixSet.flip_X = flip_X;
        m_matrixSet.flip_Y = flip_Y;
    }

    // zero에서 출발
    public Vector3 Translate(Vector2 zero, Vector3 pos)
    {
        if (m_matrixSet.flip_X == true)
        {
            pos.x *= -1.0f;
        }
        if (m_matrixSet.flip_Y == true)
        {
            pos.y *= -1.0f;
        }

        pos.x *= m_matrixSet.sX;
        pos.y *= m_matrixSet.sY;

        float newX = pos.x;
        float newY = pos.y;

        pos.x = newX * Mathf.Cos(m_matrixSet.Rot) - newY * Mathf.Sin(m_matrixSet.Rot);
        pos.y = newX * Mathf.Sin(m_matrixSet.Rot) + newY * Mathf.Cos(m_matrixSet.Rot);

        pos.x += zero.x;
        pos.y += zero.y;

        return pos;
    }
}
