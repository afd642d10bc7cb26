/*
 * Routes log lines to standard output and to anyone subscribed on the singleton instance. Write
 * raises OnWriteLine and DebugWrite raises OnWriteDebugLine, each after printing the line. The
 * static WriteLine and DebugLine go through Instance, and MessageBox shows a modal Windows Forms
 * box.
 */
using System;
using System.Windows.Forms;

namespace VisimBox
{
    public class Console : Singleton<Console>
    {
        public delegate void ConsoleCallback(string line);
        public event ConsoleCallback OnWriteLine;
        public event ConsoleCallback OnWriteDebugLine;

        public void Write(string line)
        {
            System.Console.WriteLine(line);
            if (OnWriteLine != null) OnWriteLine(line);
        }

        public void DebugWrite(string line)
        {
            System.Console.WriteLine(line);
            if (OnWriteDebugLine != null) OnWriteDebugLine(line);
        }

        public static void WriteLine(string line)
        {
            Console.Instance.Write(line);
        }
        public static void DebugLine(string line)
        {
            Console.Instance.DebugWrite(line);
        }

        public static void MessageBox(string line)
        {
            System.Windows.Forms.MessageBox.Show(line);
        }
    }
}
