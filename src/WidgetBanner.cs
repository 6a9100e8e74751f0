/*
 * Shows a scrollable list of small banner images, each linked to a URL, fetched from the server.
 * Start requests "event_urls|small" through Net_ST, and the reply arrives through Event. Event
 * starts Init, which rebuilds the rows as clones of a template and loads their images one after
 * another. Loaded textures are shared through Net_ST.I.eventImage by URL. Each shown image sets a
 * flag that Update uses to reposition the table. Clicking a row opens the link stored under the
 * row's name.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

///----------
/// 초대하기 이벤트에 쓰이는 오브젝트
/// 
///     수정 : 2016.02.01 기존에 쓰이던 스몰배너로 변경
///----------
public class WidgetBanner : MonoBehaviour, MonoBehaviour_Event
{
    // 배치될 판넬
    public GameObject m_item_panel;

    // 로우가 들어갈 그리드
    public GameObject m_item_table;

    // 복사할 로우 오브젝트
    public GameObject m_item_rowObj;

    /// <summary>
    /// Rows keyed by GameObject name; the template is kept here under its own name so rebuilds can
    /// tell it apart from clones.
    /// </summary>
    private Dictionary<string, GameObject> m_dicRow = new Dictionary<string, GameObject>();

    // 오브젝트별 연결 URL
    private Dictionary<string, string> m_dicProduct = new Dictionary<string, string>();

    // 테이블 리포지션 필요여부
    private bool m_tableRepaint = false;

    private void Start()
    {
        // Registered before the request so Init's cleanup loop recognises the template and keeps
        // it.
        m_dicRow.Add(m_item_rowObj.name, m_item_rowObj);
        m_item_rowObj.SetActive(false);

        // 서버 요청
        Net_ST.I.Call_PublicValue(this, "event_urls|small");

        Debug.Log("[스몰 배너 콜]");
    }

    private void Update()
    {
        // The flag is consumed once per frame, so several images finishing in the same frame cause
        // a single reposition.
        if (m_tableRepaint)
        {
            m_tableRepaint = false;
            m_item_table.GetComponent<UITable>().Reposition();
            m_item_panel.GetComponent<UIScrollView>().ResetPosition();
        }
    }

    #region [서버 커뮤니케이션]
    public void Event(MSG_TYPE _msg_type, MSG_paser _msg)
    {
        switch (_msg_type)
        {
            // 데이터 조회
            case MSG_TYPE.PUBLIC_VALUE:
                Debug.Log("[URLs]:" + _msg.GetText());
                // Parsing runs as a coroutine because each image is awaited in turn.
                StartCoroutine(Init(_msg));
                break;

            default:
                // Every other message type, server errors included, goes to STM's shared handler
                // with this widget as the popup parent.
                STM.I.Default_Event(this, this.transform, _msg_type, _msg);
                break;
        }
    }
    #endregion

    #region [이미지 클릭]
    // 서버에서 전달받은 이미지 클릭시
    public void Click_URL(GameObject _row)
    {
        // The key is the name Init gave the row; a name with no link makes the dictionary indexer
        // throw KeyNotFoundException.
        Application.OpenURL(m_dicProduct[_row.name]);
    }
    #endregion

    #region [데이터 리스트 렌더]
    private IEnumerator Init(MSG_paser _msg)
    {
        // Expected tokens are "event_urls", a count, then three tokens per banner: an ignored
        // number, the image URL and the link. A wrong first token is only logged, and parsing
        // continues.
        if (!_msg.NextToken().Equals("event_urls"))
        {
            Debug.LogWarning("네트워크 에러 event_urls: 원하지않는값 전달");
        }

        // 전달받은 수량
        int _max = int.Parse(_msg.NextToken());

        // 상품 리스트 리셋
        m_dicProduct.Clear();

        // 로우에 추가한 객체 다시 제거
        foreach (GameObject _item in m_dicRow.Values)
        {
            // Clones from the previous reply are destroyed; the template is kept.
            if (_item != m_item_rowObj)
                Destroy(_item);
        }

        // 서버의 상품 리스트를 받아오면서 리셋 처리후 재생성이 필요하므로
        m_dicRow.Clear();
        // The template is added back after clearing, as in Start.
        m_dicRow.Add(m_item_rowObj.name, m_item_rowObj);

        // 표시된 이미지가 있으면 템플릿 표시
        m_item_rowObj.SetActive(_max > 0);

        // 데이터 리스트 갱신 (보내진 갯수만큼)
        for (int i = 0; i < _max; i++)
        {
            // [skip] tableNum : 서버에서 이미지 테이블에 부여한 숫자
            _msg.NextToken();

            // 이미지경로
            string _url_img = _msg.NextToken();

            // 연결링크
            string _url_link = _msg.NextToken();

            // 오브젝트 구별자
            string _name = "Item_" + i;

            // 리스트에 없는 신규 로우면...
            if (!m_dicRow.ContainsKey(_name))
            {
                // 로우 복사
                var _item_row = Instantiate(m_item_rowObj);

                // 정보 갱신
                _item_row.name = _name;
                // Clones named Item_0, Item_1 and so on are parented under the table so UITable
                // lays them out.
                _item_row.transform.parent = m_item_table.transform;
                _item_row.transform.localScale = m_item_table.transform.localScale;

                // 리스트에 추가
                m_dicRow.Add(_name, _item_row);
            }

            // Each image below is loaded to completion before the next banner's tokens are read,
            // so rows fill in order.
            if (!m_dicProduct.ContainsKey(_name))
            {
                m_dicProduct.Add(_name, _url_link);
            }

            // 이미지 로드
            yield return StartCoroutine(TextureLoad(m_dicRow[_name], _url_img));
        }
    }
    #endregion

    #region [부가기능 : 이미지로딩]
    /// <summary>
    /// Hides the row until ImageLoad shows it, so a failed download leaves the row hidden.
    /// </summary>
    public IEnumerator TextureLoad(GameObject target, string url)
    {
        // 우선 사진 안보이게
        target.SetActive(false);

        // [로딩]
        yield return StartCoroutine(ImageLoad(target, url));
    }

    private IEnumerator ImageLoad(GameObject target, string url)
    {
        if (url != null)
        {
            // 로딩 완료된 텍스쳐면...
            if (Net_ST.I.eventImage.ContainsKey(url))
            {
                // On a cache hit the stored texture is reused without downloading.
                UITexture uiTexture = target.transform.Find("poster").gameObject.GetComponent<UITexture>();
                uiTexture.mainTexture = Net_ST.I.eventImage[url];
                // The row sprite and collider take the texture's pixel height, so the row and its
                // click area match the image; the collider keeps its x size and its z becomes 0.
                target.GetComponent<UISprite>().height = uiTexture.mainTexture.height;
                target.GetComponent<BoxCollider>().size = new Vector3(target.GetComponent<BoxCollider>().size.x, uiTexture.mainTexture.height, 0f);
                target.SetActive(true);
                m_tableRepaint = true;
                yield break;
            }

            // 로딩 전이면 [로딩]
            // 지정 url 의 jpg 를 텍스쳐로 다운로드
            using (WWW www = new WWW(url))
            {
                // 다 읽을때까지 기다리기
                while (!www.isDone)
                {
                    yield return www;
                }

                // On error the row stays hidden and nothing is cached.
                if (www.error != null)
                {
                    yield break;
                }

                // 텍스쳐 생성
                UITexture texture = target.transform.Find("poster").gameObject.GetComponent<UITexture>();
                Texture2D _texture = www.texture;
                texture.mainTexture = _texture;
                target.GetComponent<UISprite>().height = _texture.height;
                target.GetComponent<BoxCollider>().size = new Vector3(target.GetComponent<BoxCollider>().size.x, _texture.height, 0);
                target.SetActive(true);
                m_tableRepaint = true;

                // Stored after display so later loads of the same URL skip the download.
                Net_ST.I.eventImage[url] = _texture;
            }
            yield return new WaitForEndOfFrame();
        }
    }
    #endregion

    #region [메모리 해제]
    /// <summary>
    /// Drops references and clears the dictionaries; Destroy(this) removes only this component, not
    /// its GameObject.
    /// </summary>
    public void Release()
    {
        this.m_item_panel = null;
        this.m_item_table = null;
        this.m_item_rowObj = null;
        this.m_dicRow.Clear();
        this.m_dicRow = null;
        this.m_dicProduct.Clear();
        this.m_dicProduct = null;

        Destroy(this);
    }

    #endregion
}
