/// <summary>
/// What ModelContainer drives in every model it holds.
/// </summary>
public interface IBaseModel
{
    void Update();

    void OnApplicationPause(bool paused);

    void Save();
}
