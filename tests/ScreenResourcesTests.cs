/*
 * Checks lookups of embedded resources by path: case-insensitive, with slashes or backslashes, and
 * with each read form returning the same text. It also checks what a missing path does.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xunit;
using Res = ScreenResources.Resources;

namespace Tests;

public class ScreenResourcesTests
{
    [Fact]
    public async Task ReadsAnEmbeddedResourceByPath()
    {
        // Resource names are stored with dots in place of path separators.
        Assert.Contains("Texts.Welcome.txt", Res.ContainedResources);
        Assert.Equal("Texts.Welcome.txt", Assert.Single(Res.GetResourceEntries("texts/")));
        // A leading separator and backslashes are accepted, just as forward slashes and a
        // different case are.
        var text = Res.GetString(@"\Texts\Welcome.txt");
        Assert.StartsWith("Welcome.", text);
        Assert.Equal(text, await Res.GetStringAsync("texts/welcome.txt")!);
        Assert.Equal(text, System.Text.Encoding.UTF8.GetString(Res.GetBytes("Texts/Welcome.txt")!));
        using var stream = Res.GetStream("Texts/Welcome.txt");
        Assert.True(stream!.Length > 0);
    }

    [Fact]
    public void APathThatIsNotThereThrowsOrGivesNull()
    {
        // A missing path throws unless throwIfNotFound is false, in which case GetBytes returns
        // null.
        Assert.Throws<Exception>(() => Res.GetStream("Texts/Missing.txt"));
        Assert.Throws<Exception>(() => Res.GetString("Texts/Missing.txt"));
        Assert.Null(Res.GetBytes("Texts/Missing.txt", throwIfNotFound: false));
        Assert.Empty(Res.GetResourceEntries("Nothing/"));
    }
}
