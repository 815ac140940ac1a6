/// <summary>
/// Base tutorial step that holds its level and uid. draw and process do nothing here, and complete
/// reports the result to the game's collector.
/// </summary>
public class CTutorial : CObject {
	private CLevel level;
	private int uid;

	public CTutorial(CLevel _level, int _uid) {
		level = _level;
		uid = _uid;
	}

	public virtual void draw() {}

	public virtual void process() {}

	public virtual void complete(bool success) {
		getLevel().getGame().getCollector().onTutorialComplete(this, success);
	}

	public int getUid() {
		return uid;
	}

	public virtual bool isUnpausable() {
		return false;
	}

	protected CLevel getLevel() {
		return level;
	}
}
