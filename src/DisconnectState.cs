using System.Collections.Generic;
using UnityEngine;
using GameFramework;

/// <summary>
/// The "Disconnect" scene's state: the game cannot go on; the reason is Project2App.m_DisconnectType.
/// </summary>
public class DisconnectState : SceneState
{
    public DisconnectState(string name, string sceneName, GameApplication gameApplication)
        : base(name, sceneName, gameApplication)
    {
    }

    public override void begin()
    {
        base.begin();
        Debug.Log("DisconnectState: " + Project2App.instance.m_DisconnectType);
    }

    protected override List<string> getRequireMusics()
    {
        return null;
    }
}
