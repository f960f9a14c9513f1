/*
 * Drives the terminal's loan command by typing lines and submitting them, then compares the shown
 * text, the group credits and the profit quota with their values before the test.
 */
using Xunit;

public class LoanTests : ShipTest
{
    private static string Type(string line)
    {
        Ship.terminal.inputFieldText.text = line;
        Ship.terminal.OnSubmit();
        return Ship.terminal.inputFieldText.text;
    }

    [Fact]
    public void AConfirmedLoanAddsToTheCreditsAndWithInterestToTheQuota()
    {
        int credits = Ship.terminal.groupCredits, quota = TimeOfDay.Instance.profitQuota;
        Assert.Equal("Are you sure?", Type("loan 100"));
        Type("confirm");
        // Borrowing 100 adds 100 to the credits and 120 to the quota, so 20 of interest is owed on
        // top.
        Assert.Equal((credits + 100, quota + 120), (Ship.terminal.groupCredits, TimeOfDay.Instance.profitQuota));
    }

    [Fact]
    public void HelpDenyingAndAnUnparsableAmountChangeNothing()
    {
        int credits = Ship.terminal.groupCredits, quota = TimeOfDay.Instance.profitQuota;
        Assert.StartsWith("Finance help:", Type("loan"));
        Type("loan 100");
        Assert.Equal("Loan cancelled. \n", Type("deny"));
        // 99999999999 is past int's 2147483647, so the line stays as typed and no node is shown.
        Assert.Equal("loan 99999999999", Type("loan 99999999999"));
        Assert.Equal((credits, quota), (Ship.terminal.groupCredits, TimeOfDay.Instance.profitQuota));
    }
}
