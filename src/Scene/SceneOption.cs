using UnityEngine;
using UnityEngine.UI;
using Tez;

/// <summary>
/// State with no behaviour; every override is empty.
/// </summary>
public class SceneOption : StateBehaviour {

    public override void Initialize()
    {
    }

    public override void StateBegin()
    {
    }

    public override void StateUpdate()
    {
    }

    public override void StateEnd()
    {
    }
}
