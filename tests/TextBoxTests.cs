/*
 * Tests a text box that wraps its text inside a polygon mask: each drawn glyph must lie inside the
 * outline, only spaces may become line breaks, and each line must sit at the anchor's column. Also
 * covers plain layout without a mask and the mask's point test and gizmo outline.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TextBoxTests : SceneTest
{
    const string text = "The outpost walls are holding but the drones keep coming from the north and the east, so send every division you have left.";

    [Theory]
    [InlineData(TextAnchor.UpperCenter, 1f)]
    [InlineData(TextAnchor.MiddleCenter, 0.5f)]
    [InlineData(TextAnchor.LowerCenter, 0f)]
    [InlineData(TextAnchor.LowerLeft, 0f)]
    public void EveryGlyphStaysInsideTheMask(TextAnchor anchor, float pivot)
    {
        Run("");
        TextBox box = root.GetComponentInChildren<TextBox>();
        box.alignment = anchor;
        box.rectTransform.pivot = new Vector2(0.5f, pivot);
        // Puts the pivot at y 80, 0 or -80 for pivots 1, 0.5 and 0, which are the top, middle and
        // bottom of the mask's span.
        box.rectTransform.localPosition = new Vector3(0, 160 * pivot - 80, 0);
        // The right edge slants from x 120 at the bottom to 50 at the top, so lines must get
        // shorter toward the top.
        box.mask.points = new[] { new Vector2(-121, -80), new Vector2(120, -80), new Vector2(50, 80), new Vector2(-121, 80) };
        Run(null, "set TextBox " + text, "show");
        // Quads whose left and right x match are spaces or the final caret quad, so the rest are
        // glyphs, one per non-space character.
        var glyphs = box.mesh.vertices.Chunk(4).Where(q => q[0].position.x != q[1].position.x).ToList();
        Assert.Equal(text.Count(c => c != ' '), glyphs.Count);
        Assert.All(glyphs.SelectMany(q => q), v => Assert.True(box.Inside(v.position)));
        Assert.Equal(text, box.modifiedText.Replace('\n', ' '));
        Assert.Contains('\n', box.modifiedText);
        float column = Text.GetTextAnchorPivot(anchor).x;
        Rect rect = box.rectTransform.rect;
        // For a centred anchor the line's midpoint must match the rect's centre, and for LowerLeft
        // its left end must match xMin, to one decimal place.
        Assert.All(glyphs.GroupBy(q => q[0].position.y), line => Assert.Equal(Mathf.Lerp(rect.xMin, rect.xMax, column), Mathf.Lerp(line.Min(q => q[0].position.x), line.Max(q => q[1].position.x), column), 1));
    }

    [Fact]
    public void WithoutAMaskItLaysOutAsPlainText()
    {
        Run("");
        root.GetComponentInChildren<TextBox>().mask = null;
        Assert.Equal("TextBox: Commander, the drop ships have\n  | landed and the hive is waking\n  | below the mining outpost.\n", Run(null, "set TextBox x", "set TextBox Commander, the drop ships have landed and the hive is waking below the mining outpost.", "show TextBox"));
    }

    [Fact]
    public void InsideFollowsAConcaveOutline()
    {
        Run("");
        PolygonMask mask = root.GetComponentInChildren<PolygonMask>();
        mask.points = new[] { new Vector2(0, 0), new Vector2(100, 0), new Vector2(100, 30), new Vector2(30, 30), new Vector2(30, 100), new Vector2(0, 100) };
        Assert.True(mask.Inside(new Vector2(10, 10)));
        Assert.True(mask.Inside(new Vector2(90, 10)));
        Assert.True(mask.Inside(new Vector2(10, 90)));
        Assert.False(mask.Inside(new Vector2(60, 60)));
        Assert.False(mask.Inside(new Vector2(-10, 10)));
        string drawn = Run(null, "send Mask OnDrawGizmosSelected");
        Assert.Equal(6, drawn.Split('\n').Count(l => l.Contains("line")));
        Assert.EndsWith("line (0.0, 100.0, 0.0) to (0.0, 0.0, 0.0)\n", drawn);
    }
}
