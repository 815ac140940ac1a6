/// <summary>
/// Shows a centred text message and, after a fixed time, completes and releases itself. The plain
/// form uses the GUI layer with no background and lasts two seconds. The panel form lasts four
/// seconds, can also be closed by a touch on any call except the first, and reports itself
/// unpausable.
/// </summary>
public class CTextTutorial : CTutorial {
	private const float SHOW_TIME = 2;
	private const float SHOW_TIME_PANEL = 4;

	private bool panelTutorial;
	private float sumTime;
	private float showTime;
	private bool startHide;
	private bool firstProcess;
	private CMessage msg;

	public CTextTutorial(CLevel level, int uid, string text, bool panelable = false) : base(level, uid) {
		msg = new CMessage(level.getScene(), text);
		msg.setCamera(level.getScene().getGuiCamera());
		if(panelable) {
			msg.setPosite(Render.getHalfWidth(), Render.getHalfHeight(), DB.LAYER_PANELS_TUTORIALS);
			showTime = SHOW_TIME_PANEL;
			panelTutorial = true;
		}
		else {
			msg.setPosite(Render.getHalfWidth(), Render.getHalfHeight(), DB.LAYER_GUI);
			showTime = SHOW_TIME;
			msg.disableBack();
		}
		firstProcess = true;
	}

	public override void release() {
		base.release();
		msg.release();
	}

	public override void draw() {
		msg.draw();
	}

	public override void process() {
		sumTime += Timer.delta;
		if(sumTime >= showTime || !firstProcess && panelTutorial && Fwk.getTouch().isDown())
			complete(true);
		firstProcess = false;
	}

	public override void complete(bool success) {
		base.complete(success);
		if(!isReleased())
			release();
	}

	public override bool isUnpausable() {
		return panelTutorial;
	}
}
