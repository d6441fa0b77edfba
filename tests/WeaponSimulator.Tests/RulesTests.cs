/*
 * Checks how the window reads its database and models firing. The first test writes a three-row
 * Stats.csv into the test folder before Open to cover special cells and type exclusion. The other
 * tests use the copied shipped database for recoil, bloom and magazine checks.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

// The rules the jobs rest on: the database's special cells, the firing model and the magazine rules
public class RulesTests : WindowTest
{
    [Fact]
    public void ParseFile_reads_empty_refire_time_dash_equip_time_NaN_reload_empty_velocity_and_pellet_spread()
    {
        // The first line is a header; Spiker carries the empty, dash and NaN cells, Lasher fills
        // those cells, and Bulldog's Heavy Gun type is expected to be left out of the list.
        File.WriteAllLines("Stats.csv", new[] {
            "01.01.2020,Name",
            "1,Spiker,VS,Pistol,112,15,90,40,1,,2,,,-,15,120,NaN,1600,1,0.1,0.1,1.5,1,2,7,1.5,0.1,0.1,0.5,0.5,0,0,0.8,0.2,0.1,0.5,1,18,Charge,",
            "2,Lasher,VS,Lasher,112,15,90,40,0.5,100,1,,,0.5,15,120,2000,1600,1,0.1,0.1,1.5,1,2,7,1.5,0.1,0.1,0.5,0.5,0,0,0.8,0.2,0.1,0.5,1,18,Auto,",
            "3,Bulldog,NC,Heavy Gun,112,15,90,40,0.5,100,1,,,0.5,15,120,2000,1600,1,0.1,0.1,1.5,1,2,7,1.5,0.1,0.1,0.5,0.5,0,0,0.8,0.2,0.1,0.5,1,18,Auto," });
        Open();
        Assert.Equal(new[] { "Lasher   Lasher", "Pistol   Spiker" }, Get<ListBox>("lb").Items.Cast<string>().OrderBy(i => i));
        Choose("Spiker");
        // Lasher's 100, where Spiker's cell is empty, gives a rate of 600, i.e. 60000 / 100,
        // against Spiker's 60.
        Assert.Contains("Pellets: 2 / Pellet Spread: 0\nHeadshot Damage Multiplier: 2x\nRate of Fire: 60\nProjectile Velocity: 325 m/s \n", Stats);
        // 1600 reads as 1,6 s, and the NaN cell as 0,001 s.
        Assert.Contains("Reload Time: 1,6 s / 0,001 s \n", Stats);
        Choose("Lasher");
        Assert.Contains("Headshot Damage Multiplier: 1,5x\nRate of Fire: 600\nProjectile Velocity: 1 m/s \n", Stats);
    }

    [Fact]
    public void Fire_applies_the_first_shot_multiplier_turns_back_at_the_tolerance_and_can_ignore_vertical_recoil()
    {
        Open();
        Choose("Spiker"); // vertical recoil 0.8, first shot 1x, horizontal 0.1 - 0.2, tolerance 0.5
        Click("Record Pattern");
        // Ten A presses in record mode fire ten shots.
        for (int i = 0; i < 10; i++)
            Key(Keys.A);
        Weapon weapon = Pattern();
        // With a 1x first-shot multiplier, the first two shots carry the same vertical recoil.
        Assert.Equal(new[] { -0.8, -0.8 }, new[] { weapon.shot[0].Vertical_Recoil, weapon.shot[1].Vertical_Recoil });
        // At least one negative horizontal recoil shows the direction turned back, keeping the
        // accumulated value within ±0.45.
        Assert.Contains(weapon.shot.Take(10), s => s.Horizontal_Recoil < 0);
        Assert.All(weapon.shot.Take(10), s => Assert.InRange(s.Accumulated_Horizontal_Recoil, -0.45, 0.45));
        Choose("Gauss Rifle"); // vertical recoil 0.3, first shot 2x
        Click("Fire Fixed Burst");
        // The 2x first shot gives 0.3 × 2 = 0.6, and the third argument compares to 10 decimal
        // places to absorb floating-point error.
        Assert.Equal(-0.6, Pattern().shot[0].Vertical_Recoil, 10);
        Assert.Equal(-0.3, Pattern().shot[1].Vertical_Recoil, 10);
        Click("Reset Burst");
        Click("Ignore Vertical Recoil");
        Click("Fire Fixed Burst");
        Assert.All(Pattern().shot.Take(10), s => Assert.Equal(0, s.Vertical_Recoil));
    }

    [Fact]
    public void Cone_of_fire_blooms_up_to_7_from_the_hip_and_3_aiming()
    {
        Open();
        Choose("FA1 Barrage"); // hip 2 + 0.75 a shot, ADS 3 + 0.5 a shot
        Click("Fire Fixed Burst");
        Assert.Equal(new[] { 2, 2.75, 3.5 }, Pattern().shot.Take(3).Select(s => s.CoF));
        // Unbounded bloom would give shot 9 a value of 2 + 9 × 0.75 = 8.75, and the cap holds it
        // at 7.
        Assert.Equal(7, Pattern().shot[9].CoF);
        Assert.Contains("Current Cone of Fire: 7 degrees\n", Session);
        // Aiming starts at its 3 degree cap, so after the reset every shot stays at 3.
        Get<RadioButton>("rb_ADSing").Checked = true;
        Click("Reset Burst");
        Click("Fire Fixed Burst");
        Assert.All(Pattern().shot.Take(10), s => Assert.Equal(3, s.CoF));
        Assert.Contains("Current Cone of Fire: 3 degrees\n", Session);
    }

    [Fact]
    public void Extended_Magazine_follows_the_weapon_type_and_fire_mode()
    {
        Open();
        string[] weapons = { "Gauss Rifle", "Cyclone", "Orion VS54", "FA1 Barrage", "TAS-16 Blackjack" };
        string[] ammo = { "Ammo: 30 / 210", "Ammo: 50 / 240", "Ammo: 200 / 500", "Ammo: 8 / 48", "Ammo: 10 / 36" };
        for (int i = 0; i < weapons.Length; i++)
        {
            Choose(weapons[i]);
            Get<CheckBox>("chk_ExMags").Checked = true;
            // The ammo line has a space before its newline, matched here.
            Assert.Contains(ammo[i] + " \n", Stats);
        }
    }
}
