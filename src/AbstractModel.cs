/*
 * Keeps one lazily created model per subclass type in the shared ModelContainer and persists each
 * as JSON through GameDataManager under its type name. GetInstance registers a new model, then
 * sets its name, creates its dispatcher, loads saved data and calls AfterLoad, in that order. Save
 * writes only after SetDataModified and then clears the flag. Events are keyed by an enum's
 * integer value.
 */
using System;
using UnityEngine;

public abstract class AbstractModel : IBaseModel
{
    /// <summary>
    /// Dirty flag: set by SetDataModified and cleared only by a Save that completes.
    /// </summary>
    private bool m_DataModified;
    private string m_ModelName;
    private EventDispatcher m_EventDispatcher;

    public abstract void AfterLoad();
    public abstract void Update();

    public abstract void OnApplicationPause(bool paused);

    protected AbstractModel() {}

    public void SetDataModified()
    {
        m_DataModified = true;
    }

    public bool DataModified()
    {
        return m_DataModified;
    }

    private void SetModelName(string name)
    {
        m_ModelName = name;
    }

    protected void InitEventDispatcher()
    {
        m_EventDispatcher = new EventDispatcher();
    }

    /// <summary>
    /// The name must be set before LoadData because it is the storage key. Returns null when no
    /// ModelContainer instance exists.
    /// </summary>
    protected static T GetInstance<T>() where T : AbstractModel, new()
    {
        // The full type name, namespace included, is both the container key and the save key.
        string modelName = typeof(T).ToString();
        ModelContainer modelContainer = HESingleton<ModelContainer>.Instance;
        if (modelContainer != null)
        {
           var t = modelContainer.GetModel<T>(modelName);
            if (t == null)
            {
                t = new T();
                HESingleton<ModelContainer>.Instance.SetModel<T>(t, modelName);
                t.SetModelName(modelName);
                t.InitEventDispatcher();
                t.LoadData();
                t.AfterLoad();
            }
            return t;
        }
        return null;
    }

    public void LoadData()
    {
        string jsonData = GameDataManager.Instance.GetModelData(m_ModelName);
        // With no saved data, fields keep their constructor defaults.
        if (string.IsNullOrEmpty(jsonData))
        {
            return;
        }
        // The private m_ fields carry no SerializeField, so JsonUtility neither writes nor
        // overwrites them and the name survives loading.
        JsonUtility.FromJsonOverwrite(jsonData, this);
        Debug.Log(m_ModelName + "data loaded success......");
    }

    public void Save()
    {
        if (!DataModified())
        {
            return;
        }
        var jsonData = JsonUtility.ToJson(this);
        GameDataManager.Instance.SaveModelData(m_ModelName, jsonData);
        // If SaveModelData throws, the flag stays set and a later Save retries.
        m_DataModified = false;
    }

    /**
     * event procession
     */
    protected void RegisterEventListener<TEnum>(TEnum eventType, PixelVoyageModelEventHandle listener)
        where TEnum : struct
    {
        m_EventDispatcher.AddEventListener(Convert.ToInt32(eventType), listener);
    }

    protected void UnRegisterEventListener<TEnum>(TEnum eventType, PixelVoyageModelEventHandle listener)
    {
        m_EventDispatcher.RemoveEventListener(Convert.ToInt32(eventType), listener);
    }

    protected void DispatchEvent<TEnum>(TEnum eventType)
    {
        m_EventDispatcher.Dispatch(Convert.ToInt32(eventType));
    }

    /// <summary>
    /// Creates and loads the model if needed, so registering a listener can trigger the first load.
    /// </summary>
    public static void RegisterEventListener<TModel, TEnum>(TEnum eventType, PixelVoyageModelEventHandle listener)
        where TModel : AbstractModel, new()
        where TEnum : struct
    {
        TModel t = GetInstance<TModel>();
        if (t != null)
        {
            t.RegisterEventListener(eventType, listener);
        }
    }

    public static void UnRegisterEventListener<TModel, TEnum>(TEnum eventType, PixelVoyageModelEventHandle listener)
        where TModel : AbstractModel, new()
        where TEnum : struct
    {
        TModel t = GetInstance<TModel>();
        if (t != null)
        {
            t.UnRegisterEventListener(eventType, listener);
        }
    }
}
