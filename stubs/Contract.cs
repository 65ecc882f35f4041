// Stand-in for the Code Contracts binary rewriter (CCRewrite), which no registry here serves:
// it does the runtime checking that the rewriter would weave into Contract.Requires<TException>.
// Compiled into the Extensions assembly only, where it takes the place of the framework's Contract.

namespace System.Diagnostics.Contracts {

	internal static class Contract {

		public static void Requires<TException>(bool condition)
			where TException : Exception {

			if (!condition)
				throw (TException)Activator.CreateInstance(typeof(TException));
		}

		public static void Requires<TException>(bool condition, string userMessage)
			where TException : Exception {

			if (!condition)
				throw (TException)Activator.CreateInstance(typeof(TException), userMessage);
		}
	}
}
