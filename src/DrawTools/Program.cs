/*
 * Starts the application and opens the file named by the first command-line argument in the main
 * form before the message loop runs.
 */
using System;
using System.Windows.Forms;

namespace DrawTools
{
	static class Program
	{
		[STAThread]
		static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Form1 form = new Form1();
			if (args.Length > 0)
				form.OpenFile(args[0]);
			Application.Run(form);
		}
	}
}
