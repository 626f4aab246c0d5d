using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads scenes by level number. Build index 0 is the launch screen, so 0 loads the menu and map
/// (index 1) and level n loads index n + 1.
/// </summary>
public class LoadingSceneController : MonoBehaviour
{
    public void StartLoading(int n)
    {
        SceneManager.LoadScene(n + 1);
    }
}
