/*
 * Declares a COM interface that parses SQL text and then reports what a given alias refers to.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.CompilerServices;
using Microsoft.Win32;

namespace ewUtils
{
   /// <summary>
   /// ComImport with TypeIdentifier marks a type-equivalent COM interface, matched to the component
   /// by this Guid.
   /// </summary>
   [ComImport]
   [Guid("907FC0F2-4720-4748-8E4A-417B75AADD53")]
   [TypeIdentifier]
   public interface ISQLParser2
   {
      /// <summary>
      /// Members are called through dispatch ids 201 and 202, so these ids must match the
      /// component.
      /// </summary>
      [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.InternalCall), DispId(201)]
      bool ParseSQL([In, MarshalAs(UnmanagedType.BStr)] string ASQL, [In, Optional, DefaultParameterValue(0)] int AType);
      
      /// <summary>
      /// Expression, Table, Field and IsAlias are passed in and out by reference, so the caller
      /// supplies variables that come back filled for AnAlias.
      /// </summary>
      [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.InternalCall), DispId(202)]
      void GetScript([In, MarshalAs(UnmanagedType.BStr)] string AnAlias, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string Expression, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string Table, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string Field, [In, Out] ref bool IsAlias);
   }
}
