/*
 * Shows speech bubbles for UnitDialogBox objects inside the tutorial window, at most one bubble
 * per dialog object, and keeps them placed over world points. ShowDialog either extends or queues
 * the tutorial window, creates the bubble prefab as a child of it, records it in table under the
 * dialog's hash code, word-wraps the text and gives the dialog the position and release callbacks.
 * The dialog later calls position to move its bubble from world space into UI space, and release
 * to destroy the bubble and remove its table entry. table is the shared state that makes a second
 * ShowDialog for the same dialog do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class TalkDialogManager : MonoBehaviour
{
    private static TalkDialogManager _instance;

    public static TalkDialogManager Instance
    {
        get
        {
            if (_instance == null)
            {
                // The scene lookup covers reads that happen before Awake has assigned the
                // instance.
                _instance = FindObjectOfType<TalkDialogManager>();
            }

            return _instance;
        }

        private set { _instance = value; }
    }

    private int windowID;

    private Dictionary<int, GameObject> table = new Dictionary<int, GameObject>();

    private void Awake()
    {
        Instance = this;
    }

    // message on window of 30 chars per line
    public void ShowDialog(string message, UnitDialogBox dialog, float time = 3f, bool skipEnabled = true, bool autoClose = true)
    {
        // A dialog that already has a bubble is ignored completely, including the new message and
        // time.
        if (!table.ContainsKey(dialog.GetHashCode()))
        {
            Hashtable param = new Hashtable();
            param.Add("waitTime", time);
            param.Add("skipEnabled", skipEnabled);

            TutorialWindow tutorialWindow = WindowManager.instance.GetWindow(WindowUtility.tutorialWindow) as TutorialWindow;
            // An open tutorial window only has its wait extended; otherwise it is queued with
            // waitTime and skipEnabled, and in both cases the bubble is attached to the window
            // object fetched here.
            if (tutorialWindow.isActiveAndEnabled)
            {
                tutorialWindow.ContinueWait(time);
            }
            else
            {
                WindowManager.instance.AddWindowToQueue(WindowUtility.tutorialWindow, WindowPriority.Normal, param);
            }

            windowID = tutorialWindow.WindowId;

            GameObject dialogPrefab = NGUITools.AddChild(tutorialWindow.gameObject, dialog.DialogPrefab) as GameObject;
            table.Add(dialog.GetHashCode(), dialogPrefab);

            dialog.released = release;
            dialog.position = position;

            int lastCharsCount = 30; // количество символов в строке
            int lastSpaceIndex = 0;
            int strcnt = 0;
            // Each time strcnt reaches a multiple of 30, the last space seen since the previous
            // break becomes a newline and scanning resumes from it. For example, with a space at
            // index 27, the break happens when strcnt hits 30, i goes back to 27, and the next
            // check comes at strcnt 60. With no space since the last break, nothing is inserted,
            // so a long word is never split, and a space at index 0 is never used.
            for (int i = 0; i < message.Length; i++)
            {
                // ищем последний пробел
                if (message[i] == ' ')
                {
                    lastSpaceIndex = i;
                }

                if (strcnt%lastCharsCount == 0)
                {
                    if (lastSpaceIndex > 0)
                    {
                        // Swapping one character for one keeps the message length unchanged, so
                        // the loop bound and the saved index stay valid.
                        message = message.Remove(lastSpaceIndex, 1);
                        message = message.Insert(lastSpaceIndex, "\n");
                        i = lastSpaceIndex;
                        lastSpaceIndex = 0;
                    }
                }

                strcnt++;
            }

            dialog.Initialize(dialogPrefab, message, time);
        }
    }

    private void position(UnitDialogBox dialog, Vector3 pos)
    {
        //position in the map space
        int key = dialog.GetHashCode();
        // Calls for a dialog that has no bubble in table are ignored.
        if (table.ContainsKey(key))
        {
            // worldpos to viewport
            Vector3 viewportPos = Camera.main.WorldToViewportPoint(pos);
            // viewport to UIcamera  (client coords)
            Vector3 nguiPos = UICamera.mainCamera.ViewportToWorldPoint(viewportPos);

            // The bubble lands at the UI-camera world point that appears at the same viewport spot
            // as pos does on Camera.main.
            table[key].transform.position = nguiPos;
        }
    }

    public void release(UnitDialogBox dialog)
    {
        int hashcode = dialog.GetHashCode();
        // Releasing a dialog that is not in table destroys nothing, so repeated releases are
        // harmless.
        if (table.ContainsKey(hashcode))
        {
            GameObject obj = table[hashcode];
            table.Remove(hashcode);

            UnityEngine.Object.Destroy(obj.gameObject);
        }

        if (table.Count == 0)
        {
        }
    }
}
