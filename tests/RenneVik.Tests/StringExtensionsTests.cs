/*
 * Pins down the string extension methods: the Is… checks, cuts by plain, HTML and double-width
 * length, HTML encoding and clearing, URI query parsing and ToNew. Each case pairs a literal input
 * with its exact expected output, so a change to any rule shows up as one failing assertion.
 */
namespace RenneVik.Tests;

public class StringExtensionsTests
{
    [Fact]
    public void ChecksTellWhatAStringHolds()
    {
        Assert.True("123".IsNumeric());
        // IsNumeric accepts unsigned digits only. A leading minus needs the OfSign form.
        Assert.False("-12".IsNumeric());
        Assert.True("-12".IsNumericOfSign());
        Assert.True("1.5".IsDecimal());
        // A trailing dot with no digits after it is not a decimal.
        Assert.False("1.".IsDecimal());
        Assert.True("-1.5".IsDecimalOfSign());
        Assert.True("ABC".IsUppercase());
        Assert.False("AbC".IsUppercase());
        Assert.True("abc".IsLowercase());
        Assert.True("a中b".IsHasChinese());
        Assert.False("abc".IsHasChinese());
        Assert.True("a.b@mail.com".IsEmail());
        // The domain part has no dot, so it is not an email.
        Assert.False("a@b".IsEmail());
        Assert.True("https://www.example.com/a?b=1".IsURL());
        // Text without a scheme is not a URL, even with a www prefix.
        Assert.False("www.example.com".IsURL());
        Assert.True("010-12345678".IsPhone());
        Assert.True(Guid.NewGuid().ToString().IsGuid());
        Assert.False("not-a-guid".IsGuid());
        Assert.True("QUJD".IsBase64String());
        Assert.False("!!".IsBase64String());
        // Padding with = is accepted. A space or ! makes the text fail.
        Assert.True("aGVsbG8=".IsBase64String());
        Assert.False("hello world!".IsBase64String());
        Assert.True("plain".IsSafeSqlString());
        Assert.False("a';drop".IsSafeSqlString());
        Assert.True("Tom".IsSafeUserInfoString());
        Assert.False("Guest1".IsSafeUserInfoString());
        Assert.True("192.168.1.10".IsIPAddress());
        Assert.False("256.1.1.1".IsIPAddress());
        Assert.True("192.168.*.*".IsIPSect());
        Assert.True("/var/www/a.txt".IsMapPath());
        // Only forward-slash paths count as map paths. A backslash path fails.
        Assert.False(@"dir\file.txt".IsMapPath());
        // Surrounding spaces are ignored before the bracket check. Arrays count as JSON as well as
        // objects, and empty input never does.
        Assert.True(" {\"a\":1} ".IsJson());
        Assert.True("[1,2]".IsJson());
        Assert.False("{a".IsJson());
        Assert.False("".IsJson());
    }

    [Fact]
    public void LeftRightAndMiddleCutTrimmedText()
    {
        // Left trims before cutting, so the two leading spaces do not count toward the 5.
        Assert.Equal("hello", "  hello world ".Left(5));
        Assert.Equal("rld", "hello world".Right(3));
        // Middle(4) keeps 2 characters from each end and joins them with "...". A string no longer
        // than 4 comes back whole.
        Assert.Equal("ab...ij", "abcdefghij".Middle(4));
        Assert.Equal("abc", "abc".Middle(4));
        // Null input returns null rather than throwing.
        Assert.Null(((string)null).Left(2));

        // Tags are stripped before counting, so <b> takes none of the 5.
        Assert.Equal("hello", "<b>hello</b> world".LeftByHtml(5));
        Assert.Equal("world", "<b>hello</b> world".RightByHtml(5));
        Assert.Equal("he...ld", "<p>hello world</p>".MiddleByHtml(4));
        // LeftByHtmls adds "..." when text was cut off.
        Assert.Equal("hello...", "hello world".LeftByHtmls(5));
        Assert.Equal(string.Empty, "".LeftByHtml(5));
    }

    [Fact]
    public void DoubletAndChineseFormsCountWideCharactersTwice()
    {
        // Wide characters count 2: 中 2 + 文 2 + a 1 = 5, so b would pass the limit.
        Assert.Equal("中文a", "中文abc".LeftOfDoublet(5));
        Assert.Equal("中文a...", "中文abc".LeftOfDoublet(5, true));
        // Counting from the end: 中 2 + c 1 = 3.
        Assert.Equal("c中", "abc中".RightOfDoublet(3));
        Assert.Equal("...c中", "abc中".RightOfDoublet(3, true));
        Assert.Equal(7, "中文abc".LengthOfDoublet());
        Assert.Equal("ab...ij", "abcdefghij".MiddleOfDoublet(4));
        // Width 4 gives 2 at each end, which is one wide character on each side.
        Assert.Equal("中...文", "中文中文中文".MiddleOfDoublet(4));
        Assert.Equal("a...c", "abc".MiddleOfDoublet(2));
        // " ab " trims to "ab", width 2, within 4, so it is returned whole.
        Assert.Equal("ab", " ab ".MiddleOfDoublet(4));

        // The Chinese forms count the same way: 中 2 + a 1 = 3.
        Assert.Equal("中a", "中abc".LeftOfChinese(3));
        Assert.Equal("b文", "ab文".RightOfChinese(3));
        Assert.Equal("...文", "ab文".RightOfChinese(2, true));
        Assert.Equal("a...d", "abc中d".MiddleOfChinese(3));
        Assert.Equal(4, "中ab".LengthOfChinese());
        Assert.Equal(0, "".LengthOfChinese());
    }

    [Fact]
    public void HtmlIsEncodedAndCleared()
    {
        Assert.Equal("&lt;a&gt;", "<a>".HtmlEncode());
        // Tags go, and a script element loses its content too. Entities such as &amp; stay
        // encoded.
        Assert.Equal("a &amp; b", "<p>a &amp; b</p><script>alert(1)</script>".ClearHtml());
        Assert.Equal("x", " <!-- note -->x ".ClearHtml());
        Assert.Equal("ab", "<p>a</p><script>\nvar x = 1;\n</script>b".ClearHtml());
    }

    [Fact]
    public void QueryStringReadsDecodedPairs()
    {
        // The query below has a key in upper case, a percent-encoded value and a key with no
        // value.
        var query = new Uri("http://localhost/a?a=1&B=%E4%B8%AD&c").QueryString();

        Assert.Equal("1", query["a"]);
        // The pair written as B is found with a lower-case b, and the value is decoded from UTF-8
        // percent escapes.
        Assert.Equal("中", query["b"]);
        // A key with no = sign maps to null.
        Assert.Null(query["c"]);
        // The pair is split at the first = only, so the value keeps its trailing = signs.
        Assert.Equal("YWJj==", new Uri("http://localhost/a?sig=YWJj==&a=1").QueryString()["sig"]);
    }

    /// <summary>
    /// ToNew adds one to the trailing number and keeps its zero-padded width (009→010). It lets the
    /// number grow when every digit rolls over (99→100), appends 1 when there is no number, and
    /// gives an empty string for blank input.
    /// </summary>
    [Theory]
    [InlineData("A009", "A010")]
    [InlineData("NO-99", "NO-100")]
    [InlineData("99", "100")]
    [InlineData("ABC", "ABC1")]
    [InlineData(" ", "")]
    public void ToNewStepsTheNumberOn(string number, string next)
    {
        Assert.Equal(next, number.ToNew());
    }
}
