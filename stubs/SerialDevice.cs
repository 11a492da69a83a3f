// Plain stand-in for the dice sensor (an M5StickC or Arduino) on a serial port. On this machine
// System.IO.Ports opens "COM3" as the file ./COM3 in the working directory, so the device is a
// pseudo-terminal (libc posix_openpt) in raw mode whose slave end is linked there as COMn. Its master
// streams the lines it is given, one every 20 ms in turn, each ended by "\r\n" as the sensor's
// println does, until it is told to fall silent. Dispose closes it and removes the link.
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace StandIn
{
    public sealed class SerialDevice : IDisposable
    {
        const int O_RDWR = 2, O_NOCTTY = 0x100, O_NONBLOCK = 0x800, TCSANOW = 0;

        [DllImport("libc", SetLastError = true)] static extern int posix_openpt(int flags);
        [DllImport("libc", SetLastError = true)] static extern int grantpt(int fd);
        [DllImport("libc", SetLastError = true)] static extern int unlockpt(int fd);
        [DllImport("libc")] static extern IntPtr ptsname(int fd);
        [DllImport("libc", SetLastError = true)] static extern int tcgetattr(int fd, byte[] termios);
        [DllImport("libc", SetLastError = true)] static extern int tcsetattr(int fd, int when, byte[] termios);
        [DllImport("libc")] static extern void cfmakeraw(byte[] termios);
        [DllImport("libc", SetLastError = true)] static extern IntPtr write(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc")] static extern int close(int fd);

        public readonly string PortName;
        /// The pseudo-terminal's slave, e.g. /dev/pts/3, that ./COMn links to.
        public readonly string SlavePath;

        readonly int master;
        readonly Thread writer;
        readonly ManualResetEventSlim stop = new ManualResetEventSlim();
        volatile byte[][] lines = new byte[0][];
        bool disposed;

        public SerialDevice(string portName)
        {
            PortName = portName;
            master = posix_openpt(O_RDWR | O_NOCTTY | O_NONBLOCK);
            if (master < 0 || grantpt(master) != 0 || unlockpt(master) != 0)
                throw new IOException("no pseudo-terminal for " + portName + ": errno " + Marshal.GetLastWin32Error());
            // Raw mode, so that lines pass unchanged and nothing is echoed back.
            var termios = new byte[256];
            if (tcgetattr(master, termios) == 0)
            {
                cfmakeraw(termios);
                tcsetattr(master, TCSANOW, termios);
            }
            SlavePath = Marshal.PtrToStringAnsi(ptsname(master));
            File.Delete(portName);
            File.CreateSymbolicLink(portName, SlavePath);
            writer = new Thread(Stream) { IsBackground = true, Name = "SerialDevice " + portName };
            writer.Start();
        }

        /// Streams these lines from now on, one every 20 ms, in turn.
        public void Send(params string[] lines) => this.lines = lines.Select(l => Encoding.UTF8.GetBytes(l + "\r\n")).ToArray();

        /// Stops sending; the port stays there.
        public void Silence() => lines = new byte[0][];

        /// Whether some file descriptor of this process, a SerialPort's, has the slave open.
        public bool InUse => Directory.GetFiles("/proc/self/fd").Any(fd =>
        {
            try { return new FileInfo(fd).LinkTarget == SlavePath; }
            catch (IOException) { return false; }
        });

        void Stream()
        {
            for (int i = 0; !stop.Wait(20); i++)
            {
                var now = lines;
                // A full input queue (nobody reading) refuses the write, as a port nobody reads loses data.
                if (now.Length > 0) write(master, now[i % now.Length], (IntPtr)now[i % now.Length].Length);
            }
        }

        public void Dispose()
        {
            if (disposed) return;
            disposed = true;
            stop.Set();
            writer.Join();
            close(master);
            File.Delete(PortName);
        }
    }
}
