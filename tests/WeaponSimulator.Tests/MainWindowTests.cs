using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

public class MainWindowTests : WindowTest
{
    [Fact]
    public void Start_lists_the_database_sorted_by_type_without_excluded_types()
    {
        Open();
        string[] rows = File.ReadAllLines("Stats.csv").Skip(1).Where(r => !r.Contains(",Galaxy Left Weapon,")).ToArray();
        string[] items = Get<ListBox>("lb").Items.Cast<string>().ToArray();
        Assert.Equal(rows.Select(r => r.Split(',')[3] + "   " + r.Split(',')[1]).OrderBy(i => i), items.OrderBy(i => i));
        string[] types = items.Select(i => i.Substring(0, i.IndexOf("   "))).ToArray();
        Assert.Equal(types.OrderBy(t => t), types);
        Assert.Contains("Name: " + items[0].Substring(items[0].IndexOf("   ") + 3) + "\n", Stats);
    }

    [Fact]
    public void Choosing_a_weapon_shows_its_stats_resets_the_burst_and_clears_the_attachments()
    {
        Open();
        Choose("FA1 Barrage");
        Assert.True(Get<CheckBox>("chk_Slugs").Visible);
        Assert.False(Get<CheckBox>("chk_SPA").Visible || Get<CheckBox>("chk_HVA").Visible);
        Get<CheckBox>("chk_Slugs").Checked = true;
        Click("Fire Fixed Burst");
        Choose("TAS-16 Blackjack");
        Assert.False(Get<CheckBox>("chk_Slugs").Checked);
        Assert.Contains("Name: TAS-16 Blackjack\n", Stats);
        Assert.Contains("Pellets: 6 / Pellet Spread: 3\n", Stats);
        Assert.Contains("Burst length: 0\n", Session);
        Choose("Gauss Rifle");
        Assert.False(Get<CheckBox>("chk_Slugs").Visible);
        Assert.True(Get<CheckBox>("chk_SPA").Visible && Get<CheckBox>("chk_HVA").Visible);
        Get<CheckBox>("chk_FG").Checked = true;
        Assert.Equal("Forward Grip\n", Pattern().Attachments);
        Choose("T1 Cycler");
        Assert.False(Get<CheckBox>("chk_FG").Checked);
        Assert.Contains("Horizontal Recoil: 0,15 - 0,225\n", Stats);
    }

    [Fact]
    public void Bullet_hits_paint_after_Slug_Ammunition_is_unticked()
    {
        Open();
        Choose("FA1 Barrage");
        Get<CheckBox>("chk_Draw_Bullet_Hits").Checked = true;
        Get<CheckBox>("chk_Slugs").Checked = true;
        Click("Fire Fixed Burst");
        Get<CheckBox>("chk_Slugs").Checked = false;
        Assert.True(CountPixels(Color.Red) > 0);
    }
}
