using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    // J1, J3, J6: the version check passes, the stored visitor account logs in, the hall shows the player.
    [Fact]
    public void StoredAccountLogsInToTheHall()
    {
        using (Harness h = new Harness())
        {
            Assert.StartsWith(Harness.Hex("xxp-30000010001", 36), h.Sent("1_1"));
            Assert.True(h.Shown("UI Root/UIHall"));
            Assert.False(h.Shown("UI Root/UILogin"));
            string hall = h.Do("show UI Root/UIHall");
            Assert.Contains("玩家10001", hall);
            Assert.Contains("10001", hall);
            Assert.Empty(h.Errors);
        }
    }
}
