using System;
using System.IO;

namespace Security.Tests
{
    /// <summary>
    /// The host stand-in's platform over one directory, with main-thread calls run inline (no Forms platform in these tests).
    /// </summary>
    public class TestPlatform : Droid.PlatformInfo
    {
        public TestPlatform(string root) : base(root)
        {
            Directory.CreateDirectory(root);
        }

        public override void InvokeOnMainThread(Action proc, bool immediately = false) => proc();
    }
}
