/*
 * Builds a fixed-size dialog that lists the formats in labelArray as a tree, grouped by category
 * or by type, and shows the chosen format's twelve values in text boxes. Picking a leaf copies its
 * labelData into the boxes and makes it the selection. Add and Edit read the boxes back into a new
 * format in the custom category, and Delete removes the selected one. Each of these then rebuilds
 * the tree, which reselects the leaf whose code matches the selection, so selected must be set
 * before FillTree runs. The caller reads Selected after the dialog closes.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using iBarcoder;

namespace DrawTools
{
	/// <summary>
	/// Chooses the label format from labelArray's tree, by category or by type, and adds, edits
	/// and deletes the custom formats. Sizes are in inches.
	/// </summary>
	public class LabelFormatDialog : Form
	{
		public const string CustomCategory = "Custom Formats";
		/// <summary>
		/// Index i names fields[i], and both Show and FromFields depend on this same order when
		/// they fill or read the boxes.
		/// </summary>
		private static readonly string[] FieldNames = { "Code", "Description", "Type", "Height", "Width", "Radius",
			"Across", "Down", "Margin X", "Margin Y", "Pitch X", "Pitch Y" };

		private labelArray labels;
		private TreeView tree = new TreeView();
		private RadioButton byCategory = new RadioButton();
		private TextBox[] fields = new TextBox[FieldNames.Length];
		/// <summary>
		/// The format shown in the boxes. FillTree matches leaves to it by code, and Edit and
		/// Delete act on it.
		/// </summary>
		private labelData selected;

		public LabelFormatDialog(labelArray inLabels, labelData current)
		{
			labels = inLabels;
			selected = current;
			Text = "Label Format";
			Size = new Size(620, 480);
			FormBorderStyle = FormBorderStyle.FixedDialog;

			byCategory.Text = "By Category";
			byCategory.Checked = true;
			byCategory.Location = new Point(10, 8);
			// Only byCategory has a handler. The two radio buttons share the form as their
			// container, so checking By Type unchecks By Category and raises this same event.
			byCategory.CheckedChanged += delegate { FillTree(); };
			RadioButton byType = new RadioButton();
			byType.Text = "By Type";
			byType.Location = new Point(130, 8);
			tree.Location = new Point(10, 35);
			tree.Size = new Size(300, 390);
			tree.HideSelection = false;
			// Category nodes carry no Tag, so clicking a group heading leaves the boxes unchanged.
			// Only leaves load a format.
			tree.AfterSelect += delegate { if (tree.SelectedNode.Tag != null) Show((labelData)tree.SelectedNode.Tag); };
			Controls.AddRange(new Control[] { byCategory, byType, tree });

			for (int i = 0; i < FieldNames.Length; i++)
			{
				// Rows are 26 pixels apart, and each label sits 3 pixels below its box's top. The
				// last box, at i = 11, starts at 35 + 11 * 26 = 321, above the buttons at 360.
				Controls.Add(new Label() { Text = FieldNames[i], Location = new Point(325, 38 + i * 26), AutoSize = true });
				fields[i] = new TextBox() { Location = new Point(410, 35 + i * 26), Width = 190 };
				Controls.Add(fields[i]);
			}
			int y = 360;
			AddButton("Add", 325, y, delegate { AddFormat(); });
			AddButton("Edit", 420, y, delegate { EditFormat(); });
			AddButton("Delete", 515, y, delegate { DeleteFormat(); });
			Button ok = AddButton("OK", 420, y + 40, delegate { DialogResult = DialogResult.OK; });
			Button cancel = AddButton("Cancel", 515, y + 40, delegate { DialogResult = DialogResult.Cancel; });
			AcceptButton = ok;
			CancelButton = cancel;
			// Show runs after FillTree so the boxes hold current even when no leaf has its code.
			FillTree();
			Show(current);
		}

		public labelData Selected { get { return selected; } }

		private Button AddButton(string text, int x, int y, EventHandler handler)
		{
			Button button = new Button() { Text = text, Location = new Point(x, y), Width = 85 };
			button.Click += handler;
			Controls.Add(button);
			return button;
		}

		private void FillTree()
		{
			tree.Nodes.Clear();
			labelArray.eviewBy mode = byCategory.Checked ? labelArray.eviewBy.Category : labelArray.eviewBy.Type;
			foreach (tCategory category in labels.makeCategories(mode))
			{
				TreeNode node = tree.Nodes.Add(category.name);
				foreach (labelData ld in category.labels)
				{
					TreeNode leaf = node.Nodes.Add(ld.code + "  " + ld.description);
					leaf.Tag = ld;
					// Setting SelectedNode raises AfterSelect, which calls Show and refills the
					// boxes. If several formats share the code, the last one listed stays
					// selected.
					if (ld.code == selected.code)
						tree.SelectedNode = leaf;
				}
			}
		}

		private void Show(labelData ld)
		{
			selected = ld;
			string[] values = { ld.code, ld.description, ld.type, Num(ld.height), Num(ld.width), Num(ld.radius),
				ld.across.ToString(), ld.down.ToString(), Num(ld.margin.x), Num(ld.margin.y), Num(ld.pitch.x), Num(ld.pitch.y) };
			for (int i = 0; i < values.Length; i++)
				fields[i].Text = values[i];
		}

		/// <summary>
		/// Float and double each get their own overload, so float fields such as height are not
		/// widened to double, which could print extra digits.
		/// </summary>
		private static string Num(double value)
		{
			return value.ToString(CultureInfo.InvariantCulture);
		}

		private static string Num(float value)
		{
			return value.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The format the fields describe, in the custom category; throws FormatException on a bad
		/// number.
		/// </summary>
		private labelData FromFields()
		{
			// Init runs first, so any member the boxes do not cover keeps the value Init gives it.
			labelData ld = new labelData();
			ld.Init();
			// Only the code is trimmed, because it is the value compared against existing codes.
			ld.code = fields[0].Text.Trim();
			ld.category = CustomCategory;
			ld.description = fields[1].Text;
			ld.type = fields[2].Text;
			// The first box that fails to parse throws and stops the method, so no format is built
			// and nothing is added or changed.
			ld.height = float.Parse(fields[3].Text, CultureInfo.InvariantCulture);
			ld.width = float.Parse(fields[4].Text, CultureInfo.InvariantCulture);
			ld.radius = float.Parse(fields[5].Text, CultureInfo.InvariantCulture);
			ld.across = int.Parse(fields[6].Text);
			ld.down = int.Parse(fields[7].Text);
			ld.margin.x = double.Parse(fields[8].Text, CultureInfo.InvariantCulture);
			ld.margin.y = double.Parse(fields[9].Text, CultureInfo.InvariantCulture);
			ld.pitch.x = double.Parse(fields[10].Text, CultureInfo.InvariantCulture);
			ld.pitch.y = double.Parse(fields[11].Text, CultureInfo.InvariantCulture);
			return ld;
		}

		private void AddFormat()
		{
			try
			{
				labelData ld = FromFields();
				// An empty code is refused with the same message as a code that is already taken.
				if (ld.code == "" || labels.nameExists(ld.code))
				{
					MessageBox.Show(this, "A format with the code '" + ld.code + "' exists already.", Text);
					return;
				}
				labels.addFormat(ld);
				// The selection is set before FillTree so that the new leaf is found and
				// highlighted.
				selected = ld;
				FillTree();
			}
			catch (FormatException ex)
			{
				MessageBox.Show(this, ex.Message, Text);
			}
		}

		private void EditFormat()
		{
			int index = labels.IndexOf(selected);
			// A format not found in labels and a format outside the custom category are both
			// refused.
			if (index < 0 || selected.category != CustomCategory)
			{
				MessageBox.Show(this, "Only custom formats can be edited.", Text);
				return;
			}
			try
			{
				labelData ld = FromFields();
				// Keeping the format's own code is allowed, but changing to the code of another
				// format is refused.
				if (ld.code != selected.code && labels.nameExists(ld.code))
				{
					MessageBox.Show(this, "A format with the code '" + ld.code + "' exists already.", Text);
					return;
				}
				labels.editFormat(index, ld);
				selected = ld;
				FillTree();
			}
			catch (FormatException ex)
			{
				MessageBox.Show(this, ex.Message, Text);
			}
		}

		private void DeleteFormat()
		{
			int index = labels.IndexOf(selected);
			if (index < 0 || selected.category != CustomCategory)
			{
				MessageBox.Show(this, "Only custom formats can be deleted.", Text);
				return;
			}
			labels.deleteFormat(index);
			// After a delete, the first format in labels becomes the selection, and Show fills the
			// boxes from it.
			selected = (labelData)labels[0];
			FillTree();
			Show(selected);
		}
	}
}
