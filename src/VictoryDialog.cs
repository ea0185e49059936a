/*
 * End-of-match dialog. SetVictory plays the victory or defeat voice clip and fills in the title
 * and body text for the outcome. The defeat text includes the round and wave reached, read from
 * Game. The first button leaves the Photon room and loads scene 0, and any other button just hides
 * the dialog.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class VictoryDialog : DialogBox
{
    public AudioClip victoryAudio;
    public AudioClip defeatAudio;

    public void SetVictory(bool win)
    {
        if (win)
        {
            SoundManager.PlayVO(victoryAudio);
            // Set appropriate text
            title.text = "VICTORY";
            title.color = Color.green;
            text.text = "The Nortec Corporation outpost has been successfully defended.\n\nOur mining operation was a resounding success.\n\nCongratulations, and thank you, Commander.";
        }
        else
        {
            SoundManager.PlayVO(defeatAudio);
            // Set appropriate text
            title.text = "DEFEAT";
            title.color = Color.red;
            text.text = "The Nortec Corporation outpost has been overrun!\n\nOur mining operation was a failure.\n\nYou made it to Round " + Game.round + " of Wave " + Game.wave + ".\n\nBetter luck next time,\nCommander.";
        }
    }
    
    protected override void DidClickButton(Button b)
    {
        // A button not in the list gives -1, and like any other index it only hides the dialog.
        int i = buttons.IndexOf(b);
        
        if (i == 0)
        {
            // The room is left before scene 0, the first scene in the build order, is loaded.
            PhotonNetwork.LeaveRoom();
            SceneManager.LoadScene(0);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
