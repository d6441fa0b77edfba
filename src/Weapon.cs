/*
 * Simulates a weapon's spray pattern. Each call to Weapon.Fire adds a Shot whose aim point is the
 * previous shot's point moved by that shot's vertical and horizontal recoil, then scatters a
 * spread point and pellets inside the current cone of fire. Weapon keeps the shot history and a
 * running CurrentCoF, which bloom raises after each shot and caps at 3 when aiming down sights or
 * 7 otherwise. GetCurrentCoF reads and updates that same CoF state without firing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
/// <summary>
/// One fired shot: its aim point, the recoil it passes on to the next shot, and where its pellets
/// landed.
/// </summary>
class Shot
{
	public double X;
	public double Y;
	public double Vertical_Recoil;
	public double Horizontal_Recoil;
	public double Recoil_Angle;
	public double Accumulated_Horizontal_Recoil;
	public PointF[] bullets;
	public PointF pellet_spread_coords;
	public double CoF;
	public Shot(double x, double y, double accumulated_horizontal_recoil, Weapon wpn)
	{
		X = x;
		Y = y;
		Accumulated_Horizontal_Recoil = accumulated_horizontal_recoil;
		// The pellet array is sized from the weapon's Pellets at construction and is not resized
		// if Pellets changes later.
		bullets = new PointF[wpn.Pellets];
	}
}
class Weapon
{
	public double Vertical_Recoil;
	public double Horizontal_Recoil_Minimum;
	public double Horizontal_Recoil_Maximum;
	public double Horizontal_Recoil_Tolerance;
	public double First_Shot_Recoil_Multiplier;
	public double Headshot_Damage_Multiplier;
	public double Short_Reload;
	public double Long_Reload;
	public double CoF_Standing_Still_ADS;
	public double CoF_Standing_Moving_ADS;
	public double CoF_Crouching_Still_ADS;
	public double CoF_Crouching_Moving_ADS;
	public double CoF_Standing_Still_Hip;
	public double CoF_Standing_Moving_Hip;
	public double CoF_Crouching_Still_Hip;
	public double CoF_Sprint;
	public double CoF_Crouching_Moving_HIP;
	public double CoF_Bloom_ADS;
	public double CoF_Bloom_Hip;
	public double Recoil_Angle_Minimum;
	public double Recoil_Angle_Maximum;
	public double Equip_Time;
	public double ADS_Movement_Speed_Multiplier;
	public double Pellet_Spread;
	public int Rate_of_Fire;
	public int Maximum_Damage;
	public int Maximum_Damage_Range;
	public int Minimum_Damage;
	public int Minimum_Damage_Range;
	public int Projectile_Velocity;
	public int Magazine_Size;
	public int Recoil_Recovery_Rate;
	public int Pellets;
	public int Ammo_Pool;
	public int Refire_Time;
	public string Weapon_Name;
	public string Faction;
	public string Type;
	public string Fire_Mode;
	public string Attachments;
	public string Stats;
	public int ID;
	public float Starting_X;
	public float Starting_Y;
	public int ShotNumber;
	public Shot[] shot;
	public bool dragging = false;
	public Button GetStats;
	public double CurrentCoF;
	public Weapon()
	{
		Init();
	}
	/// <summary>
	/// Copies the weapon stats but not Stats, Starting_X, Starting_Y, GetStats or CurrentCoF. Init
	/// then gives the copy an empty shot history.
	/// </summary>
	public Weapon(Weapon w)
	{
		Vertical_Recoil = w.Vertical_Recoil;
		Horizontal_Recoil_Minimum = w.Horizontal_Recoil_Minimum;
		Horizontal_Recoil_Maximum = w.Horizontal_Recoil_Maximum;
		Horizontal_Recoil_Tolerance = w.Horizontal_Recoil_Tolerance;
		First_Shot_Recoil_Multiplier = w.First_Shot_Recoil_Multiplier;
		Headshot_Damage_Multiplier = w.Headshot_Damage_Multiplier;
		Short_Reload = w.Short_Reload;
		Long_Reload = w.Long_Reload;
		CoF_Standing_Still_ADS = w.CoF_Standing_Still_ADS;
		CoF_Standing_Moving_ADS = w.CoF_Standing_Moving_ADS;
		CoF_Crouching_Still_ADS = w.CoF_Crouching_Still_ADS;
		CoF_Crouching_Moving_ADS = w.CoF_Crouching_Moving_ADS;
		CoF_Standing_Still_Hip = w.CoF_Standing_Still_Hip;
		CoF_Standing_Moving_Hip = w.CoF_Standing_Moving_Hip;
		CoF_Crouching_Still_Hip = w.CoF_Crouching_Still_Hip;
		CoF_Sprint = w.CoF_Sprint;
		CoF_Crouching_Moving_HIP = w.CoF_Crouching_Moving_HIP;
		CoF_Bloom_ADS = w.CoF_Bloom_ADS;
		CoF_Bloom_Hip = w.CoF_Bloom_Hip;
		Recoil_Angle_Minimum = w.Recoil_Angle_Minimum;
		Recoil_Angle_Maximum = w.Recoil_Angle_Maximum;
		Equip_Time = w.Equip_Time;
		ADS_Movement_Speed_Multiplier = w.ADS_Movement_Speed_Multiplier;
		Rate_of_Fire = w.Rate_of_Fire;
		Maximum_Damage = w.Maximum_Damage;
		Maximum_Damage_Range = w.Maximum_Damage_Range;
		Minimum_Damage_Range = w.Minimum_Damage_Range;
		Minimum_Damage = w.Minimum_Damage;
		Projectile_Velocity = w.Projectile_Velocity;
		Magazine_Size = w.Magazine_Size;
		Recoil_Recovery_Rate = w.Recoil_Recovery_Rate;
		Pellets = w.Pellets;
		Ammo_Pool = w.Ammo_Pool;
		Refire_Time = w.Refire_Time;
		Weapon_Name = w.Weapon_Name;
		Faction = w.Faction;
		Type = w.Type;
		ID = w.ID;
		Pellet_Spread = w.Pellet_Spread;
		Fire_Mode = w.Fire_Mode;
		Attachments = w.Attachments;
		Init();
	}
	public void InitButton()
	{
		GetStats = new Button();
		GetStats.Text = "Get stats";
		GetStats.Size = new Size(60, 30);
		// Places the button 65 px left of and 10 px below the weapon's starting point. The caller
		// must add it to a form's controls.
		GetStats.Location = new Point((int)Starting_X - 65, (int)Starting_Y + 10);
		GetStats.Click += new EventHandler(GetStats_Click);
	}
	void GetStats_Click(object sender, EventArgs e)
	{
		MessageBox.Show("STATS:\n\n" + Stats + "\n\nATTACHMENTS:\n" + Attachments + "\nYou can press Ctrl + C to copy\nthe contents of this message box.");
	}
	public void Init()
	{
		// Holds 200 shots. Fire calls Init again once ShotNumber reaches this length, so the
		// pattern restarts at the origin.
		shot = new Shot[200];
		ShotNumber = 0;
	}
	public double GetCurrentCoF(bool ADSing, bool Standing, bool Still)
	{
		double CoF = 0;
		// Builds a key from "1"/"0" digits in the order ADS, standing, still. For example, ADS and
		// still while crouching gives "101". All eight combinations have a case.
		switch (Convert.ToString(Convert.ToInt32(ADSing)) + Convert.ToString(Convert.ToInt32(Standing)) + Convert.ToString(Convert.ToInt32(Still)))
		{
			case "111": CoF = CoF_Standing_Still_ADS; break;
			case "011": CoF = CoF_Standing_Still_Hip; break;
			case "101": CoF = CoF_Crouching_Still_ADS; break;
			case "001": CoF = CoF_Crouching_Still_Hip; break;
			case "110": CoF = CoF_Standing_Moving_ADS; break;
			case "010": CoF = CoF_Standing_Moving_Hip; break;
			case "100": CoF = CoF_Crouching_Moving_ADS; break;
			case "000": CoF = CoF_Crouching_Moving_HIP; break;
		}
		// Outside the first shot, the cone is only raised to the stance's base value and never
		// lowered here.
		if (CurrentCoF < CoF || ShotNumber == 0)
			CurrentCoF = CoF;
		// When aiming down sights the cap is 3. The 7 cap is applied only when not aiming.
		if (ADSing && CurrentCoF > 3)
			CurrentCoF = 3;
		else if (CurrentCoF > 7)
			CurrentCoF = 7;
		return CurrentCoF;
	}
	public void Fire(Random rand, double Left_or_Right, bool ADSing, bool Standing, bool Still, bool Ignore_Vertical_Recoil)
	{
		if (!(ShotNumber < shot.Length))
			Init();
		PointF pt = new PointF(0.0f, 0.0f);
		double CoF = 0;
		switch (Convert.ToString(Convert.ToInt32(ADSing)) +
			Convert.ToString(Convert.ToInt32(Standing)) +
			Convert.ToString(Convert.ToInt32(Still)))
		{
			case "111": CoF = CoF_Standing_Still_ADS; break;
			case "011": CoF = CoF_Standing_Still_Hip; break;
			case "101": CoF = CoF_Crouching_Still_ADS; break;
			case "001": CoF = CoF_Crouching_Still_Hip; break;
			case "110": CoF = CoF_Standing_Moving_ADS; break;
			case "010": CoF = CoF_Standing_Moving_Hip; break;
			case "100": CoF = CoF_Crouching_Moving_ADS; break;
			case "000": CoF = CoF_Crouching_Moving_HIP; break;
		}
		// The first shot sits at the origin, and pt stays (0,0) for its spread.
		if (ShotNumber == 0)
		{
			shot[0] = new Shot(0, 0, 0, this);

			CurrentCoF = CoF;
		}
		else
		{
			// Moves first along the previous recoil angle by its vertical recoil, then at right
			// angles by its horizontal recoil. For example, from (0,0) with angle 0, vertical -0.5
			// and horizontal 0.2, the point goes to about (0,-0.5) and then to about (-0.2,-0.5).
			pt = CalculateAngle(shot[ShotNumber - 1].X, shot[ShotNumber - 1].Y, shot[ShotNumber - 1].Recoil_Angle,
				shot[ShotNumber - 1].Vertical_Recoil);
			pt = CalculateAngle(pt.X, pt.Y, 90 + shot[ShotNumber - 1].Recoil_Angle, shot[ShotNumber - 1].Horizontal_Recoil);
			// The new shot starts from the previous running horizontal total. Its own recoil is
			// added further down.
			shot[ShotNumber] =
				new Shot(pt.X, pt.Y, shot[ShotNumber - 1].Accumulated_Horizontal_Recoil, this);
		}
		if (CurrentCoF < CoF)
			CurrentCoF = CoF;
		shot[ShotNumber].CoF = CurrentCoF;
		// The spread point is drawn within the current cone around pt. Every pellet is then drawn
		// within Pellet_Spread around that spread point.
		shot[ShotNumber].pellet_spread_coords = Random_Bullet_Position(rand, pt.X, pt.Y, CurrentCoF);
		for (int p = 0; p < Pellets; p++)
		{
			shot[ShotNumber].bullets[p] =
				Random_Bullet_Position(rand, shot[ShotNumber].pellet_spread_coords.X,
				shot[ShotNumber].pellet_spread_coords.Y, Pellet_Spread);
		}
		// Convert.ToInt32 of the negated flag gives 0 or 1, so vertical recoil is zeroed when
		// ignored. Only the first shot is scaled by First_Shot_Recoil_Multiplier.
		if (ShotNumber == 0)
			shot[0].Vertical_Recoil = -Vertical_Recoil * First_Shot_Recoil_Multiplier * Convert.ToInt32(!Ignore_Vertical_Recoil);
		else
			shot[ShotNumber].Vertical_Recoil = -Vertical_Recoil * Convert.ToInt32(!Ignore_Vertical_Recoil);
		shot[ShotNumber].Recoil_Angle = Recoil_Angle_Minimum + rand.NextDouble() * (
			Recoil_Angle_Maximum - Recoil_Angle_Minimum);
		// A Left_or_Right above 0.5 gives rightward, positive recoil. Anything else gives a
		// negative magnitude from the same range.
		if (Left_or_Right > 0.5)
			shot[ShotNumber].Horizontal_Recoil = Horizontal_Recoil_Minimum + rand.NextDouble() * (
				Horizontal_Recoil_Maximum - Horizontal_Recoil_Minimum);
		else
			shot[ShotNumber].Horizontal_Recoil =
				-1 * (Horizontal_Recoil_Minimum + rand.NextDouble() * (Horizontal_Recoil_Maximum - Horizontal_Recoil_Minimum));
		// Once drift passes half the tolerance, the direction is forced back toward centre. With a
		// tolerance of 1 and a previous total of 0.6, this shot's horizontal recoil is made
		// negative.
		if (ShotNumber > 0 && Math.Abs(shot[ShotNumber - 1].Accumulated_Horizontal_Recoil) >
			Horizontal_Recoil_Tolerance / 2)
		{
			if (shot[ShotNumber - 1].Accumulated_Horizontal_Recoil > 0)
				shot[ShotNumber].Horizontal_Recoil = -1*Math.Abs(shot[ShotNumber].Horizontal_Recoil);
			else
				shot[ShotNumber].Horizontal_Recoil = Math.Abs(shot[ShotNumber].Horizontal_Recoil);
		}
		shot[ShotNumber].Accumulated_Horizontal_Recoil += shot[ShotNumber].Horizontal_Recoil;
		ShotNumber++;
		// Bloom is added after the shot is recorded, so it widens only the following shots.
		if (ADSing)
			CurrentCoF += CoF_Bloom_ADS;
		else
			CurrentCoF += CoF_Bloom_Hip;
		if (ADSing && CurrentCoF > 3)
			CurrentCoF = 3;
		else if (CurrentCoF > 7)
			CurrentCoF = 7;
	}
	private PointF CalculateAngle(double X, double Y, double Angle, double Length)
	{
		// Adds 90 degrees, so an angle of 0 points along the Y axis. Negative lengths, such as the
		// stored vertical recoil, move toward negative Y.
		double radians = (90 + Angle) * Math.PI / 180;
		return new PointF((float)(X + (Math.Cos(radians) * Length)), (float)(Y + (Math.Sin(radians) * Length)));
	}
	private PointF Random_Bullet_Position(Random rand, float X, float Y, double CoF)
	{
		double angle = rand.NextDouble() * Math.PI * 2;
		// The square root spreads points evenly over the disc's area rather than bunching them at
		// the centre. The radius reaches at most CoF/2, so CoF acts as a diameter.
		double radius = Math.Sqrt(rand.NextDouble()) * (CoF/2);
		double endX = X + radius * Math.Cos(angle);
		double endY = Y + radius * Math.Sin(angle);

		return new PointF((float)endX, (float)endY);
	}
}
