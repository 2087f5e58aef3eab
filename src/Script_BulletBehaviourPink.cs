using UnityEngine;

/// <summary>
/// The shot of the player's bomb ring. It flies as the player's bullet does, with its own damage.
/// </summary>
public class Script_BulletBehaviourPink : Script_BulletBehaviour
{
    // Start is called before the first frame update
    protected override void Start()
    {
        base.Start();
        damage = 30;
    }
}
