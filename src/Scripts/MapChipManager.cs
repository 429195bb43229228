using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds one room's grid of map chips with their frames, walls and door, and answers queries on
/// it. A cell [x, y] holds MapChip.Row = x and MapChip.Column = y.
/// </summary>
public class MapChipManager : MonoBehaviour
{
    private const int DEFAULT_MAPCHIP_WIDTH = 7;    // 標準のMapサイズ
    private const int DEFAULT_MAPCHIP_HEIGHT = 7;   // 標準のMapサイズ
    private const int WALL = 0;     //壁
    private const int FRAME = 1;    //枠
    private const int MAX_NAME = 2; //最大項目数
    private const int MAX_COUNT = 4;    //最大個数
    private const float MAPCHIP_MESH_MIN = 0.0f;    // テクスチャ座標調整用
    private const float MAPCHIP_MESH_MAX = 1.0f;    // テクスチャ座標調整用
    private const int MESH_MIN_SIZE = 0;    //メッシュ小サイズ
    private const int MESH_MID_SIZE = 1;    //メッシュ中サイズ
    private const int MESH_MAX_SIZE = 2;    //メッシュ大サイズ
    private GameObject _parentObj;  //親オブジェクト

    private string _mapTypeName;    //Map1か、Map2かを判定するための変数
    public int _mapChipWidth;
    public int _mapChipHeight;
    public Material _selectRouteMapChipMaterial;
    public Material _onPlayerSelectRouteMapChipMaterial;

    /// <summary>
    /// This is the highest valid x index, not a count: 6 for a 7-wide map. GetMapChip and
    /// GetFourMapChipPath compare with &lt;= against it.
    /// </summary>
    public int MapWidth { get { return _mapChipWidth - 1; } }
    public int MapHeight { get { return _mapChipHeight - 1; } }
    public Material SelectRouteMapChipMaterial { get { return _selectRouteMapChipMaterial; } }
    public Material OnPlayerSelectRouteMapChipMaterial { get { return _onPlayerSelectRouteMapChipMaterial; } }

    private float _mapChipSize;     //マップチップの大きさ
    private MapChip[,] _allMapChips;
    private GameObject _mapChipObj;
    private GameObject _mapFrameObj;
    private GameObject _mapWallObj;

    public float MapSize { get { return _mapChipSize; } }

    private GameObject _parentFrameObj;
    private float _mapFrameSize;
    private GameObject _door;

    private MapChip _doorFrontMapChip;
    public MapChip DoorFrontMapChip { get { return _doorFrontMapChip; } }

    private GameObject _parentWallObj;

    private string[,] _name;   //名前保持用
    private string ID;
    private string Name;
    private string Path;
    private string Attribute;

    private List<int> _routePathX;
    private List<int> _routePathY;
    public List<int> RoutePathX { get { return _routePathX; } }
    public List<int> RoutePathY { get { return _routePathY; } }
    /// <summary>
    /// SetDoor appends the door cell a second time, so the last entry repeats the one before it.
    /// This count, and the loops that stop at Count - 1, leave out that repeat.
    /// </summary>
    public int RoutePathCount { get { return _routePathX.Count - 1; } }
    private List<GameObject> _keyRoutePath;

    private int _doorLine;
    /// <summary>
    /// The setters write straight into GameData._RoomData, so every assignment to StartX or StartY
    /// changes the stored room data.
    /// </summary>
    public int StartX    //スタートポジションX
    {
        get { return GameData._RoomData.StartPositionX; }
        private set { GameData._RoomData.StartPositionX = value; }
    }
    public int StartY    //スタートポジションY
    {
        get { return GameData._RoomData.StartPositionY; }
        private set { GameData._RoomData.StartPositionY = value; }
    }
    public int DoorLine { get { return _doorLine; } }
    private int _doorFrontX;
    private int _doorFrontY;
    public int DoorFrontX { get { return _doorFrontX; } set { _doorFrontX = value; } }
    public int DoorFrontY { get { return _doorFrontY; } set { _doorFrontY = value; } }

    private Material _mat;

    private bool _createRiver;
    public bool CreateRiver { get { return _createRiver; } }

    private static MapChipManager instance;
    /// <summary>
    /// Finds the instance once in the scene and caches it. Returns null while no MapChipManager
    /// exists.
    /// </summary>
    public static MapChipManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (MapChipManager)FindObjectOfType( typeof( MapChipManager ) );
            }
            return instance;
        }
    }

    // Awakeメソッド
    void Awake()
    {
        _routePathX = new List<int>();
        _routePathY = new List<int>();
        // This seed gives SetMap a last route entry to read for StartX and StartY before the
        // door-line switch overwrites them.
        _routePathX.Add( _mapChipWidth / 2 );    //通過座標
        _routePathY.Add( 0 );    //通過座標

        // A stored 0 and a missing key are treated alike and fall back to code 1.
        if (PlayerPrefs.GetInt( "DoorLine",0 )!=0)
        {
            _doorLine = PlayerPrefs.GetInt( "DoorLine" );
        }
        else
        {
            _doorLine = 1;
        }


    }

    // サイズをInspector上で変更できるようにしたいので、publicなメソッドで生成する
    public void SetMap(GameObject parentObj )
    {
        _parentObj = parentObj;
        //リストからマップの種類を検索して割り当てる
        _mapTypeName = SingletonMonoBehaviour<DungeonManager>.Instance.MapTypeName;

        //河生成
        int value = Random.Range(0, 2);
        // Rivers are a 50/50 chance, then turned off for boss rooms and passages.
        switch (value)
        {
            case 0:
                _createRiver = false;
                break;
            case 1:
                _createRiver = true;
                break;
        }
        if (SingletonMonoBehaviour<DungeonManager>.Instance.BossRoom)
        {
            _createRiver = false;
        }

        //マップサイズを代入
        _mapChipWidth = DEFAULT_MAPCHIP_WIDTH;
        _mapChipHeight = DEFAULT_MAPCHIP_HEIGHT;
        //幅広回廊生成
        if (SingletonMonoBehaviour<DungeonManager>.Instance.Passage)
        {
            // Passages are always 3 x 7 and have no river.
            _mapChipWidth = 3;
            _mapChipHeight = 7;
            _createRiver = false;
        }

        // Sizes must be odd so that size / 2 is the true middle; 7 / 2 = 3 leaves three cells on
        // each side. An even size only logs an error.
        if (_mapChipWidth % 2 == 0)
        {
            Debug.LogError("MapSizeWidthは偶数です\n奇数に設定してください");
        }
        if (_mapChipHeight % 2 == 0)
        {
            Debug.LogError("MapSizeHeightは偶数です\n奇数に設定してください");
        }


        //マップのID取得
        string typeId = SingletonMonoBehaviour<DungeonManager>.Instance.MapTypeID;

        _mapChipSize = 1.0f;
        _mapFrameSize = GetMapTypePrefab("MapFrame").transform.lossyScale.z;

        GameObject parentTileObj = new GameObject("Tiles");  //マップチップを格納しておくフォルダ
        _parentFrameObj = new GameObject("Frame");
        _parentWallObj = new GameObject("Wall");

        //マップ最大値代入
        _allMapChips = new MapChip[_mapChipWidth, _mapChipHeight];

        StartX = _routePathX[_routePathX.Count - 1];
        StartY = _routePathY[_routePathY.Count - 1];

        _name = new string[MAX_NAME, MAX_COUNT];
        for (int i = 0; i < MAX_COUNT; i++)
        {
            _name[0, i] = string.Empty;
            _name[1, i] = string.Empty;
        }

        // The codes match those SetMapFrame writes into frame names: 1 bottom, 2 top, 3 left, 4
        // right. The start goes on the opposite edge, so 1 gives (3,6) in a 7 x 7 room. Any other
        // value leaves the start at the seeded route end.
        switch (_doorLine)
        {
            //上
            case 1:
                StartX = _mapChipWidth / 2;
                StartY = _mapChipHeight - 1;
                break;
            //下
            case 2:
                StartX = _mapChipWidth / 2;
                StartY = 0;
                break;
            //右
            case 3:
                StartX = _mapChipWidth - 1;
                StartY = _mapChipHeight / 2;
                break;
            //左
            case 4:
                StartX = 0;
                StartY = _mapChipHeight / 2;
                break;
        }

        if (SingletonMonoBehaviour<DungeonManager>.Instance.CheckContinue())
        {
            StartX = GameData._RoomData.StartPositionX;
            StartY = GameData._RoomData.StartPositionY;
        }

        //ドアの位置まで行くパス情報生成
        if (SingletonMonoBehaviour<DungeonManager>.Instance.Passage)
        {
            // A passage skips RoutePath. Its route is the single cell (1,0), so the door goes on
            // the bottom edge, in the middle.
            _routePathX.Clear();
            _routePathY.Clear();
            _routePathX.Add(_mapChipWidth / 2);
            _routePathY.Add(0);
        }
        else
        {
            // RoutePath always ends on an edge cell. The walk is redrawn while it ends on one of
            // the four corners, because a corner gets two frames and SetDoor would read only the
            // last of them.
            do
            {

                RoutePath(StartX, StartY);
                if (SingletonMonoBehaviour<DungeonManager>.Instance.onDebug)
                {
                    Debug.Log("ドアの場所やり直し");
                }
            } while (_routePathX[_routePathX.Count - 1] == 0 && _routePathY[_routePathY.Count - 1] == 0 || _routePathX[_routePathX.Count - 1] == 0 && _routePathY[_routePathY.Count - 1] == _mapChipHeight - 1 || _routePathX[_routePathX.Count - 1] == _mapChipWidth - 1 && _routePathY[_routePathY.Count - 1] == 0 || _routePathX[_routePathX.Count - 1] == _mapChipWidth - 1 && _routePathY[_routePathY.Count - 1] == _mapChipHeight - 1);
        }

        //川の始まり座標取得
        switch (SingletonMonoBehaviour<MapType>.Instance.MapTypeNumber)
        {
            case 0:
            case 1:
            case 3:
            case 4:
                SingletonMonoBehaviour<MapType>.Instance.RiverStart();
                break;
        }

        //マップの設置
        for (int i = 0; i < _mapChipWidth; ++i)
        {
            for (int j = 0; j < _mapChipHeight; ++j)
            {
                //枠組みの設置
                SetMapFrame(i, j);

                //マップを追加
                float chipX = i * _mapChipSize + _mapChipSize * 0.5f;
                float chipZ = j * _mapChipSize + _mapChipSize * 0.5f;

                // Chip centres sit at (index + 0.5) * _mapChipSize, so cell 2 is at 2.5.
                _mapChipObj = null;
                _mapChipObj = SingletonMonoBehaviour<MapType>.Instance.Commonness(i, j, chipX, chipZ);
                SetMapChipProcess(i, j, parentObj, parentTileObj);
                // Chips flagged NonRepeat keep their own UVs.
                if (!_allMapChips[i, j].NonRepeat)
                {
                    SetOffset(_mapChipObj, i, j);
                }

                // When a river chip is placed, SetMapChipProcess puts it in _allMapChips in place
                // of the common chip just made for this cell.
                if (_createRiver)
                {
                    //川設置
                    switch (SingletonMonoBehaviour<MapType>.Instance.MapTypeNumber)
                    {
                        case 0:
                        case 1:
                        case 3:
                        case 4:
                            _mapChipObj = SingletonMonoBehaviour<MapType>.Instance.River(i, j, chipX, chipZ);

                            _mapChipObj.GetComponent<MapChip>().EnemyPath = false;
                            SetMapChipProcess(i, j, parentObj, parentTileObj);
                            break;
                    }
                }

            }
        }

        //川の最後の場所の座標取得
        switch (SingletonMonoBehaviour<MapType>.Instance.MapTypeNumber)
        {
            case 0:
            case 1:
            case 3:
            case 4:
                if (!(SingletonMonoBehaviour<DungeonManager>.Instance.Passage))
                {
                    SingletonMonoBehaviour<MapType>.Instance.RiverFinish();
                }
                break;
        }

        //進路場所に生成されたMapChipは、使用済みにする
        for (int i = 0; i < _routePathX.Count; ++i)
        {
            // This also covers the door cell that SetDoor appended. PathTrue later opens every
            // entry except the last repeat.
            _allMapChips[_routePathX[i], _routePathY[i]].Path = false;
        }

        //ドア前の床座標取得
        _doorFrontMapChip = _allMapChips[_doorFrontX, _doorFrontY].GetComponent<MapChip>();

        parentTileObj.transform.parent = parentObj.transform;
    }

    /// <summary>
    /// Replaces this chip's UVs with its own slice of one texture spread over the whole grid, so
    /// neighbouring chips continue the same image.
    /// </summary>
    private void SetOffset(GameObject target,int width,int height)
    {
        var meshFilter = target.transform.FindChild("cubes1/map_cube1").GetComponent<MeshFilter>();
        Vector2[] newUVs = new Vector2[meshFilter.mesh.uv.Length];
        float sizeX = 1.0f;
        float sizeY = 1.0f;
        // The slice width comes from the DEFAULT sizes (1/7), not the current size. A 3-wide
        // passage therefore uses only three slices, from 0 to 3/7.
        sizeX = sizeX   / DEFAULT_MAPCHIP_HEIGHT;
        sizeY = sizeY   / DEFAULT_MAPCHIP_WIDTH;

        int tmpWidth = -1;
        int tmpHeight = -1;
        // Each vertex is sorted by its UV into a band near 0.4, 0.5 or 0.6. A vertex outside every
        // band keeps the band of the vertex before it, and one that comes before any band match
        // stays at (0,0).
        for (int i = 0; i < meshFilter.mesh.uv.Length; ++i)
        {
            if (meshFilter.mesh.uv[i].x > 0.35 && meshFilter.mesh.uv[i].x < 0.44)
            {
                tmpWidth = MESH_MIN_SIZE;
            }
            if (meshFilter.mesh.uv[i].x > 0.45 && meshFilter.mesh.uv[i].x < 0.54)
            {
                tmpWidth = MESH_MID_SIZE;
            }
            if (meshFilter.mesh.uv[i].x > 0.55 && meshFilter.mesh.uv[i].x < 0.64)
            {
                tmpWidth = MESH_MAX_SIZE;
            }

            if (meshFilter.mesh.uv[i].y > 0.35 && meshFilter.mesh.uv[i].y < 0.44)
            {
                tmpHeight = MESH_MIN_SIZE;
            }
            if (meshFilter.mesh.uv[i].y > 0.45 && meshFilter.mesh.uv[i].y < 0.54)
            {
                tmpHeight = MESH_MID_SIZE;
            }
            if (meshFilter.mesh.uv[i].y > 0.55 && meshFilter.mesh.uv[i].y < 0.64)
            {
                tmpHeight = MESH_MAX_SIZE;
            }

            switch (tmpWidth)
            {
                case MESH_MIN_SIZE:
                    // The grid is mirrored along x. In a 7-wide map, column 0 gets 6/7, 6.5/7 and
                    // 1.0, and column 6 gets 0, 0.5/7 and 1/7.
                    newUVs[i].x = sizeX * _mapChipWidth - (width + 1) * sizeX;
                    break;
                case MESH_MID_SIZE:
                    newUVs[i].x = sizeX * _mapChipWidth - (width + 1) * sizeX + sizeX / 2;
                    break;
                case MESH_MAX_SIZE:
                    newUVs[i].x = sizeX * _mapChipWidth - (width + 1) * sizeX + sizeX;
                    break;
            }
            switch (tmpHeight)
            {
                case MESH_MIN_SIZE:
                    newUVs[i].y = sizeY * _mapChipHeight - (height + 1) * sizeY;
                    break;
                case MESH_MID_SIZE:
                    newUVs[i].y = sizeY * _mapChipHeight - (height + 1) * sizeY + sizeY / 2;
                    break;
                case MESH_MAX_SIZE:
                    newUVs[i].y = sizeY * _mapChipHeight - (height + 1) * sizeY + sizeY;
                    break;
            }
        }
        // Reading MeshFilter.mesh gives this renderer its own mesh instance, so the new UVs do not
        // reach other chips that share the asset.
        meshFilter.mesh.uv = newUVs;
    }

    /// <summary>
    /// Builds an L-shaped line of chips between the player start and the key chip. The chips are
    /// set to Path = false here, and PathTrue sets them back to true outside boss rooms.
    /// </summary>
    public void KeyPathRoute(GameObject keyMapChip)
    {
        _keyRoutePath = new List<GameObject>();
        _keyRoutePath.Clear();
        List<GameObject> startRow = new List<GameObject>();
        List<GameObject> keyRow = new List<GameObject>();
        startRow.Clear();
        keyRow.Clear();
        MapChip mapChip = keyMapChip.GetComponent<MapChip>();
        int Row = mapChip.Row;
        int Column = mapChip.Column;
        for (int i = 0; i < _mapChipWidth - 1; ++i)
        {
            keyRow.Add(_allMapChips[i, Column].gameObject);
            startRow.Add(_allMapChips[i, StartY].gameObject);
        }
        for (int i = 0; i < _mapChipHeight - 1; ++i)
        {
            keyRow.Add(_allMapChips[Row, i].gameObject);
            startRow.Add(_allMapChips[StartX, i].gameObject);
        }
        GameObject tmpObj = null;
        // The first cell on the start's lines that also lies on one of the key's lines becomes the
        // turning cell.
        foreach (var start in startRow)
        {
            if (keyRow.IndexOf((start)) != -1)
            {
                tmpObj = start;
                break;
            }
        }
        // With no shared cell, the turning cell is taken as (StartX, key column).
        if (!tmpObj)
        {
            tmpObj = _allMapChips[StartX, Column].gameObject;
        }
        int tmpRow = tmpObj.GetComponent<MapChip>().Row;
        int tmpColumn = tmpObj.GetComponent<MapChip>().Column;

        int chipCountX = -1;
        int chipCountY = -1;
        int chipCount = -1;

        // This branch covers starts on the centre column (top or bottom edge), and the else-if
        // covers starts on the centre row. With any other start the path stays empty.
        if (StartX == _mapChipWidth / 2)
        {
            chipCountX = tmpRow - Row;
            chipCountY = tmpColumn - StartY;
            // When the turning cell lines up with the key or the start on one axis, the whole row
            // and column through the key are used instead.
            if (chipCountX == 0 || chipCountY == 0)
            {
                for (int i = 0; i < _mapChipHeight; ++i)
                {
                    _keyRoutePath.Add(_allMapChips[Row, i].gameObject);
                }
                for (int i = 0; i < _mapChipWidth; ++i)
                {
                    _keyRoutePath.Add(_allMapChips[i, Column].gameObject);
                }
            }
            else
            {

                chipCount = tmpRow;
                for (int i = 0; i < Mathf.Abs(chipCountX); ++i)
                {
                    if (chipCount > _mapChipWidth)
                    {
                        Debug.LogError(chipCount + "numがオーバーしてます");
                    }
                    if (chipCount < 0)
                    {
                        Debug.LogError(chipCount + "numが0より下です");
                    }
                    _keyRoutePath.Add(_allMapChips[chipCount, Column].gameObject);
                    if (Mathf.Sign(chipCountX) == -1)
                    {
                        chipCount++;
                    }
                    else
                    {
                        chipCount--;
                    }
                }
                chipCount = tmpColumn;
                for (int i = 0; i < Mathf.Abs(chipCountY); ++i)
                {
                    if (chipCount > _mapChipWidth)
                    {
                        Debug.LogError(chipCount + "numがオーバーしてます");
                    }
                    if (chipCount < 0)
                    {
                        Debug.LogError(chipCount + "numが0より下です");
                    }
                    _keyRoutePath.Add(_allMapChips[StartX, chipCount].gameObject);
                    if (Mathf.Sign(chipCountY) == -1)
                    {
                        chipCount++;
                    }
                    else
                    {
                        chipCount--;
                    }
                }

            }
        }
        else if (StartY == _mapChipHeight / 2)
        {
            chipCountX = tmpRow - StartX;
            chipCountY = tmpColumn - Column;
            if (chipCountX == 0 || chipCountY == 0)
            {
                for (int i = 0; i < _mapChipWidth; ++i)
                {
                    _keyRoutePath.Add(_allMapChips[Row, i].gameObject);
                }
                for (int i = 0; i < _mapChipHeight; ++i)
                {
                    _keyRoutePath.Add(_allMapChips[i, Column].gameObject);
                }
            }
            else
            {
                chipCount = tmpRow;
                for (int i = 0; i < Mathf.Abs(chipCountX); ++i)
                {
                    if (chipCount > _mapChipWidth)
                    {
                        Debug.LogError(chipCount + "numがオーバーしてます");
                    }
                    if (chipCount < 0)
                    {
                        Debug.LogError(chipCount + "numが0より下です");
                    }
                    _keyRoutePath.Add(_allMapChips[chipCount, StartY].gameObject);
                    if (Mathf.Sign(chipCountX) == -1)
                    {
                        chipCount++;
                    }
                    else
                    {
                        chipCount--;
                    }
                }
                chipCount = tmpColumn;
                for (int i = 0; i < Mathf.Abs(chipCountY); ++i)
                {
                    if (chipCount > _mapChipWidth)
                    {
                        Debug.LogError(chipCount + "numがオーバーしてます");
                    }
                    if (chipCount < 0)
                    {
                        Debug.LogError(chipCount + "numが0より下です");
                    }
                    _keyRoutePath.Add(_allMapChips[Row, chipCount].gameObject);
                    if (Mathf.Sign(chipCountY) == -1)
                    {
                        chipCount++;
                    }
                    else
                    {
                        chipCount--;
                    }
                }
            }
        }

        // Count is read again on every pass, so chips that MapChipChange adds to the list are
        // visited and marked too.
        for (int i = 0; i < _keyRoutePath.Count; ++i)
        {
            GameObject tmpMapRiver = _keyRoutePath[i];
            tmpMapRiver = SingletonMonoBehaviour<MapType>.Instance.MapChipChange(tmpMapRiver);
            if (_keyRoutePath.IndexOf(tmpMapRiver) == -1)
            {
                _keyRoutePath.Add(tmpMapRiver);
            }
            tmpMapRiver.GetComponent<MapChip>().Path = false;

        }

    }

    public void SetMapChipProcess( int i, int j, GameObject parentObj, GameObject parentTileObj )
    {
        // This overwrites whatever chip the cell held before; the grid keeps the last chip set for
        // it.
        _allMapChips[i, j] = _mapChipObj.GetComponent<MapChip>();

        _mapChipObj.name = "MapChip( " + i + " , " + j + " )";
        Material mat = _mapChipObj.transform.FindChild( "cubes1/map_cube1" ).GetComponent<Renderer>().sharedMaterial;

        // MapChip生成時にRowとColumnを渡してあげる
        var mapChip = _mapChipObj.GetComponent<MapChip>();
        mapChip.Row = i;
        mapChip.Column = j;
        mapChip.EnemyPath = true;

        _mapChipObj.transform.parent = parentTileObj.transform;
        _parentFrameObj.transform.parent = parentObj.transform;
        _parentWallObj.transform.parent = parentObj.transform;
    }

    /// <summary>
    /// マップの枠と向きを設置する
    /// </summary>
    /// <param name="width">x軸のポジション</param>
    /// <param name="height">z軸のポジション</param>
    private void SetMapFrame(int width, int height)
    {
        //マップフレームを追加
        float chipX = width * _mapChipSize + _mapChipSize * 0.5f;
        float chipZ = height * _mapChipSize + _mapChipSize * 0.5f;

        Vector3 framePosition = Vector3.zero;
        Quaternion rot = Quaternion.identity;
        string doorLine = "0";
        // A corner cell gets two frames, and _mapFrameObj keeps the last one made. The order is
        // bottom, top, left, right, so cell (0,0) ends with the left frame and code "3".
        _mapFrameObj = null;
        //下
        if (height == 0)
        {
            // Frame positions are chip coordinates times 10, moved half a chip outward. For row 0,
            // z = 0.5 * 10 - 5 = 0, the outer edge of the first row.
            framePosition.x = chipX * 10.0f;
            framePosition.z = chipZ * 10.0f - _mapChipSize * 0.5f * 10.0f;

            // The edge code goes into the frame name here. SetDoor reads it back from that name
            // and stores it as _doorLine.
            doorLine = "1";
            if (width == 0)
            {
                _mapFrameObj = Instantiate(GetMapTypePrefab("MapFrameRight"), framePosition, rot) as GameObject;
                _mapWallObj = SetMapWall("MapWallRight", _mapFrameObj.transform, width, height, doorLine);
            }
            else if (width == _mapChipWidth - 1)
            {
                _mapFrameObj = Instantiate(GetMapTypePrefab("MapFrameLeft"), framePosition, rot) as GameObject;
                _mapWallObj = SetMapWall("MapWallLeft", _mapFrameObj.transform, width, height, doorLine);
            }
            else
            {
                _mapFrameObj = Instantiate(GetMapTypePrefab("MapFrame"), framePosition, rot) as GameObject;
                _mapWallObj = SetMapWall("MapWall", _mapFrameObj.transform, width, height, doorLine);
            }

            _mapFrameObj.name = "MapFrame( " + width + " , " + height + " , " + doorLine + " )";
            _mapFrameObj.transform.parent = _parentFrameObj.transform;
        }
        //上
        if (height == _mapChipHeight - 1)
        {
            framePosition.x = chipX * 10.0f;
            framePosition.z = chipZ * 10.0f + _mapChipSize * 0.5f * 10.0f;
            rot = Quaternion.Euler(0, 180, 0);


            doorLine = "2";
            if (width == 0)
            {
                _mapFrameObj = Instantiate(GetMapTypePrefab("MapFrameLeft"), framePosition, rot) as GameObject;
                // Every frame on the top edge gets a WallClear wall, whatever its corner.
                _mapWallObj = SetMapWall("WallClear", _mapFrameObj.transform, width, height, doorLine);
            }
            else if (width == _mapChipWidth - 1)
            {
                _mapFrameObj = Instantiate(GetMapTypePrefab("MapFrameRight"), framePosition, rot) as GameObject;
                _mapWallObj = SetMapWall("WallClear", _mapFrameObj.transform, width, height, doorLine);
            }
            else
            {
                _mapFrameObj = Instantiate(GetMapTypePrefab("MapFrame"), framePosition, rot) as GameObject;
                _mapWallObj = SetMapWall("WallClear", _mapFrameObj.transform, width, height, doorLine);
            }

            _mapFrameObj.name = "MapFrame( " + width + " , " + height + " , " + doorLine + " )";
            _mapFrameObj.transform.parent = _parentFrameObj.transform;
        }

        //左
        if (width == 0)
        {
            framePosition.x = chipX * 10.0f - _mapChipSize * 0.5f * 10.0f;
            framePosition.z = chipZ * 10.0f;
            rot = Quaternion.Euler(0, 90, 0);

            doorLine = "3";
            if (height == 0)
            {
                _mapFrameObj = Instantiate(GetMapTypePrefab("MapFrameLeft"), framePosition, rot) as GameObject;
                _mapWallObj = SetMapWall("MapWallLeft", _mapFrameObj.transform, width, height, doorLine);
            }
            else if (height == _mapChipHeight - 1)
            {
                _mapFrameObj = Instantiate(GetMapTypePrefab("MapFrameRight"), framePosition, rot) as GameObject;
                _mapWallObj = SetMapWall("MapWallRight", _mapFrameObj.transform, width, height, doorLine);
            }
            else
            {
                _mapFrameObj = Instantiate(GetMapTypePrefab("MapFrame"), framePosition, rot) as GameObject;
                _mapWallObj = SetMapWall("MapWall", _mapFrameObj.transform, width, height, doorLine);
            }

            _mapFrameObj.name = "MapFrame( " + width + " , " + height + " , " + doorLine + " )";
            _mapFrameObj.transform.parent = _parentFrameObj.transform;
        }
        //右
        if (width == _mapChipWidth - 1)
        {
            framePosition.x = chipX * 10.0f + _mapChipSize * 0.5f * 10.0f;
            framePosition.z = chipZ * 10.0f;
            rot = Quaternion.Euler(0, 270, 0);

            doorLine = "4";
            if (height == 0)
            {
                _mapFrameObj = Instantiate(GetMapTypePrefab("MapFrameRight"), framePosition, rot) as GameObject;
                _mapWallObj = SetMapWall("MapWallRight", _mapFrameObj.transform, width, height, doorLine);
            }
            else if (height == _mapChipHeight - 1)
            {
                _mapFrameObj = Instantiate(GetMapTypePrefab("MapFrameLeft"), framePosition, rot) as GameObject;
                _mapWallObj = SetMapWall("MapWallLeft", _mapFrameObj.transform, width, height, doorLine);
            }
            else
            {
                _mapFrameObj = Instantiate(GetMapTypePrefab("MapFrame"), framePosition, rot) as GameObject;
                _mapWallObj = SetMapWall("MapWall", _mapFrameObj.transform, width, height, doorLine);
            }

            _mapFrameObj.name = "MapFrame( " + width + " , " + height + " , " + doorLine + " )";
            _mapFrameObj.transform.parent = _parentFrameObj.transform;
        }

        SetDoor(width, height);
    }

    private GameObject SetMapWall(string wallName, Transform setTransform, int width, int height, string doorLine)
    {
        GameObject obj = null;
        obj = Instantiate(GetMapTypePrefab(wallName), setTransform.position, setTransform.rotation) as GameObject;
        obj.name = "MapWall (" + width + " , " + height + " , " + doorLine + " )";
        obj.transform.parent = _parentWallObj.transform;
        return obj;
    }

    /// <summary>
    /// ドア情報登録
    /// </summary>
    /// <param name="width">Width.</param>
    /// <param name="height">Height.</param>
    private void SetDoor(int width, int height)
    {
        // Only the cell equal to the route's last entry gets the door. Once the entry is appended
        // below, later cells differ from it, so this never fires twice.
        if (width == _routePathX[_routePathX.Count - 1] && height == _routePathY[_routePathY.Count - 1])
        {
            _door = _mapFrameObj;

            // Reads the frame name "MapFrame( w , h , d )" by fixed position: index 10 is w, 14 is
            // h and 18 is the edge code. This holds only while every coordinate is a single digit,
            // as with the 7 x 7 and 3 x 7 sizes set in SetMap.
            _doorLine = int.Parse((_mapFrameObj.name).Substring(18, 1));

            _doorFrontX = int.Parse((_mapFrameObj.name).Substring(10, 1));
            _doorFrontY = int.Parse((_mapFrameObj.name).Substring(14, 1));

            _routePathX.Add(width);
            _routePathY.Add(height);

            // Resources.Load returns null when the map type has no MapWallDoor prefab, and then
            // the plain wall stays in place.
            if (GetMapTypePrefab("MapWallDoor") != null)
            {
                GameObject door = null;
                string name = "MapWall (" + height + " , " + width + " , " + _doorLine + " )";
                GameObject doorWall = _mapWallObj;
                door = Instantiate(GetMapTypePrefab("MapWallDoor"), doorWall.transform.position, doorWall.transform.rotation) as GameObject;
                door.name = name;
                door.transform.parent = _parentWallObj.transform;
                // Destroy takes effect at the end of the frame, so doorWall is still non-null on
                // the next line and its name can be logged.
                Destroy(doorWall);
                if (doorWall != null)
                {
                    Debug.Log("ドア用の壁：" + doorWall.name);
                }
            }
        }
    }

    /// <summary>
    /// 通る座標をリストに格納する
    /// </summary>
    private void RoutePath(int playerPositionX, int playerPositionY)
    {
        int tmpX = playerPositionX;
        int tmpY = playerPositionY;

        _routePathX.Clear();
        _routePathY.Clear();
        List<int> chipX = new List<int>();
        List<int> chipY = new List<int>();

        _routePathX.Add(tmpX);
        _routePathY.Add(tmpY);
        int cond = -1;
        bool endFlg = false;

        // A start on a corner takes the first test that matches, so x == 0 wins over the others.
        if (tmpX == 0)
        {
            cond = 0;
        }
        else if (tmpX == _mapChipWidth - 1)
        {
            cond = 1;
        }
        else if (tmpY == 0)
        {
            cond = 2;
        }
        else if (tmpY == _mapChipHeight - 1)
        {
            cond = 3;
        }

        // Random walk from the start. Each step moves one cell along one axis, and the switch sets
        // which moves are allowed and where the walk ends, based on the edge the start lies on.
        while (true)
        {
            chipX.Clear();
            chipY.Clear();
            switch (cond)
            {
                // Start on the left edge: the walk moves right or down (y - 1) and stops on the
                // bottom row or the right edge.
                case 0:
                    if (tmpY == 0 || tmpX == _mapChipWidth - 1)
                    {
                        endFlg = true;
                    }
                    else
                    {
                        chipX.Add(tmpX + 1);
                        chipY.Add(tmpY - 1);
                    }
                    break;
                case 1:
                    if (tmpX == 0 || tmpY == 0)
                    {
                        endFlg = true;
                    }
                    else
                    {
                        chipX.Add(tmpX - 1);
                        chipY.Add(tmpY - 1);
                    }
                    break;
                case 2:
                    if (tmpX == 0 || tmpX == _mapChipWidth - 1)
                    {
                        endFlg = true;
                    }
                    else
                    {
                        chipX.Add(tmpX - 1);
                        chipX.Add(tmpX + 1);
                    }
                    break;
                // Start on the top edge: the walk moves left, right or down. From (3,6) in 7 x 7
                // it stops on reaching x 0, x 6 or y 0.
                case 3:
                    if (tmpX == 0 || tmpY == 0 || tmpX == _mapChipWidth - 1)
                    {
                        endFlg = true;
                    }
                    else
                    {
                        chipX.Add(tmpX - 1);
                        chipX.Add(tmpX + 1);
                        chipY.Add(tmpY - 1);
                    }
                    break;
            }

            if (endFlg)
            {
                break;
            }

            // An even draw moves along x and an odd draw along y, each with a 50/50 chance.
            int i = Random.Range(0, 100);
            if (i % 2 == 0)//x軸
            {
                int nextMapX = Random.Range(0, chipX.Count);
                tmpX = chipX[nextMapX];
                _routePathX.Add(tmpX);
                _routePathY.Add(tmpY);
            }
            else//y軸
            {
                int nextMapY = Random.Range(0, chipY.Count);
                tmpY = chipY[nextMapY];
                _routePathX.Add(tmpX);
                _routePathY.Add(tmpY);
            }
        }
    }

    /// <summary>
    /// ルートパスをtrueにする
    /// </summary>
    public void PathTrue()
    {

        //川生成
        if (_createRiver)
        {
            switch (SingletonMonoBehaviour<MapType>.Instance.MapTypeNumber)
            {
                case 0:
                case 1:
                case 3:
                case 4:
                    if (SingletonMonoBehaviour<MapType>.Instance.CenterBridge.GetComponent<MapChip>().Attribute == "Bridge")
                    {
                        SingletonMonoBehaviour<MapType>.Instance.CenterBridge.GetComponent<MapChip>().Path = true;
                    }
                    break;
            }
        }

        // The chip in front of the door is flagged before the route is opened.
        _allMapChips[_doorFrontX, _doorFrontY].GetComponent<MapChip>().IsOnDoor = true;

        for (int i = 0; i < _routePathX.Count - 1; ++i)
        {
            var mapChip = _allMapChips[_routePathX[i], _routePathY[i]].GetComponent<MapChip>();

            //マップを通れるようにする
            if (mapChip.Attribute != "River")
            {
                mapChip.Path = true;

            }


            // Any item on a route chip needs a name at least 8 characters long, or Substring
            // throws.
            if (mapChip.OnItem != null && mapChip.OnItem.name.Substring(0, 8).Equals("Obstacle") && !(mapChip.OnItem.name.Substring(0, 3).Equals("Key")))
            {
                Destroy(mapChip.OnItem.gameObject);
                mapChip.Path = true;
            }
        }

        //カギアイテムが置いてある場所をしようしているのにする
        if (!(SingletonMonoBehaviour<DungeonManager>.Instance.BossRoom))
        {
            foreach (var keyRoute in _keyRoutePath)
            {
                keyRoute.GetComponent<MapChip>().Path = true;
            }

        }

        //マップオブジェクトにキャラクターが乗っているのMapChipは、使用済みにする
        foreach (var mapChip in _allMapChips)
        {
            if (mapChip.OnCharacter != null)
            {
                mapChip.Path = false;
            }
        }
    }

    /// <summary>
    /// 通っているMapかどうか判定
    /// </summary>
    /// <returns>The chip path judgment.</returns>
    public bool MapChipPathJudgment(GameObject mapObj)
    {
        bool Flg = false;
        for (int i = 0; i < _routePathX.Count - 1; ++i)
        {
            if (_allMapChips[_routePathX[i], _routePathY[i]].gameObject == mapObj)
            {
                Flg = true;
            }
        }
        return Flg;
    }

    /// <summary>
    /// 周辺マップチップを調べる
    /// </summary>
    /// <param name="mapChip">マップチップ</param>
    /// <returns>周辺マップチップ</returns>
    public GameObject[] MapChipNear(GameObject mapChip)
    {
        // Off-grid neighbours are left null, and slot 3 is filled only for interior chips. Which
        // direction a slot holds depends on the branch, so callers must check for null and must
        // not read direction from the slot index.
        GameObject[] chips = new GameObject[4];

        int row = mapChip.GetComponent<MapChip>().Row;
        int column = mapChip.GetComponent<MapChip>().Column;

        //できればリストでかえしたいが、マップチップが0以下で判定していくとクラクラになる
        if (row == 0)
        {
            chips[0] = _allMapChips[row + 1, column].gameObject;
            chips[1] = column > 0 ? _allMapChips[row, column - 1].gameObject : null;
            chips[2] = column < _mapChipHeight - 1 ? _allMapChips[row, column + 1].gameObject : null;

        }
        else if (row == _mapChipWidth - 1)
        {
            chips[0] = _allMapChips[row - 1, column].gameObject;
            chips[1] = column > 0 ? _allMapChips[row, column - 1].gameObject : null;
            chips[2] = column < _mapChipHeight - 1 ? _allMapChips[row, column + 1].gameObject : null;
        }
        else if (column == 0)
        {
            chips[0] = _allMapChips[row - 1, column].gameObject;
            chips[1] = _allMapChips[row + 1, column].gameObject;
            chips[2] = _allMapChips[row, column + 1].gameObject;
        }
        else if (column == _mapChipHeight - 1)
        {
            chips[0] = _allMapChips[row - 1, column].gameObject;
            chips[1] = _allMapChips[row + 1, column].gameObject;
            chips[2] = _allMapChips[row, column - 1].gameObject;
        }
        else
        {
            chips[0] = _allMapChips[row - 1, column].gameObject;
            chips[1] = _allMapChips[row + 1, column].gameObject;
            chips[2] = _allMapChips[row, column - 1].gameObject;
            chips[3] = _allMapChips[row, column + 1].gameObject;
        }

        return chips;
    }

    public int GetRandomRow(int nowX, int range)
    {
        int row = 0;
        do
        {
            // Random.Range(int, int) excludes its maximum, so range + 1 makes the offset -range to
            // +range inclusive. From nowX 0 with range 2, -2 and -1 are drawn again until the
            // result is 0..2.
            row = nowX + Random.Range(range * -1, range + 1);
        } while (row >= _mapChipWidth || row < 0);

        return row;
    }

    public int GetRandomColumn(int nowY, int range)
    {
        int column = 0;
        do
        {
            column = nowY + Random.Range(range * -1, range + 1);
        } while (column >= _mapChipHeight || column < 0);

        return column;
    }

    /// <summary>
    /// 一片4マスのチェックのパスチェック
    /// </summary>
    /// <param name="x">X座標</param>
    /// <param name="y">Y座標/param>
    public bool GetFourMapChipPath(int x, int y)
    {
        bool b = false;

        // Checks the 2 x 2 block whose larger corner is (x, y). Requiring x, y >= 1 keeps x - 1
        // and y - 1 in range, so (1,1) checks (0,0), (1,0), (0,1) and (1,1).
        if (x > 0 && y > 0 && x <= MapWidth && y <= MapHeight)
        {
            if (_allMapChips[x, y].GetComponent<MapChip>()._path
             && _allMapChips[x - 1, y].GetComponent<MapChip>()._path
             && _allMapChips[x, y - 1].GetComponent<MapChip>()._path
             && _allMapChips[x - 1, y - 1].GetComponent<MapChip>()._path)
            {
                b = true;
            }
        }

        return b;
    }


    /// <summary>
    /// マップのタイプでオブジェクトを指定する
    /// </summary>
    /// <param name="mapObj"></param>
    /// <returns></returns>
    public GameObject GetMapTypePrefab(string mapObj)
    {
        // Loads from Resources/Map/<_mapTypeName>/, so SetMap has to set _mapTypeName first.
        // Returns null when the asset does not exist.
        return Resources.Load("Map/" + _mapTypeName + "/" + mapObj, typeof(GameObject)) as GameObject;
    }

    /// <summary>
    /// マップのランダムなオブジェクトを取得する
    /// </summary>
    /// <returns></returns>
    public GameObject GetMapRandomObject()
    {
        int numX = Random.Range(0, _mapChipWidth);
        int numZ = Random.Range(0, _mapChipHeight);
        return _allMapChips[numX, numZ].gameObject;
    }

    /// <summary>
    /// マップの中央を取得
    /// </summary>
    /// <returns></returns>
    public Vector3 GetMapCenterPosition()
    {
        int centerX = _mapChipWidth / 2;
        int centerZ = _mapChipHeight / 2;
        return _allMapChips[centerX, centerZ].transform.position;
    }

    /// <summary>
    /// プレイヤースタート地点のManChipを取得
    /// </summary>
    public GameObject StartPlayerMapChip
    {
        get
        {
            return _allMapChips[StartX, StartY].gameObject;
        }
    }

    /// <summary>
    /// MapChipを取得
    /// </summary>
    /// <param name="x">X座標</param>
    /// <param name="y">Y座標</param>
    /// <returns></returns>
    public MapChip GetMapChip(int x, int y)
    {
        // Returns null off the grid, which PlayerSideSpaceMapChip relies on at the edges.
        if (x >= 0 && y >= 0 && x <= MapWidth && y <= MapHeight)
        {
            return _allMapChips[x, y].GetComponent<MapChip>();
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// プレイヤーがいないスペースのMapChipを取得
    /// </summary>
    public GameObject SpaceMapChip
    {
        get
        {
            GameObject obj = null;
            bool endFlg = false;

            List<GameObject> chips = new List<GameObject>();

            foreach (var mapChip in _allMapChips)
            {
                if (mapChip.OnCharacter == null && mapChip.OnItem == null && mapChip.Path)
                {
                    chips.Add(mapChip.gameObject);
                    endFlg = true;
                }
            }

            if (endFlg == false)
            {
                return null;
            }

            // endFlg is set only when a chip was added, so chips is not empty here.
            obj = chips[Random.Range(0, chips.Count)];

            return obj;
        }
    }

    public MapChip PlayerSideSpaceMapChip(BaseCharacter enemy)
    {
        MapChip obj = null;
        bool endFlg = false;
        bool currentPlayerSide = false;

        List<MapChip> chips = new List<MapChip>();

        var currentPlayerPosition = Player.Instance.CurrentMapChip;
        MapChip sideMapChip = null;

        for (int i = 0; i < 4; i++)
        {
            switch (i)
            {
                case 0:
                    sideMapChip = GetMapChip(currentPlayerPosition.Row - 1, currentPlayerPosition.Column);
                    break;
                case 1:
                    sideMapChip = GetMapChip(currentPlayerPosition.Row + 1, currentPlayerPosition.Column);
                    break;
                case 2:
                    sideMapChip = GetMapChip(currentPlayerPosition.Row, currentPlayerPosition.Column - 1);
                    break;
                case 3:
                    sideMapChip = GetMapChip(currentPlayerPosition.Row, currentPlayerPosition.Column + 1);
                    break;
            }

            if (sideMapChip != null)
            {
                if (enemy.CurrentMapChip.gameObject == sideMapChip.gameObject)
                {
                    currentPlayerSide = true;
                    endFlg = true;
                    break;
                }
                else if (sideMapChip.OnCharacter == null && sideMapChip.OnItem == null && sideMapChip.Path)
                {
                    endFlg = true;
                    chips.Add(sideMapChip);
                }
            }
        }

        if (endFlg == false)
        {
            return null;
        }

        if (SingletonMonoBehaviour<DungeonManager>.Instance.onDebug) { Debug.Log("currentPlayerSide : " + currentPlayerSide); }

        // An enemy already next to the player gets the player's own chip back, not a free
        // neighbour.
        if (currentPlayerSide)
        {
            obj = currentPlayerPosition;
        }
        else
        {
            obj = chips[Random.Range(0, chips.Count)];
        }
        return obj;
    }

    /// <summary>
    /// マップチップを設定
    /// </summary>
    public void SetMapChip(int x, int y, MapChip mapchip)
    {
        _allMapChips[x, y] = mapchip;
    }

    /// <summary>
    /// ドアオブジェクトを取得
    /// </summary>
    public GameObject DoorObject
    {
        get
        {
            return _door;
        }
    }

    /// <summary>
    /// マンハッタン距離計算
    /// </summary>
    /// <returns></returns>
    public int GetManhattanDistance(MapChip mc1, MapChip mc2)
    {
        // The result is the same whichever axis each name holds, since the sum of absolute
        // differences is symmetric.
        int difX = mc1.Column - mc2.Column;
        int difY = mc1.Row - mc2.Row;
        return Mathf.Abs(difX) + Mathf.Abs(difY);
    }
}
