/*
 * Builds and owns the game's text fonts for the current language, plus digit fonts and a board
 * font assembled from a sprite sheet, which do not depend on the language. update() only picks
 * resource paths for the language and sets a flag. reinit() then reloads the texts, rebuilds the
 * two text fonts and, on its first call only, builds the number and board fonts. getFiles() lists
 * the resources that reinit reads, and release() frees every font once reinit has run.
 */
using System.Collections.Generic;
public class CFonts: CObject {
	bool inited;
	bool needReinit;
	bool standart;
	CGame game;
	string fontLang;
	string englishFont1;
	string englishFont2;
	string langFont1;
	string langFont2;
	CFont font1;
	CFont font2;
	CFont numsFont1;
	CFont numsFont2;
	CFont boardFont;
	public CFonts(CGame _game) {
		game = _game;
		update();
	}
	public void update() {
		fontLang = game.getLoc().getLanguage();
		if (fontLang == "ru") {
			englishFont1 = "@x/gui/fonts/en1.fnt";
			englishFont2 = "@x/gui/fonts/en2.fnt";
			langFont1 = "@x/gui/fonts/ru1.fnt";
			langFont2 = "@x/gui/fonts/ru2.fnt";
		}else if (fontLang == "ko")
		{
			englishFont1 = "@x/gui/fonts/ko1.fnt";
			englishFont2 = "@x/gui/fonts/ko2.fnt";
			langFont1 = string.Empty;
			langFont2 = string.Empty;
		}
		else if (fontLang != "en") {
			englishFont1 = "@x/gui/fonts/other_en1.fnt";
			englishFont2 = "@x/gui/fonts/other_en2.fnt";
			langFont1 = "@x/gui/fonts/" + fontLang + "1.fnt";
			langFont2 = "@x/gui/fonts/" + fontLang + "2.fnt";
		} else {
			englishFont1 = "@x/gui/fonts/en1.fnt";
			englishFont2 = "@x/gui/fonts/en2.fnt";
			langFont1 = string.Empty;
			langFont2 = string.Empty;
		}
		needReinit = true;
	}
	public bool isNeedReinit() {
		return needReinit;
	}
	public bool isStandart() {
		return standart;
	}
	/// <summary>
	/// The old fonts are released before new ones are made. Each English base font data is cloned,
	/// and the language glyphs are added to that clone rather than to the resource's own font data.
	/// </summary>
	public void reinit() {
		needReinit = false;
		game.getLoc().parseTexts(Fwk.getResMgr().getResource("texts/texts_" + fontLang + ".txt").getBytes());
		if (font1 != null) {
			font1.release();
			font1 = null;
		}
		if (font2 != null) {
			font2.release();
			font2 = null;
		}
		CFontData fontData1 = Fwk.getResMgr().getResource(englishFont1).getFont().clone();
		if (!string.IsNullOrEmpty(langFont1)) {
			fontData1.add(Fwk.getResMgr().getResource(langFont1).getFont());
		}
		font1 = new CFont(fontData1);
		CFontData fontData2 = Fwk.getResMgr().getResource(englishFont2).getFont().clone();
		if (!string.IsNullOrEmpty(langFont2)) {
			fontData2.add(Fwk.getResMgr().getResource(langFont2).getFont());
		}
		font2 = new CFont(fontData2);
		// True only for en, ru and ko, the three cases that name fixed files in update.
		standart = ((fontLang == "en") || (fontLang == "ru") || (fontLang == "ko"));
		if (!inited) {
			numsFont1 = new CFont(Fwk.getResMgr().getResource("@x/gui/fonts/nums1.fnt").getFont());
			numsFont2 = new CFont(Fwk.getResMgr().getResource("@x/gui/fonts/nums2.fnt").getFont());
			CFontData figFontData = new CFontData();
			CSpriteData figs = Fwk.getResMgr().getResource("@x/gui/figures.bin").getSprite();
			int onesShift;
			int figShift;
			// Spacing depends on the gameplay size: 320 gives onesShift 7 and figShift 2, 480
			// gives 11 and 3, and any other size gives 15 and 4. Each glyph's first argument is
			// frame 0's width plus figShift, so with size 480 and a frame 0 width of 20, every
			// glyph gets 23.
			if (Pather.getGameplaySize() == 320f) {
				onesShift = 7;
				figShift = 2;
			}else if (Pather.getGameplaySize() == 480f) {
				onesShift = 11;
				figShift = 3;
			}else{
				onesShift = 15;
				figShift = 4;
 			}
			for (int i = 0; i < 10; ++i) {
				// This compares char codes, so only i == 1 takes the else branch and gets
				// onesShift.
				if ('0' + i != '1') {
					figFontData.add(new CCharData((short)(figs.frames[0].sources[0].width + figShift),0,0,figs.frames[i],Fwk.getResMgr().getResource("@x/gui/figures.png -readable").getTexture()),(char)('0' + i));
				}else{
					figFontData.add(new CCharData((short)(figs.frames[0].sources[0].width + figShift),onesShift,0,figs.frames[i],Fwk.getResMgr().getResource("@x/gui/figures.png -readable").getTexture()),(char)('0' + i));					
				}
			}
			figFontData.add(new CCharData((short)(figs.frames[0].sources[0].width + figShift),0,0,figs.frames[0],Fwk.getResMgr().getResource("@x/gui/figures.png -readable").getTexture()),' ');
			figFontData.add(new CCharData((short)(figs.frames[0].sources[0].width + figShift),0,5,figs.frames[10],Fwk.getResMgr().getResource("@x/gui/figures.png -readable").getTexture()),'x');
			boardFont = new CFont(figFontData);
		}
		inited = true;
	}
	public override void release() {
		base.release();
		// The guard matters because the fonts stay null until reinit has run.
		if (inited) {
			font1.release();
			font2.release();
			numsFont1.release();
			numsFont2.release();
			boardFont.release();
		}
	}
	public CFont getFont1() {
		return font1;
	}
	public CFont getFont2() {
		return font2;
	}
	public CFont getNumsFont1() {
		return numsFont1;
	}
	public CFont getNumsFont2() {
		return numsFont2;
	}
	public CFont getBoardFont() {
		return boardFont;
	}
	public virtual LinkedList<string> getFiles(){
		LinkedList<string> list = new LinkedList<string>();
		list.AddLast("@x/gui/fonts/nums1.fnt");
		list.AddLast("@x/gui/fonts/nums2.fnt");		
		list.AddLast(englishFont1);
		list.AddLast(englishFont2);
		if (!string.IsNullOrEmpty(langFont1)) {
			list.AddLast(langFont1);
		}
		if (!string.IsNullOrEmpty(langFont2)) {
			list.AddLast(langFont2);
		}
		list.AddLast("texts/texts_" + fontLang + ".txt");
		list.AddLast("@x/gui/figures.png -readable");
		list.AddLast("@x/gui/figures.bin");
		return list;
	}
}
