/// <summary>
/// An obstacle set laid over a plain section. Its props are saved and reset the way a Section's are,
/// under the names GameController calls.
/// </summary>
public class ObstacleSection : Section
{
	public void savePhysicsData()
	{
		saveAllPhysicsData();
	}

	public void resetPhysicsObjects()
	{
		resetAllPhysicsObjects();
	}
}
