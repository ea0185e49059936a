using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The running game; null outside one. Keeps which player plays each chosen division.
/// </summary>
public class Game : MonoBehaviour
{
    public static Game instance;

    public static int round = 1;

    public static int wave = 1;

    public static Dictionary<int, PhotonPlayer> selectedDivisions = new Dictionary<int, PhotonPlayer>();

    void Awake()
    {
        instance = this;
    }

    public static void SelectDivision(int divisionId, PhotonPlayer player)
    {
        selectedDivisions[divisionId] = player;
    }
}
