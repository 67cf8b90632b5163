/*
 * Shows log messages as coloured labels stacked down the screen, through a single component found
 * or created on demand. Static Log, LogWarning and LogError wrap each message in an entry and hand
 * it to the instance, which splits multi-line messages into one entry per line. OnGUI measures the
 * line height and row count once, trims the oldest entries to fit, then draws what remains from
 * the top with white, yellow or red text. Awake keeps the first instance and removes any later
 * duplicate component.
 */
using UnityEngine;
using System.Collections.Generic;

// http://wiki.unity3d.com/index.php?title=DebugConsole

public class DebugConsole : MonoBehaviour
{
    const float PaddingX = 10;
    const float PaddingY = 10;
    const float SpacingY = 0;

    private int m_maxCount;
    private float m_lineHeight;

    public enum LogTypes { Regular, Warning, Error }

    public class DebugLogEntry {
        public string message;
        public LogTypes logType;

        public DebugLogEntry (string _message, LogTypes _logType) {
            message = _message;
            logType = _logType;
        }
    }

    private List<DebugLogEntry> m_entries = new List<DebugLogEntry>();
    /// <summary>
    /// Sized from the screen at construction, so a later resolution change does not resize it.
    /// </summary>
    private Rect m_rect = new Rect(PaddingX, PaddingY, Screen.width - PaddingX * 2, Screen.height - PaddingY * 2);


    //INSTANCE
    private static DebugConsole s_instance;

    private static DebugConsole instance
    {
        get
        {
            EnsureInstance();
            return s_instance;
        }
    }

    public static void EnsureInstance()
    {
        // When a new GameObject is created below, AddComponent runs Awake on the new component,
        // which is what assigns s_instance.
        if (s_instance == null)
        {
            //find existing instance
            s_instance = FindObjectOfType(typeof(DebugConsole)) as DebugConsole;

            //if that didn't work create pre-configured instance
            if (s_instance == null)
            {
                var go = new GameObject();
                go.name = "DebugConsole";
                go.AddComponent<DebugConsole>();
            }
        }
    }

    /// <summary>
    /// Keeps only the newest m_maxCount entries, for example 50 entries with a limit of 40 drops
    /// the first 10.
    /// </summary>
    private void Prune()
    {
        if (m_entries.Count > m_maxCount)
            m_entries.RemoveRange(0, m_entries.Count - m_maxCount);
    }

    private void ClearEntries()
    {
        m_entries.Clear();
    }


    /// <summary>
    /// Splitting on newlines gives each line its own fixed-height row; a trailing newline yields an
    /// empty last entry.
    /// </summary>
    private void AddEntry(DebugLogEntry entry)
    {
        if ( entry.message.Contains("\n") ) {
            string[] messages = entry.message.Split('\n');
            for (int i = 0; i < messages.Length; ++i) {
                DebugLogEntry newEntry = new DebugLogEntry(messages[i], entry.logType);
                m_entries.Add(newEntry);
            }
        }
        else
            m_entries.Add(entry);
    }

    private static void Log(DebugLogEntry entry)
    {
        instance.AddEntry(entry);
    }

    public static void Log(string message, LogTypes logType = LogTypes.Regular)
    {
        Log(new DebugLogEntry(message, logType));
    }

    public static void LogWarning(string message)
    {
        Log(message, LogTypes.Warning);
    }

    public static void LogError(string message)
    {
        Log(message, LogTypes.Error);
    }

    public static void Clear()
    {
        instance.ClearEntries();
    }

    public static void DontDestroyOnLoad()
    {
        GameObject.DontDestroyOnLoad(instance.gameObject);
    }

    void Awake() {
        // Only the duplicate component is destroyed, not its GameObject.
        if (s_instance != null)
            Destroy(this);
        else
            s_instance = this;
    }

    void OnGUI()
    {
        if (m_entries.Count == 0)
            return;

        // The height of the first entry is taken as the height of every row and is measured only
        // once.
        if (m_lineHeight == 0)
            m_lineHeight = GUI.skin.label.CalcHeight( new GUIContent( m_entries[0].message ), m_rect.width);

        // For example a 720 pixel screen with 10 padding and 20 pixel lines gives (720 - 20) / 20
        // = 35 rows.
        if (m_maxCount == 0)
            m_maxCount = (int) ((Screen.height - PaddingY * 2) / m_lineHeight);

        Prune();

        // m_rect is reused across calls, so its y must restart at the top before each redraw.
        m_rect.y = PaddingY;

        // loop through each entry and print it
        for (int i = 0; i < m_entries.Count; ++i)
        {
            var entry = m_entries[i];

            switch (entry.logType)
            {
                case LogTypes.Regular:
                    GUI.color = Color.white;
                    break;

                case LogTypes.Warning:
                    GUI.color = Color.yellow;
                    break;

                case LogTypes.Error:
                    GUI.color = Color.red;
                    break;

            }

            GUI.Label(m_rect, entry.message);
            m_rect.y += m_lineHeight;
        }
    }
}
