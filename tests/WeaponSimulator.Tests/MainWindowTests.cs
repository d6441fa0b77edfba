/*
 * Drives a MainWindow through the WindowTest helpers and checks the text boxes, pattern arrays and
 * painted pixels after each user action. The actions are choosing weapons, firing held or fixed
 * bursts, recording patterns, switching stance, aim, optics, zoom and distance, dragging patterns,
 * toggling display layers and attachments, saving settings and comparing weapons. Each test calls
 * Open first, then reads state through Stats (the weapon text box), Session (the painted session
 * text) and Pattern (entries of weapons_comparison). Expected numbers are written with a comma as
 * decimal separator, and doubles joined into strings here use the current culture, so both agree
 * only under a culture that formats decimals that way.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

public class MainWindowTests : WindowTest
{
    [Fact]
    public void Start_lists_the_database_sorted_by_type_without_excluded_types()
    {
        Open();
        // Skip(1) drops the header row, and rows containing the Galaxy Left Weapon cell are
        // expected to be missing from the list.
        string[] rows = File.ReadAllLines("Stats.csv").Skip(1).Where(r => !r.Contains(",Galaxy Left Weapon,")).ToArray();
        string[] items = Get<ListBox>("lb").Items.Cast<string>().ToArray();
        // Each list item is column 3 and column 1 of a row joined by three spaces; both sides are
        // sorted here so only the set of items is compared, and their order is checked next.
        Assert.Equal(rows.Select(r => r.Split(',')[3] + "   " + r.Split(',')[1]).OrderBy(i => i), items.OrderBy(i => i));
        // The type is the text before the first three-space separator, and the items must already
        // be in ascending order of it.
        string[] types = items.Select(i => i.Substring(0, i.IndexOf("   "))).ToArray();
        Assert.Equal(types.OrderBy(t => t), types);
        // At start the first item's weapon is shown: its name, taken after the separator's three
        // characters, must appear in the stats box.
        Assert.Contains("Name: " + items[0].Substring(items[0].IndexOf("   ") + 3) + "\n", Stats);
    }

    [Fact]
    public void Choosing_a_weapon_shows_its_stats_resets_the_burst_and_clears_the_attachments()
    {
        Open();
        // FA1 Barrage offers only the slug option, while Gauss Rifle later offers SPA and HVA but
        // not slugs.
        Choose("FA1 Barrage");
        Assert.True(Get<CheckBox>("chk_Slugs").Visible);
        Assert.False(Get<CheckBox>("chk_SPA").Visible || Get<CheckBox>("chk_HVA").Visible);
        Get<CheckBox>("chk_Slugs").Checked = true;
        // A burst fired with slugs ticked leaves both a burst and an attachment for the next
        // weapon choice to clear.
        Click("Fire Fixed Burst");
        // Switching weapon must untick slugs and bring Burst length back to 0 despite the burst
        // just fired.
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
        // Choosing another weapon unticks Forward Grip as well, and T1 Cycler's horizontal recoil
        // shows its own stats were loaded.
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
        // The burst lands hits while slugs are ticked; after unticking them, painting must still
        // produce red pixels.
        Click("Fire Fixed Burst");
        Get<CheckBox>("chk_Slugs").Checked = false;
        Assert.True(CountPixels(Color.Red) > 0);
    }

    [Fact]
    public void Holding_the_left_button_fires_at_the_refire_time_until_it_is_released()
    {
        Open();
        Choose("TAS-16 Blackjack"); // 200 ms refire time, hip CoF 2 and bloom 1
        // Mouse down fires the first shot at once, and the sleep without pumping messages shows no
        // further shot is added while the window's thread is idle.
        Mouse("MainWindow_MouseDown", MouseButtons.Left, 100, 100);
        Assert.Equal(1, Pattern().ShotNumber);
        Thread.Sleep(500);
        Assert.Equal(1, Pattern().ShotNumber); // held fire waits for the window's thread, where it paints
        // Pumping 300 ms while held and 500 ms after release gives room for a few shots at the 200
        // ms refire time; the range 3 to 5 allows for timer jitter.
        Pump(300);
        Mouse("MainWindow_MouseUp", MouseButtons.Left, 100, 100);
        Pump(500);
        int shots = Pattern().ShotNumber;
        Assert.InRange(shots, 3, 5);
        string session = Session;
        Assert.Contains("Burst length: " + shots + "\n", session);
        // Bloom adds 1 degree a shot to a starting 2, so 4 shots must read 6 degrees.
        Assert.Contains("Current Cone of Fire: " + (2 + shots) + " degrees\n", session);
    }

    [Fact]
    public void Fire_Fixed_Burst_fires_as_many_shots_as_its_box_says_and_Reset_Burst_clears_them()
    {
        Open();
        Get<TextBox>("tb_Burst_Length").Text = "7";
        Click("Fire Fixed Burst");
        Assert.Contains("Burst length: 7\n", Session);
        Click("Reset Burst");
        Assert.Contains("Burst length: 0\n", Session);
    }

    [Fact]
    public void Record_Pattern_fires_a_shot_to_the_left_with_A_and_to_the_right_with_D()
    {
        Open();
        Choose("Spiker"); // recoil angle 0
        // Before Record Pattern is clicked, A must fire nothing.
        Key(Keys.A);
        Assert.Equal(0, Pattern().ShotNumber);
        Click("Record Pattern");
        Assert.Contains("RECORD PATTERN MODE ENABLED", Session);
        // In record mode each press fires one shot, so three presses give shots 0 to 2, compared
        // pairwise along X.
        Key(Keys.A);
        Key(Keys.D);
        Key(Keys.A);
        Assert.True(Pattern().shot[1].X < Pattern().shot[0].X);
        Assert.True(Pattern().shot[2].X > Pattern().shot[1].X);
    }

    [Fact]
    public void Stance_and_aim_choose_the_cone_of_fire()
    {
        Open();
        Choose("Gauss Rifle");
        // One shot per burst, so shot[0] holds the cone of fire for the stance under test.
        Get<TextBox>("tb_Burst_Length").Text = "1";
        // Checks the session header and cone of fire, fires one shot whose CoF must match, then
        // resets so the next stance starts from an unbloomed shot 0.
        Action<string, double> expect = (stance, cof) =>
        {
            string session = Session;
            Assert.StartsWith(stance, session);
            Assert.Contains("Current Cone of Fire: " + cof + " degrees\n", session);
            Click("Fire Fixed Burst");
            Assert.Equal(cof, Pattern().shot[0].CoF);
            Click("Reset Burst");
        };
        expect("Hip firing while standing still.", 3);
        // Crouching/standing and still/moving are separate radio groups, so each change alters one
        // word of the header; the hip values run 3, 2.5, 2.75, 3.5.
        Get<RadioButton>("rb_Crouching").Checked = true;
        expect("Hip firing while crouching still.", 2.5);
        Get<RadioButton>("rb_Moving").Checked = true;
        expect("Hip firing while crouching moving.", 2.75);
        Get<RadioButton>("rb_Standing").Checked = true;
        expect("Hip firing while standing moving.", 3.5);
        // A right-button release toggles to Aiming Down Sights, and the second release toggles
        // back to hip firing, checked at the end.
        Mouse("MainWindow_MouseUp", MouseButtons.Right, 100, 100);
        expect("Aiming Down Sights while standing moving.", 0.5);
        Get<RadioButton>("rb_Still").Checked = true;
        expect("Aiming Down Sights while standing still.", 0.1);
        Get<RadioButton>("rb_Crouching").Checked = true;
        expect("Aiming Down Sights while crouching still.", 0.05);
        Get<RadioButton>("rb_Moving").Checked = true;
        expect("Aiming Down Sights while crouching moving.", 0.35);
        Mouse("MainWindow_MouseUp", MouseButtons.Right, 100, 100);
        Assert.True(Get<RadioButton>("rb_HipFiring").Checked);
    }

    [Fact]
    public void Optics_set_the_magnification_shown_and_used_when_aiming()
    {
        Open();
        Get<RadioButton>("rb_ADSing").Checked = true;
        // Optics and magnifications are paired by index, and the 1x optic reads 1.35x.
        string[] optics = { "Optic_1x", "Optic_2x", "Optic_3_4x", "Optic_4x", "Optic_6x", "Optic_7x", "Optic_8x", "Optic_10x", "Optic_12x" };
        double[] magnifications = { 1.35, 2, 3.4, 4, 6, 7, 8, 10, 12 };
        for (int i = 0; i < optics.Length; i++)
        {
            Get<RadioButton>(optics[i]).Checked = true;
            Assert.Contains("ADS Magnification: " + magnifications[i] + "x\n", Session);
            // While aiming, Vertical_Pixels is 33.3 times the magnification, compared after the
            // same float cast, e.g. 33.3 × 2 = 66.6; hip firing returns it to 33.3.
            Assert.Equal((float)(33.3 * magnifications[i]), Window.Vertical_Pixels);
        }
        Get<RadioButton>("rb_HipFiring").Checked = true;
        Assert.Equal(33.3f, Window.Vertical_Pixels);
    }

    [Fact]
    public void Wheel_zooms_and_W_and_S_change_the_distance_and_the_damage_shown()
    {
        Open();
        Choose("Gauss Rifle"); // 143 @ 10m - 112 @ 65m
        // A wheel delta of 120 doubles the screen zoom, and Vertical_Pixels follows it.
        Mouse("OnMouseWheel", MouseButtons.None, 0, 0, 120);
        Assert.Contains("Screen Zoom: 2x\n", Session);
        Assert.Equal(33.3f * 2, Window.Vertical_Pixels);
        // A further -360 would be three steps down from 2x, yet zoom reads 1x, so it stops there;
        // distance starts at 5m.
        Mouse("OnMouseWheel", MouseButtons.None, 0, 0, -360);
        string session = Session;
        Assert.Contains("Screen Zoom: 1x\n", session);
        Assert.Contains("Distance: 5m\nDamage: 143\n", session);
        // Each S adds 1m, so 49 presses reach 54m, where damage falls linearly from 143 at 10m to
        // 112 at 65m: 143 − 44 × 31 / 55 = 118.2.
        for (int i = 0; i < 49; i++)
            Key(Keys.S);
        Assert.Contains("Distance: 54m\nDamage: 118,2\n", Session);
        for (int i = 0; i < 11; i++)
            Key(Keys.S);
        Assert.Contains("Distance: 65m\nDamage: 112\n", Session);
        // Past 65m, damage holds at 112.
        Key(Keys.S);
        Assert.Contains("Distance: 66m\nDamage: 112\n", Session);
        // 70 W presses from 66m would go below zero, yet distance reads 1m, where damage is the
        // full 143.
        for (int i = 0; i < 70; i++)
            Key(Keys.W);
        Assert.Contains("Distance: 1m\nDamage: 143\n", Session);
    }

    [Fact]
    public void Middle_drag_moves_all_patterns_and_left_drag_on_a_centre_moves_that_one()
    {
        Open();
        // Adds a second pattern at index 1, so two starting points can be moved.
        Click("Add to comparison");
        float x0 = Pattern(0).Starting_X, y0 = Pattern(0).Starting_Y, x1 = Pattern(1).Starting_X;
        // A middle drag from (500,500) to (560,470) shifts every pattern by +60 in X and −30 in Y.
        Mouse("MainWindow_MouseDown", MouseButtons.Middle, 500, 500);
        Mouse("MainWindow_MouseUp", MouseButtons.Middle, 560, 470);
        Assert.Equal(new[] { x0 + 60, y0 - 30, x1 + 60 }, new[] { Pattern(0).Starting_X, Pattern(0).Starting_Y, Pattern(1).Starting_X });
        // Pressing the left button 5 pixels off pattern 1's centre grabs it, and the move puts its
        // centre exactly at the cursor, not offset by the grab.
        Mouse("MainWindow_MouseDown", MouseButtons.Left, (int)Pattern(1).Starting_X + 5, (int)Pattern(1).Starting_Y - 5);
        Mouse("OnMouseMove", MouseButtons.Left, 300, 200);
        Mouse("MainWindow_MouseUp", MouseButtons.Left, 300, 200);
        // After release, moving the mouse must no longer drag, and the grab must not have fired a
        // shot on pattern 0.
        Mouse("OnMouseMove", MouseButtons.None, 400, 400);
        Assert.Equal(new[] { 300f, 200f, x0 + 60 }, new[] { Pattern(1).Starting_X, Pattern(1).Starting_Y, Pattern(0).Starting_X });
        Assert.Equal(0, Pattern().ShotNumber);
    }

    [Fact]
    public void Display_options_each_draw_their_layer()
    {
        Open();
        Choose("FA1 Barrage"); // has a pellet spread
        Click("Fire Fixed Burst");
        // The zero-pixel checks below need these four layers off, so these clicks switch them off
        // from their starting state, which also disables Angled Grid.
        foreach (string on in new[] { "Show Horizontal Recoil Tolerance", "Show Connectors", "Show Grid", "Show Crosshair Positions" })
            Click(on);
        Assert.False(Get<CheckBox>("chk_AngledGrid").Enabled);
        var layers = new[] {
            Tuple.Create("Show Cone of Fire", Color.LightGreen), Tuple.Create("Draw Bullet Hits", Color.Red),
            Tuple.Create("Show Horizontal Recoil Tolerance", Color.Cyan), Tuple.Create("Show Recoil Pattern", Color.Red),
            Tuple.Create("Draw Target", Color.Cornsilk), Tuple.Create("Show Connectors", Color.Green),
            Tuple.Create("Show Grid", Color.Blue), Tuple.Create("Show Crosshair Positions", Color.Orange) };
        // Each layer must paint none of its colour while off and some once clicked on; it is
        // clicked off again so it cannot colour the next check, except Show Grid, left on to
        // enable Angled Grid.
        foreach (var layer in layers)
        {
            Assert.True(CountPixels(layer.Item2) == 0, layer.Item1);
            Click(layer.Item1);
            Assert.True(CountPixels(layer.Item2) > 0, layer.Item1);
            if (layer.Item1 != "Show Grid")
                Click(layer.Item1);
        }
        Assert.True(Get<CheckBox>("chk_AngledGrid").Enabled);
        // Switching to the angled grid must change the count of blue pixels.
        int angled = CountPixels(Color.Blue);
        Click("Angled Grid");
        Assert.NotEqual(angled, CountPixels(Color.Blue));
    }

    [Fact]
    public void Attachments_change_the_weapon_stats()
    {
        Open();
        Choose("Gauss Rifle");
        // Ticks one box, checks each expected stats line, then unticks it so each attachment is
        // measured alone.
        Action<string, string[]> expect = (box, lines) =>
        {
            Get<CheckBox>(box).Checked = true;
            foreach (string line in lines)
                Assert.Contains(line + "\n", Stats);
            Get<CheckBox>(box).Checked = false;
        };
        Assert.False(Get<CheckBox>("chk_AFG").Enabled || Get<CheckBox>("chk_ALS").Enabled);
        expect("chk_FG", new[] { "Recoil Angle: -7,5 - 7,5", "Horizontal Recoil: 0,1125 - 0,15", "Horizontal Recoil Tolerance: 0,45" });
        // These hip cones of fire equal the stance test's 2.5, 2.75, 3 and 3.5 scaled by 0.67
        // here, by 1.2 for the compensator and by 0.6 for the advanced laser sight, e.g. 2.5 ×
        // 0.67 = 1.675.
        expect("chk_LS", new[] { "Hip Fire CoFs: 1,675 / 1,8425 / 2,01 / 2,345" });
        expect("chk_SPA", new[] { "Damage: 143 @ 15m - 112 @ 65m", "Projectile Velocity: 570 m/s " });
        expect("chk_HVA", new[] { "Damage: 143 @ 8m - 112 @ 85m", "Projectile Velocity: 630 m/s " });
        expect("chk_Compensator", new[] { "Vertical Recoil: 0,255", "Hip Fire CoFs: 3 / 3,3 / 3,6 / 4,2" });
        expect("chk_Suppressor", new[] { "Damage: 143 @ 5m - 112 @ 45m", "Projectile Velocity: 360 m/s " });
        // The advanced grip and laser sight become available only once Forward Grip and Laser
        // Sight are ticked.
        Get<CheckBox>("chk_FG").Checked = true;
        Get<CheckBox>("chk_LS").Checked = true;
        expect("chk_AFG", new[] { "Recoil Angle: -6,7 - 6,7", "Horizontal Recoil: 0,1005 - 0,134" });
        expect("chk_ALS", new[] { "Hip Fire CoFs: 1,5 / 1,65 / 1,8 / 2,1" });
        Get<CheckBox>("chk_AFG").Checked = true;
        Get<CheckBox>("chk_ALS").Checked = true;
        foreach (string box in new[] { "chk_ExMags", "chk_SPA", "chk_HVA", "chk_Suppressor", "chk_Compensator" })
            Get<CheckBox>(box).Checked = true;
        // With the advanced versions ticked, the plain Forward Grip and Laser Sight are not
        // listed.
        Assert.Equal("Advanced Forward Grip\nAdvanced Laser Sight\nExtended Magazine\nSPA\nHVA\nSuppressor\nCompensator\n", Pattern().Attachments);
        // Unticking the base attachments unticks and disables their advanced versions.
        Get<CheckBox>("chk_FG").Checked = false;
        Get<CheckBox>("chk_LS").Checked = false;
        Assert.False(Get<CheckBox>("chk_AFG").Checked || Get<CheckBox>("chk_AFG").Enabled || Get<CheckBox>("chk_ALS").Checked || Get<CheckBox>("chk_ALS").Enabled);
        // Suppressor and slug effects differ by weapon, so they are checked again on other
        // weapons.
        Choose("Cyclone");
        expect("chk_Suppressor", new[] { "Damage: 125 @ 3m - 84 @ 40m", "Projectile Velocity: 280 m/s " });
        Choose("Pulsar C");
        expect("chk_Suppressor", new[] { "Projectile Velocity: 358 m/s " });
        Choose("FA1 Barrage");
        expect("chk_Slugs", new[] { "Damage: 800 @ 10m - 400 @ 40m", "Projectile Velocity: 300 m/s ", "Hip Fire CoFs: 2,625 / 3,5 / 3,5 / 4,375" });
        // After slugs are unticked again, FA1 Barrage's pellet spread reads 4.
        Assert.Contains("Pellets: 6 / Pellet Spread: 4\n", Stats);
        Choose("TAS-16 Blackjack");
        expect("chk_Slugs", new[] { "Damage: 500 @ 10m - 360 @ 40m" });
    }

    [Fact]
    public void Configuration_is_saved_to_and_loaded_from_settings_ini_with_factory_defaults_at_first_start()
    {
        // With no settings.ini, opening shows the factory-default message and writes a 10-line
        // file.
        File.Delete("settings.ini");
        Assert.Equal("Factory default settings loaded.", CloseMessageBox(() => Open()));
        Assert.Equal(10, File.ReadAllLines("settings.ini").Length);
        Assert.Contains("ShowTolerance=True", File.ReadAllLines("settings.ini"));
        // The defaults have the cone of fire off and the grid on, so these clicks flip both before
        // saving.
        Click("Show Cone of Fire");
        Click("Show Grid");
        Click("Save Configuration");
        Assert.Contains("ShowCoF=True", File.ReadAllLines("settings.ini"));
        Assert.Contains("ShowGrid=False", File.ReadAllLines("settings.ini"));
        // Flipping them back before loading shows that the saved values, not the current ones, are
        // restored.
        Click("Show Cone of Fire");
        Click("Show Grid");
        Click("Load Configuration");
        Assert.True(Get<CheckBox>("chk_ShowCoF").Checked);
        Assert.False(Get<CheckBox>("chk_ShowGrid").Checked);
    }

    [Fact]
    public void Without_target_jpg_a_saved_Draw_Target_neither_draws_nor_closes_the_window()
    {
        // Painting and reloading the configuration must both complete without throwing once the
        // target image is gone.
        File.Delete("target.jpg");
        File.WriteAllText("settings.ini", "DrawTarget=True");
        Assert.Equal("Target.jpg not found. Draw Target mode disabled.", CloseMessageBox(() => Open()));
        Paint().Dispose();
        Click("Load Configuration");
        Paint().Dispose();
    }

    [Fact]
    public void Compared_weapons_fire_together_and_Get_stats_shows_their_stats_and_attachments()
    {
        Open();
        Choose("Gauss Rifle");
        Get<CheckBox>("chk_FG").Checked = true;
        Click("Add to comparison");
        Choose("Cyclone");
        Click("Fire Fixed Burst");
        // Both the current weapon and the one added to comparison fire the 10-shot burst.
        Assert.Equal(new[] { 10, 10 }, new[] { Pattern(0).ShotNumber, Pattern(1).ShotNumber });
        // Get stats shows the compared Gauss Rifle with its Forward Grip, not the Cyclone now
        // chosen.
        string text = CloseMessageBox(() => Click("Get stats"));
        Assert.StartsWith("STATS:\n\nWeapon ID: 7102\nName: Gauss Rifle\n", text);
        Assert.Contains("Horizontal Recoil: 0,1125 - 0,15", text);
        Assert.Contains("\n\nATTACHMENTS:\nForward Grip\n", text);
        // Eleven adds in all yield only 8 Get stats buttons.
        for (int i = 0; i < 10; i++)
            Click("Add to comparison");
        Assert.Equal(8, Window.Controls.Cast<Control>().Count(c => c.Text == "Get stats"));
        Click("Reset comparison");
        Assert.DoesNotContain(Window.Controls.Cast<Control>(), c => c.Text == "Get stats");
        // After the reset, pattern 1 keeps its 10 shots but no longer fires, while pattern 0 adds
        // another 10.
        Click("Fire Fixed Burst");
        Assert.Equal(new[] { 20, 10 }, new[] { Pattern(0).ShotNumber, Pattern(1).ShotNumber });
    }

    [Fact]
    public void Help_About_shows_the_version_and_the_database_date()
    {
        Open();
        string text = CloseMessageBox(() => Click("Help / About"));
        Assert.StartsWith("Version 1.3.\n\nWeapon database from: 12.03.2014\n", text);
        Assert.Contains("\"ReadMe.txt\"", text);
    }
}
