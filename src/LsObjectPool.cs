using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 동적 객체를 위한 오브젝트 풀링 시스템
/// </summary>
public class LsObjectPool : MonoBehaviour
{
    private const string prefabPath = "Prefab";
    private Dictionary<string, GameObject> dicPrefab = new Dictionary<string, GameObject>(); // 프리팹 풀
    private Dictionary<string, GameObject> dicTypeRoot = new Dictionary<string, GameObject>(); // 오브젝트 타입 루트 게임 오브젝트
    private Dictionary<string, List<GameObject>> dicObject = new Dictionary<string, List<GameObject>>(); // 타입별 오브젝트 풀
    private Dictionary<string, List<GameObject>> dicObjectActive = new Dictionary<string, List<GameObject>>(); // 현재 유효 오브젝트

    static public LsObjectPool Static = null;
    void Awake()
    {
        // 앱 시작시 리소스 프리팹 로드 후 초기 생성
        Static = this;

        Load();
    }

    void OnDestroy()
    {
        Static = null;
    }

    /// <summary>
    /// Resource에서 프리팹 로드
    /// </summary>
    void Load()
    {
        List<string> list = new List<string>();
        var prefab = Resources.LoadAll<GameObject>(prefabPath);
        foreach (var item in prefab)
        {
            // Add throws on a second prefab with the same name, so names under Resources/Prefab
            // must be unique.
            dicPrefab.Add(item.name, item);
            list.Add(item.name);
        }

        foreach (var item in list)
        {
            // Gives every loaded prefab its type root and one parked copy, so Take rarely has to
            // build a root later.
            Alloc(1, item);
        }

        // Counts add to the single copy made above, so UNIT_01 starts with 101 parked copies and
        // each MOB type with 6. Every name here must match a loaded prefab, or the lookup in Alloc
        // throws.
        Alloc(100, "UNIT_01");

        Alloc(5, "MOB_01B");
        Alloc(5, "MOB_01G");
        Alloc(5, "MOB_01V");
        Alloc(5, "MOB_01Y");
        Alloc(5, "MOB_02");
    }

    /// <summary>
    /// 라이트 모드 렌더러 최적화 세팅
    /// </summary>
    /// <param name="inTarget"></param>
    void AdjustRendererSetting(GameObject inTarget)
    {
        Renderer[] r_list = inTarget.GetComponentsInChildren<Renderer>();
        foreach (Renderer r in r_list)
        {
            r.useLightProbes = false;   // 라이트 프로브 사용 안함
        }
    }

    /// <summary>
    /// 여러개의 오브젝트 생성
    /// inSize : 여러개의 오브젝트를 동시 생성(게임초기 로딩 최적화를 위함)
    /// inType : 오브젝트 타입
    /// </summary>
    public void Alloc(int inSize, string inType)
    {
        // 등록되지 않은 타입 이라면 새로운 타입 루트 게임 오브젝트 설정
        if (dicObject.ContainsKey(inType) == false)
        {
            dicObject.Add(inType, new List<GameObject>());
            dicObjectActive.Add(inType, new List<GameObject>());

            GameObject rootGO = new GameObject(inType);
            rootGO.transform.parent = transform;
            dicTypeRoot[inType] = rootGO;
        }

        List<GameObject> list = dicObject[inType];

        for (int i = 0; i < inSize; ++i)
        {
            // inType must be a loaded prefab name; an unknown type throws here.
            GameObject obj = Instantiate(dicPrefab[inType]);
            list.Add(obj);
            // Pooled copies are always parked inactive, so callers of Take must activate the
            // object themselves.
            obj.SetActive(false);
            obj.transform.SetParent(dicTypeRoot[inType].transform);

            AdjustRendererSetting(obj);
        }
    }

    /// <summary>
    /// 프리팹 이름에 따른 대응 프리팹 존재 유무
    /// </summary>
    /// <param name="prefabName"></param>
    /// <returns></returns>
    public bool IsTherePrefab(string prefabName)
    {
        return dicPrefab.ContainsKey(prefabName);
    }

    /// <summary>
    /// 오브젝트를 가져온다.
    /// 해당 타입의 풀이 비어있다면 새로운 프리팹으로 생성
    /// </summary>
    /// <param name="inType"></param>
    /// <returns></returns>
    public GameObject Take(string inType)
    {
        // 다이나믹하게 타입을 지정하면 해당 타입이 없을 수 있으니 처리
        if (dicObject.ContainsKey(inType) == false)
        {
            // Creates the type root and one copy, which the branch below hands out at once.
            Alloc(1, inType);
        }

        GameObject obj = null; // 프리팹 객체
        List<GameObject> list = dicObject[inType];
        if (list.Count > 0)
        {
            obj = list[0];
            list.Remove(obj);
        }
        else
        {
            obj = Instantiate(dicPrefab[inType]);
            obj.SetActive(false);
            obj.transform.SetParent(dicTypeRoot[inType].transform);

            AdjustRendererSetting(obj);
        }

        // Only objects tracked here can be given back through the single-argument Return.
        dicObjectActive[inType].Add(obj);

        return obj;
    }
    /// <summary>
    /// 타입에 맞는 풀에 오브젝트를 반환한다.
    /// </summary>
    /// <param name="inObject"></param>
    /// <param name="inType"></param>
    public void Return(GameObject inObject, string inType)
    {
        List<GameObject> list = dicObject[inType];
        // Skips objects already parked, so a double return does not queue one copy twice.
        if (list.Contains(inObject) == false)
        {
            if (inObject.activeSelf)
            {
                inObject.SetActive(false);
            }

            inObject.transform.SetParent(dicTypeRoot[inType].transform);
            list.Add(inObject);
        }
    }
    /// <summary>
    /// 상단에서 참조하고있던 풀의 객체라면 반환
    /// </summary>
    /// <param name="inObject"></param>
    public void Return(GameObject inObject)
    {
        foreach (string key in dicObjectActive.Keys)
        {
            // Objects never handed out by Take match no key and are ignored.
            if (dicObjectActive[key].Contains(inObject))
            {
                Return(inObject, key);
                dicObjectActive[key].Remove(inObject);
                break;
            }
        }
    }

    /// <summary>
    /// 특정 타입을 지운다
    /// </summary>
    /// <param name="inType"></param>
    public void Clear(string inType)
    {
        List<GameObject> list = dicObject[inType];
        list.Clear();

        // 타입루트 오브젝트도 제거
        Destroy(dicTypeRoot[inType]);
        dicTypeRoot.Remove(inType);
        dicObject.Remove(inType);
        dicObjectActive.Remove(inType);
    }

    /// <summary>
    /// 프리팹 리프레쉬
    /// </summary>
    public void RefreshPrefab()
    {
        // Copies already made keep their old prefab; only later Instantiate calls use the reloaded
        // ones.
        dicPrefab.Clear();

        var prefab = Resources.LoadAll<GameObject>(prefabPath);
        foreach (var item in prefab)
        {
            dicPrefab.Add(item.name, item);
        }
    }
}
