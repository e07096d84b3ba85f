using log4net;
using log4net.Config;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Does Unity's part: builds the scene's objects from the project's classes and runs the frame
    /// loop.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            BasicConfigurator.Configure(LogManager.GetRepository(typeof(Program).Assembly));
            FrameLoop.Run(1f);
        }
    }
}
