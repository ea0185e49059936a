/*
 * Runs a single status ticker. Callers anywhere use the static ShowMessage overloads to queue
 * messages, and FixedUpdate takes one at a time. For each message it starts a coroutine that types
 * it out character by character, colours the background by message type, holds it for its display
 * time and then clears it. When the queue is empty and news is enabled, news entries are queued in
 * turn once newsInterval seconds of real time have passed since the last message ended. All static
 * members act on the one instance set in Awake, so that Awake must have run first.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// A queued message, how long to hold it after typing, and the type that selects its background
/// colour.
/// </summary>
internal class StatusMessage
{
    public string message;
    public float displayTime;
    public StatusMessageType type;

    public StatusMessage(string msg, float time, StatusMessageType type)
    {
        message = msg;
        displayTime = time;
        this.type = type;
    }
}

public class StatusPanel : MonoBehaviour {

    static StatusPanel instance;

    Queue<StatusMessage> messageQueue = new Queue<StatusMessage>();

    public Text statusLabel;
    
    public Image backgroundImage;
    public float charTime = 0.02f;
    public float messageTime = 1f;
    public float newsInterval = 3f;
    public List<string> news = new List<string>();
    public static bool newsEnabled = true;
    /// <summary>
    /// Indexed by (int)StatusMessageType, with entry 0 used at start-up. It needs an entry for
    /// every type that gets shown.
    /// </summary>
    public Color[] messageColors;
    StatusMessage currentMsg;
	
	/// <summary>
	/// Uses real time, so news pacing ignores Time.timeScale.
	/// </summary>
	float lastMessageEndTime;
	bool open = true;
	/// <summary>
	/// Starts at -1 so that the first news item shown is index 0.
	/// </summary>
	int lastNewsIndex = -1;

    void Awake()
    {
        instance = this;
        statusLabel.text = string.Empty;
        backgroundImage.color = messageColors[0];

        lastMessageEndTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Plays an animation only when the state actually changes, so repeated calls do not restart
    /// it.
    /// </summary>
    public static void Toggle(bool show)
    {
        if (instance.open != show)
        {
            instance.open = show;
            
            if (show)
            {
                instance.GetComponent<Animation>().Play("NewsPanelEnter");
            }
            else
            {
                instance.GetComponent<Animation>().Play("NewsPanelExit");
            }
        }
    }

    public static void ShowMessage(string msg)
    {
        // Add a temporary bit of text to the queue
        instance.messageQueue.Enqueue(new StatusMessage(msg, instance.messageTime, StatusMessageType.NORMAL));
    }

    /// <summary>
    /// A displayTime of -1 means the default messageTime. A displayTime of 0 means fast catch-up
    /// typing with no hold afterwards.
    /// </summary>
    public static void ShowMessage(string msg, StatusMessageType t, float displayTime = -1)
    {
        if (displayTime == -1)
            displayTime = instance.messageTime;

        // Add a temporary bit of text to the queue
        instance.messageQueue.Enqueue(new StatusMessage(msg, displayTime, t));
    }

    /// <summary>
    /// currentMsg stays set for as long as the coroutine runs, which keeps messages one at a time.
    /// </summary>
    void FixedUpdate()
    {
        // if nothing is already being typed
        if (currentMsg == null)
        {
            // check if there is anything in the queue
            if (messageQueue.Count > 0)
            {
				currentMsg = messageQueue.Dequeue();
				StartCoroutine(ShowMessage());
				// Returning here skips the news check until the message finishes.
				return;
            }
            else
            {
                if (!newsEnabled)
                    return;

                // if enough time has passed
                if (Time.realtimeSinceStartup - lastMessageEndTime >= newsInterval) {
                    // Walks the news list in order and wraps back to 0 after the last entry. Each
                    // item is held for 2 seconds.
                    lastNewsIndex++;
                    
                    if (lastNewsIndex >= news.Count)
                        lastNewsIndex = 0;
                    
                    // Add a temporary bit of text to the queue
                    ShowMessage(news[lastNewsIndex], StatusMessageType.NORMAL, 2f);
                }
            }
        }
    }

    /// <summary>
    /// Types one character per charTime. When a frame took at least charTime, it moves on next
    /// frame; otherwise it waits out the remainder.
    /// </summary>
    IEnumerator ShowMessage()
    {
        statusLabel.text = string.Empty;
        
        backgroundImage.color = messageColors[(int)currentMsg.type];
        for (int i = 0; i < currentMsg.message.Length; i++)
        {
            statusLabel.text += currentMsg.message[i];
            if (Time.deltaTime >= charTime)
            {
                // Catch-up for zero-hold messages. Example: charTime 0.02, deltaTime 0.07, a
                // 10-character message at i=2: cycles=3, i becomes 3, characters 3 to 5 are
                // appended, i is set to 5 and the loop resumes at 6.
                if (currentMsg.displayTime == 0)
                {
                    int cycles = (int) (Time.deltaTime / charTime);
                    i++;
                    int maxCycles = currentMsg.message.Length - i;
                    
                    cycles = cycles > maxCycles ? maxCycles : cycles;
                    statusLabel.text += currentMsg.message.Substring(i, cycles);
                    i += cycles - 1;
                }
                yield return null;
            }
            else
            {
                yield return new WaitForSeconds(charTime - Time.deltaTime);
            }
        }

        // Only a positive time adds a hold once typing ends.
        if (currentMsg.displayTime > 0)
            yield return new WaitForSeconds(currentMsg.displayTime);

        // Clearing the message lets FixedUpdate take the next one. The end time restarts the news
        // interval.
        currentMsg = null;
        lastMessageEndTime = Time.realtimeSinceStartup;
    }

}
