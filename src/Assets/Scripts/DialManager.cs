/// <summary>
/// Keeps the dial components shown on screen, creates them under the "Dials" scene object, and
/// saves each dial's stream ID, position and alarm settings to PlayerPrefs under keys built from
/// its list index. Initialise must run first, because it creates the list and looks up the parent
/// transform, the starting camera colour and the alarm audio source that the other methods use.
/// Every frame, CheckAlarms checks the dials. While any dial reports an alarm, it pulses the red
/// channel of the camera background and loops the beep. Otherwise it restores the colour captured
/// at startup.
/// </summary>
public static class DialManager {
    public static System.Collections.Generic.List<Dial> mlActiveDialList;
    public static System.Collections.Generic.List<Dial> mlDialList;
    private static UnityEngine.Transform mpDialParent;
    private static UnityEngine.AudioClip mAlarmAudio;
    private static UnityEngine.AudioSource mAlarmSource;
    /// <summary>
    /// Sets which way the red pulse moves in CheckAlarms: true means red is rising, false means it
    /// is falling.
    /// </summary>
    private static bool colorDirection = false;
    /// <summary>
    /// Initialise overwrites this with the camera's background at startup, and CheckAlarms restores
    /// that colour once no dial is in alarm.
    /// </summary>
    private static UnityEngine.Color initBGColour = UnityEngine.Color.blue;
    public static void Initialise() {
        mlDialList = new System.Collections.Generic.List<Dial>();
        mpDialParent = UnityEngine.GameObject.Find("Dials").transform;
        initBGColour = UnityEngine.Camera.main.backgroundColor;
        mAlarmSource = UnityEngine.GameObject.Find("Grid").GetComponent<UnityEngine.AudioSource>();
        // The clip is loaded by name from a Resources folder, and the "as" cast leaves it null if
        // no AudioClip has that name.
        mAlarmAudio = UnityEngine.Resources.Load("sfx_beep") as UnityEngine.AudioClip;
        mAlarmSource.clip = mAlarmAudio;
        mAlarmSource.Stop();
        UnityEngine.Debug.Log("Dial_initialise()");
    }
    /// <summary>
    /// Main.Update calls this every frame. The loop does not stop at the first dial in alarm; it
    /// only records that one exists.
    /// </summary>
    public static void CheckAlarms() {
        bool anyInAlarm = false;
        foreach (Dial dial in mlDialList) {
            if (dial.isInAlarm) {
                anyInAlarm = true;
            }
        }
        if (anyInAlarm) {
            UnityEngine.Color colour = UnityEngine.Camera.main.backgroundColor;
            // Red moves by one frame's deltaTime on each call, so the pulse speed does not depend
            // on frame rate. At 30 fps each step is about 0.033, and a full sweep from 1 down to
            // 0.4 takes about 0.6 s.
            if (colorDirection) {
                colour.r = colour.r + UnityEngine.Time.deltaTime;
            } else {
                colour.r = colour.r - UnityEngine.Time.deltaTime;
            }
            // The direction flips only after the step, so red can pass a bound by one step. For
            // example, r = 0.42 while falling becomes 0.387, which is stored, and it starts rising
            // on the next call.
            if (colour.r > 1d) {
                colorDirection = false;
            }
            if (colour.r < 0.4) {
                colorDirection = true;
            }
            UnityEngine.Camera.main.backgroundColor = colour;
            // The isPlaying check stops Play from restarting the clip every frame, so the beep
            // loops without stuttering.
            if (!mAlarmSource.isPlaying) {
                mAlarmSource.Play();
            }
        } else {
            // This runs every frame while no dial is in alarm, so it also undoes any other change
            // made to the background colour.
            UnityEngine.Camera.main.backgroundColor = initBGColour;
            if (mAlarmSource.isPlaying) {
                mAlarmSource.Stop();
            }
        }
    }
    /// <summary>
    /// Each dial gets its own GameObject parented under "Dials". Init runs before the dial joins
    /// the list, so CheckAlarms and SavePrefs only see dials that have been initialised.
    /// </summary>
    public static Dial CreateDial(int x, int y, bool isDragging, int streamID) {
        UnityEngine.GameObject dialObject = new UnityEngine.GameObject("Dial");
        dialObject.transform.parent = mpDialParent;
        Dial dial = dialObject.AddComponent<Dial>();
        dial.Init(x, y, isDragging, streamID);
        mlDialList.Add(dial);
        UnityEngine.Debug.Log("Dial_CreateDial()");
        return dial;
    }
    public static void LoadPrefs() {
        // The current dials are cleared first so that loading again does not create duplicates.
        // PlayerPrefs returns 0 for missing keys, so if nothing was saved, dialNum is 0 and no
        // dial is created.
        RemoveAllDials();
        int dialCount = 0;
        int streamID = -1;
        int x = 0;
        int y = 0;
        float alarmMin = 0f;
        float alarmMax = 0f;
        bool alarmEnabled = false;
        dialCount = UnityEngine.PlayerPrefs.GetInt("dialNum");
        for (int i = 0; i < dialCount; i++) {
            streamID = UnityEngine.PlayerPrefs.GetInt("dial" + i.ToString());
            x = UnityEngine.PlayerPrefs.GetInt("x" + i.ToString());
            y = UnityEngine.PlayerPrefs.GetInt("y" + i.ToString());
            alarmMin = UnityEngine.PlayerPrefs.GetFloat("min" + i.ToString());
            alarmMax = UnityEngine.PlayerPrefs.GetFloat("max" + i.ToString());
            // The enabled flag is stored as an int, and only the value 1 counts as enabled.
            alarmEnabled = UnityEngine.PlayerPrefs.GetInt("on" + i.ToString()) == 1;
            Dial dial = CreateDial(x, y, false, streamID);
            dial.SetAlarmMin(alarmMin);
            dial.SetAlarmMax(alarmMax);
            dial.SetAlarmEnabled(alarmEnabled);
            UnityEngine.Debug.Log("Loading dial: " + i);
        }
    }
    public static void SavePrefs() {
        // Keys from the previous save are deleted first so a shorter list leaves nothing stale
        // behind. For example, with 5 dials saved before and 3 now, the keys for indices 3 and 4
        // would otherwise remain.
        for (int oldCount = UnityEngine.PlayerPrefs.GetInt("dialNum"), i = 0; i < oldCount; i++) {
            UnityEngine.PlayerPrefs.DeleteKey("dial" + i.ToString());
            UnityEngine.PlayerPrefs.DeleteKey("x" + i.ToString());
            UnityEngine.PlayerPrefs.DeleteKey("y" + i.ToString());
            UnityEngine.PlayerPrefs.DeleteKey("min" + i.ToString());
            UnityEngine.PlayerPrefs.DeleteKey("max" + i.ToString());
            UnityEngine.PlayerPrefs.DeleteKey("on" + i.ToString());
        }
        UnityEngine.PlayerPrefs.SetInt("dialNum", mlDialList.Count);
        for (int i = 0; i < mlDialList.Count; i++) {
            UnityEngine.PlayerPrefs.SetInt("dial" + i.ToString(), mlDialList[i].GetID());
            UnityEngine.PlayerPrefs.SetInt("x" + i.ToString(), mlDialList[i].GetX());
            UnityEngine.PlayerPrefs.SetInt("y" + i.ToString(), mlDialList[i].GetY());
            UnityEngine.PlayerPrefs.SetFloat("min" + i.ToString(), mlDialList[i].GetAlarmMin());
            UnityEngine.PlayerPrefs.SetFloat("max" + i.ToString(), mlDialList[i].GetAlarmMax());
            UnityEngine.PlayerPrefs.SetInt("on" + i.ToString(), !mlDialList[i].GetAlarmEnabled() ? 0 : 1);
        }
        UnityEngine.Debug.Log("Dial_SavePrefs()");
    }
    public static void RemoveDial(Dial dial) {
        // Destroy takes effect at the end of the frame, but Remove takes effect immediately, so
        // the dial leaves the list before its object disappears.
        UnityEngine.Object.Destroy(dial.gameObject);
        mlDialList.Remove(dial);
    }
    public static void RemoveAllDials() {
        for (int i = 0; i < mlDialList.Count; i++) {
            UnityEngine.Object.Destroy(mlDialList[i].gameObject);
        }
        // The list is cleared after the loop so the indexing stays valid while each object is
        // destroyed.
        mlDialList.Clear();
        UnityEngine.Debug.Log("Dial_RemoveAllDials()");
    }
    public static void HideAll() {
        // This only clears the dials in the scene. The saved prefs are not touched, so LoadPrefs
        // can bring the dials back.
        RemoveAllDials();
        UnityEngine.Debug.Log("Dial_HideAll()");
    }
}
