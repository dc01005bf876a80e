/// <summary>
/// Holds no state; its constructor, Start and Update all have empty bodies.
/// </summary>
public class LevelBuilder {

	public LevelBuilder() {
	}
	
	void Start () {
	}
	
	void Update () {
	}
}
