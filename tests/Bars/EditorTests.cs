/*
 * Checks the Format tab's combo boxes and find box through the driver. It covers picking from a
 * drop-down list, typing into an editable combo with completion, and committing text with Enter.
 * Each outcome is read back from the status text.
 */
using System.Linq;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.VisualTree;
using QuaneniaSoftware.UI.Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using Xunit;

namespace Tests.Bars;

/// <summary>The jobs of the combo boxes and the text box of the example.</summary>
public class EditorTests
{
    [AvaloniaFact]
    public void ComboBoxPicksAnItemFromItsListAndTheSelectionReachesTheExample()
    {
        var driver = new RibbonViewDriver();
        driver.Select("FormatTab");
        var combo = driver.Named<BarComboBox>("SizeCombo");

        driver.Click(combo);
        Assert.True(combo.IsPopupOpen);
        // The list is reached through the drop-down button's realized containers, whose single
        // menu gallery holds the entries as gallery items.
        var list = combo.GetVisualDescendants().OfType<BarComboBoxDropDownButton>().Single().GetRealizedContainers().OfType<BarMenuGallery>().Single();
        driver.Click(list.GetRealizedContainers().OfType<BarGalleryItem>().Single(i => (string)i.Content! == "14"));

        Assert.False(combo.IsPopupOpen);
        Assert.Equal("14", combo.SelectedItem);
        Assert.Equal("14", combo.Text);
        Assert.Equal("Ribbon: Font size: 14.", driver.Status);
    }

    [AvaloniaFact]
    public void EditableComboBoxCompletesTypedTextWithTheFirstMatchAndEnterCommitsIt()
    {
        var driver = new RibbonViewDriver();
        driver.Select("FormatTab");
        var combo = driver.Named<BarComboBox>("FontCombo");
        var textBox = combo.GetVisualDescendants().OfType<EmbeddedTextBox>().Single();
        textBox.Focus();

        // Case does not matter; the first item that starts with the text completes it, the completion selected
        driver.Type("ca");
        // After "ca" the text keeps the typed letters and appends the rest of the first match,
        // giving "calibri". The appended "libri" stays selected so the next keystroke replaces it.
        Assert.Equal("calibri", combo.Text);
        Assert.Equal("libri", textBox.SelectedText);
        // Typing "m" replaces the selected tail, leaving "cam", whose first match is now Cambria.
        driver.Type("m");
        Assert.Equal("cambria", combo.Text);
        Assert.Equal("bria", textBox.SelectedText);

        // Enter commits the matched item with its own casing, so both SelectedItem and Text become
        // "Cambria".
        driver.Key(Key.Enter);
        Assert.Equal("Cambria", combo.SelectedItem);
        Assert.Equal("Cambria", combo.Text);
        Assert.Equal("Ribbon: Font: Cambria.", driver.Status);
    }

    [AvaloniaFact]
    public void TextBoxRunsItsCommandWithTheTextOnEnter()
    {
        var driver = new RibbonViewDriver();
        driver.Select("FormatTab");
        var box = driver.Named<BarTextBox>("FindBox");
        box.Focus();

        driver.Type("needle");
        // Typing alone leaves the status as it was; only Enter runs the command with the text.
        Assert.Equal("Ribbon: ready.", driver.Status);
        driver.Key(Key.Enter);
        Assert.Equal("Ribbon: Find \"needle\".", driver.Status);
    }
}
