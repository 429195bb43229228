using UnityEngine;

/// <summary>
/// This is not a MonoBehaviour, so Unity never calls these Start or Update methods.
/// </summary>
public class FieldDatas
{
    // Use this for initialization
    void Start () {
		
    }
	
    // Update is called once per frame
    void Update () {
		
    }
}
