/*
 * Drives one serial port: PortOpen sets it to the baudrate field with 8 data bits, no parity and
 * one stop bit, then the write methods send newline-terminated commands and the read methods
 * collect line replies until PortClose. Failures are mostly swallowed, so callers see false, an
 * empty string or partial results instead of exceptions.
 */
using System.IO.Ports;

namespace Alsanex
{
    public class Scom
    {

        SerialPort scom = new SerialPort();

        /// <summary>
        /// Applied only inside PortOpen, so changing it later needs a reopen.
        /// </summary>
        public int baudrate = 115200;

        public string[] FindPort()
        {
            return SerialPort.GetPortNames();
        }

        public bool PortOpen(string comname, int RdTime, int WrTime)
        {
            try
            {
                scom.PortName = comname;
                scom.BaudRate = baudrate;
                scom.Parity = Parity.None;
                scom.ReadTimeout = RdTime;
                scom.WriteTimeout = WrTime;
                scom.DataBits = 8;
                scom.StopBits = StopBits.One;
                scom.Open();
            }
            catch
            {
                return false;
            }
            return true;
        }


        public bool PortClose()
        {
            try
            {
                scom.Close();
            }
            catch
            {
                return false;
            }
            return true;
        }

        public void WrCmd(string cmd)
        {
            try
            {
                scom.WriteLine(cmd);
            }
            catch{ }
        }

        /// <summary>
        /// Yields an empty string when the write fails or ReadLine times out.
        /// </summary>
        public string WrCmdRd(string cmd)
        {
            string str = "";
            try
            {
                scom.WriteLine(cmd);
            }
            catch
            {
                return str;
            }
            try
            {
                str=scom.ReadLine();
            }
            catch
            {
                return str;
            }
            return str;
        }

        public string[] WrCmdRda(int n, string cmd)
        {
            // A timeout leaves later entries null: n=3 with two replies gives [a, b, null].
            string[] str = new string[n];
            // Outside the try, so write failures reach the caller.
            scom.WriteLine(cmd);
            try
            {
                for (int i = 0; i < n; i++)
                { 
                    str[i] = scom.ReadLine();
                }
            }
            catch
            {
                return str;
            }
            return str;
        }

    }
}
