/*
 * Declares the OLE IPictureDisp dispatch interface as an embedded COM type. It exposes only the
 * Handle property at dispatch id 0, and AxHostConverter passes it through.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace stdole
{
	[ComImport]
	[DefaultMember("Handle")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[Guid("7BF80981-BF32-101A-8BBB-00AA00300CAB")]
	[TypeIdentifier]
	public interface IPictureDisp
	{
		[DispId(0)]
		int Handle
		{
			[DispId(0)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}
	}
}
