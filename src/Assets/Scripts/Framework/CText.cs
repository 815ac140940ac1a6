/// <summary>
/// Turns a string into positioned glyphs for a font-based text drawable: locateChars wraps it to
/// the line width, reorders Hebrew runs, splits it into lines and returns each character with its
/// offset. Horizontal alignment is measured against the widest line, and vertical alignment against
/// the line count times the font height, with y falling by one font height per line. The public
/// setters all route through the abstract setTextEx, which subclasses implement; locateChars is
/// where the stored text, alignment and width change. The text plus a space goes to the font's
/// useChars when set and to unuseChars when replaced or on release, so the two calls stay paired.
/// </summary>
public abstract class CText : CDrawableText{
    /// <summary>
    /// One glyph and its offset from the text origin, as produced by locateChars.
    /// </summary>
    protected struct SCharLocate{
        public CChar ch;
        public UnityEngine.Vector2 posite;
        public SCharLocate(CChar _ch, UnityEngine.Vector2 _posite){
            ch = _ch;
            posite = _posite;
        }
    }
    //----- params
    private CFont font;
    //----- states
    private string text;
    private E_HALIGN horAlign;
    private E_VALIGN verAlign;
    /// <summary>
    /// Wrap width; zero or less turns wrapping off.
    /// </summary>
    private float lineWidth;
    //----- base
    public CText(CFont _font):base(_font.getTexture()){
        font = _font;
        // Starts empty so that release and locateChars skip unuseChars until text has been set.
        text = string.Empty;
        verAlign = E_VALIGN.MIDDLE;
        horAlign = E_HALIGN.MIDDLE;
        lineWidth = 0;
    }
    public override void release(){
        base.release();
        // Mirrors the useChars call in locateChars, appended space included.
        if(text != null && text.Length > 0)
            this.getFont().unuseChars(text + " ");
    }
    //----- get
    public E_HALIGN getHorAlign(){
        return horAlign;
    }
    public E_VALIGN getVerAlign(){
        return verAlign;
    }
    public string getText(){
        return text;
    }
    public float getLineWidth(){
        return lineWidth;
    }
    public CFont getFont(){
        return font;
    }
    //----- set
    public void setHorAlign(E_HALIGN _horAlign){
        // Each setter passes the other three stored values unchanged; the change takes effect only
        // through the subclass's setTextEx.
        this.setTextEx(text, _horAlign, this.verAlign, this.lineWidth);
    }
    public void setVerAlign(E_VALIGN _verAlign){
        this.setTextEx(this.text, this.horAlign, _verAlign, this.lineWidth);
    }
    public void setText(string _text){
        this.setTextEx(_text, this.horAlign, this.verAlign, this.lineWidth);
    }
    public void setLineWidth(float _lineWidth){
        this.setTextEx(text, this.horAlign, this.verAlign, _lineWidth);
    }
    public abstract void setTextEx(string text, E_HALIGN horAlign, E_VALIGN verAlign, float lineWidth);
    protected System.Collections.Generic.LinkedList<SCharLocate> locateChars(string _text, E_HALIGN _horAlign, E_VALIGN _verAlign, float _lineWidth){
        // The old text is released from the font before the fields are overwritten. For null or
        // empty new text the fields are still updated, but null is returned, so callers must
        // handle null.
        if(this.text != null && this.text.Length > 0){
            this.getFont().unuseChars(this.text + " ");
        }
        horAlign = _horAlign;
        verAlign = _verAlign;
        this.text = _text;
        this.lineWidth = _lineWidth;
        if(this.text == null || this.text.Length <= 0)
            return null;
        this.getFont().useChars(this.text + " ");
        string unicodeStr = this.text;
        if(this.lineWidth > 0){
            // Wrapping runs before Hebrew reordering and line splitting, so break points are
            // chosen on the string as given.
            unicodeStr = this.devString(unicodeStr, this.lineWidth);
        }
        if(isHebrew(unicodeStr))
            unicodeStr = toHebrew(unicodeStr);
        System.Collections.Generic.LinkedList<string> lines = this.devLines(unicodeStr);
        System.Collections.Generic.LinkedList<float> lineWidths = new System.Collections.Generic.LinkedList<float>();
        float maxLineWidth = 0;
        for(System.Collections.Generic.LinkedListNode<string> i = lines.First; i != null; i = i.Next){
            lineWidths.AddLast(this.getStringWidth(i.Value));
            if(lineWidths.Last.Value > maxLineWidth)
                maxLineWidth = lineWidths.Last.Value;
        }
        System.Collections.Generic.LinkedList<SCharLocate> referents = new System.Collections.Generic.LinkedList<SCharLocate>();
        float lineStart;
        float curY = 0;
        // curY starts at the top line: BOTTOM puts it at line count times height and MIDDLE at
        // half that. For example, 3 lines of height 20 with MIDDLE sit at y 30, 10 and -10.
        if(this.verAlign == E_VALIGN.BOTTOM){
            curY += lines.Count*font.getHeight();
        } else if(this.verAlign == E_VALIGN.MIDDLE){
            curY += lines.Count*font.getHeight()/2;
        }
        System.Collections.Generic.LinkedListNode<float> lineWidth = lineWidths.First;
        for(System.Collections.Generic.LinkedListNode<string> line = lines.First; line != null; line = line.Next){
            lineStart = this.calcLineStart(this.horAlign, lineWidth.Value, maxLineWidth);
            for(int i = 0; i < line.Value.Length; i++){
                CChar curChar = this.font.getChar(line.Value[i]);
                // Each char is placed at the pen position plus its own offsets, then the pen
                // advances by its real width.
                referents.AddLast(new SCharLocate(curChar, new UnityEngine.Vector2(lineStart + curChar.getDeltaX(), curY + curChar.getDeltaY())));
                lineStart += curChar.getRealWidth();
            }
            curY -= this.font.getHeight();
            lineWidth = lineWidth.Next;
        }
        return referents;
    }
    private bool isHebrew(char c){
        if((c >= 1488 && c <= 1514) || (c >= 1520 && c <= 1522)
            || (c >= 1456 && c <= 1476)
            || (c >= 1425 && c <= 1455)){
            return true;
        }
        return false;
    }
    /// <summary>
    /// True if any character is Hebrew; an empty string gives false.
    /// </summary>
    private bool isHebrew(string str){
        for(int i = 0; i < str.Length; i++){
            if(this.isHebrew(str[i]))
                return true;
        }
        return false;
    }
    private bool isPunct(char c){
        switch(c){
            case ' ':
            case ',':
            case '.':
            case ':':
            case ';':
            case '?':
            case '!':
                return true;
        }
        return false;
    }
    /// <summary>
    /// For text with newlines this gives the widest line, e.g. "ab\ncde" gives the width of "cde".
    /// </summary>
    private float getStringWidth(string str){
        System.Collections.Generic.LinkedList<float> lines = new System.Collections.Generic.LinkedList<float>();
        float curWidth = 0;
        for(int i = 0; i < str.Length; i++){
            if(str[i] == '\n'){
                lines.AddLast(curWidth);
                curWidth = 0;
            } else{
                curWidth += this.font.getChar(str[i]).getRealWidth();
            }
        }
        lines.AddLast(curWidth);
        curWidth = 0;
        for(System.Collections.Generic.LinkedListNode<float> curLine = lines.First; curLine != null; curLine = curLine.Next){
            if(curLine.Value > curWidth)
                curWidth = curLine.Value;
        }
        return curWidth;
    }
    private float calcLineStart(E_HALIGN align, float lineWidth, float maxLineWidth){
        if(align == E_HALIGN.LEFT){
            return 0;
        } else if(align == E_HALIGN.MIDDLE){
            // MIDDLE centres each line on x = 0: with a max of 100 and a line of 60, the start is
            // -50 + 20 = -30 and the line ends at 30. Any other alignment ends each line at x = 0.
            return -maxLineWidth/2 + (maxLineWidth - lineWidth)/2;
        }
        return -lineWidth;
    }
    private System.Collections.Generic.LinkedList<string> devLines(string str, char marker){
        // Splits on the marker and keeps empty pieces: "a,,b" gives "a", "" and "b", and a
        // trailing marker or empty input adds one final empty piece.
        int start = -1;
        System.Collections.Generic.LinkedList<string> list = new System.Collections.Generic.LinkedList<string>();
        for(int i = 0; i < str.Length; i++){
            if(str[i] == marker){
                list.AddLast(str.Substring(start + 1, i - 1 - start));
                start = i;
            }
        }
        if(str.Length == 0 || str[str.Length - 1] == marker)
            list.AddLast(string.Empty);
        else
            list.AddLast(str.Substring(start + 1, str.Length - 1 - start));
        return list;
    }
    // разделить на строки по \n
    private System.Collections.Generic.LinkedList<string> devLines(string str){
        return this.devLines(str, '\n');
    }
    private System.Collections.Generic.LinkedList<string> devLinesByHebrew(string str){
        int start = -1;
        // Splits a non-empty string into runs of one class each: Hebrew, punctuation or other. A
        // new run starts whenever the class changes.
        byte hebrewState = 0;//0 - her, 1 - punct, 3 - other
        byte curHebrewState;
        System.Collections.Generic.LinkedList<string> list = new System.Collections.Generic.LinkedList<string>();
        for(int i = 0; i < str.Length; i++){
            if(this.isHebrew(str[i])){
                curHebrewState = 0;
            } else if(this.isPunct(str[i])){
                curHebrewState = 1;
            } else{
                curHebrewState = 3;
            }
            if(start < 0){
                start = i;
                hebrewState = curHebrewState;
                continue;
            }
            if(hebrewState != curHebrewState){
                list.AddLast(str.Substring(start, i - start));
                start = i;
                hebrewState = curHebrewState;
            }
        }
        list.AddLast(str.Substring(start, str.Length - start));
        return list;
    }
    public string toHebrew(string str){
        System.Collections.Generic.LinkedList<string> reversedStr = new System.Collections.Generic.LinkedList<string>();
        System.Collections.Generic.LinkedList<string> splittedStr = this.devLines(str);
        for(System.Collections.Generic.LinkedListNode<string> line = splittedStr.First; line != null; line = line.Next){
            if(line.Value.Length > 0){
                System.Collections.Generic.LinkedList<string> part = this.devLinesByHebrew(line.Value);
                string buff = string.Empty;
                // Runs are emitted last to first, and only Hebrew runs have their characters
                // reversed, so non-Hebrew runs such as digits keep their own order inside the
                // reversed line.
                for(System.Collections.Generic.LinkedListNode<string> curPart = part.Last; curPart != null; curPart = curPart.Previous){
                    if(curPart.Value.Length > 0){
                        if(!this.isHebrew(curPart.Value)){
                            buff += curPart.Value;
                        } else{
                            char[] reversedPart = curPart.Value.ToCharArray();
                            System.Array.Reverse(reversedPart);
                            buff += new string(reversedPart);
                        }
                    }
                }
                reversedStr.AddLast(buff);
            } else{
                reversedStr.AddLast(line.Value);
            }
        }
        // Rejoins the lines with newlines and keeps empty lines; the first line never gets a
        // leading newline.
        string returned = string.Empty;
        for(System.Collections.Generic.LinkedListNode<string> line = reversedStr.First; line != null; line = line.Next){
            if(line.Value.Length > 0){
                if(line != reversedStr.First)
                    returned += "\n";
                returned += line.Value;
            } else if(line != reversedStr.First){
                returned += "\n";
            }
        }
        return returned;
    }
    // получить строку с \n
    private string devString(string str, float maxWidth){
        // A word starts a new line when adding it would reach maxWidth and text already exists, so
        // a word wider than maxWidth is never split. With maxWidth 100 and words of width 40, 40
        // and 40, the first two share a line (80) and the third starts a new one.
        System.Collections.Generic.LinkedList<string> words = this.devLines(str, ' ');
        str = string.Empty;
        float curWidth = 0;
        for(System.Collections.Generic.LinkedListNode<string> word = words.First; word != null; word = word.Next){
            float wordWidth = this.getStringWidth(word.Value);
            if(str.Length > 0 && curWidth + wordWidth >= maxWidth){
                curWidth = wordWidth;
                str += "\n";
            } else{
                curWidth += wordWidth;
                if(str.Length > 0 && str[str.Length - 1] != '\n')
                    str += " ";
            }
            str += word.Value;
        }
        return str;
    }
}
