using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;

namespace BELVEVEX.Instruments
{
	/// <summary>
	/// Represents an instrument session that a <see cref="SafeHandle"/> wraps.
	/// </summary>
	public class SessionHandle : SafeHandle
	{
		#region Constructors

		/// <summary>
		/// This handle is owned and starts at zero, so IsInvalid stays true and ReleaseHandle is
		/// not run until the handle field is set.
		/// </summary>
		internal SessionHandle() : base(IntPtr.Zero, true)
		{ }

		/// <summary>
		/// With ownsHandle false, disposing never calls ReleaseHandle and the pointer is left
		/// unchanged.
		/// </summary>
		internal SessionHandle(bool ownsHandle) : base(IntPtr.Zero, ownsHandle)
		{ }

		/// <summary>
		/// Initializes a new instance of the <see cref="SessionHandle"/> class with the IntPtr specified.
		/// </summary>
		/// <param name="ptr">The IntPtr to use as a handle.</param>
		public SessionHandle(IntPtr ptr) : base(ptr, false)
		{ }

		#endregion

		#region Overridden Methods

		/// <summary>
		/// Gets a value indicating whether the handle is invalid.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the handle is not valid; otherwise, <c>false</c>.
		/// </returns>
		public override bool IsInvalid
		{
			// Only zero counts as invalid, so -1 is treated as a live session.
			[SecurityCritical]
			get { return (handle == IntPtr.Zero); }
		}

		/// <summary>
		/// When overridden in a derived class, executes the code required to free the handle.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the handle is released successfully; otherwise, in the event of a catastrophic failure, <c>false</c>. In this case, it generates a ReleaseHandleFailed MDA.
		/// </returns>
		[SecurityCritical]
		[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
		protected override bool ReleaseHandle()
		{
			// This only clears the stored pointer and makes no driver call to close the session.
			// After an owning handle is disposed, the IntPtr conversion yields zero.
			handle = IntPtr.Zero;
			return true;
		}

		#endregion

		#region Conversion Methods

		/// <summary>
		/// Performs an implicit conversion from <see cref="SessionHandle"/> to <see cref="IntPtr"/>.
		/// </summary>
		/// <param name="session">The session handle.</param>
		/// <returns>
		/// The value of the <see cref="SafeHandle.handle"/> field.
		/// </returns>
		[SuppressMessage("Microsoft.Usage", "CA2225")]
		public static implicit operator IntPtr(SessionHandle session)
		{
			// This reads the field without adding a reference. A null session throws
			// NullReferenceException.
			return session.handle;
		}

		#endregion
	}
}
