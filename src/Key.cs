using UnityEngine;

public class Key : MapObject
{
    private const int ROTATE_SPEED = 60;

	//=========================
	//C#メソッド群
	//=========================
	public Key()
	{

	}

    private void Update()
    {
        // Turns in degrees per second around Y, independent of frame rate.
        transform.Rotate(0, ROTATE_SPEED * Time.deltaTime, 0);
    }
	
	public override void GetMapObject(float destroyTime = 0)
	{
        Instantiate(_effect, this.transform.position, this.transform.rotation);
        IsOnMapChip.GetComponent<MapChip>().Path = true;
        Player.Instance.PossessionKey = true;
		// Clears the dungeon's key reference before the base call runs.
		SingletonMonoBehaviour<DungeonManager>.Instance.KeyObject = null;
		base.GetMapObject(destroyTime);
	}
}
