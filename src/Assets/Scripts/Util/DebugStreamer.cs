using UnityEngine;
using System.Collections;

/// <summary>
/// A simple debug message system. Displays and cycles through debug messages on screen,
/// every class can post it's debug messages by setting DebugStreamer.message to display any message.
/// To use it add this script to any gameobject and make sure all classes are using
/// DebugStreamer.message to display debug messages.
/// </summary>
public class DebugStreamer : MonoBehaviour
{
    /// <summary>
    /// Message you can set this variable to display any message by setting DebugStreamer.message.
    /// </summary>
    public static string message;

    /// <summary>
    /// Which corner to display the messages
    /// </summary>
    public TextAnchor anchorAt = TextAnchor.LowerLeft;

    /// <summary>
    /// How much history is displayed on the screen before losing the old messages.
    /// </summary>
    public int numberOfLines = 5;

    /// <summary>
    /// How many pixels to offset the debug text from the screen edge
    /// </summary>
    public int pixelOffset = 5;

    /// <summary>
    /// Whether to display "spinning" symbols to indicate activity, if you are changing
    /// messages every frame this helps identify when a new message has been posted.
    /// </summary>
    public bool showLineMovement;

    GameObject guiObj;
    GUIText guiTxt;

    TextAnchor _anchorAt;
    float _pixelOffset;
    bool _showLineMovement;

    string _message;

    ArrayList messageHistory = new ArrayList();
    int messageHistoryLength;

    string displayText;

    string[] pattern = new string[] { "-", @"\", "|", "/" };
    int patternIndex;

    /// <summary>
    /// Each enable creates a fresh text object; OnDisable destroys it, so enabling again leaves no
    /// duplicate.
    /// </summary>
    void OnEnable()
    {
        // create a debug streamer game object
        guiObj = new GameObject("Debug Streamer");
        guiObj.AddComponent("GUIText");
        // GUIText positions are in viewport units from 0 to 1, which SetPosition relies on.
        guiObj.transform.position = Vector3.zero;
        guiObj.transform.localScale = new Vector3(0, 0, 1);
        guiObj.name = "Debug Streamer";
        guiTxt = guiObj.guiText;

        _anchorAt = anchorAt;
        // Taking the current message here means one posted before enabling is not shown.
        _message = message;

        SetPosition();
    }

    void Start()
    {

    }

    void Update()
    {
        // _pixelOffset starts at 0, so a non-zero pixelOffset triggers a reposition on the first
        // Update.
        if ((_anchorAt != anchorAt) || (_pixelOffset != pixelOffset))
        {
            _anchorAt = anchorAt;
            _pixelOffset = pixelOffset;
            SetPosition();
        }

        // detect if the message has changed
        if (_message != message)
        {
            // Only a change of text reaches here; strings compare by value, so posting the same
            // text twice in a row adds no line.
            _message = message;

            // add the message to the list
            if (showLineMovement)
            {
                // add a spinner character to show new lines are comming in
                messageHistory.Insert(0, message + "\t" + pattern[patternIndex]);
                messageHistoryLength = messageHistory.Count;
            }
            else
            {
                // The newest message always goes to index 0.
                messageHistory.Insert(0, message);
            }
            messageHistoryLength = messageHistory.Count;
            // Cycles 0 to 3 to match the four spinner characters.
            patternIndex = (patternIndex + 1) % 4;

            // remove any extra messages above the number of lines of display
            while (messageHistoryLength > numberOfLines)
            {
                // Trims the oldest entries; a numberOfLines of zero or less leaves nothing shown.
                messageHistory.RemoveAt(messageHistory.Count - 1);
                messageHistoryLength = messageHistory.Count;
            }

            displayText = string.Empty;
            // add all messages
            for (int i = 0; i < messageHistory.Count; i++)
            {
                // Older entries are prepended, so the oldest line ends up on top and the newest at
                // the bottom.
                if (i == 0)
                {
                    displayText = messageHistory[i] as string;
                }
                else
                {
                    displayText = messageHistory[i] as string + "\n" + displayText;
                }
            }

            // update text
            guiTxt.text = displayText;
        }
    }

    // Destroy the Debug Streamer gui object
    public void OnDisable()
    {
        if (guiObj != null)
        {
            DestroyImmediate(guiObj.gameObject);
        }
    }

    public void SetPosition()
    {
        // Anchor and alignment follow the chosen corner, and the pixel offset points inward from
        // the edges, e.g. UpperRight with offset 5 gives (-5, -5).
        switch (anchorAt)
        {
            // top left
            case TextAnchor.UpperLeft:
                guiObj.transform.position = new Vector3(0, 1, 0);
                guiTxt.anchor = anchorAt;
                guiTxt.alignment = TextAlignment.Left;
                guiTxt.pixelOffset = new Vector2(pixelOffset, -pixelOffset);
                break;
            // top center
            case TextAnchor.UpperCenter:
                guiObj.transform.position = new Vector3(0.5f, 1, 0);
                guiTxt.anchor = anchorAt;
                guiTxt.alignment = TextAlignment.Center;
                guiTxt.pixelOffset = new Vector2(0, -pixelOffset);
                break;
            // top right
            case TextAnchor.UpperRight:
                guiObj.transform.position = new Vector3(1, 1, 0);
                guiTxt.anchor = anchorAt;
                guiTxt.alignment = TextAlignment.Right;
                guiTxt.pixelOffset = new Vector2(-pixelOffset, -pixelOffset);
                break;
            // middle left
            case TextAnchor.MiddleLeft:
                guiObj.transform.position = new Vector3(0, 0.5f, 0);
                guiTxt.anchor = anchorAt;
                guiTxt.alignment = TextAlignment.Left;
                guiTxt.pixelOffset = new Vector2(pixelOffset, 0);
                break;
            // center
            case TextAnchor.MiddleCenter:
                guiObj.transform.position = new Vector3(0.5f, 0.5f, 0);
                guiTxt.anchor = anchorAt;
                guiTxt.alignment = TextAlignment.Center;
                guiTxt.pixelOffset = new Vector2(0, 0);
                break;
            // middle right
            case TextAnchor.MiddleRight:
                guiObj.transform.position = new Vector3(1, 0.5f, 0);
                guiTxt.anchor = anchorAt;
                guiTxt.alignment = TextAlignment.Right;
                guiTxt.pixelOffset = new Vector2(-pixelOffset, 0);
                break;
            // bottom left
            case TextAnchor.LowerLeft:
                guiObj.transform.position = new Vector3(0, 0, 0);
                guiTxt.anchor = anchorAt;
                guiTxt.alignment = TextAlignment.Left;
                guiTxt.pixelOffset = new Vector2(pixelOffset, pixelOffset);
                break;
            // bottom center
            case TextAnchor.LowerCenter:
                guiObj.transform.position = new Vector3(0.5f, 0, 0);
                guiTxt.anchor = anchorAt;
                guiTxt.alignment = TextAlignment.Center;
                guiTxt.pixelOffset = new Vector2(0, pixelOffset);
                break;
            // bottom right
            case TextAnchor.LowerRight:
                guiObj.transform.position = new Vector3(1, 0, 0);
                guiTxt.anchor = anchorAt;
                guiTxt.alignment = TextAlignment.Right;
                guiTxt.pixelOffset = new Vector2(-pixelOffset, pixelOffset);
                break;
        }
    }
}
