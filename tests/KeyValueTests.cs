/*
 * Checks the three key-value stores without a running game. StateProvider keeps floats, strings
 * and bools apart under the same key, while the bool-only and float-only providers also answer
 * ContainsKey.
 */
using Xunit;

public class KeyValueTests
{
    [Fact]
    public void StoresOverwritesAndReadsBackEachKindApart()
    {
        var state = new StateProvider();
        state.SetFloat("speed", 1f);
        // A second set of a key keeps the last value, and writing a string or bool under the same
        // name leaves the float at 2.
        state.SetFloat("speed", 2f);
        state.SetString("speed", "fast");
        state.SetBool("speed", true);
        Assert.True(state.GetFloat("speed", out float f) && f == 2f);
        Assert.True(state.GetString("speed", out string s) && s == "fast");
        Assert.True(state.GetBool("speed", out bool b) && b);
        Assert.False(state.GetFloat("missing", out f));
        Assert.False(state.GetString("missing", out s));
        // A failed string lookup leaves its out value null.
        Assert.Null(s);

        var bools = new BoolStateProvider();
        bools.SetBool("door", false);
        bools.SetBool("door", true);
        Assert.True(bools.GetBool("door", out b) && b && bools.ContainsKey("door"));
        Assert.False(bools.GetBool("window", out b) || b || bools.ContainsKey("window"));

        var floats = new FloatStateProvider();
        floats.SetFloat("hp", 3f);
        floats.SetFloat("hp", 4f);
        Assert.True(floats.GetFloat("hp", out f) && f == 4f && floats.ContainsKey("hp"));
        Assert.False(floats.GetFloat("mp", out f) || floats.ContainsKey("mp"));
    }
}
