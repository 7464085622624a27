/*
 * Finds a huge-page size through the HUGETLB_PATH environment variable and records it only when it
 * exceeds the normal page size and is a power of two. Separately, it wraps unmanaged allocation so
 * that a zero size or a null pointer does nothing.
 */
using Mono.Unix.Native;
using Mono.Unix;
using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp
{
	public static class Alloc
	{
		public static long g_LargePageSize = 0;
		public static string g_HugetlbPath;

		public static void SetLargePageSize()
		{
			long largePageSize = largePageMinimum();
			if (largePageSize == 0)
				return;
			// Power-of-two test: 2097152 & 2097151 is 0, so it passes; 3072 & 3071 is 2048, so it
			// fails.
			if ((largePageSize & (largePageSize - 1)) != 0)
				return;
			g_LargePageSize = largePageSize;
		}

		private static long largePageMinimum()
		{
			g_HugetlbPath = Mono.Unix.Native.Stdlib.getenv("HUGETLB_PATH");
			if (!String.IsNullOrEmpty(g_HugetlbPath))
			{
				long hugeSize = Syscall.pathconf(g_HugetlbPath, PathconfName._PC_REC_MIN_XFER_SIZE);
				if(hugeSize > Syscall.sysconf(SysconfName._SC_PAGESIZE))
					return hugeSize;
			}
			return 0;
		}

		public static IntPtr MidAlloc(uint size)
		{
			if (size == 0)
				return IntPtr.Zero;
			return Marshal.AllocHGlobal((nint)size);
		}

		public static void MidFree(IntPtr address)
		{
			if (address == IntPtr.Zero)
				return;
			Marshal.FreeHGlobal(address);
		}
	}
}
