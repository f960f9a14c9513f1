/*
 * Checks that an activated ladder stays extended through 30 seconds of 0.02-second frames, past
 * the 20 seconds after which ExtensionLadderItem.Update would retract it.
 */
using UnityEngine;
using Xunit;

public class LadderTests : ShipTest
{
    [Fact]
    public void AnExtendedLadderNeverRetracts()
    {
        ExtensionLadderItem ladder = new GameObject("Ladder").AddComponent<ExtensionLadderItem>();
        ladder.ItemActivate(true);
        Frames(30);
        Assert.True(ladder.ladderActivated);
    }
}
