/*
 * Keeps the game's progress and settings in one object that survives scene loads and stores them
 * in PlayerPrefs. The level, lock, key and flag lists are written as one integer key per index.
 * Save writes every field, and Load reads them back with fixed lengths, then recomputes sumOfKeys
 * from the loaded keys. Other scripts find this object and change its public fields directly
 * before calling Save.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SavingScript : MonoBehaviour
{
    public static SavingScript instance = null;

    public List<int> levelsState;
    public List<int> locksState;
    public List<int> keys;
    public List<int> flagAnimState;

    public int carrots;
    public int sumOfKeys;
    public int killedEnemies;

    public bool startMenuFromMap;
    public bool iPadScreenshot;

    public int lastCompletedStage;
    public int lastCompletedWayPoint;
    public int unlimitedContinue;

    string directory;
    string filename;

    public int soundON = 1;
    public int musicON = 1;

    public int interstitialAds;

    void Awake()
    {
        // The first instance becomes the shared one; any later copy destroys its own GameObject.
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

        // Sets default lengths of 55 for the level, key and flag lists and 9 for the lock list.
        // Load then replaces these lists with ones of the same lengths.
        levelsState = new List<int>();
        for (int i = 0; i < 55; i++)
        {
            levelsState.Add(0);
        }

        locksState = new List<int>();
        for (int i = 0; i < 9; i++)
        {
            locksState.Add(0);
        }

        keys = new List<int>();
        for (int i = 0; i < 55; i++)
        {
            keys.Add(0);
        }

        flagAnimState = new List<int>();
        for (int i = 0; i < 55; i++)
        {
            flagAnimState.Add(0);
        }

        Load();
    }

    void Start()
    {
        Application.targetFrameRate = 60;

        // Keeps the object alive across scene loads, so the same data stays in memory between
        // levels.
        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
    }

    /// <summary>
    /// Counts every collected key; for example, keys holding 1 at three indices give 3. Needs at
    /// least 55 entries in keys, or the indexer throws.
    /// </summary>
    public void SumKeys()
    {
        sumOfKeys = 0;

        for (int i = 0; i < 55; i++)
        {
            sumOfKeys += keys[i];
        }
    }

    /// <summary>
    /// sumOfKeys is not written, because Load derives it again through SumKeys.
    /// </summary>
    public void Save()
    {
        SaveList("LevelsState", levelsState);
        Debug.Log("Levels saved!!");
        SaveList("LocksState", locksState);
        SaveList("Keys", keys);
        SaveList("FlagAnimState", flagAnimState);
        SaveInt("Carrots", carrots);
        SaveInt("LastCompletedStage", lastCompletedStage);
        SaveInt("LastCompletedWayPoint", lastCompletedWayPoint);
        SaveInt("KilledEnemies", killedEnemies);
        SaveInt("SoundON", soundON);
        SaveInt("MusicON", musicON);

        SaveInt("UnlimitedContinue", unlimitedContinue);

        SaveInt("InterstitialAds", interstitialAds);

    }

    public void Load()
    {
        // These lengths must match the list sizes used elsewhere: SaveList writes list.Count
        // entries, but only this many are read back.
        levelsState = LoadList("LevelsState", 55);
        locksState = LoadList("LocksState", 9);
        keys = LoadList("Keys", 55);
        flagAnimState = LoadList("FlagAnimState", 55);
        // PlayerPrefs.GetInt returns 0 for a missing key, so a first run starts every counter at
        // zero.
        carrots = LoadInt("Carrots");
        lastCompletedStage = LoadInt("LastCompletedStage");
        lastCompletedWayPoint = LoadInt("LastCompletedWayPoint");
        killedEnemies = LoadInt("KilledEnemies");
        unlimitedContinue = LoadInt("UnlimitedContinue");

        // These two settings are read only if saved before, so their field default of 1 holds on a
        // first run.
        if (PlayerPrefs.HasKey("SoundON"))
        {
            soundON = LoadInt("SoundON");
        }

        if (PlayerPrefs.HasKey("MusicON"))
        {
            musicON = LoadInt("MusicON");
        }

        SumKeys();

        interstitialAds = LoadInt("InterstitialAds");
    }

    public void SaveFloat(string Name, float Value)
    {
        PlayerPrefs.SetFloat(Name, Value);
    }
    public float LoadFloat(string Name)
    {
        return PlayerPrefs.GetFloat(Name);
    }

    public void SaveString(string Name, string Value)
    {
        PlayerPrefs.SetString(Name, Value);
    }
    public string LoadString(string Name)
    {
        return PlayerPrefs.GetString(Name);
    }

    public void SaveInt(string Name, int Value)
    {
        PlayerPrefs.SetInt(Name, Value);
    }
    public int LoadInt(string Name)
    {
        return PlayerPrefs.GetInt(Name);
    }

    public void SaveDouble(string Name, double Value)
    {
        // The round-trip "R" format keeps every digit, so parsing it gives back the same double.
        PlayerPrefs.SetString(Name, Value.ToString("R"));
    }
    public double LoadDouble(string Name)
    {
        double val = 0.0f;
        // TryParse leaves val at 0 when the key is missing or the text does not parse.
        Double.TryParse(PlayerPrefs.GetString(Name), out val);
        return val;
    }

    public void SaveVector3(string Name, Vector3 Value)
    {
        // A vector is kept as one float per axis under the name plus X, Y and Z; missing axes load
        // as 0.
        PlayerPrefs.SetFloat(Name + "X", Value.x);
        PlayerPrefs.SetFloat(Name + "Y", Value.y);
        PlayerPrefs.SetFloat(Name + "Z", Value.z);
    }
    public Vector3 LoadVector3(string Name)
    {
        Vector3 val = new Vector3();
        val.x = PlayerPrefs.GetFloat(Name + "X");
        val.y = PlayerPrefs.GetFloat(Name + "Y");
        val.z = PlayerPrefs.GetFloat(Name + "Z");
        return val;
    }

    public void SaveVector2(string Name, Vector2 Value)
    {
        PlayerPrefs.SetFloat(Name + "X", Value.x);
        PlayerPrefs.SetFloat(Name + "Y", Value.y);
    }
    public Vector2 LoadVector2(string Name)
    {
        Vector2 val = new Vector2();
        val.x = PlayerPrefs.GetFloat(Name + "X");
        val.y = PlayerPrefs.GetFloat(Name + "Y");
        return val;
    }

    public void SaveList(string Name, List<int> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            // Each element gets its own key, the list name followed by its index; for example,
            // keys[3] is saved as "Keys3".
            PlayerPrefs.SetInt(Name + i.ToString(), list[i]);
        }
    }
    /// <summary>
    /// Reads exactly lenght entries whatever was saved; an index never saved loads as 0.
    /// </summary>
    public List<int> LoadList(string Name, int lenght)
    {
        List<int> val = new List<int>();
        for (int i = 0; i < lenght; i++)
        {
            val.Add(PlayerPrefs.GetInt(Name + i.ToString()));
        }
        return val;
    }

    private void MakeScreenshot()
    {
        if (Input.GetKey(KeyCode.Space))
        {
            if (iPadScreenshot)
            {
                filename = "screenshot_iPad_" + DateTime.Now.Year + "_" + DateTime.Now.Month + "_" + DateTime.Now.Day + "_" + DateTime.Now.Hour + "_" + DateTime.Now.Minute + "_" + DateTime.Now.Second + ".png";
                directory = "/Users/user/Desktop/YB_Presskit/";
            }
            else
            {
                filename = "screenshot_iPhone_" + DateTime.Now.Year + "_" + DateTime.Now.Month + "_" + DateTime.Now.Day + "_" + DateTime.Now.Hour + "_" + DateTime.Now.Minute + "_" + DateTime.Now.Second + ".png";
                directory = "/Users/user/Desktop/YB_Presskit/";
            }

            Debug.Log(directory + filename);
            Application.CaptureScreenshot(directory + filename);
        }
    }
}
