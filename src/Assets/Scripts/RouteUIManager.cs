using UnityEngine;
using System.Collections.Generic;

public class RouteUIManager : SingletonMonoBehaviour<RouteUIManager> {
	
	GameObject _routeUIcircle;
	GameObject _routeUItriangle;
	[SerializeField]
	List<GameObject> _allRouteUI;
	GameObject _beforeMapchip;
	GameObject _currentTriangle;
	GameObject _uiParent;
	const float _uiHeight = 0.6f;
	const float _triangleDis = 3.7f;

	void Awake(){
		//プレハブを格納
		_routeUIcircle = Resources.Load("MAP/route_circle") as GameObject;
		_routeUItriangle = Resources.Load("MAP/route_triangle") as GameObject;

		_allRouteUI = new List<GameObject>();
		// Created once. DeleteAll destroys only the listed children, not this parent.
		_uiParent = new GameObject("RouteUIs");
		Initialize();
	}

	void Initialize(){
		//初期化
		foreach(GameObject v in _allRouteUI){
			// Destroy takes effect at the end of the frame, while the list is cleared immediately.
			Destroy( v );
		}
		_allRouteUI.Clear();
	}
	void Update(){
		//第一マス以降なら
		if(_currentTriangle != null){
			//マウスの方向にトライアングルを向かせる
			//スクリーン座標
			Vector3 screenPos = Camera.main.WorldToScreenPoint(_beforeMapchip.transform.position);
			//画面上のマウスの位置
			Vector3 mousevec = Input.mousePosition - screenPos;
			Vector3 vec = _beforeMapchip.transform.position;
			Vector3 looktoVec = _beforeMapchip.transform.position;
			vec.y += _uiHeight;
			// The larger screen axis picks horizontal or vertical; ties go horizontal. Screen x
			// maps to world x and screen y to world z.
			if(Mathf.Abs(mousevec.x) >= Mathf.Abs(mousevec.y)){
				//横移動
				if(mousevec.x >= 0){
					//右移動
					vec.x -= _triangleDis;
					looktoVec.x -= 10;
				}else{
					//左移動
					vec.x += _triangleDis;
					looktoVec.x += 10;
				}
			}else{
				//縦移動
				if( mousevec.y >= 0 ){
					vec.z -= _triangleDis;
					looktoVec.z -= 10;
				}else{
					vec.z += _triangleDis;
					looktoVec.z += 10;
				}
			}
			_currentTriangle.transform.position = vec;
			_currentTriangle.transform.LookAt(looktoVec);
		}
	}

	/// <summary>
	/// The first call adds a circle and a triangle. Each later call also adds an arrow, three
	/// objects in all.
	/// </summary>
	public void AddRoute(GameObject mapchip){
		//すでに移動してたら
		if(_allRouteUI.Count != 0){
			//移動方向を割り出す
			Vector3 vec = (mapchip.transform.position - _beforeMapchip.transform.position);
			// Mathf.Abs(v) * (1/v) is the sign of v, with zero guarded against division. A move of
			// +10 in x gives x = -3.7, so the arrow sits on the side facing the previous chip.
			float x = vec.x == 0 ? 0 : Mathf.Abs(vec.x) * (1/vec.x) * _triangleDis * (-1);
			float y = _uiHeight;
			float z = vec.z == 0 ? 0 : Mathf.Abs(vec.z) * (1/vec.z) * _triangleDis *(-1);
			Vector3 trianglePos = new Vector3(x,y,z);
			trianglePos += mapchip.transform.position;
			
			//矢印を生成
			GameObject triangle = Instantiate(_routeUItriangle,trianglePos,Quaternion.identity) as GameObject;
			triangle.transform.parent = _uiParent.transform;
			//向きを変える
			Vector3 lookTarget = mapchip.transform.position;
			lookTarget.y += _uiHeight;
			triangle.transform.LookAt(lookTarget);
			//リストに格納
			_allRouteUI.Add(triangle);
		}
		_beforeMapchip = mapchip;
		//第一マス目
		Vector3 circlePos = mapchip.transform.position;
		circlePos.y += _uiHeight;
		//丸を生成
		GameObject circle = Instantiate(_routeUIcircle,circlePos,Quaternion.identity) as GameObject;
		circle.transform.parent = _uiParent.transform;
		//リストに格納
		_allRouteUI.Add(circle);
		//三角生成
		Vector3 currentTrianglePos = mapchip.transform.position;
		currentTrianglePos.y += _uiHeight;
		_currentTriangle = Instantiate(_routeUItriangle,currentTrianglePos,Quaternion.identity) as GameObject;
		_currentTriangle.transform.parent = _uiParent.transform;
		_allRouteUI.Add(_currentTriangle);

	}
	/// <summary>
	/// Removes the last four entries and needs at least four in the list, or indexing throws.
	/// </summary>
	public void DeleteRoute(GameObject mapchip){
		//４こ削除する
		int count = _allRouteUI.Count;
		for(int i = count;  i != count -4; i--){
			Destroy(_allRouteUI[i-1]);
		}
		//リストから削除
		
		for(int i = count;  i != count -4; i--){
			_allRouteUI.RemoveAt(i-1);
		}
		//終着点に三角生成
		Vector3 vec = mapchip.transform.position;
		vec.y += _uiHeight;
		// The previous current triangle was among the removed entries, so a new one is made here.
		_currentTriangle = Instantiate(_routeUItriangle,vec,Quaternion.identity) as GameObject;
		_currentTriangle.transform.parent = _uiParent.transform;
		_allRouteUI.Add(_currentTriangle);
		//移動すべきオブジェクトに更新
		_beforeMapchip = mapchip;

	}
	public void DeleteAll(){
		Initialize();
	}

}
