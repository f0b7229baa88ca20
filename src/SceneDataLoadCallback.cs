/// <summary>
/// Called by SceneDataGenerator with a scene's name, whether it is loaded, its progress and no data.
/// </summary>
public delegate void SceneDataLoadCallback(string name, bool isDone, float progress, object data);
