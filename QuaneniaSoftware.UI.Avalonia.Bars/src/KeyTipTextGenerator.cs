using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Provides logic to generate specific text used for a key tip.
/// </summary>
public class KeyTipTextGenerator : IKeyTipTextGenerator
{
    /// <summary>
    /// Caches a <see cref="Regex"/> for a word that starts with a lowercase letter.
    /// </summary>
    private static readonly Regex wordStartsWithLowercaseExpression     = new(@"\b(\p{Ll})", RegexOptions.Compiled);

    /// <summary>
    /// Caches a <see cref="Regex"/> for a word that starts with a letter that has no case.
    /// </summary>
    private static readonly Regex wordStartsWithOtherLetterExpression   = new(@"\b(\p{Lo})", RegexOptions.Compiled);
    
    /// <summary>
    /// Caches a <see cref="Regex"/> for a word that starts with an uppercase letter or number.
    /// </summary>
    private static readonly Regex wordStartsWithUppercaseNumberExpression     = new(@"\b([\p{Lu}\d])", RegexOptions.Compiled);
    
    /// <summary>
    /// Caches a <see cref="Regex"/> for a phrase that starts with a number.
    /// </summary>
    private static readonly Regex phraseStartsWithNumberExpression      = new(@"^(\d{1,2})\b", RegexOptions.Compiled);

    /// <summary>
    /// Caches a <see cref="Regex"/> for a word that starts with a lowercase letter and has trailing characters.
    /// </summary>
    private static readonly Regex longWordStartsWithLowercaseExpression                = new(@"\b(\p{Ll})(?=\w{2,})", RegexOptions.Compiled);
    
    /// <summary>
    /// Caches a <see cref="Regex"/> for a word that starts with an uppercase letter and has trailing characters.
    /// </summary>
    private static readonly Regex longWordStartsWithUppercaseLetterExpression          = new(@"\b([\p{Lu}\d])(?=\w{2,})", RegexOptions.Compiled);

    /// <summary>
    /// Returns a key tip for the specified label based on convention.
    /// </summary>
    public virtual string? FromLabel(string? label)
    {
        if (string.IsNullOrWhiteSpace(label))
            return null;
            
        // Get one or more characters from a label following conventions
        foreach (var expression in GetSearchExpressions())
        {
            var match = expression.Match(label);
            if (match?.Success ?? false)
                return match.Groups[1].Value.ToUpper();
        }

        return null;
    }

    /// <summary>
    /// Returns a <see cref="Regex"/> enumerable instance to use for search.
    /// </summary>
    private static IEnumerable<Regex> GetSearchExpressions()
    {
        yield return phraseStartsWithNumberExpression;
        yield return longWordStartsWithUppercaseLetterExpression;
        yield return longWordStartsWithLowercaseExpression;
        yield return wordStartsWithUppercaseNumberExpression;
        yield return wordStartsWithLowercaseExpression;
        yield return wordStartsWithOtherLetterExpression;
    }
}
