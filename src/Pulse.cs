/*
 * Runs a short timing game on this object. A title screen picks a mode, then a five-second
 * countdown runs, then for about ten and a half seconds a cosine pulse drives the camera's music
 * pitch and this object's light, and each click or space press adds to a running score. Update
 * advances the state machine and the timers each frame. OnGUI draws the screen for the current
 * state and also moves it from start to countdown once a mode button is pressed. Both share the
 * state, mode, timer and score fields.
 */
using UnityEngine;


public class Pulse : MonoBehaviour
{
    /// <summary>
    /// States run START, COUNTDOWN, PREGAME, GAME, POSTGAME in that order, so the numbers do not
    /// follow the flow.
    /// </summary>
    private static int STATE_START = 0;
    private static int STATE_PREGAME = 1;
    private static int STATE_COUNTDOWN = 2;
    private static int STATE_GAME = 3;
    private static int STATE_POSTGAME = 4;
    private static int STATE_GAMEOVER = 99;


    private int STATE = STATE_START;
    private float scale;
    private float scaleNorm;
    private float overallTimer;
    private const float interval = 1f;
    private float lastKey = -1f;
    private float lastKeyDiff;
    private float lastKeyTime;
    private float timeLimit = 10f;
    /// <summary>
    /// Running score that only grows: each press adds its diff and each miss adds 1.
    /// </summary>
    private float aggregateDiff;
    private float secondTimer;
    private float countdownTimer;

    private int mode;

    Rect buttonSizeRect;
    Rect buttonBoxRect;
    Rect countdownSizeRect;
    Rect finalReportRect;
    Rect creditsRect;

    public GUIStyle MyStyleBox;
    public GUIStyle MyStyleLabel;

    AudioSource audioSource;
    AudioSource audioSourcePing;

    public AudioClip sndPing;
    void Start()
    {
        scale = 0;
        scaleNorm = 0;

        overallTimer = 0;

        lastKey = -1;
        lastKeyDiff = 0;
        lastKeyTime = 0;
        aggregateDiff = 0;

        secondTimer = 0;

        buttonBoxRect = new Rect(0, 0, 300, 220);
        // Centres the 300x220 box; on an 800x600 screen it lands at x=250, y=190.
        buttonBoxRect.x = Screen.width / 2 - buttonBoxRect.width / 2;
        buttonBoxRect.y = Screen.height / 2 - buttonBoxRect.height / 2;

        // Buttons are 280 wide and centred horizontally; OnGUI sets each one's y before drawing
        // it.
        buttonSizeRect = new Rect(10, 0, buttonBoxRect.width - 20, 20);
        buttonSizeRect.x = Screen.width / 2 - buttonSizeRect.width / 2;

        finalReportRect = new Rect(0, 0, 150, 150);
        finalReportRect.x = Screen.width / 2 - finalReportRect.width / 2;
        finalReportRect.y = Screen.height / 2 - finalReportRect.height / 2;

        creditsRect = new Rect(150, Screen.height - 74, Screen.width - 300, 30);

        countdownSizeRect = new Rect(10, 0, buttonBoxRect.width - 20, 20);


        // Needs an object tagged MainCamera that has an audio source; that clip is the music whose
        // pitch follows the pulse.
        GameObject camera = GameObject.FindGameObjectWithTag("MainCamera");
        Camera c = camera.camera;
        Debug.Log(c);
        audioSource = c.audio;
        // The ping source starts disabled, and its enabled flag acts as the metronome switch; only
        // mode 1 turns it on.
        audioSourcePing = this.gameObject.AddComponent<AudioSource>();
        audioSourcePing.clip = sndPing;
        audioSourcePing.enabled = false;
        // The orb stays hidden and unlit until PREGAME, where modes 1 to 3 show it; mode 4 leaves
        // it dark.
        renderer.enabled = false;
        light.enabled = false;
    }


    void Update()
    {
        if (STATE == STATE_START)
        {
        } else if (STATE == STATE_PREGAME)
        {
            // PREGAME lasts a single frame: it applies the mode's settings and goes straight to
            // GAME.
            Debug.Log("Mode: " + mode);
            if (mode == 1)
            {
                audioSourcePing.enabled = true;
            }
            if (mode == 1 || mode == 2)
            {
                audioSource.Play();
                audioSource.pitch = 1f;
            }
            if (mode == 1 || mode == 2 || mode == 3)
            {
                renderer.enabled = true;
                light.enabled = true;
            }
            STATE = STATE_GAME;


        }
        else if (STATE == STATE_COUNTDOWN)
        {
            // Starts at 5 because OnGUI resets it on every START pass.
            countdownTimer -= Time.deltaTime;
            if (countdownTimer < 0)
            {
                STATE = STATE_PREGAME;
            }
        } else if (STATE == STATE_GAME)
        {
            overallTimer += Time.deltaTime;
            secondTimer += Time.deltaTime;
            if (secondTimer > interval)
            {
                if (audioSourcePing.enabled == true)
                {
                    audioSourcePing.Play();
                }
                // Subtracting rather than zeroing keeps the leftover time, so ticks stay on whole
                // seconds.
                secondTimer -= interval;
            }
            // With interval 1 this is one pulse per second: scale is 1 at t=0 and -1 at t=0.5.
            // scaleNorm maps it to 0..1, pitch to 0.5..1, light range to 1..2 and intensity to
            // 0..2.
            scale = Mathf.Cos(overallTimer * interval * 2 * Mathf.PI); // curve: (1,0) start
            scaleNorm = (scale + 1) * 0.5f;
            audioSource.pitch = scaleNorm / 2f + 0.5f;
            light.range = (1 - scale) * 0.5f + 1;
            light.intensity = 1 - scale;
            if (Input.GetButtonDown("Jump") || Input.GetMouseButtonDown(0))
            {
                lastKey = scaleNorm;
                // A press when scaleNorm is 0.8 adds 0.2 to the score.
                lastKeyDiff = 1f - lastKey;
                lastKeyTime = overallTimer;
                aggregateDiff += lastKeyDiff;
                if (audioSourcePing.enabled == true)
                {
                    audioSourcePing.Play();
                }
            }

            // With no press for over 1.5 s a miss adds 1. lastKeyTime is then truncated to the
            // whole second, so with no presses a miss at t=1.52 sets it to 1 and the next comes
            // after t=2.5.
            if ((overallTimer - lastKeyTime) > 1.5)
            {
                aggregateDiff += 1;
                lastKeyTime = (int)overallTimer;
                Debug.Log("missed");
            }

            // The extra half second lets the last pulse finish.
            if ((overallTimer) > timeLimit + 0.5f)
            {
                STATE = STATE_POSTGAME;
            }
        }
    }

    private void OnGUI()
    {
        if (STATE == STATE_START)
        {
            GUI.Label(new Rect(150, 40, 500, 100), "MeltaRel's PULSE\n\nClick the screen or hit space when the pulse is at it's minimum.\nIt will pulse for ten seconds. The closer you are to the minimum,\nthe better the score.", MyStyleBox);
            GUI.Label(creditsRect, "Made for Ludum Dare 48 #17 and One Game A Month: August", MyStyleBox);
            GUI.Box(buttonBoxRect, "Level Select", MyStyleBox);

            buttonSizeRect.y = buttonBoxRect.y + 30f;
            if (GUI.Button(buttonSizeRect, "Aural Orb w/Metronome"))
                mode = 1;
            buttonSizeRect.y = buttonBoxRect.y + 60f;
            if (GUI.Button(buttonSizeRect, "Aural Orb"))
                mode = 2;
            buttonSizeRect.y = buttonBoxRect.y + 90f;
            if (GUI.Button(buttonSizeRect, "Orb"))
                mode = 3;
            buttonSizeRect.y = buttonBoxRect.y + 120f;
            if (GUI.Button(buttonSizeRect, "Darkness"))
                mode = 4;
            
            // The state changes in the same GUI pass as the click. countdownTimer is still reset
            // just below because that line runs on every START pass.
            if (mode > 0)
            {
                STATE = STATE_COUNTDOWN;
            }
            countdownTimer = 5f;
        } else if (STATE == STATE_COUNTDOWN)
        {
            GUI.BeginGroup(new Rect(325, 75, 150,150), "READY", MyStyleBox);
            // Shows whole seconds by truncation, so 4.3 displays 4 and the last second shows 0.
            GUI.Label(new Rect(25, 25, 110,100), "" + (int)countdownTimer, MyStyleLabel);
            GUI.EndGroup();

        } else if (STATE == STATE_GAME)
        {
            string labelText = "scaleNorm:" + scaleNorm;
            labelText += "\nlast key: " + lastKey;
            labelText += "\ndiff:     " + lastKeyDiff;
            labelText += "\nagg. diff:" + aggregateDiff;
            if (scale < 0)
            {
                labelText += "\n-";
            }
            if (scale == 0)
            {
                labelText += "\n ";
            }
            if (scale > 0)
            {
                labelText += "\n+";
            }
        } else if (STATE == STATE_POSTGAME)
        {
            GUI.Box(finalReportRect, "G-A-M-E O-V-E-R\nYou were off by\na total of\n"+aggregateDiff + " seconds.");
            buttonSizeRect.y = finalReportRect.y + 80f;
            // Restart loads the first scene in the build list.
            if (GUI.Button(new Rect(finalReportRect.x + 10, finalReportRect.y + 80, 60, 25), "Restart"))
                Application.LoadLevel(0);
            // This runs on every GUI event while in POSTGAME, which keeps the music stopped.
            audioSource.Stop();
        }
    }
}
