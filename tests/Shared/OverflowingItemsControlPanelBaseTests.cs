using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
using Xunit;

namespace Tests.Shared;

public class OverflowingItemsControlPanelBaseTests
{
    private sealed class OverflowingList : ItemsControl, IOverflowingItemsControl
    {
        protected override System.Type StyleKeyOverride => typeof(ItemsControl);
        public bool CanOverflow => true;
        public Panel? OverflowPanel { get; } = new StackPanel();
    }

    /// <summary>Lays the items out in a row; the ones that do not fit go to the overflow panel.</summary>
    private sealed class RowPanel : OverflowingItemsControlPanelBase
    {
        protected override Size MeasureOverride(Size availableSize)
        {
            RealizeAllContainers();
            double width = 0;
            int inline = 0, overflowed = 0;
            foreach (var child in GetRealizedContainers()!)
            {
                child.Measure(Size.Infinity);
                if (width + child.DesiredSize.Width <= availableSize.Width)
                {
                    MoveChildToThisPanel(inline++, child);
                    width += child.DesiredSize.Width;
                }
                else
                    MoveChildToOverflowPanel(overflowed++, child);
            }
            SetOverflowedItemCount(ItemsControl!, overflowed);
            return new Size(width, 20);
        }

        protected override IInputElement? GetControl(NavigationDirection direction, IInputElement? from, bool wrap) => null;
    }

    [AvaloniaFact]
    public void ItemsThatDoNotFitMoveToTheOverflowPanelAndBack()
    {
        var list = new OverflowingList { ItemsPanel = new FuncTemplate<Panel?>(() => new RowPanel()) };
        for (var i = 0; i < 5; i++)
            list.Items.Add(new Border { Width = 40, Height = 20 });
        var window = new Window { Width = 100, Height = 50, Content = list };
        window.Show();

        var panel = (Panel)list.ItemsPanelRoot!;
        Assert.Equal(2, panel.Children.Count);
        Assert.Equal(3, list.OverflowPanel!.Children.Count);
        Assert.Equal(3, list.GetValue(OverflowingItemsControlPanelBase.OverflowedItemCountProperty));

        window.Width = 300;
        window.UpdateLayout();
        Assert.Equal(5, panel.Children.Count);
        Assert.Empty(list.OverflowPanel.Children);
        Assert.Equal(0, list.GetValue(OverflowingItemsControlPanelBase.OverflowedItemCountProperty));
    }
}
