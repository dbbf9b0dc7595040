/*
 * Describes an external COM object's interface so .NET code can call it: the interface is
 * ComImport and every method and accessor is InternalCall, so the runtime forwards each call to
 * the component and no body exists here. Strings cross the boundary as BSTRs, and object results
 * come back as IDispatch pointers typed as object, so callers use them late-bound. TypeIdentifier
 * lets this local definition count as the same type as any other definition with the same Guid.
 * The Guid, member order and DispIds must agree with the component's own definition.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.CompilerServices;
using Microsoft.Win32;

namespace ewsqlx2
{
	/// <summary>
	/// PHPMaker ewSQL interface
	/// </summary>
	[ComImport]
	[Guid("AA43A2BE-D1E3-46D2-92D1-4A34F7650979")]
	[TypeIdentifier]
	public interface IewSQL
	{
		/// <summary>
		/// All nine arguments are marshaled in only: the port goes as a 32-bit int and every other
		/// value as a BSTR.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall), DispId(201)]
		void LoadDb([In, MarshalAs(UnmanagedType.BStr)] string Host, [In, MarshalAs(UnmanagedType.BStr)] string DatabaseName, [In, MarshalAs(UnmanagedType.BStr)] string User, [In, MarshalAs(UnmanagedType.BStr)] string Password, [In] int Port, [In, MarshalAs(UnmanagedType.BStr)] string ConnectionMethod, [In, MarshalAs(UnmanagedType.BStr)] string URL, [In, MarshalAs(UnmanagedType.BStr)] string Encoding, [In, MarshalAs(UnmanagedType.BStr)] string QuoteChr);

		[MethodImpl(MethodImplOptions.InternalCall), DispId(202)]
		void UnLoadDb();

		/// <summary>
		/// The table name is Optional, so callers may leave it out.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall), DispId(203)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object GetTable([Optional, MarshalAs(UnmanagedType.BStr)] string ATableName);

		/// <summary>
		/// Only a setter is declared, so this value can be written but never read back through this
		/// interface.
		/// </summary>
		[DispId(205)]
		string License { 
			[MethodImpl(MethodImplOptions.InternalCall), DispId(205)]
			set;
		}

		[DispId(206)]
		string Error { 
			[MethodImpl(MethodImplOptions.InternalCall), DispId(206)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		[DispId(207)]
		string DatabaseNames { 
			[MethodImpl(MethodImplOptions.InternalCall), DispId(207)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		/// <summary>
		/// The getter and setter share DispId 209, and COM tells them apart by invoke kind,
		/// property get versus property put.
		/// </summary>
		[DispId(209)]
		string ServerType { 
			[MethodImpl(MethodImplOptions.InternalCall), DispId(209)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall), DispId(209)]
			set;
		}

		[DispId(210)]
		string RegPath { 
			[MethodImpl(MethodImplOptions.InternalCall), DispId(210)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall), DispId(210)]
			set;
		}

		[DispId(213)]
		string DbQuote { 
			[MethodImpl(MethodImplOptions.InternalCall), DispId(213)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		/// <summary>
		/// Both the name and the SQL text travel as BSTRs, and the result is late-bound like
		/// GetTable's.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall), DispId(214)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object GetView([In, MarshalAs(UnmanagedType.BStr)] string AName, [In, MarshalAs(UnmanagedType.BStr)] string ASQL);

		[DispId(211)]
		string ServerVersion { 
			[MethodImpl(MethodImplOptions.InternalCall), DispId(211)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		[DispId(212)]
		string Schema { 
			[MethodImpl(MethodImplOptions.InternalCall), DispId(212)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall), DispId(212)]
			set;
		}

		/// <summary>
		/// Only a getter is declared, so the count is read-only from .NET.
		/// </summary>
		[DispId(215)]
		int TableCount { 
			[MethodImpl(MethodImplOptions.InternalCall), DispId(215)]
			get;
		}

		[MethodImpl(MethodImplOptions.InternalCall), DispId(216)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string TableName([In] int Index);

		[MethodImpl(MethodImplOptions.InternalCall), DispId(217)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string TableType([In] int Index);
	}
}
