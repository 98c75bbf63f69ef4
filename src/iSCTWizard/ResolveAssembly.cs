/*
 * Supplies the program's entry point and loads referenced assemblies that travel inside this
 * executable as embedded resources. Main hooks the AssemblyResolve event before handing control to
 * App.Main, so each later failed dependency lookup reaches OnResolveAssembly, which finds a
 * manifest resource named after the missing assembly plus .dll and loads it from its bytes.
 */
using System.Windows;
using System;
using System.IO;
using System.Reflection;
using System.Linq;

namespace iSCTWizard
{
    class ResolveAssembly
    {
        [STAThread]
        public static void Main()
        {
            // Hooked before App.Main runs, so assemblies needed while the application and its
            // window start up can already be found.
            AppDomain.CurrentDomain.AssemblyResolve += OnResolveAssembly;
            //Call App MAIN here
            App.Main();
        }

        private static Assembly OnResolveAssembly(object sender, ResolveEventArgs args)
        {
            Assembly thisAssembly = Assembly.GetExecutingAssembly();
            AssemblyName assemblyName = new AssemblyName(args.Name);

            string dllName = assemblyName.Name + ".dll";

            // Matching is by suffix and ignores case, so a resource name with a prefix in front of
            // the file name still matches; with several matches the first one wins.
            var resources = thisAssembly.GetManifestResourceNames()
                .Where(s => s.EndsWith(dllName, StringComparison.OrdinalIgnoreCase));

            if (resources.Any())
            {
                string resourceName = resources.First();
                using (Stream stream = thisAssembly.GetManifestResourceStream(resourceName))
                {
                    if (stream == null)
                        return null;

                    var block = new byte[stream.Length];

                    // Read the bytes from the stream
                    try
                    {
                        stream.Read(block, 0, block.Length);

                        // Load the assembly from the bytes read.
                        return Assembly.Load(block);
                    }
                    catch (IOException)
                    {
                        // Returning null lets the runtime report its usual load failure for the
                        // requested assembly.
                        return null;
                    }
                    catch (BadImageFormatException)
                    {
                        return null;
                    }
                }
            }
            return null;
        }
    }
}
