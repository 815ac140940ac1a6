/// <summary>
/// Plain, non-panel text tutorial that shows the localized path_tutorial text.
/// </summary>
public class CPathTutorial : CTextTutorial {
	public CPathTutorial(CLevel level, int uid) : base(level, uid, level.getGame().getLoc().getText("path_tutorial")) {}
}
