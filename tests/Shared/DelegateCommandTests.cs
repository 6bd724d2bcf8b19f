/*
 * Checks that DelegateCommand follows its predicate, runs its action and raises CanExecuteChanged
 * on request.
 */
using QuaneniaSoftware.UI.Avalonia.Input;
using Xunit;

namespace Tests.Shared;

public class DelegateCommandTests
{
    [Fact]
    public void CanExecuteFollowsThePredicateAndChangesAreRaised()
    {
        string? executed = null;
        var command = new DelegateCommand<string?>(p => executed = p, p => p is not null);
        var raised = 0;
        command.CanExecuteChanged += (_, _) => raised++;

        Assert.False(command.CanExecute(null));
        Assert.True(command.CanExecute("x"));
        command.Execute("x");
        Assert.Equal("x", executed);
        command.RaiseCanExecuteChanged();
        Assert.Equal(1, raised);

        // Without a predicate the command can always execute.
        Assert.True(new DelegateCommand<object?>(_ => { }).CanExecute(null));
    }
}
