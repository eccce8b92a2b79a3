using UnityEngine;

/// <summary>
/// The player's money.
/// </summary>
public class sc_info : MonoBehaviour
{
    public int money;

    public void AddMoney(int _money)
    {
        money += _money;
    }
}
