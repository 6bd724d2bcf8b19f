using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Input;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Provides logic to generate friendly label values from certain English concepts.
/// </summary>
public class LabelGenerator : ILabelGenerator
{
    /// <summary>
    /// Caches a <see cref="Regex"/> to split an all lowercase or all uppercase word by its alpha-numeric characters.
    /// </summary>
    private static readonly Regex singleWordSplitExpression     = new(@"^(?:[a-z]+|[A-Z]+)$", RegexOptions.Compiled);

    /// <summary>
    /// Caches a <see cref="Regex"/> to split a camel or mixed case value by its alpha-numeric characters.
    /// </summary>
    private static readonly Regex camelCaseSplitExpression0     = new(@"((?<=[a-z0-9])(?:[A-Z])|(?<=[a-zA-Z])(?:[0-9]))", RegexOptions.Compiled);

    /// <summary>
    /// Caches a <see cref="Regex"/> to split a multi-word all uppercase value by its alpha-numeric characters.
    /// </summary>
    private static readonly Regex camelCaseSplitExpression1     = new(@"(?<=[A-Z]+)([A-Z])(?![A-Z]|$)", RegexOptions.Compiled);

    /// <summary>
    /// Caches a <see cref="Regex"/> to test for a valid key.
    /// </summary>
    private static readonly Regex validKeyExpression            = new(@"^[a-z0-9_-]+$", RegexOptions.Compiled | RegexOptions.IgnoreCase);

    /// <summary>
    /// Returns a label based on the command, if available.
    /// </summary>
    public virtual string? FromCommand(ICommand? command) => null;

    /// <summary>
    /// Returns a label for the specified key, if any.
    /// </summary>
    public virtual string? FromKey(string? key)
    {
        if (string.IsNullOrWhiteSpace(key))
            return null;
            
        if (!validKeyExpression.IsMatch(key))
            return key;

        // If more than one word, capitalize the first letter of each work and separate with a space
        var words = key.Split(new char[] { '-', '_' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length > 1)
            return string.Join(" ", words.Select(w => ToSentenceCase(w)));

        // Split the word into a sentence
        if (singleWordSplitExpression.IsMatch(key))
            return ToSentenceCase(key);

        // Capitalize first letter
        var result = ToUpperFirst(key) ?? string.Empty;

        // Insert separators between camel-cased words
        result = camelCaseSplitExpression0.Replace(result, " $1");

        // Insert separators between words within runs of uppercase letters
        result = string.Join(" ", result.Split(new char[] { ' ' }, 
                                               StringSplitOptions.RemoveEmptyEntries 
                                             | StringSplitOptions.None)
                                                .Select(w => camelCaseSplitExpression1.Replace(w?.Trim() ?? string.Empty, " $1")));

        return result;
    }

    /// <summary>
    /// Converts the first letter of a word to uppercase and the rest of the word to lowercase.
    /// </summary>
    private static string? ToSentenceCase(string? word)
    {
        int length = word?.Length ?? 0;
        return length switch
        {
            1 => word!.ToUpper(),
            > 1 => word![0].ToString().ToUpper() + word.Substring(1).ToLower(),
            _ => word,
        };
    }

    /// <summary>
    /// Converts first letter of a word to uppercase and leaves the rest of the word unchanged.
    /// </summary>
    private static string? ToUpperFirst(string? word)
    {
        int length = word?.Length ?? 0;
        return length switch
        {
            1 => word!.ToUpper(),
            > 1 => word![0].ToString().ToUpper() + word.Substring(1),
            _ => word,
        };
    }
}
