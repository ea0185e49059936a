using UnityEngine;

/// <summary>
/// A division a player can bring into the game.
/// </summary>
public class Division : MonoBehaviour
{
    public int id;

    /// <summary>
    /// Undoes Game.SelectDivision.
    /// </summary>
    public void RemoveFromGame()
    {
        Game.selectedDivisions.Remove(id);
    }
}
