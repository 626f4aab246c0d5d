using UnityEngine;

/// <summary>
/// Reports achievements through Social. The first instance is kept across scenes, and later
/// copies destroy their GameObject.
/// </summary>
public class AchivementsManager : MonoBehaviour
{
    public static AchivementsManager instance = null;

    public string enemiesAchievementId = "ACHIEVEMENT_ID_5";
    public int enemiesToKill = 50;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    public void ReportAchievement(string id)
    {
        Social.ReportProgress(id, 100.0, success => Debug.Log("Achievement " + id + " reported: " + success));
    }

    public void CheckEnemiesAchivement()
    {
        if (SavingScript.instance.killedEnemies >= enemiesToKill)
        {
            ReportAchievement(enemiesAchievementId);
        }
    }
}
