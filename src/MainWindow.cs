/*
 * Simulates firing weapons from a comma-separated database and draws crosshair positions, bullet
 * hits, recoil and cone-of-fire overlays in one WinForms window. The constructor parses Stats.csv
 * into an array sorted by type, builds the controls, reads display options from settings.ini and
 * selects the first list entry, which copies that weapon into comparison slot 0. Attachment and
 * optic controls rebuild slot 0's numbers from the untouched database entry. CalculatePixels sets
 * the pixels-per-degree scale that every draw method multiplies shot coordinates by. Mouse, timer
 * and key handlers call Weapon.Fire on each compared weapon and invalidate, and OnPaint then
 * redraws all overlays and the session stats.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Globalization;
using System.Threading;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Form that owns the whole simulator: the weapon database, up to nine weapons drawn side by side,
/// the option controls and every input handler. Input handlers and the firing timer all run on the
/// form's thread, so the fields are read and written without locking.
/// </summary>
class MainWindow : Form
{
    /// <summary>
    /// Repeats firing while the left button is held. Lb_Click sets its Interval to the selected
    /// weapon's Refire_Time in milliseconds, and MouseDown and MouseUp start and stop it.
    /// </summary>
    System.Timers.Timer timer;
    /// <summary>
    /// Screen pixels per degree of aim, set by CalculatePixels from Zoom and, while aiming,
    /// ADS_Magnification. Shot, recoil and cone values are in degrees and are multiplied by this to
    /// draw; it is also the side of one grid cell.
    /// </summary>
    public float Vertical_Pixels;
    /// <summary>
    /// Size in pixels of the target image, recomputed with Vertical_Pixels and shrinking as
    /// distance grows.
    /// </summary>
    float Target_W;
    float Target_H;

    /// <summary>
    /// Display toggles; their Click handlers only invalidate, and the draw methods read Checked
    /// during each paint.
    /// </summary>
    CheckBox chk_ShowCoF;
    CheckBox chk_ShowTolerance;
    CheckBox chk_ShowRecoilPattern;
    CheckBox chk_ShowGrid;
    CheckBox chk_ShowConnectors;
    CheckBox chk_AngledGrid;
    CheckBox btn_Record;
    CheckBox chk_Ignore_Vertical_Recoil;
    CheckBox chk_Draw_Crosshair_Positions;
    CheckBox chk_Draw_Bullet_Hits;
    CheckBox chk_Draw_Target;

    /// <summary>
    /// Attachment boxes built by CreateCheckBox, so every change runs CheckAttachments. chk_HVA and
    /// chk_Slugs sit at the same spot, and Lb_Click shows only one of them depending on whether the
    /// weapon is a shotgun.
    /// </summary>
    CheckBox chk_SPA;
    CheckBox chk_HVA;
    CheckBox chk_Slugs;
    CheckBox chk_FG;
    CheckBox chk_AFG;    
    CheckBox chk_ExMags;
    CheckBox chk_Compensator;
    CheckBox chk_Suppressor;
    CheckBox chk_LS;
    CheckBox chk_ALS;    

    /// <summary>
    /// Optic choices are placed straight on the form, not in a group box, so WinForms makes them
    /// exclusive with each other; Rb_CheckedChanged turns the checked one into ADS_Magnification.
    /// </summary>
    RadioButton Optic_1x;
    RadioButton Optic_2x;
    RadioButton Optic_3_4x;
    RadioButton Optic_4x;
    RadioButton Optic_6x;
    RadioButton Optic_7x;
    RadioButton Optic_8x;
    RadioButton Optic_10x;
    RadioButton Optic_12x;

    /// <summary>
    /// Stance buttons live in three two-button group boxes so they stay out of the optic buttons'
    /// shared exclusivity.
    /// </summary>
    RadioButton rb_Crouching;
    RadioButton rb_Standing;
    RadioButton rb_Moving;
    RadioButton rb_Still;
    RadioButton rb_ADSing;
    RadioButton rb_HipFiring;

    /// <summary>
    /// Weapon list; item i names weapons[i], which holds because ParseFile sorts the array before
    /// ConfigurationPanel fills the list.
    /// </summary>
    ListBox lb;
    /// <summary>
    /// tb shows the stats of comparison slot 0, burst_stats the session summary, and
    /// tb_Burst_Length the shot count for a fixed burst.
    /// </summary>
    TextBox tb;
    TextBox burst_stats;
    TextBox tb_Burst_Length;

    /// <summary>
    /// Top-left corner of the options column. ConfigurationPanel places controls relative to it,
    /// and OnPaint uses ConfigX to leave the stats column uncleared.
    /// </summary>
    public int ConfigX;
    public int ConfigY;

    /// <summary>
    /// First field of the CSV's first line, shown in the About box.
    /// </summary>
    string Database_Date;

    Random rand;

    // Graphics items

    Pen pen;
    /// <summary>
    /// Shared drawing tools. DrawTolerance, DrawConnectors and DrawCoF change pen's colour or width
    /// and set it back to black at width 1, which DrawPattern and the one-pen DrawAngledLine
    /// overload rely on.
    /// </summary>
    Pen pen_red;
    Pen pen_blue;
    Brush brush;
    Brush brush_black;
    Brush brush_red;
    /// <summary>
    /// Target picture, loaded only when target.jpg exists; DrawForWeapon reads it only while
    /// chk_Draw_Target is enabled.
    /// </summary>
    Image img;

    /// <summary>
    /// Cursor position at a middle-button press, used at release to shift all patterns by the drag
    /// distance.
    /// </summary>
    int MX;
    int MY;

    // Combat related info

    public int distance = 5; // distance to target for damage calculation
    /// <summary>
    /// Integer screen zoom from the mouse wheel, never below 1.
    /// </summary>
    int Zoom = 1; // Zoom

    /// <summary>
    /// Toggled by the Record Pattern button; while true, A and D fire single shots.
    /// </summary>
    bool Recording = false; // pattern recording

    /// <summary>
    /// Count of weapons stored by ParseFile, which is also the number of list items.
    /// </summary>
    int number_of_weapons;
    /// <summary>
    /// Database read once at start, then sorted by type. CheckAttachments writes only to comparison
    /// slot 0, so these entries keep their file values and can serve as weapon_orig.
    /// </summary>
    Weapon[] weapons;

    /// <summary>
    /// Slots in use in weapons_comparison, from 1 to 9.
    /// </summary>
    int number_of_weapons_in_comparison = 1;
    /// <summary>
    /// Slot 0 is the selected weapon with attachments applied; later slots are weapons added by the
    /// comparison button and drawn at their own starting points.
    /// </summary>
    Weapon[] weapons_comparison;

    /// <summary>
    /// Database entry behind slot 0. CheckAttachments derives every adjusted value from it, so
    /// toggling options never compounds.
    /// </summary>
    Weapon weapon_orig;

    /// <summary>
    /// Zoom factor used when aiming; 1.35 matches the 1x optic entry in Rb_CheckedChanged, which is
    /// the starting selection.
    /// </summary>
    public double ADS_Magnification = 1.35;

    // MainWindow is the name of the class and a function in one.
    public MainWindow()
    {
        // Start-up order matters: rb_ADSing, the drawing tools and the timer are created before
        // ConfigurationPanel, because selecting the first list entry inside it runs Lb_Click,
        // which sets timer.Interval and reaches CalculatePixels, which reads rb_ADSing.
        Text = "PlanetSide 2 Weapon Simulator";
        Rectangle rect = Screen.PrimaryScreen.Bounds;
        Height = rect.Height - 65;
        Width = rect.Width - 20;
        AutoScroll = true; // Allow scrolling so we fit in small displays

        Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("de-DE");
        Thread.CurrentThread.CurrentCulture = CultureInfo.GetCultureInfo("de-DE");

        WindowState = FormWindowState.Maximized;

        // Double buffering keeps the full repaint on every shot and mouse move from flickering.
        DoubleBuffered = true;

        // The options column starts 450 pixels from the right edge as computed here; nothing
        // recomputes it on resize.
        ConfigX = Width - 450;
        ConfigY = 10;
        KeyPreview = true;

        rb_ADSing = new RadioButton();
        rb_ADSing.Location = new Point(10, 12);
        rb_ADSing.Size = new Size(80, 30);
        rb_ADSing.Text = "Aiming Down Sights";
        rb_ADSing.CheckedChanged += Rb_ADSing_CheckedChanged;

        // Fixed capacity: ParseFile can store at most 1000 weapons, and comparison stops at nine
        // slots in use.
        weapons = new Weapon[1000];
        weapons_comparison = new Weapon[10];
        rand = new Random();

        // Drawing
        pen = new Pen(Color.Black);
        pen_red = new Pen(Color.Red);
        brush = new SolidBrush(Color.Orange);
        brush_black = new SolidBrush(Color.Black);
        pen_blue = new Pen(Color.Blue);
        brush_red = new SolidBrush(Color.Red);

        MouseDown += MainWindow_MouseDown;
        MouseUp += MainWindow_MouseUp;
        KeyDown += MainWindow_KeyDown;

        timer = new System.Timers.Timer();
        timer.SynchronizingObject = this; // fire on the window's thread, not beside its painting
        timer.Elapsed += Fire; // timer fires "Fire" function when it's done
        // ParseFile must run first, since ConfigurationPanel lists the parsed weapons, and
        // LoadDefaults last, since it sets the checkboxes that panel creates.
        ParseFile();
        ConfigurationPanel();
        LoadDefaults();

        // Without the image, the target option is disabled, and DrawForWeapon checks Enabled
        // before drawing, so the missing image is never used.
        if (File.Exists("target.jpg"))
        {
            img = Image.FromFile("target.jpg");
        }
        else
        {
            chk_Draw_Target.Enabled = false;
            MessageBox.Show("Target.jpg not found. Draw Target mode disabled.", "Error");
        }

        // Checking and then unchecking the forward grip raises CheckedChanged twice, which runs
        // CheckAttachments: the Advanced grip and laser boxes end up disabled, and slot 0's
        // derived values and stats text are filled in before the window shows.
        chk_FG.Checked = true;
        chk_FG.Checked = false;

        Show();
        // Reset re-initialises every compared weapon and recomputes the scale, so the first paint
        // shows an empty burst.
        Reset();
    }

    /// <summary>
    /// Runs when the ADS radio changes in either direction, including when Hip firing is picked,
    /// because the two share a group box. Aiming changes the scale, so pixels and stats are
    /// recomputed.
    /// </summary>
    private void Rb_ADSing_CheckedChanged(object sender, EventArgs e)
    {
        CalculatePixels();
        UpdateBurstStats();
    }

    // This function gets called by the timer
    private void Fire(object sender, EventArgs e)
    {
        // Timer tick: one shot for every compared weapon, each given its own random value in [0,1)
        // as the second argument, then a single repaint request.
        for(int i = 0; i < number_of_weapons_in_comparison; i++)
        {
            weapons_comparison[i].Fire(rand, rand.NextDouble(), rb_ADSing.Checked, rb_Standing.Checked, rb_Still.Checked, chk_Ignore_Vertical_Recoil.Checked);
        }
        Invalidate();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);

        // Fill a rectangle so we can easialy animate lines
        e.Graphics.FillRectangle(Brushes.White, 0, 0, Width - (Width - ConfigX + 218) - 10, Height); // Clear the drawing board
        // Only the drawing area is cleared. With Width 1900, ConfigX is 1450: the first rectangle
        // is 1222 pixels wide over the full height, ending 10 pixels left of the session stats box
        // at ConfigX − 218. The second starts at y 450, below the stance boxes, and runs to
        // ConfigX − 10.
        e.Graphics.FillRectangle(Brushes.White, 0, 450, Width - (Width - ConfigX) - 10, Height);

        // Weapons are drawn in slot order, so later slots paint over earlier ones where they
        // overlap.
        for(int i = 0; i < number_of_weapons_in_comparison; i++)
        {
            DrawForWeapon(e, weapons_comparison[i]);
        }

        // Stats are rebuilt on every paint, so they follow shots, distance and stance without
        // separate calls.
        UpdateBurstStats();
    }

    void DrawForWeapon(PaintEventArgs e, Weapon weapon)
    {
        // Draws the enabled overlays for one weapon around its Starting_X and Starting_Y, the
        // crosshair's starting pixel. The target is centred horizontally on that point, with its
        // top a third of its height above it.
        if (chk_Draw_Target.Checked && chk_Draw_Target.Enabled)
            e.Graphics.DrawImage(img, weapon.Starting_X - Target_W / 2F, weapon.Starting_Y - Target_H / 3, Target_W, Target_H);

        if (chk_ShowGrid.Checked)
        {
            DrawGrid(e, weapon);
        }

        if (chk_ShowCoF.Checked)
        {
            DrawCoF(e, weapon);
        }

        if (chk_ShowConnectors.Checked)
        {
            DrawConnectors(e, weapon);
        }

        if (chk_ShowRecoilPattern.Checked)
        {
            DrawPattern(e, weapon);
        }

        if (chk_ShowTolerance.Checked)
        {
            DrawTolerance(e, weapon);
        }

        if (chk_Draw_Crosshair_Positions.Checked)
        {
            DrawShots(e, weapon);
        }

        if (chk_Draw_Bullet_Hits.Checked)
        {
            DrawBullets(e, weapon);
        }

        // Name and attachment list are written just below the start point.
        e.Graphics.DrawString(weapon.Weapon_Name, DefaultFont, Brushes.Black, weapon.Starting_X, weapon.Starting_Y + 18);
        e.Graphics.DrawString(weapon.Attachments, DefaultFont, Brushes.Black, weapon.Starting_X, weapon.Starting_Y + 34);

        // Keeps the weapon's stats control, when it has one, beside its start point as patterns
        // are dragged or shifted.
        if (weapon.GetStats != null)
            weapon.GetStats.Location = new Point((int)weapon.Starting_X - 65, (int)weapon.Starting_Y + 10);
    }

    void DrawTolerance(PaintEventArgs e, Weapon weapon)
    {
        pen.Width = 2;
        // A black line runs from the start along the mean recoil angle, upward because the length
        // is negative: (ShotNumber + 1) times the database vertical recoil, plus one more degree.
        // With 10 shots, recoil 0.3 and 33.3 pixels per degree that is 4.3 degrees, about 143
        // pixels.
        DrawAngledLine(e, pen, weapon.Starting_X, weapon.Starting_Y, (weapon.Recoil_Angle_Maximum + weapon.Recoil_Angle_Minimum) / 2, -(weapon.ShotNumber + 1) * weapon_orig.Vertical_Recoil*Vertical_Pixels - Vertical_Pixels); // ideal pattern line
        pen.Color = Color.Cyan;
        // For each shot two cyan segments mark the horizontal tolerance band. Each starts from the
        // shot, offset perpendicular to its recoil angle by plus or minus half the tolerance,
        // adjusted by the shot's accumulated and own horizontal recoil, then runs Vertical_Recoil
        // − 1 along the recoil angle.
        for (int i = 0; i < weapon.ShotNumber; i++)
        {
            PointF ptA = CalculateAngle(weapon.shot[i].X, weapon.shot[i].Y, 90 + weapon.shot[i].Recoil_Angle, weapon.Horizontal_Recoil_Tolerance / 2 - weapon.shot[i].Accumulated_Horizontal_Recoil + weapon.shot[i].Horizontal_Recoil);
            PointF ptB = CalculateAngle(ptA.X, ptA.Y, weapon.shot[i].Recoil_Angle, weapon.shot[i].Vertical_Recoil - 1);
            e.Graphics.DrawLine(pen, weapon.Starting_X + (ptA.X * Vertical_Pixels), weapon.Starting_Y + (ptA.Y * Vertical_Pixels), weapon.Starting_X + (ptB.X * Vertical_Pixels), weapon.Starting_Y + (ptB.Y * Vertical_Pixels));

            ptA = CalculateAngle(weapon.shot[i].X, weapon.shot[i].Y, 90 + weapon.shot[i].Recoil_Angle, -weapon.Horizontal_Recoil_Tolerance / 2 - weapon.shot[i].Accumulated_Horizontal_Recoil + weapon.shot[i].Horizontal_Recoil);
            ptB = CalculateAngle(ptA.X, ptA.Y, weapon.shot[i].Recoil_Angle, weapon.shot[i].Vertical_Recoil - 1);
            e.Graphics.DrawLine(pen, weapon.Starting_X + (ptA.X * Vertical_Pixels), weapon.Starting_Y + (ptA.Y * Vertical_Pixels), weapon.Starting_X + (ptB.X * Vertical_Pixels), weapon.Starting_Y + (ptB.Y * Vertical_Pixels));
        }
        // Restores the shared pen for the draw methods that follow.
        pen.Color = Color.Black;
        pen.Width = 1;
    }

    // This function draws an orange square in the target where every shot was fired.
    void DrawShots(PaintEventArgs e, Weapon weapon)
    {
        // Shot X and Y are degrees from the start point; the 7-pixel square begins 3 pixels up and
        // left of that point, so it is centred on it.
        for (int i = 0; i < weapon.ShotNumber; i++)
        {
            e.Graphics.FillRectangle(brush,
                (float)(weapon.Starting_X + weapon.shot[i].X * Vertical_Pixels - 3),
                (float)(weapon.Starting_Y + weapon.shot[i].Y * Vertical_Pixels - 3),
                7, 7); // This draws crosshair hits
        }
    }

    void DrawBullets(PaintEventArgs e, Weapon weapon)
    {
        // A shot can carry several bullets; every entry of its bullets array gets its own centred
        // 7-pixel red dot.
        for(int i = 0; i < weapon.ShotNumber; i++)
        {
            for(int j = 0; j < weapon.shot[i].bullets.Length; j++)
            {
                e.Graphics.FillEllipse(brush_red, 
                    (float)(weapon.Starting_X + weapon.shot[i].bullets[j].X * Vertical_Pixels - 3), 
                    (float)(weapon.Starting_Y + weapon.shot[i].bullets[j].Y * Vertical_Pixels - 3), 
                    7, 7); // This draws a red ball where bullet actually hit
            }          
        }
    }

    void DrawGrid(PaintEventArgs e, Weapon weapon)
    {

        // The blue dot marks the start point.
        e.Graphics.FillEllipse(Brushes.Blue, weapon.Starting_X - 5, weapon.Starting_Y - 5, 10, 10); // This draws the middle of the crosshair

        if (!chk_AngledGrid.Checked)
        {
            // Square grid: rows stacked upward, one per degree of expected climb plus one, each
            // with four cells right and four left of the start. Convert.ToInt32 rounds halves to
            // even, so recoil 0.25 over 10 shots gives 2.5, rounded to 2, and rows j = 1 to 3.
            for (int j = 1; j < Convert.ToInt32(weapon_orig.Vertical_Recoil * weapon.ShotNumber) + 2; j++)
            {
                for (int i = 0; i < 4; i++) // Right
                {
                    e.Graphics.DrawRectangle(pen_blue, weapon.Starting_X + (Vertical_Pixels) * i, weapon.Starting_Y - (Vertical_Pixels) * j, Vertical_Pixels, Vertical_Pixels); // This draws right part of the grid
                }
                for (int i = 1; i < 5; i++) // Left
                {
                    e.Graphics.DrawRectangle(pen_blue, weapon.Starting_X - (Vertical_Pixels) * i, weapon.Starting_Y - (Vertical_Pixels) * j, Vertical_Pixels, Vertical_Pixels); // This draws left part of the grid
                }
            }
        }
        else
        {
            PointF A1 = new PointF(weapon.Starting_X, weapon.Starting_Y);
            PointF A2 = new PointF(weapon.Starting_X, weapon.Starting_Y);

            // The angled grid follows the mean recoil angle. Its bound is not rounded: 0.25 × 10 +
            // 2 = 4.5 gives rungs g = 0 to 4.
            for (int g = 0; g < (weapon_orig.Vertical_Recoil * weapon.ShotNumber) + 2; g++)
            {
                // Each rung starts from A2. At angle mean + 90 a positive length steps left and a
                // negative one right (for a mean of 0), and each step adds a tick along mean +
                // 180, which points up; two cells are drawn each way.
                A1 = A2;
                for (int i = 0; i < 2; i++)
                {
                    A1 = DrawAngledLine(e, pen_blue, A1.X, A1.Y, (weapon.Recoil_Angle_Maximum + weapon.Recoil_Angle_Minimum) / 2 + 90, Vertical_Pixels);
                    DrawAngledLine(e, pen_blue, A1.X, A1.Y, (weapon.Recoil_Angle_Maximum + weapon.Recoil_Angle_Minimum) / 2 + 180, Vertical_Pixels);
                }
                A1 = A2;
                for (int i = 1; i < 3; i++)
                {
                    A1 = DrawAngledLine(e, pen_blue, A1.X, A1.Y, (weapon.Recoil_Angle_Maximum + weapon.Recoil_Angle_Minimum) / 2 + 90, -Vertical_Pixels);
                    DrawAngledLine(e, pen_blue, A1.X, A1.Y, (weapon.Recoil_Angle_Maximum + weapon.Recoil_Angle_Minimum) / 2 + 180, Vertical_Pixels);
                }
                A1 = A2;
                // Moves A2 one cell up the recoil direction to the next rung's start.
                A2 = DrawAngledLine(e, pen_blue, A1.X, A1.Y, (weapon.Recoil_Angle_Maximum + weapon.Recoil_Angle_Minimum) / 2 + 180, Vertical_Pixels);
            }
        }
    }

    // This function draws lines in between shots
    void DrawConnectors(PaintEventArgs e, Weapon weapon)
    {
        // Green 3-pixel lines join consecutive shots in firing order; with the loop bound, zero or
        // one shot draws nothing. The shared pen is reset afterwards.
        pen.Color = Color.Green;
        pen.Width = 3;

        for (int i = 0; i + 1 < weapon.ShotNumber; i++)
        {
            e.Graphics.DrawLine(pen,
                (float)(weapon.Starting_X + weapon.shot[i].X * Vertical_Pixels),
                (float)(weapon.Starting_Y + weapon.shot[i].Y * Vertical_Pixels),
                (float)(weapon.Starting_X + weapon.shot[i + 1].X * Vertical_Pixels),
                (float)(weapon.Starting_Y + weapon.shot[i + 1].Y * Vertical_Pixels));
        }

        pen.Color = Color.Black;
        pen.Width = 1;
    }

    void DrawPattern(PaintEventArgs e, Weapon weapon)
    {
        // For each shot, a black segment covers its vertical recoil along its recoil angle, and a
        // red one continues perpendicular to it by its horizontal recoil.
        for (int i = 0; i < weapon.ShotNumber; i++)
        {
            PointF vertical_recoil = CalculateAngle(weapon.shot[i].X, weapon.shot[i].Y,
               weapon.shot[i].Recoil_Angle, weapon.shot[i].Vertical_Recoil);
            PointF horizontal_recoil = CalculateAngle(vertical_recoil.X, vertical_recoil.Y,
                90 + weapon.shot[i].Recoil_Angle, weapon.shot[i].Horizontal_Recoil);

            e.Graphics.DrawLine(pen,
                (float)(weapon.Starting_X + weapon.shot[i].X * Vertical_Pixels),
                (float)(weapon.Starting_Y + weapon.shot[i].Y * Vertical_Pixels),
                weapon.Starting_X + vertical_recoil.X * Vertical_Pixels,
                weapon.Starting_Y + vertical_recoil.Y * Vertical_Pixels);

            e.Graphics.DrawLine(pen_red,
                weapon.Starting_X + vertical_recoil.X * Vertical_Pixels,
                weapon.Starting_Y + vertical_recoil.Y * Vertical_Pixels,
                weapon.Starting_X + horizontal_recoil.X * Vertical_Pixels,
                weapon.Starting_Y + horizontal_recoil.Y * Vertical_Pixels);
        }
    }

    void DrawCoF(PaintEventArgs e, Weapon weapon)
    {
        for (int i = 0; i < weapon.ShotNumber; i++)
        {
            // radiusBase is used as the ellipse's width and height, so the circle's diameter is
            // the shot's CoF in degrees. A CoF of 2 at 33.3 pixels per degree draws a 66.6-pixel
            // circle centred on the shot.
            float radiusBase = (float)(weapon.shot[i].CoF * Vertical_Pixels);
            e.Graphics.DrawEllipse(pen,
                (float)(weapon.Starting_X + weapon.shot[i].X * Vertical_Pixels) - radiusBase / 2,
                (float)(weapon.Starting_Y + weapon.shot[i].Y * Vertical_Pixels) - radiusBase / 2,
                radiusBase,
                radiusBase);

            // Pellet weapons also show the pellet spread as a light-green circle and dot around
            // pellet_spread_coords, then set the shared pen back to black.
            if(weapon.Pellet_Spread > 0)
            {
                pen.Color = Color.LightGreen;
                radiusBase = (float)(weapon.Pellet_Spread * Vertical_Pixels);
                e.Graphics.DrawEllipse(pen, 
                    weapon.Starting_X + weapon.shot[i].pellet_spread_coords.X * Vertical_Pixels - radiusBase / 2,
                    weapon.Starting_Y + weapon.shot[i].pellet_spread_coords.Y * Vertical_Pixels - radiusBase / 2,
                    radiusBase,
                    radiusBase);

                e.Graphics.FillEllipse(new SolidBrush(Color.LightGreen), 
                    weapon.Starting_X + weapon.shot[i].pellet_spread_coords.X * Vertical_Pixels - 3, 
                    weapon.Starting_Y + weapon.shot[i].pellet_spread_coords.Y * Vertical_Pixels - 3, 
                    7, 7
                    );

                pen.Color = Color.Black;
            }            
        }
    }

    PointF Random_Bullet_Position(float X, float Y, double CoF)
    {
        // Picks a point uniformly inside a disc of diameter CoF. Taking the square root of the
        // random fraction spreads points evenly by area rather than crowding the centre; a draw of
        // 0.25 gives half the maximum radius, 0.25 × CoF.
        double angle = rand.NextDouble() * Math.PI * 2;
        double radius = Math.Sqrt(rand.NextDouble()) * (CoF / 2);

        double endX = X + radius * Math.Cos(angle);
        double endY = Y + radius * Math.Sin(angle);

        return new PointF((float)endX, (float)endY);
    }

    PointF DrawAngledLine(PaintEventArgs e, double X, double Y, double Angle, double Length)
    {
        // Draws from (X, Y) to the CalculateAngle endpoint with the shared pen, and returns the
        // endpoint so callers can chain segments.
        PointF coords = CalculateAngle(X, Y, Angle, Length);
        e.Graphics.DrawLine(pen, (float)X, (float)Y, coords.X, coords.Y);

        return coords;
    }
    PointF DrawAngledLine(PaintEventArgs e, Pen pen, double X, double Y, double Angle, double Length)
    {
        // Same as above with a caller-chosen pen, as the grid's blue lines use.
        PointF coords = CalculateAngle(X, Y, Angle, Length);
        e.Graphics.DrawLine(pen, (float)X, (float)Y, coords.X, coords.Y);

        return coords;
    }
    /* Certain rounding is allowed to happen */
    PointF CalculateAngle(double X, double Y, double Angle, double Length)
    {
        // Angles are in degrees with 90 added, so Angle 0 points along +Y, which is down on
        // screen, and a negative Length goes up. From (0, 0), Angle 0 with Length −2 gives (0,
        // −2), and Angle 90 with Length 1 gives about (−1, 0). Results are cut to float.
        double radians = (90 + Angle) * Math.PI / 180;
        return new PointF((float)(X + Math.Cos(radians) * Length), (float)(Y + Math.Sin(radians) * Length));
    }

    void MainWindow_MouseDown(object sender, MouseEventArgs arg)
    {
        chk_AngledGrid.Focus();

        // A left press strictly within 10 pixels of a weapon's start point starts dragging that
        // weapon and fires nothing; the return stops at the first match, so only one weapon is
        // dragged.
        if (arg.Button == MouseButtons.Left)
        {
            for(int i = 0; i < number_of_weapons_in_comparison; i++)
            {
                if (arg.X > weapons_comparison[i].Starting_X - 10 && arg.X < weapons_comparison[i].Starting_X + 10 &&
                 arg.Y > weapons_comparison[i].Starting_Y - 10 && arg.Y < weapons_comparison[i].Starting_Y + 10)
                {
                    Cursor.Current = Cursors.Hand;
                    weapons_comparison[i].dragging = true;
                    return;
                }   
            }

            // Fire one round on demand
            for(int i = 0; i < number_of_weapons_in_comparison; i++)
            {
                weapons_comparison[i].Fire(rand, rand.NextDouble(), rb_ADSing.Checked, rb_Standing.Checked, rb_Still.Checked, chk_Ignore_Vertical_Recoil.Checked);
                Invalidate();
            }

            // Otherwise the press itself has already fired one shot for every weapon, and the
            // timer adds one every Interval milliseconds until MouseUp stops it.
            timer.Start();
        }

        if(arg.Button == MouseButtons.Middle)
        {
            // A middle press only records the anchor; the shift is applied once at release, so
            // patterns do not move during the drag.
            Cursor.Current = Cursors.Hand;
            MX = arg.X;
            MY = arg.Y;
        }

        Invalidate();
    }

    // This allows us to drag the object around the screen
    // First checks if mousecursor meets the boundaries and sets dragging to true
    // Drop moves it to endpoint and sets dragging to false
    protected override void OnMouseMove(MouseEventArgs arg)
    {
        // Shows the hand cursor while hovering a start point, and moves any weapon flagged by
        // MouseDown so its start point follows the cursor, repainting on each move.
        base.OnMouseMove(arg);

        for(int i = 0; i < number_of_weapons_in_comparison; i++)
        {
            if (arg.X > weapons_comparison[i].Starting_X - 10 && arg.X < weapons_comparison[i].Starting_X +10 && arg.Y > weapons_comparison[i].Starting_Y - 10 && arg.Y < weapons_comparison[i].Starting_Y + 10)
            {
                Cursor.Current = Cursors.Hand;
            }
        }

        for(int i = 0; i < number_of_weapons_in_comparison; i++)
        {
            if (weapons_comparison[i].dragging)
            {
                weapons_comparison[i].Starting_X = arg.X;
                weapons_comparison[i].Starting_Y = arg.Y;
                Invalidate();
            }
        }
    }

    void MainWindow_MouseUp(object sender, MouseEventArgs arg)
    {
        // Stop firing and stop dragging an object
        if (arg.Button == MouseButtons.Left)
        {
            // Releasing the left button stops automatic fire and ends every drag.
            timer.Stop();
            for(int i = 0; i < number_of_weapons_in_comparison; i++)
            {
                if (weapons_comparison[i].dragging)
                {
                    weapons_comparison[i].dragging = false;
                    Cursor.Current = Cursors.Default;
                }
            }
        }

        // Move recoil patterns
        if(arg.Button == MouseButtons.Middle)
        {
            for(int i = 0; i < number_of_weapons_in_comparison; i++)
            {
                // Shifts each pattern by the drag vector: pressing at (100, 100) and releasing at
                // (130, 90) adds 30 to X and −10 to Y.
                weapons_comparison[i].Starting_X -= (MX - arg.X);
                weapons_comparison[i].Starting_Y -= (MY - arg.Y);
            }
            Invalidate();
        }

        if(arg.Button == MouseButtons.Right)
        {
            // Right click flips between aiming and hip firing. Either branch changes rb_ADSing, so
            // its CheckedChanged handler runs as well.
            if (rb_ADSing.Checked)
                rb_HipFiring.Checked = true;
            else
                rb_ADSing.Checked = true;

            CalculatePixels();
        }
    }

    void MainWindow_KeyDown(object sender, KeyEventArgs e)
    {
        // In record mode, A and D fire one shot for each weapon, passing a fixed 1 or −1 where the
        // other calls pass a random value in [0,1). The help text ties A to a shot left and D to a
        // shot right.
        if (Recording)
        {
            if (e.KeyCode == Keys.A)
            {
                for(int i = 0; i < number_of_weapons_in_comparison; i++)
                {
                    weapons_comparison[i].Fire(rand, 1, rb_ADSing.Checked, rb_Standing.Checked, rb_Still.Checked, chk_Ignore_Vertical_Recoil.Checked);
                    Invalidate();
                }
            }

            if (e.KeyCode == Keys.D)
            {
                for(int i = 0; i < number_of_weapons_in_comparison; i++)
                {
                    weapons_comparison[i].Fire(rand, -1, rb_ADSing.Checked, rb_Standing.Checked, rb_Still.Checked, chk_Ignore_Vertical_Recoil.Checked);
                    Invalidate();
                }
            }
        }

        // W brings the target closer but never below 1 metre; S moves it away with no upper limit.
        // Distance feeds the target size and the damage line in the stats.
        if (e.KeyCode == Keys.W)
        {
            if (distance > 1)
            {
                distance--;
                CalculatePixels();
                Invalidate();
            }
        }

        if (e.KeyCode == Keys.S)
        {
            distance++;
            CalculatePixels();
            Invalidate();
        }
    }

    protected override void OnMouseWheel(MouseEventArgs e)
    {
        btn_Record.Focus();
        // Delta is divided with integer arithmetic, so a wheel reporting less than 120 per step
        // changes nothing. Zoom has no upper limit.
        Zoom += e.Delta / 120; // e.Delta returns 120 or -120 depending on the direction we're scrolling
        if (Zoom < 1) Zoom = 1;
        CalculatePixels();
    }

    void btn_Reset_Click(Object sender, EventArgs arg)
    {
        Reset();
    }

    void btn_About_Click(Object sender, EventArgs arg)
    {
        // Shows the database date read by ParseFile.
        MessageBox.Show("Version 1.3."
        + "\n\nWeapon database from: " + Database_Date + "\n\nOpen \"ReadMe.txt\" in the program folder for instructions.", "PlanetSide 2 Weapon Simulator");
    }

    void btn_Fire_Burst_Click(Object sender, EventArgs arg)
    {
        // The text must parse as an integer, or Convert throws; zero or a negative count fires
        // nothing. Invalidate only queues a repaint, so the whole burst appears in one paint after
        // the loop.
        for (int i = 0; i < Convert.ToInt32(tb_Burst_Length.Text); i++)
        {
            for(int j = 0; j < number_of_weapons_in_comparison; j++)
            {
                weapons_comparison[j].Fire(rand, rand.NextDouble(), rb_ADSing.Checked, rb_Standing.Checked, rb_Still.Checked, chk_Ignore_Vertical_Recoil.Checked);
            }
            Invalidate();
        }
        Invalidate();
    }

    void btn_Record_Click(Object sender, EventArgs arg)
    {
        // The button's checked look and Recording both flip on the same click; the repaint updates
        // the help text in the stats.
        Recording = !Recording;
        Invalidate();
    }

    void btn_Save_Defaults_Click(Object sender, EventArgs arg)
    {
        // Rewrites settings.ini from scratch in the key=value form LoadDefaults reads.
        // bool.ToString gives True or False, which Convert.ToBoolean accepts back.
        if (File.Exists("settings.ini"))
            File.Delete("settings.ini");

        TextWriter tw = new StreamWriter("settings.ini", true);
        tw.WriteLine("ShowCoF=" + chk_ShowCoF.Checked.ToString());
        tw.WriteLine("DrawBulletHits=" + chk_Draw_Bullet_Hits.Checked.ToString());
        tw.WriteLine("ShowTolerance=" + chk_ShowTolerance.Checked.ToString());
        tw.WriteLine("ShowRecoilPattern=" + chk_ShowRecoilPattern.Checked.ToString());
        tw.WriteLine("DrawTarget=" + chk_Draw_Target.Checked.ToString());
        tw.WriteLine("ShowConnectors=" + chk_ShowConnectors.Checked.ToString());
        tw.WriteLine("ShowGrid=" + chk_ShowGrid.Checked.ToString());
        tw.WriteLine("AngledGrid=" + chk_AngledGrid.Checked.ToString());
        tw.WriteLine("IgnoreVerticalRecoil=" + chk_Ignore_Vertical_Recoil.Checked.ToString());
        tw.WriteLine("DrawCrosshairPositions=" + chk_Draw_Crosshair_Positions.Checked.ToString());
        tw.Close();
        Invalidate();
    }

    void btn_Load_Defaults_Click(Object sender, EventArgs arg)
    {
        LoadDefaults();
    }

    void btn_Add_Comparison_Click(Object sender, EventArgs arg)
    {
        // The array holds ten slots, but additions stop once nine are in use.
        if (number_of_weapons_in_comparison < 9)
        {
            // The new weapon is built from slot 0 and placed four grid cells left of the previous
            // one at the same height. It keeps a snapshot of the current stats text and gets its
            // own stats control on the form.
            weapons_comparison[number_of_weapons_in_comparison++] = new Weapon(weapons_comparison[0]);
            weapons_comparison[number_of_weapons_in_comparison - 1].Starting_X = weapons_comparison[number_of_weapons_in_comparison - 2].Starting_X - Vertical_Pixels * 4;
            weapons_comparison[number_of_weapons_in_comparison - 1].Starting_Y = weapons_comparison[number_of_weapons_in_comparison - 2].Starting_Y;
            weapons_comparison[number_of_weapons_in_comparison - 1].Stats = tb.Text;
            weapons_comparison[number_of_weapons_in_comparison - 1].InitButton();
            Controls.Add(weapons_comparison[number_of_weapons_in_comparison - 1].GetStats);
        }
        Invalidate();
    }

    void btn_Reset_Comparison_Click(Object sender, EventArgs arg)
    {
        // Removes the stats controls of every added weapon, keeps only slot 0 and recentres it;
        // the later slots stay in the array but are no longer drawn or fired.
        for(int i = 1; i < number_of_weapons_in_comparison; i++)
        {
            Controls.Remove(weapons_comparison[i].GetStats);
        }

        number_of_weapons_in_comparison = 1;

        weapons_comparison[0].Starting_X = Width / 2; // This sets starting X position
        weapons_comparison[0].Starting_Y = Height / 2; // This sets starting Y position

        Invalidate();
    }

    void LoadDefaults()
    {
        // A missing file is first recreated with factory values, so the read below always finds
        // one.
        if (!File.Exists("settings.ini"))
        {
            // loads and creates settings.ini
            TextWriter tw = new StreamWriter("settings.ini", true);
            tw.WriteLine("ShowCoF=False");
            tw.WriteLine("DrawBulletHits=False");
            tw.WriteLine("ShowTolerance=True");
            tw.WriteLine("ShowRecoilPattern=False");
            tw.WriteLine("DrawTarget=False");
            tw.WriteLine("ShowConnectors=True");
            tw.WriteLine("ShowGrid=True");
            tw.WriteLine("AngledGrid=True");
            tw.WriteLine("IgnoreVerticalRecoil=False");
            tw.WriteLine("DrawCrosshairPositions=True");
            tw.Close();
            MessageBox.Show("Factory default settings loaded.", "settings.ini recreated");
        }

        // Each line sets the box its key names, from the text after the last '='. Unknown lines
        // are ignored, missing keys leave a box unchanged, and Convert.ToBoolean throws on
        // anything but a boolean word.
        StreamReader sr = File.OpenText("settings.ini");
        string line;
        while ((line = sr.ReadLine()) != null)
        {
            if (line.StartsWith("ShowCoF="))
                chk_ShowCoF.Checked = Convert.ToBoolean(line.Substring(line.LastIndexOf('=') + 1));
            if (line.StartsWith("DrawBulletHits="))
                chk_Draw_Bullet_Hits.Checked = Convert.ToBoolean(line.Substring(line.LastIndexOf('=') + 1));
            if (line.StartsWith("ShowTolerance="))
                chk_ShowTolerance.Checked = Convert.ToBoolean(line.Substring(line.LastIndexOf('=') + 1));
            if (line.StartsWith("ShowRecoilPattern="))
                chk_ShowRecoilPattern.Checked = Convert.ToBoolean(line.Substring(line.LastIndexOf('=') + 1));
            if (line.StartsWith("DrawTarget="))
                chk_Draw_Target.Checked = Convert.ToBoolean(line.Substring(line.LastIndexOf('=') + 1));
            if (line.StartsWith("ShowConnectors="))
                chk_ShowConnectors.Checked = Convert.ToBoolean(line.Substring(line.LastIndexOf('=') + 1));
            if (line.StartsWith("ShowGrid="))
                chk_ShowGrid.Checked = Convert.ToBoolean(line.Substring(line.LastIndexOf('=') + 1));
            if (line.StartsWith("AngledGrid="))
                chk_AngledGrid.Checked = Convert.ToBoolean(line.Substring(line.LastIndexOf('=') + 1));
            // Setting Checked here raises CheckedChanged but not Click, so among these boxes only
            // Ignore Vertical Recoil, wired to CheckAttachments, runs a handler; the others take
            // effect at the repaint below.
            if (line.StartsWith("IgnoreVerticalRecoil="))
                chk_Ignore_Vertical_Recoil.Checked = Convert.ToBoolean(line.Substring(line.LastIndexOf('=') + 1));
            if (line.StartsWith("DrawCrosshairPositions="))
                chk_Draw_Crosshair_Positions.Checked = Convert.ToBoolean(line.Substring(line.LastIndexOf('=') + 1));
        }
        sr.Close();
        Invalidate();
    }

    // This function gets called when scroll wheel changes zoom amount
    void CalculatePixels()
    {
        // Keeps added weapons in place relative to slot 0 across a scale change: their offsets are
        // turned into degrees with the old scale, then back into pixels with the new one. A weapon
        // 133.2 pixels left at 33.3 pixels per degree becomes −4 degrees, and at zoom 2 ends up
        // 266.4 pixels left.
        for (int i = 1; i < number_of_weapons_in_comparison; i++)
        {
            weapons_comparison[i].Starting_X = weapons_comparison[i].Starting_X - weapons_comparison[0].Starting_X;
            weapons_comparison[i].Starting_X = weapons_comparison[i].Starting_X / Vertical_Pixels;

            weapons_comparison[i].Starting_Y = weapons_comparison[i].Starting_Y - weapons_comparison[0].Starting_Y;
            weapons_comparison[i].Starting_Y = weapons_comparison[i].Starting_Y / Vertical_Pixels;
        }

        // Aiming multiplies the scale by the optic's magnification: at Zoom 2 with the 1x optic's
        // 1.35 that is 89.91 pixels per degree, against 66.6 from the hip.
        if (rb_ADSing.Checked)
        {
            Vertical_Pixels = (float)(33.3 * Zoom * ADS_Magnification);
        }
        else
        {
            Vertical_Pixels = 33.3F * Zoom;
        }

        // Target size shrinks in proportion to distance: at 33.3 pixels per degree and 5 metres it
        // is about 83 × 213 pixels.
        Target_H = 32.02F * Vertical_Pixels / distance;
        Target_W = 12.48F * Vertical_Pixels / distance;
        for (int i = 1; i < number_of_weapons_in_comparison; i++)
        {
            weapons_comparison[i].Starting_X = weapons_comparison[i].Starting_X * Vertical_Pixels;
            weapons_comparison[i].Starting_X = weapons_comparison[i].Starting_X + weapons_comparison[0].Starting_X;

            weapons_comparison[i].Starting_Y = weapons_comparison[i].Starting_Y * Vertical_Pixels;
            weapons_comparison[i].Starting_Y = weapons_comparison[i].Starting_Y + weapons_comparison[0].Starting_Y;
        }

        Invalidate();
    }

    void Reset()
    {
        // Clears the burst of every compared weapon through Weapon.Init, then rescales and
        // repaints; the session stats follow at the next paint.
        for(int i = 0; i < number_of_weapons_in_comparison; i++)
        {
            weapons_comparison[i].Init();
        }
        CalculatePixels();
        Invalidate();
    }

    void chk_ShowCoF_Click(Object sender, EventArgs arg)
    {
        Invalidate();
    }

    void chk_ShowTolerance_Click(Object sender, EventArgs arg)
    {
        Invalidate();
    }

    void chk_ShowRecoilPattern_Click(Object sender, EventArgs arg)
    {
        Invalidate();
    }

    void chk_ShowGrid_Click(Object sender, EventArgs arg)
    {
        // Angled Grid only matters while the grid is shown, so its box is enabled to match.
        if (chk_ShowGrid.Checked)
        {
            chk_AngledGrid.Enabled = true;
        }
        else
        {
            chk_AngledGrid.Enabled = false;
        }
        Invalidate();
    }

    void chk_ShowConnectors_Click(Object sender, EventArgs arg)
    {
        Invalidate();
    }

    void chk_AngledGrid_Click(Object sender, EventArgs arg)
    {
        Invalidate();
    }

    void chk_Draw_Crosshair_Positions_Click(Object sender, EventArgs arg)
    {
        Invalidate();
    }

    void chk_Draw_Bullet_Hits_Click(Object sender, EventArgs arg)
    {
        Invalidate();
    }

    void chk_Draw_Target_Click(Object sender, EventArgs arg)
    {
        Invalidate();
    }

    // Well, this is a bit maintainability unfriendly.
    // But I made this before writing the part
    // that loads file contents, so I just kept this one.
    void ConfigurationPanel()
    {
        // Builds every control at fixed offsets from ConfigX and ConfigY. Order matters near the
        // end: lb.SetSelected runs Lb_Click, which touches the attachment boxes, optic buttons, tb
        // and the ADS radio, so all of those must exist first.
        Button btn_Reset = new Button();
        btn_Reset.Location = new Point(ConfigX + 5, ConfigY + 275);
        btn_Reset.Size = new Size(110, 30);
        btn_Reset.Text = "Reset Burst";
        btn_Reset.Click += btn_Reset_Click;
        Controls.Add(btn_Reset);

        // A checkbox drawn as a button, so it shows whether record mode is on.
        btn_Record = new CheckBox();
        btn_Record.Location = new Point(ConfigX + 125, ConfigY + 275);
        btn_Record.Size = new Size(110, 30);
        btn_Record.Text = "Record Pattern";
        btn_Record.Appearance = Appearance.Button;
        btn_Record.Checked = false;
        btn_Record.TextAlign = ContentAlignment.MiddleCenter;
        btn_Record.Click += btn_Record_Click;
        Controls.Add(btn_Record);

        Button btn_Fire_Burst = new Button();
        btn_Fire_Burst.Location = new Point(ConfigX + 5, ConfigY + 310);
        btn_Fire_Burst.Size = new Size(110, 30);
        btn_Fire_Burst.Text = "Fire Fixed Burst";
        btn_Fire_Burst.Click += btn_Fire_Burst_Click;
        Controls.Add(btn_Fire_Burst);

        Button btn_About = new Button();
        btn_About.Location = new Point(ConfigX + 5, ConfigY + 415);
        btn_About.Size = new Size(230, 30);
        btn_About.Text = "Help / About";
        btn_About.Click += btn_About_Click;
        Controls.Add(btn_About);

        Button btn_Save_Defaults = new Button();
        btn_Save_Defaults.Location = new Point(ConfigX + 5, ConfigY + 380);
        btn_Save_Defaults.Size = new Size(110, 30);
        btn_Save_Defaults.Text = "Save Configuration";
        btn_Save_Defaults.Click += btn_Save_Defaults_Click;
        Controls.Add(btn_Save_Defaults);

        Button btn_Load_Defaults = new Button();
        btn_Load_Defaults.Location = new Point(ConfigX + 125, ConfigY + 380);
        btn_Load_Defaults.Size = new Size(110, 30);
        btn_Load_Defaults.Text = "Load Configuration";
        btn_Load_Defaults.Click += btn_Load_Defaults_Click;
        Controls.Add(btn_Load_Defaults);

        Label label1 = new Label();
        label1.Text = "Configuration";
        label1.Size = new Size(141, 30);
        label1.Font = new Font(label1.Font.FontFamily, 16F);
        label1.Location = new Point(ConfigX + 50, ConfigY - 10);
        Controls.Add(label1);

        Label label2 = new Label();
        label2.Text = "Controls";
        label2.Size = new Size(95, 30);
        label2.Font = new Font(label1.Font.FontFamily, 16F);
        label2.Location = new Point(ConfigX + 70, ConfigY + 240);
        Controls.Add(label2);

        chk_ShowCoF = new CheckBox();
        chk_ShowCoF.Location = new Point(ConfigX + 5, ConfigY + 20);
        chk_ShowCoF.Text = "Show Cone of Fire";
        chk_ShowCoF.Size = new Size(120, 30);
        chk_ShowCoF.Checked = false;
        chk_ShowCoF.Click += chk_ShowCoF_Click;
        Controls.Add(chk_ShowCoF);

        chk_ShowTolerance = new CheckBox();
        chk_ShowTolerance.Location = new Point(ConfigX + 5, ConfigY + 50);
        chk_ShowTolerance.Text = "Show Horizontal Recoil Tolerance";
        chk_ShowTolerance.Size = new Size(200, 30);
        chk_ShowTolerance.Checked = true;
        chk_ShowTolerance.Click += chk_ShowTolerance_Click;
        Controls.Add(chk_ShowTolerance);

        chk_ShowRecoilPattern = new CheckBox();
        chk_ShowRecoilPattern.Location = new Point(ConfigX + 5, ConfigY + 80);
        chk_ShowRecoilPattern.Text = "Show Recoil Pattern";
        chk_ShowRecoilPattern.Size = new Size(125, 30);
        chk_ShowRecoilPattern.Checked = false;
        chk_ShowRecoilPattern.Click += chk_ShowRecoilPattern_Click;
        Controls.Add(chk_ShowRecoilPattern);

        chk_ShowConnectors = new CheckBox();
        chk_ShowConnectors.Location = new Point(ConfigX + 5, ConfigY + 110);
        chk_ShowConnectors.Text = "Show Connectors";
        chk_ShowConnectors.Size = new Size(200, 30);
        chk_ShowConnectors.Checked = true;
        chk_ShowConnectors.Click += chk_ShowConnectors_Click;
        Controls.Add(chk_ShowConnectors);

        chk_ShowGrid = new CheckBox();
        chk_ShowGrid.Location = new Point(ConfigX + 5, ConfigY + 140);
        chk_ShowGrid.Text = "Show Grid";
        chk_ShowGrid.Size = new Size(100, 30);
        chk_ShowGrid.Checked = true;
        chk_ShowGrid.Click += chk_ShowGrid_Click;
        Controls.Add(chk_ShowGrid);

        chk_AngledGrid = new CheckBox();
        chk_AngledGrid.Location = new Point(ConfigX + 135, ConfigY + 140);
        chk_AngledGrid.Text = "Angled Grid";
        chk_AngledGrid.Size = new Size(100, 30);
        chk_AngledGrid.Checked = true;
        chk_AngledGrid.Enabled = true;
        chk_AngledGrid.Click += chk_AngledGrid_Click;
        Controls.Add(chk_AngledGrid);

        chk_Ignore_Vertical_Recoil = new CheckBox();
        chk_Ignore_Vertical_Recoil.Location = new Point(ConfigX + 5, ConfigY + 170);
        chk_Ignore_Vertical_Recoil.Text = "Ignore Vertical Recoil";
        chk_Ignore_Vertical_Recoil.Size = new Size(200, 30);
        chk_Ignore_Vertical_Recoil.Checked = false;
        // This box is wired to CheckAttachments rather than a Click handler, so toggling it
        // recomputes slot 0's values.
        chk_Ignore_Vertical_Recoil.CheckedChanged += CheckAttachments;
        Controls.Add(chk_Ignore_Vertical_Recoil);

        tb = new TextBox();
        tb.Location = new Point(ConfigX, ConfigY + 485);
        tb.Size = new Size(240, 280);
        tb.Multiline = true;
        tb.ReadOnly = true;
        Controls.Add(tb);

        Label label3 = new Label();
        label3.Text = "Weapon Stats";
        label3.Size = new Size(150, 30);
        label3.Font = new Font(label1.Font.FontFamily, 16F);
        label3.Location = new Point(ConfigX + 50, ConfigY + 455);
        Controls.Add(label3);

        lb = new ListBox();
        // The weapon list sits against the right edge, 200 pixels wide; entries show type then
        // name in the sorted order of weapons.
        lb.Location = new Point(Width - 200, 0);
        lb.Size = new Size(200, 1015);
        Controls.Add(lb);
        lb.BeginUpdate();
        for (int i = 0; i < number_of_weapons; i++)
        {
            lb.Items.Add(weapons[i].Type + "   " + weapons[i].Weapon_Name);
        }
        lb.EndUpdate();
        // The handler is attached after filling; it fires both for user picks and for the
        // SetSelected call further down.
        lb.SelectedIndexChanged += Lb_Click;

        chk_Draw_Crosshair_Positions = new CheckBox();
        chk_Draw_Crosshair_Positions.Location = new Point(ConfigX + 5, ConfigY + 200);
        chk_Draw_Crosshair_Positions.Text = "Show Crosshair Positions";
        chk_Draw_Crosshair_Positions.Size = new Size(200, 30);
        chk_Draw_Crosshair_Positions.Checked = true;
        chk_Draw_Crosshair_Positions.Click += chk_Draw_Crosshair_Positions_Click;
        Controls.Add(chk_Draw_Crosshair_Positions);

        chk_Draw_Bullet_Hits = new CheckBox();
        chk_Draw_Bullet_Hits.Location = new Point(ConfigX + 135, ConfigY + 20);
        chk_Draw_Bullet_Hits.Text = "Draw Bullet Hits";
        chk_Draw_Bullet_Hits.Size = new Size(105, 30);
        chk_Draw_Bullet_Hits.Checked = false;
        chk_Draw_Bullet_Hits.Click += chk_Draw_Bullet_Hits_Click;
        Controls.Add(chk_Draw_Bullet_Hits);

        chk_Draw_Target = new CheckBox();
        chk_Draw_Target.Location = new Point(ConfigX + 135, ConfigY + 80);
        chk_Draw_Target.Text = "Draw Target";
        chk_Draw_Target.Size = new Size(100, 30);
        chk_Draw_Target.Checked = false;
        chk_Draw_Target.Click += chk_Draw_Target_Click;
        Controls.Add(chk_Draw_Target);

        tb_Burst_Length = new TextBox();
        tb_Burst_Length.Size = new Size(110, 30);
        tb_Burst_Length.Multiline = true;
        tb_Burst_Length.Location = new Point(ConfigX + 125, ConfigY + 310);
        // Default fixed-burst length of 10 shots.
        tb_Burst_Length.Text = "10";
        Controls.Add(tb_Burst_Length);

        burst_stats = new TextBox();
        burst_stats.Size = new Size(209, 250);
        burst_stats.Multiline = true;
        // The session stats box sits 218 pixels left of the options column; OnPaint's first
        // clearing rectangle stops 10 pixels short of it.
        burst_stats.Location = new Point(ConfigX - 218, ConfigY + 20);
        burst_stats.ReadOnly = true;
        Controls.Add(burst_stats);

        Label label4 = new Label();
        label4.Text = "Firing Session Stats";
        label4.Size = new Size(208, 30);
        label4.Font = new Font(label1.Font.FontFamily, 16F);
        label4.Location = new Point(ConfigX - 218, ConfigY - 10);
        Controls.Add(label4);

        Label label5 = new Label();
        label5.Text = "Attachments";
        label5.Size = new Size(208, 30);
        label5.Font = new Font(label1.Font.FontFamily, 16F);
        label5.Location = new Point(ConfigX + 50, ConfigY + 770);
        Controls.Add(label5);

        Button btn_Add_Comparison = new Button();
        btn_Add_Comparison.Location = new Point(ConfigX + 5, ConfigY + 345);
        btn_Add_Comparison.Size = new Size(110, 30);
        btn_Add_Comparison.Text = "Add to comparison";
        btn_Add_Comparison.Click += btn_Add_Comparison_Click;
        Controls.Add(btn_Add_Comparison);

        Button btn_Reset_Comparison = new Button();
        btn_Reset_Comparison.Location = new Point(ConfigX + 125, ConfigY + 345);
        btn_Reset_Comparison.Size = new Size(110, 30);
        btn_Reset_Comparison.Text = "Reset comparison";
        btn_Reset_Comparison.Click += btn_Reset_Comparison_Click;
        Controls.Add(btn_Reset_Comparison);

        // Each Advanced box sits left of its base attachment; CheckAttachments keeps it disabled
        // until the base box is checked.
        chk_FG = CreateCheckBox("Forward Grip", ConfigX + 80, ConfigY + 800);
        chk_AFG = CreateCheckBox("Advanced", ConfigX, ConfigY + 800);
        chk_LS = CreateCheckBox("Laser Sight", ConfigX + 80, ConfigY+820);
        chk_ALS = CreateCheckBox("Advanced", ConfigX, ConfigY+820);
        chk_ExMags = CreateCheckBox("Extended Magazine", ConfigX, ConfigY + 840);
        chk_ExMags.Size = new Size(150, 30);
        chk_SPA = CreateCheckBox("Soft Point Ammo", ConfigX + 130, ConfigY + 865);
        chk_SPA.Size = new Size(150, 30);
        // High Velocity Ammo and Slug Ammunition share one position; Lb_Click keeps only one of
        // them visible.
        chk_HVA = CreateCheckBox("High Velocity Ammo", ConfigX, ConfigY + 865);
        chk_HVA.Size = new Size(150, 30);
        chk_Slugs = CreateCheckBox("Slug Ammunition", ConfigX, ConfigY + 865);
        chk_Slugs.Size = new Size(150, 30);
        chk_Compensator = CreateCheckBox("Compensator", ConfigX, ConfigY + 890);
        chk_Suppressor = CreateCheckBox("Suppressor", ConfigX+130, ConfigY + 890);

        Label label6 = new Label();
        label6.Text = "Optic";
        label6.Size = new Size(208, 30);
        label6.Font = new Font(label1.Font.FontFamily, 12F);
        label6.Location = new Point(ConfigX + 90, ConfigY + 920);
        Controls.Add(label6);
        Optic_1x = CreateRadioButton("1x", ConfigX, ConfigY + 950);
        Optic_2x = CreateRadioButton("2x", ConfigX + 40, ConfigY + 950);
        Optic_3_4x = CreateRadioButtonW("3.4x", ConfigX + 80, ConfigY + 950);
        Optic_4x = CreateRadioButton("4x", ConfigX + 125, ConfigY + 950);
        Optic_6x = CreateRadioButton("6x", ConfigX + 165, ConfigY + 950);
        Optic_7x = CreateRadioButtonW("7x", ConfigX, ConfigY + 975);
        Optic_8x = CreateRadioButtonW("8x", ConfigX + 45, ConfigY + 975);
        Optic_10x = CreateRadioButtonW("10x", ConfigX + 90, ConfigY + 975);
        Optic_12x = CreateRadioButtonW("12x", ConfigX + 135, ConfigY + 975);

        // Starts with the 1x optic, matching ADS_Magnification's initial 1.35.
        Optic_1x.Checked = true;

        // Selecting the first entry loads a weapon into slot 0 now, before the stance controls
        // below exist; the Lb_Click path runs without reading them.
        lb.SetSelected(0, true);

        Label label7 = new Label();
        label7.Text = "Stance";
        label7.Size = new Size(80, 30);
        label7.Font = new Font(label1.Font.FontFamily, 16F);
        label7.Location = new Point(ConfigX - 160, ConfigY + 275);
        Controls.Add(label7);

        GroupBox group1 = new GroupBox();
        group1.Location = new Point(ConfigX - 218, ConfigY + 300);
        group1.Size = new Size(208, 50);
        rb_Standing = new RadioButton();
        rb_Standing.Location = new Point(10, 12);
        rb_Standing.Size = new Size(80, 30);
        rb_Standing.Text = "Standing";
        group1.Controls.Add(rb_Standing);
        rb_Crouching = new RadioButton();
        rb_Crouching.Location = new Point(100, 12);
        rb_Crouching.Size = new Size(80, 30);
        rb_Crouching.Text = "Crouching";
        group1.Controls.Add(rb_Crouching);
        // Only rb_Standing and rb_Moving get the stats handler: in a two-button group every change
        // of selection changes both buttons, so one handler per group is enough.
        rb_Standing.Checked = true;
        rb_Standing.CheckedChanged += Rb_Moving_CheckedChanged;
        Controls.Add(group1);

        GroupBox group2 = new GroupBox();
        group2.Location = new Point(ConfigX - 218, ConfigY + 340);
        group2.Size = new Size(208, 50);
        rb_Still = new RadioButton();
        rb_Still.Location = new Point(10, 12);
        rb_Still.Size = new Size(80, 30);
        rb_Still.Text = "Still";
        group2.Controls.Add(rb_Still);
        rb_Moving = new RadioButton();
        rb_Moving.Location = new Point(100, 12);
        rb_Moving.Size = new Size(80, 30);
        rb_Moving.Text = "Moving";
        group2.Controls.Add(rb_Moving);
        rb_Still.Checked = true;
        rb_Moving.CheckedChanged += Rb_Moving_CheckedChanged;
        Controls.Add(group2);
        GroupBox group3 = new GroupBox();
        group3.Location = new Point(ConfigX - 218, ConfigY + 380);
        group3.Size = new Size(208, 50);
        
        group3.Controls.Add(rb_ADSing);
        rb_HipFiring = new RadioButton();
        rb_HipFiring.Location = new Point(100, 12);
        rb_HipFiring.Size = new Size(80, 30);
        rb_HipFiring.Text = "Hip firing";
        group3.Controls.Add(rb_HipFiring);
        // Hip firing is the starting mode; rb_ADSing is already unchecked, so this raises no ADS
        // change.
        rb_HipFiring.Checked = true;
        Controls.Add(group3);
    }

    /// <summary>
    /// Stance or movement changes the current cone shown in the stats, so the summary is rebuilt.
    /// </summary>
    void Rb_Moving_CheckedChanged(object sender, EventArgs e)
    {
        UpdateBurstStats();
    }

    // Used by attachements
    CheckBox CreateCheckBox(string title, int X, int Y)
    {
        // Every attachment box is created here, so all of them share CheckAttachments as their
        // change handler and sit directly on the form.
        CheckBox checkbox = new CheckBox();
        checkbox.Text = title;
        checkbox.Location = new Point(X, Y);
        checkbox.CheckedChanged += CheckAttachments;
        Controls.Add(checkbox);

        return checkbox;
    }

    RadioButton CreateRadioButton(string title, int X, int Y)
    {
        // CreateRadioButton and CreateRadioButtonW differ only in width, 40 or 45 pixels; both
        // route changes to Rb_CheckedChanged.
        RadioButton rb = new RadioButton();
        rb.Text = title;
        rb.Location = new Point(X, Y);
        rb.Width = 40;
        rb.CheckedChanged += Rb_CheckedChanged;
        Controls.Add(rb);

        return rb;
    }

    RadioButton CreateRadioButtonW(string title, int X, int Y)
    {
        RadioButton rb = new RadioButton();
        rb.Text = title;
        rb.Location = new Point(X, Y);
        rb.Width = 45;
        rb.CheckedChanged += Rb_CheckedChanged;
        Controls.Add(rb);

        return rb;
    }

    void Rb_CheckedChanged(object sender, EventArgs e)
    {
        // Each Convert.ToInt32 of a checked state is 1 or 0, so with exactly one optic checked the
        // sum is that optic's factor, the 1x optic counting as 1.35. Choosing 4x gives 4, and at
        // Zoom 1 aiming then uses 133.2 pixels per degree.
        ADS_Magnification = 1.35 * Convert.ToInt32(Optic_1x.Checked) +
            2 * Convert.ToInt32(Optic_2x.Checked) +
            3.4 * Convert.ToInt32(Optic_3_4x.Checked) +
            4 * Convert.ToInt32(Optic_4x.Checked) +
            6 * Convert.ToInt32(Optic_6x.Checked) +
            7 * Convert.ToInt32(Optic_7x.Checked) +
            8 * Convert.ToInt32(Optic_8x.Checked) +
            10 * Convert.ToInt32(Optic_10x.Checked) +
            12 * Convert.ToInt32(Optic_12x.Checked);

        CalculatePixels();
        Invalidate();
    }

    void UpdateBurstStats()
    {
        // Rebuilds the session summary from slot 0 only, followed by fixed help text; grid and
        // record-mode notes are added when those modes are on.
        burst_stats.Text = null;

        if (rb_ADSing.Checked)
            burst_stats.AppendText("Aiming Down Sights");
        else
            burst_stats.AppendText("Hip firing");

        if (rb_Standing.Checked)
            burst_stats.AppendText(" while standing ");
        else
            burst_stats.AppendText(" while crouching ");

        if (rb_Moving.Checked)
            burst_stats.AppendText("moving.\n");
        else
            burst_stats.AppendText("still.\n");

        if (rb_ADSing.Checked)
            burst_stats.AppendText("ADS Magnification: " + ADS_Magnification + "x\n");

        burst_stats.AppendText("Screen Zoom: " + Zoom + "x\n");
        burst_stats.AppendText("Burst length: " + weapons_comparison[0].ShotNumber + "\n");

        // The cone comes from Weapon.GetCurrentCoF with the current aim, stance and movement, the
        // same three flags passed to Fire.
        burst_stats.AppendText("Current Cone of Fire: " + weapons_comparison[0].GetCurrentCoF(rb_ADSing.Checked, rb_Standing.Checked, rb_Still.Checked) + " degrees\n");

        burst_stats.AppendText("Distance: " + distance + "m\n");

        
        burst_stats.AppendText("Damage: " + CalculateDamage(weapons_comparison[0], distance) + "\n");

        burst_stats.AppendText("\n");
        burst_stats.AppendText("### CONTROLS ###\n");
        burst_stats.AppendText("Left Mouse Button to fire.\n");
        burst_stats.AppendText("Right Mouse Button to ADS.\n");
        burst_stats.AppendText("Middle Mouse Button - hold and drag to move recoil pattern.\n");
        burst_stats.AppendText("Mouse wheel to change zoom.");

        if(chk_ShowGrid.Checked)
        {
            burst_stats.AppendText("\n");
            burst_stats.AppendText("\n");
            burst_stats.AppendText("Grid enabled.\n");
            burst_stats.AppendText("1 notch = 1 degree");
        }

        if(Recording)
        {
            burst_stats.AppendText("\n");
            burst_stats.AppendText("\n");
            burst_stats.AppendText("RECORD PATTERN MODE ENABLED\n");
            burst_stats.AppendText("Press A to fire a shot left\n");
            burst_stats.AppendText("Press D to fire a shot right");
        }
    }

    /// <summary>
    /// Full damage closer than Maximum_Damage_Range, minimum beyond Minimum_Damage_Range; between
    /// them, and at both boundaries, the nested roots reduce to a straight line. With L² = ΔDamage²
    /// + ΔRange² and u = Minimum_Damage_Range − distance, √(L²u²/ΔRange² − u²) = ΔDamage·u/ΔRange.
    /// Example: 200 at 10 m and 100 at 50 m, distance 30: L² = 11600, the root is √(2900 − 400) =
    /// 50, giving 150.
    /// </summary>
    float CalculateDamage(Weapon weapon, int distance) // This signature is quite maintainability unfriendly, but does the job
    {
        if (distance < weapon.Maximum_Damage_Range)
            return weapon.Maximum_Damage;
        else if (distance > weapon.Minimum_Damage_Range)
            return weapon.Minimum_Damage;
        else
            return (float)(Math.Sqrt(Math.Sqrt(
                (weapon.Maximum_Damage - weapon.Minimum_Damage) * (weapon.Maximum_Damage - weapon.Minimum_Damage) +
                (weapon.Minimum_Damage_Range - weapon.Maximum_Damage_Range) * (weapon.Minimum_Damage_Range - weapon.Maximum_Damage_Range)) *
                (weapon.Minimum_Damage_Range - distance) / (weapon.Minimum_Damage_Range - weapon.Maximum_Damage_Range) * 
                Math.Sqrt((weapon.Maximum_Damage - weapon.Minimum_Damage) * (weapon.Maximum_Damage - weapon.Minimum_Damage) +
                (weapon.Minimum_Damage_Range - weapon.Maximum_Damage_Range) * (weapon.Minimum_Damage_Range - weapon.Maximum_Damage_Range)) * 
                (weapon.Minimum_Damage_Range - distance) / (weapon.Minimum_Damage_Range - weapon.Maximum_Damage_Range) -
                (weapon.Minimum_Damage_Range - distance) * (weapon.Minimum_Damage_Range - distance)) + weapon.Minimum_Damage);
    }
        

    /* Applies attachment variable's effects to the Weapon currently selected in stats page.

        Modifiers:
        Maximum_Damage_Range
        Minimum_Damage_Range
        Projectile_Velocity
        CoF_Crouching_Still_Hip
        CoF_Crouching_Moving_HIP
        CoF_Standing_Still_Hip
        CoF_Standing_Moving_Hip
        Vertical_Recoil
        Magazine_Size
        Horizontal_Recoil_Maximum
        Horizontal_Recoil_Minimum
        Horizontal_Recoil_Tolerance
        Recoil_Angle_Maximum
        Recoil_Angle_Minimum
        Pellets, Pellet_Spread and Damage for slugs
        Calculates SPA, HVA and Suppressor benefits/penalties
    */
    void CheckAttachments(Object sender, EventArgs arg)
    {
        // Runs on any attachment or Ignore Vertical Recoil change and rebuilds slot 0 from
        // weapon_orig each time. Advanced grip and laser need their base attachment: unchecking
        // the base unchecks and disables the Advanced box, and if that box was checked, its
        // CheckedChanged runs this method again before this pass finishes.
        if (!chk_FG.Checked)
        {
            chk_AFG.Checked = false;
            chk_AFG.Enabled = false;
        }
        else
        {
            chk_AFG.Enabled = true;
        }

        if (!chk_LS.Checked)
        {
            chk_ALS.Checked = false;
            chk_ALS.Enabled = false;
        }
        else
        {
            chk_ALS.Enabled = true;
        }

        // Damage ranges: soft point adds 5 m to the full-damage range, high velocity takes 2 m off
        // it and adds 20 m to the minimum-damage range, and the suppressor takes off 5 m and 20 m,
        // or 10 m for SMGs.
        weapons_comparison[0].Maximum_Damage_Range = weapon_orig.Maximum_Damage_Range + 5 * Convert.ToInt32(chk_SPA.Checked) - 2 * Convert.ToInt32(chk_HVA.Checked) - 5 * Convert.ToInt32(chk_Suppressor.Checked);

        weapons_comparison[0].Minimum_Damage_Range = weapon_orig.Minimum_Damage_Range + 20 * Convert.ToInt32(chk_HVA.Checked) - 20 * Convert.ToInt32(chk_Suppressor.Checked) * Convert.ToInt32(weapons_comparison[0].Type != "SMG") - 10 * Convert.ToInt32(chk_Suppressor.Checked) * Convert.ToInt32(weapons_comparison[0].Type == "SMG") ;

        // Velocity factor is 1, minus 0.05 with soft point, plus 0.05 with high velocity, minus
        // the suppressor penalty, then rounded. A 600 m/s carbine with high velocity ammo and a
        // suppressor: 600 × (1 + 0.05 − 0.35) = 420.
        weapons_comparison[0].Projectile_Velocity = Convert.ToInt32(weapon_orig.Projectile_Velocity * (1f - 0.05f * Convert.ToInt32(chk_SPA.Checked) + 0.05f * Convert.ToInt32(chk_HVA.Checked) - (float)SuppressorVelocityPenalty(weapons_comparison[0])));

        // Hip cones: compensator +20 %, laser sight −33 %, advanced laser a further −7 %. With
        // both lasers the factor is 0.6, so a 3-degree cone becomes 1.8. ADS cones are not changed
        // here.
        weapons_comparison[0].CoF_Crouching_Moving_HIP = weapon_orig.CoF_Crouching_Moving_HIP * (1 + 0.2 * Convert.ToInt32(chk_Compensator.Checked) - 0.33 * Convert.ToInt32(chk_LS.Checked) - 0.07 * Convert.ToInt32(chk_ALS.Checked));

        weapons_comparison[0].CoF_Crouching_Still_Hip = weapon_orig.CoF_Crouching_Still_Hip * (1 + 0.2 * Convert.ToInt32(chk_Compensator.Checked) - 0.33 * Convert.ToInt32(chk_LS.Checked) - 0.07 * Convert.ToInt32(chk_ALS.Checked));

        weapons_comparison[0].CoF_Standing_Moving_Hip = weapon_orig.CoF_Standing_Moving_Hip * (1 + 0.2 * Convert.ToInt32(chk_Compensator.Checked) - 0.33 * Convert.ToInt32(chk_LS.Checked) - 0.07 * Convert.ToInt32(chk_ALS.Checked));

        weapons_comparison[0].CoF_Standing_Still_Hip = weapon_orig.CoF_Standing_Still_Hip * (1 + 0.2 * Convert.ToInt32(chk_Compensator.Checked) - 0.33 * Convert.ToInt32(chk_LS.Checked) - 0.07 * Convert.ToInt32(chk_ALS.Checked));

        // Vertical recoil: compensator −15 %, and the forward grip another −15 % only for type
        // Sniper Rifle. The three listed IDs then replace that result with their own compensator
        // rate and no grip term.
        weapons_comparison[0].Vertical_Recoil = weapon_orig.Vertical_Recoil * (1 - 0.15 * Convert.ToInt32(chk_Compensator.Checked) - 0.15 * Convert.ToInt32(chk_FG.Checked) * Convert.ToInt32(weapons_comparison[0].Type == "Sniper Rifle"));
        if (weapons_comparison[0].ID == 7170) // Chimera
            weapons_comparison[0].Vertical_Recoil = weapon_orig.Vertical_Recoil * (1 - 0.2 * Convert.ToInt32(chk_Compensator.Checked) );
        if (weapons_comparison[0].ID == 7108 || weapons_comparison[0].ID == 7125) // 814 / Thunderhead
            weapons_comparison[0].Vertical_Recoil = weapon_orig.Vertical_Recoil * (1 - 0.25 * Convert.ToInt32(chk_Compensator.Checked));

        // When at least one shot exists, the latest shot's Vertical_Recoil is set to 0 on every
        // call.
        if (weapons_comparison[0].ShotNumber > 0 && weapons_comparison[0].shot[weapons_comparison[0].ShotNumber - 1] != null)
            weapons_comparison[0].shot[weapons_comparison[0].ShotNumber - 1].Vertical_Recoil = 0;
        // Magazine rules run in order and a later match overwrites an earlier one, so the ID and
        // name rules at the end win. A weapon matched by none keeps its current Magazine_Size;
        // unchecking restores the database size.
        if (chk_ExMags.Checked)
        {
            if (weapons_comparison[0].Type == "SMG" && weapons_comparison[0].ID != 27001 && weapons_comparison[0].ID != 28001 && weapons_comparison[0].ID != 29001) // +10, exception for Enforcer, Eridani and Beamer
                weapons_comparison[0].Magazine_Size = weapon_orig.Magazine_Size + 10;
            if (weapons_comparison[0].Type == "LMG" || weapons_comparison[0].ID == 803732 || weapons_comparison[0].ID == 803779 || weapons_comparison[0].ID == 7533 || weapons_comparison[0].ID == 7540) // x2, exception for Cycler, Eradicator and Virtue rotary
                weapons_comparison[0].Magazine_Size = weapon_orig.Magazine_Size * 2;
            // Shotguns by fire mode: FireMode 0 or above gets +4, −1 gets +2, and −2 matches
            // neither.
            if (weapons_comparison[0].Type == "Shotgun")
            {
                if (FireMode(weapons_comparison[0].Fire_Mode) >= 0)
                    weapons_comparison[0].Magazine_Size = weapon_orig.Magazine_Size + 4; // +4 for semi auto shotguns
                if (FireMode(weapons_comparison[0].Fire_Mode) == -1)
                    weapons_comparison[0].Magazine_Size = weapon_orig.Magazine_Size + 2; // +2 for pump action shotguns
                if (weapons_comparison[0].ID == 75083) // Ripper is an exception, although it is a pump shotgun, has +2 cylinders
                    weapons_comparison[0].Magazine_Size = weapon_orig.Magazine_Size + 2;
            }
            if (weapons_comparison[0].ID == 7528 || weapons_comparison[0].ID == 803756) // Realized Gauss and Hurricane has +3
                weapons_comparison[0].Magazine_Size = weapon_orig.Magazine_Size + 3;
            if (weapons_comparison[0].Weapon_Name.Contains("Emissary")) // Emissary carbine has +5
                weapons_comparison[0].Magazine_Size = weapon_orig.Magazine_Size + 5;
            if (weapons_comparison[0].ID == 7390) // SABR has +1
                weapons_comparison[0].Magazine_Size = weapon_orig.Magazine_Size + 1;
        }
        else
            weapons_comparison[0].Magazine_Size = weapon_orig.Magazine_Size;

        // Horizontal recoil shrinks by FG_Recoil_Bonus: 25 % with a grip, 33 % with the advanced
        // grip, so a 0.3 to 0.6 range becomes about 0.2 to 0.4 with the advanced grip.
        weapons_comparison[0].Horizontal_Recoil_Minimum = weapon_orig.Horizontal_Recoil_Minimum * (1 - FG_Recoil_Bonus(weapons_comparison[0]));

        weapons_comparison[0].Horizontal_Recoil_Maximum = weapon_orig.Horizontal_Recoil_Maximum * (1 - FG_Recoil_Bonus(weapons_comparison[0]));

        // Tolerance drops by 0.05 with a grip, or by 0.08 for ID 19000.
        weapons_comparison[0].Horizontal_Recoil_Tolerance = weapon_orig.Horizontal_Recoil_Tolerance - 0.05 * Convert.ToInt32(chk_FG.Checked && weapons_comparison[0].ID != 19000) - 0.08 * Convert.ToInt32(chk_FG.Checked && weapons_comparison[0].ID == 19000); // Betelgeuse is an exception

        // Recoil angles shrink by the same 25 % or 33 %, with no ID exception.
        weapons_comparison[0].Recoil_Angle_Maximum = weapon_orig.Recoil_Angle_Maximum * (1 - FG_Angle_Bonus());

        weapons_comparison[0].Recoil_Angle_Minimum = weapon_orig.Recoil_Angle_Minimum * (1 - FG_Angle_Bonus());

        // Slug handling applies only while the slug box is visible, which Lb_Click limits to
        // shotguns. Checked, it sets one pellet, no spread, hip cones at 1.75 times the database
        // value in place of the laser and compensator result above, 300 m/s, and a fixed damage
        // profile by fire mode. Unchecked, pellets, damage, ranges and velocity return to the
        // database values, replacing the range and velocity changes made above.
        if (chk_Slugs.Visible)
        {
            if (chk_Slugs.Checked)
            {
                weapons_comparison[0].Pellets = 1;
                weapons_comparison[0].Pellet_Spread = 0;
                weapons_comparison[0].CoF_Crouching_Moving_HIP = weapon_orig.CoF_Crouching_Moving_HIP * 1.75; 
                weapons_comparison[0].CoF_Crouching_Still_Hip = weapon_orig.CoF_Crouching_Still_Hip * 1.75;
                weapons_comparison[0].CoF_Standing_Moving_Hip = weapon_orig.CoF_Standing_Moving_Hip * 1.75;
                weapons_comparison[0].CoF_Standing_Still_Hip = weapon_orig.CoF_Standing_Still_Hip * 1.75;
                weapons_comparison[0].Projectile_Velocity = 300;
                if (FireMode(weapons_comparison[0].Fire_Mode) >= 0)
                {
                    weapons_comparison[0].Maximum_Damage = 500;
                    weapons_comparison[0].Maximum_Damage_Range = 10;
                    weapons_comparison[0].Minimum_Damage = 360;
                    weapons_comparison[0].Minimum_Damage_Range = 40;
                }   
                if (FireMode(weapons_comparison[0].Fire_Mode) == -1)
                {
                    weapons_comparison[0].Maximum_Damage = 800;
                    weapons_comparison[0].Maximum_Damage_Range = 10;
                    weapons_comparison[0].Minimum_Damage = 400;
                    weapons_comparison[0].Minimum_Damage_Range = 40;
                }            
            }
            else
            {
                weapons_comparison[0].Pellets = weapon_orig.Pellets;
                weapons_comparison[0].Pellet_Spread = weapon_orig.Pellet_Spread;
                weapons_comparison[0].Maximum_Damage = weapon_orig.Maximum_Damage;
                weapons_comparison[0].Maximum_Damage_Range = weapon_orig.Maximum_Damage_Range;
                weapons_comparison[0].Minimum_Damage = weapon_orig.Minimum_Damage;
                weapons_comparison[0].Minimum_Damage_Range = weapon_orig.Minimum_Damage_Range;
                weapons_comparison[0].Projectile_Velocity = weapon_orig.Projectile_Velocity;
            }        
        }

        // Attachment text is rebuilt on each call; the advanced grip or laser is listed instead of
        // its base version, not beside it.
        weapons_comparison[0].Attachments = "";
        if (chk_AFG.Checked)
            weapons_comparison[0].Attachments += "Advanced Forward Grip\n";
        else if (chk_FG.Checked)
            weapons_comparison[0].Attachments += "Forward Grip\n";

        if (chk_ALS.Checked)
            weapons_comparison[0].Attachments += "Advanced Laser Sight\n";
        else if (chk_LS.Checked)
            weapons_comparison[0].Attachments += "Laser Sight\n";

        if (chk_ExMags.Checked)
            weapons_comparison[0].Attachments += "Extended Magazine\n";
        if (chk_SPA.Checked)
            weapons_comparison[0].Attachments += "SPA\n";
        if (chk_HVA.Checked)
            weapons_comparison[0].Attachments += "HVA\n";
        if (chk_Slugs.Checked)
            weapons_comparison[0].Attachments += "Slug Ammunition\n";
        if (chk_Suppressor.Checked)
            weapons_comparison[0].Attachments += "Suppressor\n";
        if (chk_Compensator.Checked)
            weapons_comparison[0].Attachments += "Compensator\n";

        // The stats text refreshes from the new values, and the repaint shows the attachment text
        // under the pattern.
        WriteWeaponStats();
        Invalidate();
    }

    void Lb_Click(object sender, EventArgs e)
    {
        // Clearing the boxes first means any CheckAttachments calls they raise act on the previous
        // slot 0, so the weapon loaded below starts from plain database values.
        chk_Ignore_Vertical_Recoil.Checked = false;
        chk_FG.Checked = false;
        chk_LS.Checked = false;
        chk_SPA.Checked = false;
        chk_HVA.Checked = false;
        chk_Suppressor.Checked = false;
        chk_Compensator.Checked = false;
        Optic_1x.Checked = true;
        chk_ExMags.Checked = false;
        chk_Slugs.Checked = false;

        // Slot 0 gets a separate Weapon object built from the database entry and centred on the
        // form, while weapon_orig keeps the entry itself as the base for attachment math.
        weapons_comparison[0] = new Weapon(weapons[lb.SelectedIndex]); // create weapon
        weapons_comparison[0].Starting_X = Width / 2; // This sets starting X position
        weapons_comparison[0].Starting_Y = Height / 2; // This sets starting Y position

        weapon_orig = weapons[lb.SelectedIndex]; // for attachments

        // Shotguns offer slugs instead of soft point and high velocity ammo; hiding a box does not
        // uncheck it, but all three were cleared above.
        if (weapons_comparison[0].Type == "Shotgun")
        {
            chk_Slugs.Show();
            chk_SPA.Hide();
            chk_HVA.Hide();
        }
        else
        {
            chk_Slugs.Hide();
            chk_SPA.Show();
            chk_HVA.Show();
        }

        // Refire_Time is in milliseconds, and ParseFile made it 1000 when the database left it
        // blank.
        timer.Interval = weapons_comparison[0].Refire_Time; // This sets timer for rapidfire
        WriteWeaponStats();
        // Reset clears every compared weapon's burst and rescales; the other comparison slots keep
        // their weapons.
        Reset();
        Invalidate(); // Updates screen
    }

    // Each weapon has slightly different penalties
    double SuppressorVelocityPenalty(Weapon weapon)
    {
        // Checks run in order and the first match returns: SMG 0.2, any other weapon whose name
        // contains Emissary 0.12, Carbine 0.35, ID 7301 0.505, and otherwise 0.4; without a
        // suppressor it is 0. CheckAttachments subtracts the result from its velocity factor.
        if (chk_Suppressor.Checked)
        {
            if (weapon.Type == "SMG")
            {
                return 0.2;
            }
            else
            {
                if(weapon.Weapon_Name.Contains("Emissary")) 
                {
                    return 0.12;
                }
            }

            if (weapon.Type == "Carbine")
            {
                return 0.35;
            }

            if (weapon.ID == 7301) // T9E gets a larger penalty
            {
                return 0.505;
            }
            else
            {
                return 0.4;
            }
        }
        else
        {
            return 0;
        }
    }

    double FG_Recoil_Bonus(Weapon weapon)
    {
        // Fraction taken off horizontal recoil. For ID 19000 the grip gives 0.165 and the advanced
        // grip box is forced off and disabled here, so reading this value can change the form and,
        // if that box was checked, run CheckAttachments again.
        if (chk_FG.Checked)
        {
            if (weapon.ID == 19000) // Betelgeuse has AFG+FG as default
            {
                chk_AFG.Checked = false;
                chk_AFG.Enabled = false;
                return 0.165;
            }
            else
            {
                if (chk_AFG.Checked)
                {
                    return 0.33;
                }
                else
                {
                    return 0.25;
                }
            }
        }
        else
        {
            return 0;
        }
    }

    double FG_Angle_Bonus()
    {
        // Fraction taken off both recoil angles: 0.25 with a grip, 0.33 with the advanced grip, 0
        // without.
        if (chk_FG.Checked)
        {
            if (chk_AFG.Checked)
            {
                return 0.33;
            }
            else
            {
                return 0.25;
            }
        }
        else
        {
            return 0;
        }
    }

    void WriteWeaponStats()
    {
        // Always describes slot 0; comparison weapons keep the copy of this text taken when they
        // were added. Numbers print in the German culture set at start, with comma decimals.
        tb.Text = null; // Clears textbox
        tb.AppendText("Weapon ID: " + weapons_comparison[0].ID + "\n");
        tb.AppendText("Name: " + weapons_comparison[0].Weapon_Name + "\n");
        tb.AppendText("Faction: " + weapons_comparison[0].Faction + "\n");
        tb.AppendText("Type: " + weapons_comparison[0].Type + "\n");
        tb.AppendText("Damage: " + weapons_comparison[0].Maximum_Damage + " @ " + weapons_comparison[0].Maximum_Damage_Range + "m - " + weapons_comparison[0].Minimum_Damage + " @ " + weapons_comparison[0].Minimum_Damage_Range + "m\n");
        if (weapons_comparison[0].Pellets > 1)
            tb.AppendText("Pellets: " + weapons_comparison[0].Pellets + " / Pellet Spread: " + weapons_comparison[0].Pellet_Spread + "\n");
        // The stored multiplier is shown plus one, so 0.5 prints as 1,5x.
        tb.AppendText("Headshot Damage Multiplier: " + (1 + weapons_comparison[0].Headshot_Damage_Multiplier) + "x\n");

        // Rate of fire is skipped for fire modes containing Action, the pump and bolt weapons.
        if(!weapons_comparison[0].Fire_Mode.Contains("Action"))
        tb.AppendText("Rate of Fire: " + weapons_comparison[0].Rate_of_Fire + "\n");

        tb.AppendText("Projectile Velocity: " + weapons_comparison[0].Projectile_Velocity + " m/s \n");
        tb.AppendText("Ammo: " + weapons_comparison[0].Magazine_Size + " / " + weapons_comparison[0].Ammo_Pool + " \n");
        // Reload times are stored in milliseconds and shown divided by 1000; pump-action weapons
        // and names containing Baron skip this line.
        if(weapons_comparison[0].Fire_Mode != "Pump-Action" && !weapons_comparison[0].Weapon_Name.Contains("Baron")) // Known SOE scripting deficiency
        tb.AppendText("Reload Time: " + weapons_comparison[0].Short_Reload / 1000 + " s / " + weapons_comparison[0].Long_Reload / 1000 + " s \n");
        tb.AppendText("ADS Movement Speed Multiplier: " + weapons_comparison[0].ADS_Movement_Speed_Multiplier + "\n");
        // Cone order is crouching still, crouching moving, standing still, standing moving, for
        // hip and ADS alike.
        tb.AppendText("Hip Fire CoFs: " + weapons_comparison[0].CoF_Crouching_Still_Hip + " / " + weapons_comparison[0].CoF_Crouching_Moving_HIP + " / " + weapons_comparison[0].CoF_Standing_Still_Hip + " / " + weapons_comparison[0].CoF_Standing_Moving_Hip + "\n");
        tb.AppendText("ADS Fire CoFs: " + weapons_comparison[0].CoF_Crouching_Still_ADS + " / " + weapons_comparison[0].CoF_Crouching_Moving_ADS + " / " + weapons_comparison[0].CoF_Standing_Still_ADS + " / " + weapons_comparison[0].CoF_Standing_Moving_ADS + "\n");
        tb.AppendText("CoF Bloom: " + weapons_comparison[0].CoF_Bloom_ADS + " / " + weapons_comparison[0].CoF_Bloom_Hip + " \n");
        tb.AppendText("Recoil Angle: " + weapons_comparison[0].Recoil_Angle_Minimum + " - " + weapons_comparison[0].Recoil_Angle_Maximum + "\n");
        tb.AppendText("Vertical Recoil: " + weapons_comparison[0].Vertical_Recoil + "\n");
        tb.AppendText("First Shot Recoil Multiplier: " + weapons_comparison[0].First_Shot_Recoil_Multiplier + "x\n");
        tb.AppendText("Horizontal Recoil: " + weapons_comparison[0].Horizontal_Recoil_Minimum + " - " + weapons_comparison[0].Horizontal_Recoil_Maximum + "\n");
        tb.AppendText("Horizontal Recoil Tolerance: " + weapons_comparison[0].Horizontal_Recoil_Tolerance + "\n");
        tb.AppendText("Recoil Recovery Rate: " + weapons_comparison[0].Recoil_Recovery_Rate + "\n");
        tb.AppendText("Fire Mode: " + weapons_comparison[0].Fire_Mode);
    }

    /* Covert CSV into array of weapon classes and order it to a nice array.
      
    * Exclusion list.      
    AA MAX (Left)
    AA MAX (Right)
    AI MAX (Left)
    AI MAX (Right)
    ANT Top Turret
    AV MAX (Left)
    AV MAX (Right)
    Heavy Gun
    Flash Primary Weapon
    Galaxy Left Weapon
    Galaxy Right Weapon
    Galaxy Tail Weapon
    Galaxy Top Weapon
    Harasser Top Gunner
    Liberator Belly Weapon
    Liberator Nose Cannon
    Liberator Tail Weapon
    Lightning Primary Weapon 
    Magrider Gunner Weapon
    Magrider Primary Weapon
    Mosquito Nose Cannon
    Mosquito Wing Mount
    Prowler Gunner Weapon
    Prowler Primary Weapon
    Reaver Nose Cannon
    Reaver Wing Mount
    Scythe Nose Cannon
    Scythe Wing Mount
    Sunderer Front Gunner
    Sunderer Rear Gunner
    Valkyrie Nose Gunner
    Vanguard Gunner Weapon
    Vanguard Primary Weapon
    Vehicle Abilities
    */
    void ParseFile()
    {
        // Reads Stats.csv. The first line supplies only Database_Date, and each later line is one
        // weapon split on every comma, so no field may contain a comma and each kept row needs at
        // least 40 fields. Rows whose field 3 is in the exclusion list are skipped, the rest
        // become Weapon objects, and the result is compacted and sorted by type.
        StreamReader streamReader = null;
        if (File.Exists("Stats.csv"))
        {
            streamReader = File.OpenText("Stats.csv");
        }
        else
        {
            // The message explains the missing database before exit is requested.
            MessageBox.Show("Failed to open database file. Make sure that \"Stats.csv\" file is in application folder. Program will be closed.", "Database error");
            if (Application.MessageLoop)
            {
                // WinForms app
                Application.Exit();
            }
            else
            {
                // Console app
                Environment.Exit(1);
            }
        }
        string line = streamReader.ReadLine();
        string[] split = line.Split(',');

        // The first field of the header line is kept as the database date; the rest of that line
        // is ignored.
        Database_Date = split[0];

        // Read rest of the lines
        int weapon_amount = 0;
        while ((line = streamReader.ReadLine()) != null)
        {
            split = line.Split(',');
            // Field 3 is the weapon type or slot. Each listed case is skipped, and matching is
            // exact, so the Lightning entry keeps its trailing space.
            switch (split[3])
            {
                case "AA MAX (Left)":
                    break;
                case "AA MAX (Right)":
                    break;
                case "AI MAX (Left)":
                    break;
                case "AI MAX (Right)":
                    break;
                case "ANT Top Turret":
                    break;
                case "AV MAX (Left)":
                    break;
                case "AV MAX (Right)":
                    break;
                case "Flash Primary Weapon":
                    break;
                case "Galaxy Left Weapon":
                    break;
                case "Galaxy Right Weapon":
                    break;
                case "Galaxy Tail Weapon":
                    break;
                case "Galaxy Top Weapon":
                    break;
                case "Harasser Top Gunner":
                    break;
                case "Liberator Belly Weapon":
                    break;
                case "Liberator Nose Cannon":
                    break;
                case "Liberator Tail Weapon":
                    break;
                case "Lightning Primary Weapon ":
                    break;
                case "Magrider Gunner Weapon":
                    break;
                case "Magrider Primary Weapon":
                    break;
                case "Mosquito Nose Cannon":
                    break;
                case "Mosquito Wing Mount":
                    break;
                case "Prowler Gunner Weapon":
                    break;
                case "Prowler Primary Weapon":
                    break;
                case "Reaver Nose Cannon":
                    break;
                case "Reaver Wing Mount":
                    break;
                case "Scythe Nose Cannon":
                    break;
                case "Scythe Wing Mount":
                    break;
                case "Sunderer Front Gunner":
                    break;
                case "Sunderer Rear Gunner":
                    break;
                case "Valkyrie Nose Gunner":
                    break;
                case "Vanguard Gunner Weapon":
                    break;
                case "Vanguard Primary Weapon":
                    break;
                case "Vehicle Abilities":
                    break;
                case "Heavy Gun":
                    break;

                default: // Read and store weapon if it isn't in the exclusion list
                    weapons[weapon_amount] = new Weapon();
                    // Columns 0 to 7 are ID, name, faction, type, maximum damage, its range,
                    // minimum damage and its range; fields 8 to 39 follow as assigned below, and
                    // field 11 is not read.
                    weapons[weapon_amount].ID = Convert.ToInt32(split[0]);
                    weapons[weapon_amount].Weapon_Name = split[1];
                    weapons[weapon_amount].Faction = split[2];
                    weapons[weapon_amount].Type = split[3];
                    weapons[weapon_amount].Maximum_Damage = Convert.ToInt32(split[4]);
                    weapons[weapon_amount].Maximum_Damage_Range = Convert.ToInt32(split[5]);
                    weapons[weapon_amount].Minimum_Damage = Convert.ToInt32(split[6]);
                    weapons[weapon_amount].Minimum_Damage_Range = Convert.ToInt32(split[7]);
                    weapons[weapon_amount].Headshot_Damage_Multiplier = Convert.ToDouble(split[8].Replace('.', ','));
                    // A blank refire time becomes 1000 ms. Rate of fire is 60000 divided by it, so
                    // 75 ms gives 800 per minute and the default gives 60.
                    if (split[9] != "")
                        weapons[weapon_amount].Refire_Time = Convert.ToInt32(split[9]);
                    else
                        weapons[weapon_amount].Refire_Time = 1000; // This weapon doesn't have refire_time number
                    weapons[weapon_amount].Rate_of_Fire = 60000 / weapons[weapon_amount].Refire_Time;
                    weapons[weapon_amount].Pellets = Convert.ToInt32(split[10]);

                    // A blank velocity becomes 325 for the name Spiker and 1 for everything else.
                    if (split[12] != "")
                    {
                        weapons[weapon_amount].Projectile_Velocity = Convert.ToInt32(split[12]);
                    }
                    else // No velocity column, not a projectile?
                    {
                        if (split[1] == "Spiker") // Spiker is an exception, 325 m/s velocity not shown in game
                            weapons[weapon_amount].Projectile_Velocity = 325;
                        else
                            weapons[weapon_amount].Projectile_Velocity = 1; // We don't need velocity variable anyways
                    }

                    // Placeholder fields get 1 for equip time, magazine, ammo pool and both
                    // reloads; equip time checks for a dash, the long reload for NaN, and the
                    // others for an empty field.
                    if (split[13] != "-")
                        weapons[weapon_amount].Equip_Time = Convert.ToDouble(split[13].Replace('.', ','));
                    else
                        weapons[weapon_amount].Equip_Time = 1; //  Erroneously listed as "-", not programming fault.

                    if (split[14] != "")
                        weapons[weapon_amount].Magazine_Size = Convert.ToInt32(split[14]);
                    else
                        weapons[weapon_amount].Magazine_Size = 1;
                    if (split[15] != "")
                        weapons[weapon_amount].Ammo_Pool = Convert.ToInt32(split[15]);
                    else
                        weapons[weapon_amount].Ammo_Pool = 1;
                    if (split[16] != "NaN")
                        weapons[weapon_amount].Long_Reload = Convert.ToInt32(split[16]);
                    else
                        weapons[weapon_amount].Long_Reload = 1;
                    if (split[17] != "")
                        weapons[weapon_amount].Short_Reload = Convert.ToInt32(split[17]);
                    else
                        weapons[weapon_amount].Short_Reload = 1;

                    weapons[weapon_amount].ADS_Movement_Speed_Multiplier = Convert.ToDouble(split[18].Replace('.', ','));
                    weapons[weapon_amount].CoF_Bloom_Hip = Convert.ToDouble(split[19].Replace('.', ','));
                    weapons[weapon_amount].CoF_Bloom_ADS = Convert.ToDouble(split[20].Replace('.', ','));

                    weapons[weapon_amount].CoF_Standing_Still_Hip = Convert.ToDouble(split[21].Replace('.', ','));
                    weapons[weapon_amount].CoF_Crouching_Still_Hip = Convert.ToDouble(split[22].Replace('.', ','));
                    weapons[weapon_amount].CoF_Standing_Moving_Hip = Convert.ToDouble(split[23].Replace('.', ','));
                    weapons[weapon_amount].CoF_Sprint = Convert.ToDouble(split[24].Replace('.', ','));
                    weapons[weapon_amount].CoF_Crouching_Moving_HIP = Convert.ToDouble(split[25].Replace('.', ','));
                    weapons[weapon_amount].CoF_Standing_Still_ADS = Convert.ToDouble(split[26].Replace('.', ','));
                    weapons[weapon_amount].CoF_Crouching_Still_ADS = Convert.ToDouble(split[27].Replace('.', ','));
                    weapons[weapon_amount].CoF_Standing_Moving_ADS = Convert.ToDouble(split[28].Replace('.', ','));
                    weapons[weapon_amount].CoF_Crouching_Moving_ADS = Convert.ToDouble(split[29].Replace('.', ','));
                    weapons[weapon_amount].Recoil_Angle_Maximum = Convert.ToDouble(split[30].Replace('.', ','));
                    weapons[weapon_amount].Recoil_Angle_Minimum = Convert.ToDouble(split[31].Replace('.', ','));
                    weapons[weapon_amount].Vertical_Recoil = Convert.ToDouble(split[32].Replace('.', ','));
                    weapons[weapon_amount].Horizontal_Recoil_Maximum = Convert.ToDouble(split[33].Replace('.', ','));
                    weapons[weapon_amount].Horizontal_Recoil_Minimum = Convert.ToDouble(split[34].Replace('.', ','));
                    weapons[weapon_amount].Horizontal_Recoil_Tolerance = Convert.ToDouble(split[35].Replace('.', ','));
                    weapons[weapon_amount].First_Shot_Recoil_Multiplier = Convert.ToDouble(split[36].Replace('.', ','));
                    weapons[weapon_amount].Recoil_Recovery_Rate = Convert.ToInt32(split[37]);
                    weapons[weapon_amount].Fire_Mode = split[38];
                    // Pellet spread is optional and 0 when empty, which keeps DrawCoF from drawing
                    // the spread circle.
                    if(split[39].Length > 0)
                        weapons[weapon_amount].Pellet_Spread = Convert.ToDouble(split[39].Replace('.',','));
                    else
                        weapons[weapon_amount].Pellet_Spread = 0;
                    // The index advances only for stored rows, so stored entries fill the array
                    // from the front with no gaps.
                    weapon_amount++;
                    break;
            }

        }

        // The count equals the non-null entries, so it matches the compacted array the list box
        // shows. Array.Sort below is not stable, so weapons of the same type need not keep file
        // order, and the type comparison uses the German culture.
        number_of_weapons = weapon_amount; // We need to know this on first run

        // remove empty slots
        weapons = weapons.Where(c => c != null).ToArray();

        // Sort weapons by type
        Array.Sort(weapons, (x, y) => x.Type.CompareTo(y.Type));
    }

    /* Converts string to integer. What usually happens afterwards is not integer related.
     * 
     0 = auto
     1 = semi auto
     2 = 2x burst / semi auto
     3 = 3x burst / semi auto
     -1 = pumpgun
     -2 = bolt action
     */
    int FireMode(string FM)
    {
        // Maps a fire-mode string to the codes in the comment above by exact comparison; any
        // unlisted string returns 0, the auto code. CheckAttachments uses it only for shotguns,
        // treating 0 and up as non-pump and −1 as pump.
        if (FM == "Semi-Auto" || FM == "Charge" || FM == "Single Shot")
        {
            return 1;
        }

        if (FM == "Auto / Semi-Auto" || FM == "Auto" || FM == "Auto / 3x Burst / Semi-Auto" || FM == "Auto / 2x Burst / Semi-Auto"  || FM == "2x Burst / Auto / Semi-Auto" || FM == "Auto / Semi-Auto / 3x Burst")
        {
            return 0;
        }

        if (FM == "2x Burst / Semi-Auto" || FM == "Semi-Auto / 2x Burst" || FM == "Charge / 2x Burst")
        {
            return 2;
        }

        if (FM == "Semi-Auto / 3x Burst" || FM == "3x Burst / Semi-Auto" || FM == "Semi-Auto / 3x Burst / 2x Burst")
        {
            return 3;
        }

        if (FM == "Pump-Action")
        {
            return -1;
        }

        if (FM == "Bolt Action")
        {
            return -2;
        }

        return 0;
    }
}
