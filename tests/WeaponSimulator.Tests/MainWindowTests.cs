using System;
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
}
