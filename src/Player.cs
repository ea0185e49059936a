using UnityEngine;

/// <summary>
/// A player in the lobby; the local one's callsign is kept in PlayerPrefs, empty when none.
/// </summary>
public class Player
{
    public static Player localPlayer = new Player { photonPlayer = new PhotonPlayer() };

    public PhotonPlayer photonPlayer;

    public static string LocalPlayerName
    {
        get
        {
            return PlayerPrefs.GetString("LocalPlayerName", string.Empty);
        }
        set
        {
            PlayerPrefs.SetString("LocalPlayerName", value);
        }
    }
}
