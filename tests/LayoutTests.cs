// Rules of the page layout (BBMasterLayout in the example's GamePage): line breaks, hyphenation,
// alignment, page breaks and page counts in portrait and landscape. Words are 12 units a letter.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;
using static World;

public class LayoutTests
{
	static List<BBMultiPassLayoutLine> Lines() => Object.FindObjectsOfType<BBMultiPassLayoutLine>().Where(l => l.hasAtLeastOneWord)
		.OrderBy(l => l.transform.localPosition.x).ThenByDescending(l => l.transform.localPosition.y).ToList();

	static List<Transform> Words(BBMultiPassLayoutLine line) => line.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).OrderBy(t => t.localPosition.x).ToList();

	/// Each line as "first word's x|words|right edge".
	static string[] Layout() => Lines().Select(l => {
		List<Transform> w = Words(l);
		return w[0].localPosition.x + "|" + string.Join(" ", w.Select(t => t.GetComponent<TextMesh>().text)) + "|" +
			Mathf.Round(w.Last().localPosition.x + w.Last().GetComponent<BBLayoutItem>().relativeWordWidth());
	}).ToArray();

	/// Lines on each page, pages in order.
	static string Pages() => string.Join(" ", Lines().GroupBy(l => l.transform.localPosition.x).Select(g => g.Count()));

	static string A(char c, int n) => string.Join(" ", Enumerable.Repeat(new string(c, 10), n));

	[Fact]
	public void LinesBreakHyphenateAndAlign()
	{
		Page(20);
		Assert.Equal(new[] {
			"30|" + A('a', 4) + " extra-|645",
			"0|ordinarily " + A('b', 3) + " wxyz someth-|645",
			"0|ing " + A('c', 4) + " abcdef-|645",
			"0|ghijkl " + A('d', 4) + "|645",
			"0|shorter " + A('e', 4) + " well-|645",
			"0|known|60",
			"243|Centered words|402",
			"0|" + A('a', 5) + "|631",
			"0|aaaaaaaaaa|120" }, Layout());
	}

	[Fact]
	public void PageBreaksAndPageCountsInPortrait()
	{
		BBMasterLayout master = Page(21);
		Assert.Equal("18 16", Pages());
		Assert.Equal(2, master.pageCount);

		// An optional page break is taken only when the text overflows a page.
		master.linkActionTo(22);
		EngineHost.Advance(1);
		Assert.Equal("10 10", Pages());
		Assert.StartsWith("qqqqqqqqqq", Words(Lines()[10])[0].GetComponent<TextMesh>().text);
		master.linkActionTo(23);
		EngineHost.Advance(1);
		Assert.Equal("2", Pages());
		Assert.Equal(1, master.pageCount);
	}

	[Fact]
	public async Task ImagesAndConfigTextsFitTheirLimits()
	{
		// 560x450 against the portrait limits 600x400: the height sets the scale.
		Page(10);
		BBInlineImage map = Object.FindObjectsOfType<BBInlineImage>().Single(i => i.imageName == "map");
		Assert.Equal("498 400", Mathf.Round(map.finalWidth) + " " + Mathf.Round(map.finalHeight));

		// A text too wide at any size shrinks by halves from 1.2 and stops short of nothing.
		GameObject caption = new GameObject("Caption");
		caption.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
		caption.AddComponent<TextMesh>().font = new Font("Serif");
		BBConfigTextMesh text = caption.AddComponent<BBConfigTextMesh>();
		text.configKey = "main menu new game";
		text.maxWidth = 1;
		await Task.Run(() => EngineHost.Advance(0.1f)).WaitAsync(System.TimeSpan.FromSeconds(10));
		Assert.Equal(0.2f, caption.transform.localScale.x, 3);
	}

	[Fact]
	public void LandscapeSpreadsTwoPagesAndFillsAnOddOne()
	{
		BBMasterLayout master = Page(21, 1024, 768);
		Assert.Equal("13 13 13 13 5", Pages());
		Assert.Equal(3, master.pageCount);
		Assert.True(BBLinePool.instance.placeholderPage.activeSelf);
	}
}
