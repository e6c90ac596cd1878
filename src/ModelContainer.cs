using System.Collections.Generic;

/// <summary>
/// Holds one instance of each model by name and drives them: Update each frame, the pause on
/// to each model, and a save when the app pauses or quits.
/// </summary>
public class ModelContainer : HESingleton<ModelContainer>
{
    private Dictionary<string, IBaseModel> m_Models = new Dictionary<string, IBaseModel>();

    private List<IBaseModel> m_ModelList = new List<IBaseModel>();

    public T GetModel<T>(string modelName) where T : AbstractModel
    {
        IBaseModel model;
        m_Models.TryGetValue(modelName, out model);
        return model as T;
    }

    public void SetModel<T>(T model, string modelName) where T : AbstractModel
    {
        m_Models[modelName] = model;
        m_ModelList.Add(model);
    }

    // Indexed loops: a model may create another model while it runs.
    private void Update()
    {
        for (int i = 0; i < m_ModelList.Count; i++)
        {
            m_ModelList[i].Update();
        }
    }

    private void OnApplicationPause(bool pause)
    {
        for (int i = 0; i < m_ModelList.Count; i++)
        {
            m_ModelList[i].OnApplicationPause(pause);
            if (pause)
            {
                m_ModelList[i].Save();
            }
        }
    }

    private void OnApplicationQuit()
    {
        for (int i = 0; i < m_ModelList.Count; i++)
        {
            m_ModelList[i].Save();
        }
    }
}
