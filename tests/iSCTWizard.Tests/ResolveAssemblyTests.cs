/*
 * Checks the wizard's private assembly-resolve handler by calling it through reflection: a request
 * for the agent library must yield an assembly holding the iSCT.AgentConnect type, and an unknown
 * name must yield null.
 */
using System;
using System.Reflection;
using Xunit;

namespace iSCTWizard.Tests
{
    public class ResolveAssemblyTests
    {
        /// <summary>
        /// Calls the wizard's private handler as AppDomain.AssemblyResolve would.
        /// </summary>
        static Assembly Resolve(string name)
        {
            // The handler is private and static, so it is looked up by name; if the class or
            // method is renamed, the lookup returns null and the call throws.
            MethodInfo handler = typeof(WizardFramePresentationModel).Assembly.GetType("iSCTWizard.ResolveAssembly")
                .GetMethod("OnResolveAssembly", BindingFlags.NonPublic | BindingFlags.Static);
            return (Assembly)handler.Invoke(null, new object[] { AppDomain.CurrentDomain, new ResolveEventArgs(name) });
        }

        [Fact]
        public void AgentLibraryResolvesFromTheExeAndOtherNamesGiveNull()
        {
            Assembly agent = Resolve("iSCT.AgentConnect, Version=2.5.0.0, Culture=neutral, PublicKeyToken=null");
            Assert.NotNull(agent.GetType("iSCT.AgentConnect"));
            Assert.Null(Resolve("iSCT.Missing, Version=1.0.0.0, Culture=neutral"));
        }
    }
}
