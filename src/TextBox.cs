/*
 * Extends UI Text so that text is laid out to fit inside the polygon of a PolygonMask instead of
 * only its rectangle. OnPopulateMesh calls GenerateText, which keeps rebuilding the string with
 * added line breaks. After each rebuild, UpdateText redoes the layout, and FindBrokenLine with
 * Inside finds the first line whose glyphs fall outside the mask. Top and bottom anchors build the
 * text word by word; middle anchors turn spaces into breaks and shrink the font when that fails.
 * The result is kept in modifiedText, and the final vertices become the mesh, with their bounds
 * stored in finalRect.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

public class TextBox : Text
{
    /// <summary>
    /// With no mask, the component renders exactly like a plain Text.
    /// </summary>
    public PolygonMask mask;
    /// <summary>
    /// When set, glyphs after each blank line are lifted by half the font size.
    /// </summary>
    public bool reduceDoubleLineBreaks = false;
    public int lonelyWordSize = 6;
    /// <summary>
    /// In middle mode, the number of break attempts per font size. In word mode it is multiplied by
    /// the text length to cap the loop. Zero or less skips fitting.
    /// </summary>
    public int maxIterations = 10;
    /// <summary>
    /// The smallest size middle mode may shrink to before it gives up.
    /// </summary>
    public int minFontSize = 10;
    /// <summary>
    /// Shared by OnPopulateMesh, GenerateText and UpdateText. GenerateText changes its anchor,
    /// height and font size during a pass.
    /// </summary>
    TextGenerationSettings settings;
    /// <summary>
    /// The fitted string. It is cleared when text changes and reused by OnPopulateMesh while
    /// playing.
    /// </summary>
    public string modifiedText;
    /// <summary>
    /// Bounding box of the emitted vertices, in local units.
    /// </summary>
    public Rect finalRect;
    public bool dontReverse = false;
    /// <summary>
    /// Set by GenerateText for the Lower anchors.
    /// </summary>
    bool reverse = false;
    public Vector2[] maskCopy;

    /// <summary>
    /// Positions where middle mode turned a space into a newline. The latest entry is undone first.
    /// </summary>
    public List<int> addedNewLines = new List<int>();
    /// <summary>
    /// Four vertices per character, so a character's index is the vertex index divided by 4. The
    /// final quad is left out throughout by using Count - 4.
    /// </summary>
    List<UIVertex> vertices = new List<UIVertex> ();
    List<UILineInfo> lines = new List<UILineInfo>();
    readonly UIVertex[] m_TempVerts = new UIVertex[4];

    protected override void OnPopulateMesh(VertexHelper toFill)
    {
        // With no text or no mask, the standard Text path handles the mesh.
        if (string.IsNullOrEmpty(m_Text) || !mask)
        {
            base.OnPopulateMesh (toFill);
            return;
        }

        if (font == null)
            return;

        // Keeps the font-texture-rebuilt callback from reacting while the generator runs, as base
        // Text does.
        m_DisableFontTextureRebuiltCallback = true;

        Vector2 extents = rectTransform.rect.size;

        settings = GetGenerationSettings(extents);
        
        // In the editor the layout is always refitted from text. While playing, an already fitted
        // modifiedText is used as the starting string.
        if (string.IsNullOrEmpty(modifiedText) || !Application.isPlaying)
            GenerateText(text);
        else
            GenerateText(modifiedText);

        Rect rect = rectTransform.rect;
        Vector2 textAnchorPivot = GetTextAnchorPivot(this.alignment);
        Vector2 refPoint = Vector2.zero;
        refPoint.x = Mathf.Lerp(rect.xMin, rect.xMax, textAnchorPivot.x);
        refPoint.y = Mathf.Lerp(rect.yMin, rect.yMax, textAnchorPivot.y);
        // The same pixel snapping offset that base Text applies.
        Vector2 pixelOffset = PixelAdjustPoint(refPoint) - refPoint;
        float unitsPerPixel = 1 / pixelsPerUnit;
        int vertCount = vertices.Count - 4;
        
        // Bounds start at the extremes and are narrowed by every emitted vertex.
        Vector2 topLeft = new Vector2(float.MaxValue, float.MaxValue);
        Vector2 botRight = new Vector2(float.MinValue, float.MinValue);
        
        toFill.Clear();
        if (pixelOffset != Vector2.zero)
        {
            for (int index = 0; index < vertCount; ++index)
            {
                // index & 3 is the position within the current quad. A quad is added once its
                // fourth vertex is filled; for example, vertices 4 to 7 map to 0 to 3 and are
                // added at 7.
                int tempIndex = index & 3;
                this.m_TempVerts[tempIndex] = this.vertices[index];
                this.m_TempVerts[tempIndex].position *= unitsPerPixel;
                this.m_TempVerts[tempIndex].position.x += pixelOffset.x;
                this.m_TempVerts[tempIndex].position.y += pixelOffset.y;

                botRight = Vector2.Max(botRight, m_TempVerts[tempIndex].position);
                topLeft = Vector2.Min(topLeft, m_TempVerts[tempIndex].position); 

                if (tempIndex == 3)
                    toFill.AddUIVertexQuad(this.m_TempVerts);
            }
        }
        else
        {
            for (int index = 0; index < vertCount; ++index)
            {
                int tempIndex = index & 3;
                this.m_TempVerts[tempIndex] = this.vertices[index];
                this.m_TempVerts[tempIndex].position *= unitsPerPixel;

                botRight = Vector2.Max(botRight, m_TempVerts[tempIndex].position);
                topLeft = Vector2.Min(topLeft, m_TempVerts[tempIndex].position);

                if (tempIndex == 3)
                    toFill.AddUIVertexQuad(this.m_TempVerts);
            }
        }

        m_DisableFontTextureRebuiltCallback = false;

        finalRect = new Rect(topLeft.x, topLeft.y, botRight.x - topLeft.x, botRight.y - topLeft.y);
    }

    /// <summary>
    /// For each "\n\n", every visible glyph after it moves up by half the font size. The shifts add
    /// up, so glyphs after the second pair move a whole font size. It stops with an error after the
    /// 22nd occurrence.
    /// </summary>
    void ReduceDoubleLineBreak(string textString)
    {
        if (!reduceDoubleLineBreaks)
            return;

        int startIndex = -1;
        int nVertices = vertices.Count - 4;
        int iterations = 0;
        while ((startIndex = textString.IndexOf("\n\n", startIndex + 1)) >= 0)
        {
            for (int i = (startIndex + 1) * 4; i < nVertices; i++)
            {
                if (textString[i / 4] == ' ' || textString[i / 4] == '\n')
                    continue;
                UIVertex v = vertices[i];
                v.position.y += fontSize * 0.5f;
                vertices[i] = v;
            }
            
            if (iterations++ > 20)
            {
                Debug.LogError("Too many double line breaks");
                break;
            }
        }
    }

    /// <summary>
    /// Measures modifiedText when it exists, so layout groups size to the broken text. The width
    /// comes from the rect and the height is left unconstrained. Empty text gives 0.
    /// </summary>
    public override float preferredHeight
    {
        get
        {
            TextGenerationSettings settings = GetGenerationSettings(new Vector2(rectTransform.rect.size.x, 0f));
            string str = !string.IsNullOrEmpty(modifiedText) ? modifiedText : m_Text;
            if (string.IsNullOrEmpty(str))
                return 0f;
            return cachedTextGeneratorForLayout.GetPreferredHeight(str, settings) / pixelsPerUnit;
        }
    }

    public override string text
    {
        get
        {
            return base.text;
        }
        set
        {
            // A changed value drops the fitted string so the next populate refits it. Setting the
            // same value keeps it.
            if (value != m_Text)
                modifiedText = "";

            base.text = value;
        }
    }

    /// <summary>
    /// Lays out the string with the shared settings and copies out its vertices and lines. The
    /// double-break shift is applied at once, so FindBrokenLine sees the adjusted positions.
    /// </summary>
    void UpdateText(string textString)
    {   
        cachedTextGenerator.Populate(textString, settings);
        cachedTextGenerator.GetVertices(vertices);
        cachedTextGenerator.GetLines(lines);
        ReduceDoubleLineBreak(textString);
    }

    string UpdateText(StringBuilder builder)
    {
        string textString = builder.ToString();
        UpdateText(textString);
        return textString;
    }

    int GetStringStart(string s)
    {
        if (!reverse)
            return 0;

        return   s.Length - 2;
    }

    int FindNext(string s, char c, int startIndex, int count = -1)
    {
        if (!reverse)
        {
            if (count >= 0)
                return s.IndexOf(c, startIndex, count);

            return s.IndexOf(c, startIndex);
        }
        else
        {
            if (count >= 0)
                return s.LastIndexOf(c, startIndex, count);

            return s.LastIndexOf(c, startIndex);
        }
    }

    int FindPrev(string s, char c, int startIndex, int count = -1)
    {
        if (!reverse)
            startIndex--;
        else
            startIndex++;

        if (startIndex < 0 && !reverse)
            startIndex = s.Length + startIndex;

        if (startIndex < 0 || startIndex >= s.Length)
        {
            Debug.LogErrorFormat("startIndex({1}) shoul be in the interval [0,{0}[", s.Length, startIndex);
            return -1;
        }

        if (!reverse)
        {
            if (count >= 0)
                return s.LastIndexOf(c, startIndex, count);

            return s.LastIndexOf(c, startIndex);
        }
        else
        {
            if (count >= 0)
                return s.IndexOf(c, startIndex, count);

            return s.IndexOf(c, startIndex);
        }
    }
    
    void GenerateText(string text)
    {
        // Lower anchors set reverse and Middle anchors set middle. Upper anchors set neither.
        reverse = settings.textAnchor == TextAnchor.LowerCenter || settings.textAnchor == TextAnchor.LowerLeft || settings.textAnchor == TextAnchor.LowerRight;
        bool middle = settings.textAnchor == TextAnchor.MiddleCenter || settings.textAnchor == TextAnchor.MiddleLeft || settings.textAnchor == TextAnchor.MiddleRight;

        StringBuilder builder = new StringBuilder(text);

        int lastPos = -1;

        int iter = 0;
        addedNewLines.Clear();

        // A first layout of the unchanged text, which also becomes the output when fitting is
        // skipped.
        string textString = UpdateText(builder);
        if (string.IsNullOrEmpty(textString) || maxIterations <= 0)
        {
            modifiedText = string.Empty;
            return;
        }

        if (!middle)
        {
            char[] breakers = new char[]{' ', '\n'};
            
            int lastIndex = 0;
            builder = new StringBuilder();
            List<string> tags = new List<string>();
            string lastString = string.Empty;
            int lineCount = 1;
            int counter = 1;
            int stackIndex = 0;
            // Rebuilds the text from the start, appending one word at a time, each with its
            // trailing space or newline.
            while (lastIndex < text.Length)
            {
                // Each word and each restart cost one iteration; the budget of maxIterations per
                // character only guards against a loop that never ends.
                if (++iter > maxIterations * text.Length)
                    break;

                int nextBreak = text.IndexOfAny(breakers, lastIndex);

                string word;
                if (nextBreak == -1)
                    word = text.Substring(lastIndex);
                else
                    word = text.Substring(lastIndex, nextBreak - lastIndex + 1);

                // Tracks open rich-text tags: group 1 captures an opening tag's name, and a
                // closing tag removes the latest matching entry.
                MatchCollection newTags = Regex.Matches(word, @"\<(\w+)=?.*?\>");
                MatchCollection endTags = Regex.Matches(word, @"\</(.*?)\>");
                
                foreach(Match m in newTags)
                {
                    tags.Add(m.Groups[1].Value);
                }

                foreach(Match m in endTags)
                {
                    stackIndex = tags.LastIndexOf(m.Groups[1].Value);
                    if (stackIndex >= 0)
                        tags.RemoveAt(stackIndex);
                }
                
                builder.Append(word);
                // Closes the open tags in reverse order, so the partial string is well formed for
                // the generator. Example: open b then color appends </color></b>. stackIndex marks
                // where these tags start so they can be removed after the layout.
                if (tags.Count > 0)
                {
                    stackIndex = builder.Length;
                    for (int i = tags.Count - 1; i >= 0; i--)
                    {
                        builder.Append("</");
                        builder.Append(tags[i]);
                        builder.Append(">");
                    }
                }


                UpdateText(builder);
                if (tags.Count > 0)
                {
                    builder.Remove(stackIndex, builder.Length - stackIndex);
                }

                int brokenLine = FindBrokenLine(builder.ToString());
                bool reverseIteration = false;
                // A glyph sticks out on a line already placed, so the break character ending the
                // previous word becomes a newline and pushes the current word down.
                if (brokenLine <= lineCount - 1 && brokenLine >= 0)
                {
                    if (lastIndex > 0)
                        builder[lastIndex - 1] = '\n';
                    lastString = builder.ToString();
                    lineCount++;
                    if (reverse && lineCount > counter)
                        reverseIteration = true;
                }
                else if (lines.Count == lineCount)
                {
                    lastString += word;
                }
                else if (lines.Count > lineCount)
                {
                    // The generator wrapped on its own, so the character before the new last line
                    // becomes an explicit newline. For example, if the line starts at 42,
                    // character 41 is replaced.
                    UILineInfo line = lines[lines.Count - 1];
                    int lineBreak = line.startCharIdx - 1;

                    if (lineBreak >= 0)
                    {
                        builder[lineBreak] = '\n';
                        lineCount++;
                        if (reverse && lineCount > counter)
                            reverseIteration = true;
                    } 
                }
                else
                {
                    // Fewer lines than counted is logged as an error, and the word is kept as it
                    // is.
                    Debug.LogError("Oh no");
                    lastString += word;
                }

                // For a bottom anchor, the layout is restarted from the top, in the same column,
                // with a box exactly tall enough for the lines counted so far. Example: with line
                // height 20 and 3 lines, the box is (20 + 1) * 3 = 63.
                if (reverseIteration)
                {
                    float newHeight = (lines[lines.Count - 1].height + 1) * lineCount;
                    // The box only grows when more lines are needed than on the previous pass,
                    // because reverseIteration requires lineCount to exceed counter.
                    counter++;
                    // In TextAnchor order the Upper anchors are 0 to 2, so % 3 maps each Lower
                    // anchor to them. For example, LowerRight (8) becomes UpperRight (2).
                    settings.textAnchor = (TextAnchor)((int)settings.textAnchor % 3);
                    settings.generationExtents.y = newHeight;
                    lineCount = lastIndex > 0 ? 1 : lineCount - 1;
                    lastIndex = 0;
                    tags.Clear();
                    builder = new StringBuilder();
                }
                else
                {
                    // A negative nextBreak means the last word is done.
                    if (nextBreak < 0)
                        break;
                    lastIndex = nextBreak + 1;
                }
            }
            lastString = UpdateText(builder);

            // For bottom anchors that ended with fewer lines than passes, all vertices are lowered
            // 1 unit at a time until a glyph leaves the mask, then raised back one step. The text
            // drops as far as it can while still fitting. The search gives up after 52 tries, and
            // the shift exists only in vertices, not in modifiedText.
            if (counter > lines.Count && reverse)
            {
                int brokenLine = -1;
                int tries = 0;
                while (brokenLine == -1)
                {
                    int nVertices = vertices.Count - 4;
                    for (int y = 0; y < nVertices; y++)
                    {
                       
                        UIVertex v = vertices[y];
                        v.position.y += -1;
                        vertices[y] = v;
                    }
                        
                    brokenLine = FindBrokenLine(lastString);
                        
                    if (brokenLine >= 0)
                    {
                        for (int y = 0; y < nVertices; y++)
                        {
                       
                            UIVertex v = vertices[y];
                            v.position.y -= -1;
                            vertices[y] = v;
                        }
                    }
                    if (tries++ > 50)
                    {
                        Debug.LogError("wrong way");
                        break;
                    }
                }
            }
            modifiedText = lastString;
        }
        else
        {
            
            iter = 0;
            for (; iter < maxIterations; iter++)
            {
                // The first line, from the top, that has a glyph outside the mask. When there is
                // none, the current string is accepted.
                int brokenLineIndex = FindBrokenLine(textString);
                
                if (brokenLineIndex < 0)
                {
                    lastPos = -1;
                    modifiedText = textString;
                    break;
                }

                int lastBreak = 0;

                if (!reverse)
                {
                    // Two characters before the next line's start, or the end of the text for the
                    // last line.
                    lastBreak = brokenLineIndex < lines.Count - 1 ? lines[brokenLineIndex + 1].startCharIdx - 2 : text.Length - 1;
                }
                else
                {
                    lastBreak = brokenLineIndex >= 0 && brokenLineIndex < lines.Count ? lines[lines.Count - 1 - brokenLineIndex].startCharIdx : 0;
                }

                // try to fix any added lines
                if (lastPos == brokenLineIndex && addedNewLines.Count > 0)
                {
                    int lastIndex = addedNewLines[addedNewLines.Count - 1];
                    addedNewLines.RemoveAt(addedNewLines.Count - 1);
                    builder[lastIndex] = ' ';
                    lastBreak = lastIndex - 1;
                }

                int breakPosition = 0;
                if (!reverse)
                    breakPosition = textString.LastIndexOf(' ', lastBreak);
                else
                    breakPosition = textString.IndexOf(' ', lastBreak);

                // When no space is found, nothing changes and the next attempt sees the same line.
                if (breakPosition < textString.Length && breakPosition >= 0)
                {
                    builder[breakPosition] = '\n';
                    addedNewLines.Add(breakPosition);
                }

                lastPos = brokenLineIndex;
                textString = UpdateText(builder);
            }

            // Out of attempts, so the whole fit restarts from the original text one font size
            // smaller. Below minFontSize it stops and keeps the last attempt.
            if (iter >= maxIterations)
            {
                settings.fontSize--;
                if (settings.fontSize < minFontSize)
                {
                    Debug.LogWarning("Cant find a way to fit text: " + this.text);
                    modifiedText = textString;
                    return;
                }
                GenerateText(text);  
            }
        }

    }

    /// <summary>
    /// Goes through the vertices in order. The first one outside the mask that belongs to a visible
    /// character gives its line: the last line whose startCharIdx is at or before that character.
    /// It returns -1 when every glyph is inside.
    /// </summary>
    int FindBrokenLine(string text)
    {
        // Lines are always scanned from the top.
        bool reverse = false;

        int start = !reverse ? 0 : (vertices.Count - 4);
        int end   = !reverse ? (vertices.Count - 4) : 0;
        int step  = !reverse ? 1 : -1;


        for (int i = start; (!reverse) ? i < end : i >= 0; i += step)
        {
            if (!Inside(vertices[i].position))
            {
                int charIndex = i / 4;
                if (charIndex < text.Length && text[charIndex] != ' ' && text[charIndex] != '\n')
                {
                    for (int l = lines.Count - 1; l >=0; l--)
                    {
                        if (charIndex >= lines[l].startCharIdx)
                        {
                            return !reverse ? l : lines.Count - l - 1;
                        }
                    }
                    return !reverse ? lines.Count - 1 : 0;
                }
            }
        }       
        return -1;
    }

    /// <summary>
    /// Rebuilds the geometry, which runs OnPopulateMesh and a new fit.
    /// </summary>
    public void ForceUpdate()
    {
        UpdateGeometry();
    }

    /// <summary>
    /// Maps the point from this text's local space through world space into the mask's local space,
    /// so the mask can sit on another transform. Without a mask, every point counts as inside.
    /// </summary>
    public bool Inside(Vector2 point)
    {
        if (!mask)
            return true;
        Vector3 p = mask.rectTransform.InverseTransformPoint(this.rectTransform.TransformPoint(point));
        return mask.Inside(p);
    }
}
