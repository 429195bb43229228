using UnityEngine;

//衣装入手時の処理などに使用
public class CharacterInterfaceManager : SingletonMonoBehaviour<CharacterInterfaceManager>
{
}
