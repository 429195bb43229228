using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// マップタイプをまとめたクラス．
/// </summary>
public class MapType : SingletonMonoBehaviour<MapType>
{

	public const int ID_FOREST = 0;
	public const int ID_GRASSLAND = 1;
	public const int ID_WASTELAND = 2;
	public const int ID_CAVE = 3;
	public const int ID_REMAINS = 4;
	public const int ID_FORT = 5;
	public const int ID_CASTLE = 6;
	public const int ID_BAMBOO = 7;
	public const int ID_TENEMENTHOUSE = 8;
	public const int ID_CASTLETOWN = 9;
	public const int ID_JAPANESECASTLE = 10;

	MapChipManager _mapChipManager;

	int _verticalOrHorizontal;//0　縦　1　横
	int _riverVector;//流れの方向
	int _bridgePos;//橋の位置
	int _riverPosition;
	int _reverCount;

	GameObject _centerBridge;

	public GameObject CenterBridge {
		get {
			return _centerBridge;
		}
	}

	//マップの建物の有無フラグ
	public int MapTypeNumber { get; set; }

	void Awake()
	{
		_mapChipManager = gameObject.GetComponent<MapChipManager>();

		if(SingletonMonoBehaviour<DungeonManager>.Instance.onDebug)Debug.Log( "SetMapType : " + GameData._RoomData.CurrentMapStep );
		// The map type is read once here. Changing CurrentMapStep later does not update
		// MapTypeNumber.
		SetMapType( GameData._RoomData.CurrentMapStep );
	}

	public GameObject Commonness(int i, int j, float posX, float posZ){
		// Grid units are 10 world units, e.g. (3, 4) is placed at (30, 0, 40).
		Vector3 pos = new Vector3( posX * 10 , 0 , posZ * 10 );
		List<GameObject> mapList = new List<GameObject> ();

		// Picks one of the first two chips with equal odds. The map type needs at least two
		// MapChips.
		mapList.Add( SingletonMonoBehaviour<DungeonManager>.Instance.DungeonData.mapData[ MapTypeNumber ].MapChips[ 0 ] );
		mapList.Add( SingletonMonoBehaviour<DungeonManager>.Instance.DungeonData.mapData[ MapTypeNumber ].MapChips[ 1 ] );
		int rand = Random.Range( 0 , mapList.Count );
		return (GameObject)Instantiate( mapList[ rand ] , pos , Quaternion.identity );
	}

	public void RiverStart(){
		// The int upper bound is exclusive, so the result is only 0 or 1.
		_verticalOrHorizontal = Random.Range( 0 , 2 );
		_riverVector = -1;
		_bridgePos = -1;
		_riverPosition = -1;

		if (_verticalOrHorizontal == 0)
		{
			//縦
			_riverPosition = Random.Range( 0 , _mapChipManager.MapWidth );
		}

		if (_verticalOrHorizontal == 1)
		{
			//横
			_riverPosition = Random.Range( 0 , _mapChipManager.MapHeight );
		}

		// The water tile suffix cycles through 1 to 5.
		_reverCount = 1;
	}
	public GameObject River(int i, int j, float posX, float posZ){
		GameObject createChip = null;

		// Only chips on the river line are replaced. All others are returned unchanged.
		createChip = MapChipManager.Instance.GetMapChip( i , j).gameObject;

		int length = -1 ;
		Quaternion qu = Quaternion.identity;
		if (_verticalOrHorizontal == 0){
			//縦
			_riverVector = i;
			_bridgePos = j;
			length = _mapChipManager.MapWidth;
		}else if(_verticalOrHorizontal == 1){
			//横
			_riverVector = j;
			_bridgePos = i;
			length = _mapChipManager.MapHeight;
			qu = Quaternion.Euler( 0 , 90 , 0);
		}

		if(_riverPosition == _riverVector){
			Destroy( createChip );
			// The bridge sits at the middle index: length 9 gives 4, length 10 gives 5.
			if (length / 2 == _bridgePos){
				//橋
				Vector3 pos = new Vector3( posX * 10 , 0 , posZ * 10 );
				createChip = (GameObject)Instantiate( _mapChipManager.GetMapTypePrefab ("MapChipBridge") , pos , qu );
				_centerBridge = createChip;
			}else{
				//川
				Vector3 pos = new Vector3( posX * 10 , 0 , posZ * 10 );
				createChip = (GameObject)Instantiate( _mapChipManager.GetMapTypePrefab ("MapChipRiver") , pos , qu );
				GameObject water;
				water = createChip.transform.FindChild ("WaterPosition").gameObject;
				string waterFileName = "map_tile_water" + _reverCount;
				water = (GameObject)Instantiate( _mapChipManager.GetMapTypePrefab (waterFileName) , pos , qu );
				water.transform.parent = createChip.transform;

				_reverCount++;
				if (_reverCount > 5){
					_reverCount = 1;
				}
			}
			//配下ようフラグをfalse
			createChip.GetComponent<MapChip>().Path = false;
		}
		return createChip;
	}
	/// <summary>
	/// Runs after River has visited every chip. River tiles on the start, door-front and route
	/// cells are swapped for bridges.
	/// </summary>
	public void RiverFinish(){
		//開始地点を道に
		GameObject objMapChip = _mapChipManager.GetMapChip( _mapChipManager.StartX , _mapChipManager.StartY ).gameObject;
		objMapChip = this.MapChipChange( objMapChip );
		objMapChip.GetComponent<MapChip>().Path = true;

		//ゴール地点を道に
		objMapChip = _mapChipManager.GetMapChip( _mapChipManager.DoorFrontX , _mapChipManager.DoorFrontY ).gameObject;
		objMapChip = this.MapChipChange( objMapChip );
		objMapChip.GetComponent<MapChip>().Path = true;

		//ルート楮設定
		List<GameObject> routeChips = new List<GameObject>();
		// Route chips end with Path false, unlike the start and door-front chips.
		for (int i = 0; i < _mapChipManager.RoutePathCount; i++) {
			objMapChip = _mapChipManager.GetMapChip( _mapChipManager.RoutePathX[ i ] , _mapChipManager.RoutePathY[ i ] ).gameObject;
			routeChips.Add( objMapChip );
			objMapChip =  MapChipChange( objMapChip );
			objMapChip.GetComponent<MapChip>().Path = false;
		}
	}

	/// <summary>
	/// ルートパスをかえよう
	/// </summary>
	/// <returns>The chip change.</returns>
	/// <param name="mapChipRiver">Map chip river.</param>
	public GameObject MapChipChange(GameObject mapChipRiver){

		MapChip mapChip = mapChipRiver.GetComponent<MapChip>();

		if( mapChip.Attribute == "River"){
			GameObject objMapChip = (GameObject)Instantiate(
				_mapChipManager.GetMapTypePrefab( "MapChipBridge" ) ,
				mapChip.ObjectTransform.position ,
				mapChip.ObjectTransform.rotation );

			objMapChip.name = "MapChip( " + mapChip.Column + " , " + mapChip.Row + " )";

			Material material = objMapChip.transform.FindChild ("cubes1/map_cube1").gameObject.GetComponent<Renderer>().sharedMaterial;

			MapChip mapChipBridge = objMapChip.GetComponent<MapChip>();
			mapChipBridge.Row = mapChipRiver.GetComponent<MapChip>().Row;
			mapChipBridge.Column = mapChipRiver.GetComponent<MapChip>().Column;
			mapChipBridge.Attribute = "Bridge";
			_mapChipManager.SetMapChip( mapChipBridge.Row , mapChipBridge.Column , mapChipBridge );

			objMapChip.transform.parent = SingletonMonoBehaviour<DungeonManager>.Instance.AllParentObj.transform;

			Destroy( mapChip.gameObject );
			return objMapChip;

		}else{
			return mapChipRiver;
		}
	}


	/// <summary>
	/// 上からtypeIDを参照して、マピングする
	/// </summary>
	void SetMapType( int floor ){
		// floor indexes mapData directly, so an out-of-range step throws.
		MapTypeNumber = SingletonMonoBehaviour<DungeonManager>.Instance.DungeonData.mapData[ floor ].mapTypeID;
	}
}
