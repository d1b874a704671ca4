using System;
using System.IO;
using fwp.hardware;
using UnityEngine;

namespace fwp.debug
{
    /// <summary>
    /// Writes the hardware report to dump_yyyy-MM-dd_HH-mm-ss.txt in the given folder under the
    /// persistent data path.
    /// </summary>
    public class Dumper
    {
        public Dumper(Hardware hardware, string folder)
        {
            string dir = Path.Combine(Application.persistentDataPath, folder);
            Directory.CreateDirectory(dir);

            string path = Path.Combine(dir, "dump_" + DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + ".txt");
            File.WriteAllText(path, hardware.stringify());

            Debug.Log("dump.path: " + path);
        }
    }
}
