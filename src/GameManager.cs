using UnityEngine;
using Voyage.Tutorial;

/// <summary>
/// The start: behind the loading screen it loads the configs and the saved models, runs the
/// tutorial's set-up and opens the main menu.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance { get; private set; }

    public bool GameStarted { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        UIManager.Instance.ShowUI(EUIType.START_LOADING_UI);
        ConfigLoader.Instance.Load();
        DataLoader.Instance.Load();
        HESingleton<AudioManager>.Instance.UpdateMusicAndEnvironment();
        TutorialManager.Init();
        UIManager.Instance.ShowUI(EUIType.MAIN_MENU_UI);
        UIManager.Instance.HideUI(EUIType.START_LOADING_UI);
        GameStarted = true;
    }
}
