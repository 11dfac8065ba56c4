/*
 * Drives the digital-output setup dialog and the select tool window against a DigiOutHost that
 * loads its configurations from a temporary file, then checks row icons, validation messages, the
 * host's Outputs and what is saved back. Rows are found by control name inside the config list
 * panel, and bit buttons, checks and line labels are read through their ImageIndex. Modal runs go
 * through RunDialog, which feeds queued steps from a timer inside the dialog's own message loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DigiOut;
using Host;
using Xunit;

// 001_DigiOut: the setup dialog and the select tool window (D1-D8), opened as the stand-in host
// opens them, on a configuration file.
[Collection("WinForms")]
public unsafe class DigiOutTests
{
	/// <summary>
	/// Each line is name, per-line pattern and toolbar flag; the tests pair '1' with a green bit,
	/// '0' with a grey one, '-' with a blank one and the last field with OnToolbar.
	/// </summary>
	private const string kConfigs = "Pump|1-1-----|1\nOff|00000000|0\nLine2|-1------|1\n";

	/// <summary>
	/// Writes the configurations to a new temporary file and hands its path to the host, which
	/// loads them.
	/// </summary>
	private static DigiOutHost MakeHost(string configs)
	{
		string path = Path.GetTempFileName();
		File.WriteAllText(path, configs);
		return new DigiOutHost(path);
	}

	private static T Find<T>(Control parent, string name) where T : Control
	{
		// Searches all descendants and takes the first match; a name with no match throws on the
		// index.
		return (T)parent.Controls.Find(name, true)[0];
	}

	private static List<DOutConfigRow> Rows(DOutSetupForm form)
	{
		return form.Controls.OfType<ConfigListPanel>().Single().Controls.Cast<DOutConfigRow>().ToList();
	}

	private static int Check(Control row)
	{
		// Select rows keep their check in mState and setup rows in mShowCheck; in the tests image
		// 1 is the check and 0 its absence.
		return Find<Label>(row, row is DOutSelectRow ? "mState" : "mShowCheck").ImageIndex;
	}

	// Runs the dialog modally; each step runs from a timer tick inside its message loop.
	private static DialogResult RunDialog(Form form, params Action[] steps)
	{
		Queue<Action> queue = new Queue<Action>(steps);
		Timer timer = new Timer { Interval = 50 };
		timer.Tick += (s, e) =>
		{
			// Stopping first keeps a step that opens its own modal loop, such as the message box
			// of a refused OK, from being re-entered by later ticks.
			timer.Stop();
			if (queue.Count == 0)
			{
				// With no steps left the dialog is closed, which ends ShowDialog; a step that
				// already closed it ends ShowDialog on its own.
				form.Close();
				return;
			}
			queue.Dequeue()();
			timer.Start();
		};
		timer.Start();
		DialogResult result = form.ShowDialog();
		timer.Dispose();
		return result;
	}

	[Fact]
	public void D1_OpensWithARowPerConfigurationPlusAddRowAndShowsOutputs()
	{
		using (DigiOutHost host = MakeHost(kConfigs))
		{
			host.Outputs = 0x05;
			using (DOutSetupForm form = new DOutSetupForm(host.Callback, 0x409))
			{
				form.Show();
				List<DOutConfigRow> rows = Rows(form);
				Assert.Equal(new[] { "Pump", "Off", "Line2", "" }, rows.Select(r => r.ConfigName()));
				// Pump's pattern 1-1 gives green (2) on bits 0 and 2 and blank (0) on bits 1 and
				// 3; Off's last bit is grey (1).
				Assert.Equal(new[] { 2, 0, 2, 0 }, Enumerable.Range(0, 4).Select(i => Find<Button>(rows[0], "mBit" + i).ImageIndex));
				Assert.Equal(1, Find<Button>(rows[1], "mBit7").ImageIndex);
				// lines 1 and 3 on (green 8+), the others off (grey)
				Assert.Equal(new[] { 8, 1, 10, 3, 4, 5, 6, 7 }, Enumerable.Range(1, 8).Select(i => Find<Label>(form, "mBitsLabel" + i).ImageIndex));
				Assert.Equal(new[] { 1, 0, 0, 0 }, rows.Select(Check));
				Assert.Equal(1, Find<Button>(rows[3], "mAddRemove").ImageIndex);
				Assert.False(Find<TextBox>(rows[3], "mConfigName").Visible);
			}
		}
	}

	[Fact]
	public void D2_AddAndRemoveRestackTheRows()
	{
		using (DigiOutHost host = MakeHost(kConfigs))
		using (DOutSetupForm form = new DOutSetupForm(host.Callback, 0x409))
		{
			form.Show();
			// Pressing the add row's button inserts a new configuration before it, so the add row
			// moves to index 4.
			Find<Button>(Rows(form)[3], "mAddRemove").PerformClick();
			List<DOutConfigRow> rows = Rows(form);
			Assert.Equal(5, rows.Count);
			Assert.Equal(0, Find<Button>(rows[3], "mAddRemove").ImageIndex);
			Assert.True(Find<TextBox>(rows[3], "mConfigName").Visible);
			Assert.Equal(1, Find<Button>(rows[4], "mAddRemove").ImageIndex);

			// Removing Off restacks the rest with no gaps, each row starting at its predecessor's
			// bottom.
			Find<Button>(rows[1], "mAddRemove").PerformClick();
			rows = Rows(form);
			Assert.Equal(new[] { "Pump", "Line2", "", "" }, rows.Select(r => r.ConfigName()));
			for (int i = 1; i < rows.Count; i++)
				Assert.Equal(rows[i - 1].Bottom, rows[i].Top);
		}
	}

	[Fact]
	public void D3_NamesAreRequiredUniqueInAnyCaseAndCapped()
	{
		using (DigiOutHost host = MakeHost(kConfigs))
		using (DOutSetupForm form = new DOutSetupForm(host.Callback, 0x409))
		{
			form.Show();
			List<DOutConfigRow> rows = Rows(form);
			Assert.Equal(0x20, Find<TextBox>(rows[0], "mConfigName").MaxLength);
			Assert.All(rows, r => Assert.False(r.HasError()));

			Find<TextBox>(rows[1], "mConfigName").Text = "";
			Assert.True(rows[1].HasError());
			Assert.Equal("Type a configuration title", rows[1].GetError());

			// A difference only in case still counts as a duplicate, and both rows of the pair are
			// marked.
			Find<TextBox>(rows[1], "mConfigName").Text = "pUMP";
			Assert.Equal("Duplicate configuration title", rows[0].GetError());
			Assert.Equal("Duplicate configuration title", rows[1].GetError());

			// removing one of the pair revalidates the other (CheckNameConflicts)
			Find<Button>(rows[1], "mAddRemove").PerformClick();
			Assert.False(rows[0].HasError());
			// a new configuration starts without a name, which is an error; the add row never is
			Find<Button>(Rows(form).Last(), "mAddRemove").PerformClick();
			Assert.Equal("Type a configuration title", Rows(form)[2].GetError());
			Assert.False(Rows(form).Last().HasError());
		}
	}

	[Fact]
	public void D3_OkIsRefusedWhileARowHasAnErrorAndSaysIt()
	{
		using (DigiOutHost host = MakeHost(kConfigs))
		using (DOutSetupForm form = new DOutSetupForm(host.Callback, 0x409))
		{
			// This timer runs beside RunDialog's, closes the message box a refused OK shows and
			// keeps its text, read from the box's private field.
			string said = null;
			bool stillOpen = false;
			Timer closer = new Timer { Interval = 50 };
			closer.Tick += (s, e) =>
			{
				Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
				if (box == null)
					return;
				said = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
				box.Close();
			};
			closer.Start();
			// "off" clashes with Off, so the first OK is refused and the dialog stays open; the
			// fresh name then lets the second OK close it with OK.
			DialogResult result = RunDialog(form,
				() => Find<TextBox>(Rows(form)[2], "mConfigName").Text = "off",
				() => form.AcceptButton.PerformClick(),
				() => stillOpen = form.Visible,
				() => Find<TextBox>(Rows(form)[2], "mConfigName").Text = "Line 2",
				() => form.AcceptButton.PerformClick());
			closer.Dispose();

			Assert.Equal("Duplicate configuration title", said);
			Assert.True(stillOpen);
			Assert.Equal(DialogResult.OK, result);
			Assert.Equal("Line 2", host.Configurations[2].Name);
		}
	}

	[Fact]
	public void D4_BitButtonCyclesBlankGreyGreenAndTheRowsBitsFollow()
	{
		using (DigiOutHost host = MakeHost(kConfigs))
		using (DOutSetupForm form = new DOutSetupForm(host.Callback, 0x409))
		{
			form.Show();
			// Line2's row, whose bit 3 starts blank; each press moves it to grey, green, then back
			// to blank.
			DOutConfigRow row = Rows(form)[2];
			Button bit = Find<Button>(row, "mBit3");
			int[] bits = new int[3];
			for (int i = 0; i < 3; i++)
			{
				bit.PerformClick();
				bits[i] = row.ConfigBits();
				Assert.Equal((i + 1) % 3, bit.ImageIndex);
			}
			// The high byte marks which lines the row sets and the low byte their values: grey
			// adds bit 3 to the mask only (0x0A02), green to the value too (0x0A0A), blank removes
			// both (0x0202).
			Assert.Equal(new[] { 0x0A02, 0x0A0A, 0x0202 }, bits);
		}
	}

	[Fact]
	public void D5_ApplySetsTheOutputsAndMovesLabelsAndChecks()
	{
		using (DigiOutHost host = MakeHost(kConfigs))
		using (DOutSetupForm form = new DOutSetupForm(host.Callback, 0x409))
		{
			host.Outputs = 0x05;
			form.Show();
			List<DOutConfigRow> rows = Rows(form);
			Find<Button>(rows[2], "mApply").PerformClick();
			// only line 2 is set by the row; lines 1 and 3 stay on
			Assert.Equal(0x07, host.Outputs);
			Assert.Equal(9, Find<Label>(form, "mBitsLabel2").ImageIndex);
			// Each row whose set lines match the outputs is checked: Pump and Line2 both match
			// 0x07.
			Assert.Equal(new[] { 1, 0, 1, 0 }, rows.Select(Check));

			// Off sets all eight lines to 0, so afterwards only Off matches.
			Find<Button>(rows[1], "mApply").PerformClick();
			Assert.Equal(0, host.Outputs);
			Assert.Equal(0, Find<Label>(form, "mBitsLabel1").ImageIndex);
			Assert.Equal(new[] { 0, 1, 0, 0 }, rows.Select(Check));
		}
	}

	[Fact]
	public void D6_OkHandsTheConfigurationsToTheHostAndCancelHandsNothing()
	{
		using (DigiOutHost host = MakeHost(kConfigs))
		{
			// The host's private path field gives the file it saves to.
			string path = (string)typeof(DigiOutHost).GetField("path", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(host);
			using (DOutSetupForm form = new DOutSetupForm(host.Callback, 0x409))
			{
				RunDialog(form,
					() => Find<TextBox>(Rows(form)[0], "mConfigName").Text = "Nothing",
					() => form.CancelButton.PerformClick());
			}
			Assert.Equal(kConfigs, File.ReadAllText(path));

			using (DOutSetupForm form = new DOutSetupForm(host.Callback, 0x409))
			{
				// Removing Pump shifts the rest up, so index 2 becomes the add row; the new
				// configuration there is named Fan and its bit 7 pressed once, to grey.
				RunDialog(form,
					() => Find<Button>(Rows(form)[0], "mAddRemove").PerformClick(),
					() => Find<Button>(Rows(form)[2], "mAddRemove").PerformClick(),
					() => Find<TextBox>(Rows(form)[2], "mConfigName").Text = "Fan",
					() => Find<Button>(Rows(form)[2], "mBit7").PerformClick(),
					() => form.AcceptButton.PerformClick());
			}
			Assert.Equal(new[] { "Off", "Line2", "Fan" }, host.Configurations.Select(c => c.Name));
			// Fan's grey bit 7 gives mask 0x80 and value 0, that is 0x8000, saved as -------0.
			Assert.Equal(new[] { 0xFF00, 0x0202, 0x8000 }, host.Configurations.Select(c => c.Bits));
			Assert.Equal(new[] { false, true, false }, host.Configurations.Select(c => c.OnToolbar));
			Assert.Contains("Fan|-------0|0", File.ReadAllText(path));
		}
	}

	[Fact]
	public void D7_HelpAsksTheHost()
	{
		using (DigiOutHost host = MakeHost(kConfigs))
		using (DOutSetupForm form = new DOutSetupForm(host.Callback, 0x409))
		{
			form.Show();
			Find<Button>(form, "Help").PerformClick();
			Assert.Equal(1, host.HelpAsked);
		}
	}

	[Fact]
	public void D8_SelectWindowAppliesMovesTheCheckAndReportsItsRectangle()
	{
		using (DigiOutHost host = MakeHost(kConfigs))
		{
			host.Outputs = 0x05;
			// Not in a using block, so it is disposed after the close has been checked.
			DOutSelectForm form = new DOutSelectForm(host.Callback, 0x409);
			form.Show();
			// Select rows sit in the mConfigList panel, one per configuration and no add row.
			List<DOutSelectRow> rows = Find<Panel>(form, "mConfigList").Controls.Cast<DOutSelectRow>().ToList();
			Assert.Equal(new[] { "Pump", "Off", "Line2" }, rows.Select(r => Find<Button>(r, "mConfiguration").Text));
			Assert.Equal(new[] { 1, 0, 0 }, rows.Select(Check));

			Find<Button>(rows[1], "mConfiguration").PerformClick();
			Assert.Equal(0, host.Outputs);
			Assert.Equal(new[] { 0, 1, 0 }, rows.Select(Check));

			form.Location = new System.Drawing.Point(40, 30);
			// A move reports the window's left, top, right and bottom to the host.
			Assert.Equal(new[] { 40, 30, 40 + form.Width, 30 + form.Height }, host.ToolWindowRect);
			form.Size = new System.Drawing.Size(10, 10);
			// OnResizeEnd is raised through reflection because a resize made in code does not
			// raise it; the size reported is 84 by 52, not the 10 by 10 set.
			typeof(Form).GetMethod("OnResizeEnd", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { EventArgs.Empty });
			Assert.Equal(new[] { 40, 30, 40 + 84, 30 + 52 }, host.ToolWindowRect);

			form.Close();
			// Closing the window is reported to the host.
			Assert.True(host.ToolWindowClosedSeen);
			form.Dispose();
		}
	}
}
