/*
 * Holds one loaded instance of each config table for the rest of the game, reached through the
 * static Instance that Awake sets. Load must run after Awake and before any table property is
 * read, because every table property is null until then.
 */
using UnityEngine;

/// <summary>
/// Loads the config tables from Resources/GameConfig/&lt;ConfigClass&gt;.json when the game starts.
/// </summary>
public class ConfigLoader : MonoBehaviour
{
	public static ConfigLoader Instance;

	public PortConfig PortConfig { get; private set; }

	public AreaConfig AreaConfig { get; private set; }

	public SpecialityConfig SpecialityConfig { get; private set; }

	public RumourConfig RumourConfig { get; private set; }

	public GoodsConfig GoodsConfig { get; private set; }

	public NpcConfig NpcConfig { get; private set; }

	public ShipConfig ShipConfig { get; private set; }

	public UserLevelConfig UserLevelConfig { get; private set; }

	public PortDistanceConfig PortDistanceConfig { get; private set; }

	public SkillConfig SkillConfig { get; private set; }

	public TitleConfig TitleConfig { get; private set; }

	public TaskConfig TaskConfig { get; private set; }

	public TutorialConfig TutorialConfig { get; private set; }

	public GuideConfig GuideConfig { get; private set; }

	void Awake()
	{
		// A second loader logs an error and leaves Instance pointing at the first, so its own
		// tables are never the ones read through Instance.
		if (Instance != null) {
			Debug.LogError("More than one ConfigLoader found in the scene");
			return;
		}
		Instance = this;
	}

	public void Load()
	{
		Debug.Log("start load game config......");
		// Tables load in this order, each parsed and indexed before the next; a missing file
		// throws here and stops the rest.
		PortConfig = LoadConfig<PortConfig>();
		AreaConfig = LoadConfig<AreaConfig>();
		SpecialityConfig = LoadConfig<SpecialityConfig>();
		RumourConfig = LoadConfig<RumourConfig>();
		GoodsConfig = LoadConfig<GoodsConfig>();
		NpcConfig = LoadConfig<NpcConfig>();
		ShipConfig = LoadConfig<ShipConfig>();
		UserLevelConfig = LoadConfig<UserLevelConfig>();
		PortDistanceConfig = LoadConfig<PortDistanceConfig>();
		SkillConfig = LoadConfig<SkillConfig>();
		TitleConfig = LoadConfig<TitleConfig>();
		TaskConfig = LoadConfig<TaskConfig>();
		TutorialConfig = LoadConfig<TutorialConfig>();
		GuideConfig = LoadConfig<GuideConfig>();
	}

	/// <summary>
	/// Reads one table from the file named after its class and lets it build its indexes.
	/// </summary>
	public T LoadConfig<T>() where T : BaseConfig
	{
		TextAsset textAsset = Resources.Load<TextAsset>("GameConfig/" + typeof(T).Name);
		// JsonUtility fills the table's serialized fields; AfterLoad then builds indexes such as
		// AreaConfig's id map, which throws on duplicate ids.
		T config = JsonUtility.FromJson<T>(textAsset.text);
		config.AfterLoad();
		return config;
	}
}
