/*
 * A scene singleton set in Awake. Load reads each model's Instance getter so every listed model is
 * created before play, then reports success.
 */
using UnityEngine;

public class DataLoader : MonoBehaviour
{
    public static DataLoader Instance;

	/// <summary>
	/// Data load succeed.
	/// </summary>
	public bool DataLoadSuccess
	{
		get;
		private set;
	}

    public bool Load()
    {
		Debug.Log("start load game data......");

		UserInfoModel userInfoModel = UserInfoModel.Instance;
		MainShipModel mainShipModel = MainShipModel.Instance;
		ShipModel shipModel = ShipModel.Instance;
		PortModel portModel = PortModel.Instance;
		SailorModel sailorModel = SailorModel.Instance;
		TaskModel taskModel = TaskModel.Instance;
		AreaModel areaModel = AreaModel.Instance;
		LogModel logModel = LogModel.Instance;
		GuideModel guideModel = GuideModel.Instance;
		// The flag becomes true once all the getters have returned, with no further checks.
		DataLoadSuccess = true;


        Debug.Log("data load finished......");
		return DataLoadSuccess;
	}

    void Awake()
    {
        Debug.Log("DataLoader awake......");
        // A second instance logs an error and leaves the first one as Instance.
        if (Instance != null)
        {
            Debug.LogError("More than one ConfigLoader found in the scene");
            return;
        }
        Instance = this;
        DataLoadSuccess = false;
    }




}
