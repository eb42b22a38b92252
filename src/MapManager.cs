using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The run's path. Cube i stands CubeSize further along +X than cube i-1, one CubeSize to its
/// left (+Z, "L") or right (-Z, "R"). The path is laid ahead of the player as the run goes and
/// falls away from behind.
/// </summary>
public class MapManager : MonoBehaviour
{
    public static MapManager get;

    public float CubeSize = 10f;
    // Cubes laid ahead of the player, and cubes a flight covers.
    public int AheadCount = 30;
    public int FlyCount = 20;
    // The first cubes of a run are plain.
    public int PlainCount = 6;
    // Cubes a second that the collapse takes, growing with the distance up to DropSpeedMax.
    public float DropSpeed = 1f;
    public float DropSpeedAdd = 0.01f;
    public float DropSpeedMax = 3f;
    // How many cubes' time the collapse waits after the revive drop of slot 2.
    public float ReviveRoom = 4f;

    public int CurIndex;
    /// <summary>
    /// xyz: cube i's position; w: its type. 0 plain, 1 fallen, 2 trap (2.5 for the trap that
    /// knocks two cubes back), 3 candy, 4 item, 5 mushroom.
    /// </summary>
    public List<Vector4> MapV4Data = new List<Vector4>();

    // The cube colour of each scene slot.
    private readonly Color[] SceneColors = new Color[]
    {
        new Color(0.95f, 0.55f, 0.25f),
        new Color(0.8f, 0.9f, 1f),
        new Color(0.95f, 0.85f, 0.6f)
    };
    // The tutorial's path (L, R, L from cube 0), and the cube each of its jumps L, R, W, R, L
    // lands on.
    private readonly string[] GuidPath = new string[] { "L", "R", "L" };
    private readonly int[] GuidTipIndex = new int[] { 1, 2, 1, 2, 3 };

    private readonly List<GameObject> _cubes = new List<GameObject>();
    private GameObject _cubeTip;
    private Color _curColor = Color.white;
    private int _maxIndex;
    private int _dropIndex;
    private float _dropTime;
    private bool _isJumped;
    private bool _isOver;

    private void Awake()
    {
        get = this;
    }

    private void Update()
    {
        // The collapse starts with the first jump after the tutorial, and waits while the run is
        // not started, during a flight, and while the bell rings or Santa has come.
        if (_isOver || !_isJumped || GameManager.get.inGuid != 0)
        {
            return;
        }
        if (!GameManager.get.IsStart || GameManager.get.IsFly || GameManager.get.IsBell || GameManager.get.IsSantaCome)
        {
            return;
        }
        _dropTime += Time.deltaTime * Mathf.Min(DropSpeed + GameDataManager.gameParam.curDis * DropSpeedAdd, DropSpeedMax);
        while (_dropTime >= 1)
        {
            _dropTime -= 1;
            DropCube(_dropIndex);
            _dropIndex++;
            if (_dropIndex > CurIndex)
            {
                GameManager.get.Drop(1, MapV4Data[CurIndex]);
                return;
            }
        }
    }

    /// <summary>
    /// Lays a new path for gameParam.curSenceIndex and returns its first cube's position.
    /// </summary>
    public Vector3 InitAndGetBeginPos()
    {
        ClearMap();
        AddCube(Vector3.zero, 0);
        if (GameDataManager.gameParam.isFirst || GameDataManager.gameParam.isChangedJoystickType)
        {
            foreach (string RL in GuidPath)
            {
                AddCube(NextPos(MapV4Data[MapV4Data.Count - 1], RL), 0);
            }
        }
        LayAhead();
        return MapV4Data[0];
    }

    /// <summary>
    /// L and R land on the next cube when it lies that way, else they fall (type 1, at the point
    /// where a cube would stand). W goes back step cubes, not before 0; G goes on to the next
    /// cube whichever way it lies.
    /// </summary>
    public Vector4 GoNextAndGetType(string RLW, int step)
    {
        _isJumped = true;
        Vector4 cur = MapV4Data[CurIndex];
        if (RLW == "W")
        {
            CurIndex = Mathf.Max(0, CurIndex - step);
            return MapV4Data[CurIndex];
        }
        Vector4 next = MapV4Data[CurIndex + 1];
        bool isLeft = next.z > cur.z;
        if (RLW == "G" || (RLW == "L") == isLeft)
        {
            CurIndex++;
            Reach();
            return next;
        }
        Vector4 fall = NextPos(cur, RLW);
        fall.w = 1;
        return fall;
    }

    public void ShowCubeTip(int step)
    {
        if (_cubeTip == null)
        {
            _cubeTip = new GameObject("CubeTip");
            _cubeTip.transform.SetParent(GameManager.get.MapCountent.transform, false);
        }
        _cubeTip.transform.position = MapV4Data[GuidTipIndex[step]];
        _cubeTip.SetActive(true);
    }

    public void HideCubeTip()
    {
        if (_cubeTip != null)
        {
            _cubeTip.SetActive(false);
        }
    }

    public void CubeClear(int index)
    {
        SetType(index, 0);
    }

    public void SugerEffect(int index)
    {
        GameObject item = _cubes[index].transform.Find("Item").gameObject;
        item.transform.DOScale(0, 0.2f).OnComplete(() => item.SetActive(false));
    }

    /// <summary>
    /// Springs the trap on cube index, which is then spent: the cube becomes plain and the trap
    /// hides when its spring ends. Returns its kind: 0 knocks one cube back, 1 two.
    /// </summary>
    public int TrapEffect(int index)
    {
        int kind = MapV4Data[index].w > 2 ? 1 : 0;
        SetType(index, 0);
        GameObject item = _cubes[index].transform.Find("Item").gameObject;
        item.transform.DOScaleY(2f, 0.1f).SetLoops(2, LoopType.Yoyo).OnComplete(() => item.SetActive(false));
        return kind;
    }

    public void TrapDestory(int index)
    {
        SetType(index, 0);
        _cubes[index].transform.Find("Item").gameObject.SetActive(false);
    }

    public void SPEffect(int index, Transform follow)
    {
        SetType(index, 0);
        GameObject item = _cubes[index].transform.Find("Item").gameObject;
        item.transform.position = follow.position;
        item.transform.DOScale(0, 0.3f).OnComplete(() => item.SetActive(false));
    }

    /// <summary>
    /// Lays the cubes a flight passes straight on from the current cube, the landing one plain,
    /// and returns how many cubes the flight covers.
    /// </summary>
    public int FlyReady()
    {
        Vector4 cur = MapV4Data[CurIndex];
        RemoveFrom(CurIndex + 1);
        for (int i = 1; i <= FlyCount; i++)
        {
            AddCube(new Vector3(cur.x + i * CubeSize, 0, cur.z), 0);
        }
        LayAhead();
        return FlyCount;
    }

    public void FlyUpdate()
    {
        CurIndex = Mathf.Min(CurIndex + 1, MapV4Data.Count - 1);
        Reach();
    }

    /// <summary>
    /// The revive drop of slot 2 lands on the current cube: it stands again, plain, and the
    /// collapse waits before it reaches it again.
    /// </summary>
    public Vector4 JSQReady()
    {
        SetType(CurIndex, 0);
        GameObject cube = _cubes[CurIndex];
        cube.transform.DOKill();
        cube.transform.position = MapV4Data[CurIndex];
        cube.transform.Find("Item").gameObject.SetActive(false);
        cube.SetActive(true);
        _dropIndex = Mathf.Min(_dropIndex, CurIndex);
        _dropTime = -ReviveRoom;
        return MapV4Data[CurIndex];
    }

    public void ChangeColor(float t)
    {
        _curColor = SceneColors[GameDataManager.gameParam.curSenceIndex];
        foreach (GameObject cube in _cubes)
        {
            cube.GetComponent<MeshRenderer>().material.DOColor(_curColor, t);
        }
    }

    public void Over()
    {
        _isOver = true;
        HideCubeTip();
    }

    public void RestartReady()
    {
        ClearMap();
        GameManager.get.GameStart();
    }

    private void ClearMap()
    {
        RemoveFrom(0);
        if (_cubeTip != null)
        {
            Destroy(_cubeTip);
        }
        CurIndex = 0;
        _maxIndex = 0;
        _dropIndex = 0;
        _dropTime = 0;
        _isJumped = false;
        _isOver = false;
    }

    private Vector3 NextPos(Vector4 cur, string RL)
    {
        return new Vector3(cur.x + CubeSize, 0, cur.z + (RL == "L" ? CubeSize : -CubeSize));
    }

    private void LayAhead()
    {
        while (MapV4Data.Count <= CurIndex + AheadCount)
        {
            AddCube(NextPos(MapV4Data[MapV4Data.Count - 1], Random.Range(0, 2) == 0 ? "L" : "R"), RandomType());
        }
    }

    private float RandomType()
    {
        if (MapV4Data.Count < PlainCount)
        {
            return 0;
        }
        int r = Random.Range(0, 100);
        if (r < 20)
        {
            return 3;
        }
        if (r < 28)
        {
            return Random.Range(0, 2) == 0 ? 2f : 2.5f;
        }
        if (r < 30)
        {
            return 4;
        }
        if (r < 32)
        {
            return 5;
        }
        return 0;
    }

    private void AddCube(Vector3 pos, float type)
    {
        MapV4Data.Add(new Vector4(pos.x, pos.y, pos.z, type));
        GameObject cube = new GameObject("Cube");
        cube.transform.SetParent(GameManager.get.MapCountent.transform, false);
        cube.transform.position = pos;
        cube.AddComponent<MeshRenderer>().material.color = _curColor;
        GameObject item = new GameObject("Item");
        item.transform.SetParent(cube.transform, false);
        item.SetActive(type != 0);
        _cubes.Add(cube);
    }

    private void RemoveFrom(int index)
    {
        for (int i = _cubes.Count - 1; i >= index; i--)
        {
            Destroy(_cubes[i]);
            _cubes.RemoveAt(i);
            MapV4Data.RemoveAt(i);
        }
    }

    private void SetType(int index, float type)
    {
        Vector4 v = MapV4Data[index];
        v.w = type;
        MapV4Data[index] = v;
    }

    private void Reach()
    {
        if (CurIndex > _maxIndex)
        {
            GameDataManager.gameParam.curDis += CurIndex - _maxIndex;
            _maxIndex = CurIndex;
        }
        LayAhead();
    }

    private void DropCube(int index)
    {
        if (MapV4Data[index].w == 1)
        {
            return;
        }
        SetType(index, 1);
        GameObject cube = _cubes[index];
        cube.transform.DOMoveY(-80f, 1f).SetEase(Ease.InBack).OnComplete(() => cube.SetActive(false));
    }
}
