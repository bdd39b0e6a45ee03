/*
 * Unpacks the updator's single argument, a Base64 string of '|'-separated ANSI fields, and runs
 * the gasket window on it, with the updator path in the form's Tag.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace WelreZa.UI.UpdatorGasket
{
    static class Program
    {
        /// <summary>
        /// args[0]: Base64 of the ANSI text "appPath|appPID|updatorPID|callFlag|updatorPath|save1|install1|save2|install2...",
        /// as the updator's UpdatorUpdateGroup writes it.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            string[] parts = Encoding.Default.GetString(Convert.FromBase64String(args[0])).Split('|');
            var installFiles = new Dictionary<string, string>();
            // Pairs start at field 5; an unpaired last field is dropped, and a repeated save path
            // keeps its last install path.
            for (int i = 5; i + 1 < parts.Length; i += 2)
            {
                installFiles[parts[i]] = parts[i + 1];
            }
            Application.EnableVisualStyles();
            Application.Run(new UpdatorGasketForm(parts[3], parts[0], parts[1], parts[2], installFiles) { Tag = parts[4] });
        }
    }
}
