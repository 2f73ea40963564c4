/*
 * Raw-memory helpers in three groups: C-style byte and 16-bit character copy, compare and search
 * routines; setup, move, release and bounds checks for std.cs and std.dc objects, which keep
 * either inline data or a heap pointer chosen by a capacity word at offset 20; and run-length
 * routines over packed one-bit-per-pixel bitmaps reached through the hBarcode block. The run
 * routines turn a bitmap row or column into alternating space and bar lengths, starting with a
 * space that may be 0 long. Other routines then edit those arrays in place: they reverse them,
 * merge narrow spaces, or trace a bar across rows. Runs stored per row in a linked list at
 * hBarcode offset 1932 are looked up by drr and freed by _st_runCacheClear.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal sealed partial class Module1
{
	/// <summary>
	/// Hands both pointers to __ExceptionPtrCopy, then returns self so the assignment can be
	/// chained.
	/// </summary>
	[SpecialName]
	internal unsafe static std._Exception_ptr* cep(std._Exception_ptr* self, std._Exception_ptr* _Rhs)
	{
		__ExceptionPtrCopy(self, _Rhs);
		return self;
	}

	/// <summary>
	/// _N counts 16-bit chars, so the byte count is _N &lt;&lt; 1; for example _N = 5 moves 10
	/// bytes. memmove allows the two ranges to overlap.
	/// </summary>
	internal unsafe static char* wmemmove(char* _S1, char* _S2, uint _N)
	{
		return (char*)memmove(_S1, _S2, _N << 1);
	}

	/// <summary>
	/// Same byte arithmetic as wmemmove: _Count chars are moved as _Count * 2 bytes.
	/// </summary>
	internal unsafe static char* cer(char* _First1, char* _First2, uint _Count)
	{
		return (char*)memmove(_First1, _First2, _Count << 1);
	}

	internal unsafe static void ces(char* _Left, char* _Right)
	{
		*(short*)_Left = *(short*)_Right;
	}

	/// <summary>
	/// Each byte is compared as unsigned even though the pointers are sbyte, so 0x80 ranks above
	/// 0x7F. The result is -1 or 1 at the first difference, and 0 when all _Count bytes match,
	/// including when _Count is 0.
	/// </summary>
	internal unsafe static int cet(sbyte* _First1, sbyte* _First2, uint _Count)
	{
		for (uint index = 0u; index < _Count; index++)
		{
			byte left = (byte)_First1[index];
			byte right = (byte)_First2[index];
			if (left < right)
			{
				return -1;
			}
			if (left > right)
			{
				return 1;
			}
		}
		return 0;
	}

	/// <summary>
	/// Counts bytes up to the first zero byte. The input must contain one, and an empty string
	/// gives 0.
	/// </summary>
	internal unsafe static uint ceu(sbyte* _First)
	{
		sbyte* end = _First;
		while (*end != 0)
		{
			end++;
		}
		return (uint)(end - _First);
	}

	/// <summary>
	/// memchr returns null when *_Ch does not occur in the first _Count bytes.
	/// </summary>
	internal unsafe static sbyte* cew(sbyte* _First, uint _Count, sbyte* _Ch)
	{
		return (sbyte*)memchr(_First, (int)(*_Ch), _Count);
	}

	internal unsafe static sbyte* cex(sbyte* _First1, sbyte* _First2, uint _Count)
	{
		return (sbyte*)memmove(_First1, _First2, _Count);
	}

	internal unsafe static void cey(sbyte* _Left, sbyte* _Right)
	{
		*_Left = *_Right;
	}

	/// <summary>
	/// Clears the first two 32-bit words of self before passing self and _Right to cfa, so cfa
	/// never sees leftover values in them.
	/// </summary>
	[SpecialName]
	internal unsafe static std._Iterator_base12* cez(std._Iterator_base12* self, std._Iterator_base12* _Right)
	{
		*(int*)self = 0;
		*(int*)((byte*)self + 4) = 0;
		cfa(self, _Right);
		return self;
	}

	internal unsafe static void cfc(std._Iterator_base12* self)
	{
	}

	/// <summary>
	/// Returns self unchanged; nothing is read from other.
	/// </summary>
	[SpecialName]
	internal unsafe static std.cr* cfd(std.cr* self, std.cr* other)
	{
		return self;
	}

	/// <summary>
	/// Passes self to eju as a std.exception pointer; cfj and cfl below do the same for their own
	/// types.
	/// </summary>
	internal unsafe static void cff(std.runtime_error* self)
	{
		eju((std.exception*)self);
	}

	/// <summary>
	/// The 32-bit word from _Right is stored into self first, and that same value is then passed to
	/// ejn.
	/// </summary>
	[SpecialName]
	internal unsafe static std.locale* cfh(std.locale* self, std.locale* _Right)
	{
		int value = *(int*)_Right;
		*(int*)self = value;
		ejn(value);
		return self;
	}

	internal unsafe static void cfj(std.system_error* self)
	{
		eju((std.exception*)self);
	}

	internal unsafe static void cfl(std.ios_base.failure* self)
	{
		eju((std.exception*)self);
	}

	/// <summary>
	/// True only when the byte at offset 8 of self is zero.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool cfo(DebenuPDFLibraryDLL1411* self)
	{
		return *((byte*)self + 8) == 0;
	}

	/// <summary>
	/// Puts self into the empty inline state first (capacity word 15, count 0, first byte 0). The
	/// dpf call then starts from known fields rather than uninitialized memory.
	/// </summary>
	internal unsafe static std.cs* dox(std.cs* self, sbyte* _Ptr, uint _Count)
	{
		*(int*)((byte*)self + 20) = 15;
		*(int*)((byte*)self + 16) = 0;
		*(sbyte*)self = 0;
		dpf(self, _Ptr, _Count);
		return self;
	}

	/// <summary>
	/// The reset matters here because dpf frees self's buffer whenever the word at offset 20 is 16
	/// or more; a garbage value there would make it delete a garbage pointer.
	/// </summary>
	internal unsafe static std.cs* dox(std.cs* self, std.cs* _Right)
	{
		*(int*)((byte*)self + 20) = 15;
		*(int*)((byte*)self + 16) = 0;
		*(sbyte*)self = 0;
		dpf(self, _Right);
		return self;
	}

	/// <summary>
	/// The first word is a heap pointer only when the capacity word at offset 20 is 16 or more;
	/// below that, the bytes sit inside the object itself. The reset afterwards means a second call
	/// will not free the buffer again.
	/// </summary>
	internal unsafe static void doy(std.cs* self)
	{
		if (16u <= *(uint*)((byte*)self + 20))
		{
			delete(*(void**)self);
		}
		*(int*)((byte*)self + 20) = 15;
		*(int*)((byte*)self + 16) = 0;
		*(sbyte*)self = 0;
	}

	/// <summary>
	/// Returns the count word at offset 16. dpy uses the same word as the end of the valid range.
	/// </summary>
	internal unsafe static uint dpa(std.cs* self)
	{
		return (uint)(*(int*)((byte*)self + 16));
	}

	/// <summary>
	/// Measures the zero-terminated _Ptr the same way ceu does, then forwards to the four-argument
	/// dpb with that length.
	/// </summary>
	internal unsafe static uint dpb(std.cs* self, sbyte* _Ptr, uint _Off)
	{
		sbyte* end = _Ptr;
		while (*end != 0)
		{
			end++;
		}
		int length = (int)(end - _Ptr);
		return dpb(self, _Ptr, _Off, (uint)length);
	}

	/// <summary>
	/// Same empty-state setup as dox, but for std.dc. The threshold is 7 and a 16-bit zero is
	/// written, because its inline area holds 16-bit chars. dpn is then called with 0 and
	/// uint.MaxValue as bounds.
	/// </summary>
	[SpecialName]
	internal unsafe static std.dc* dpc(std.dc* self, std.dc* _Right)
	{
		*(int*)((byte*)self + 20) = 7;
		*(int*)((byte*)self + 16) = 0;
		*(short*)self = 0;
		dpn(self, _Right, 0u, uint.MaxValue);
		return self;
	}

	internal unsafe static std.dc* dpc(std.dc* self, char* _Ptr, uint _Count)
	{
		*(int*)((byte*)self + 20) = 7;
		*(int*)((byte*)self + 16) = 0;
		*(short*)self = 0;
		dpn(self, _Ptr, _Count);
		return self;
	}

	internal unsafe static std.dc* ekh(std.dc* self, std.dc* _Right)
	{
		*(int*)((byte*)self + 20) = 7;
		*(int*)((byte*)self + 16) = 0;
		*(short*)self = 0;
		dpn(self, _Right);
		return self;
	}

	/// <summary>
	/// Threshold 8 plays the same role for 16-bit data that 16 plays in doy.
	/// </summary>
	internal unsafe static void dpd(std.dc* self)
	{
		if (8u <= *(uint*)((byte*)self + 20))
		{
			delete(*(void**)self);
		}
		*(int*)((byte*)self + 20) = 7;
		*(int*)((byte*)self + 16) = 0;
		*(short*)self = 0;
	}

	internal unsafe static std.cs* dpf(std.cs* self, std.cs* _Right)
	{
		// A self-move is skipped: freeing self's buffer would also free the buffer it is about to
		// take from _Right.
		if (self != _Right)
		{
			if (16u <= *(uint*)((byte*)self + 20))
			{
				delete(*(void**)self);
			}
			*(int*)((byte*)self + 20) = 15;
			*(int*)((byte*)self + 16) = 0;
			*(sbyte*)self = 0;
			// An inline source is copied as its count plus one byte, so the terminator comes
			// along; a count of 5 copies 6 bytes. A heap source instead hands its pointer over,
			// and _Right's pointer word is zeroed.
			if (*(uint*)((byte*)_Right + 20) < 16u)
			{
				memmove(self, _Right, *(uint*)((byte*)_Right + 16) + 1u);
			}
			else
			{
				*(int*)self = *(int*)_Right;
				*(int*)_Right = 0;
			}
			*(int*)((byte*)self + 16) = *(int*)((byte*)_Right + 16);
			*(int*)((byte*)self + 20) = *(int*)((byte*)_Right + 20);
			*(int*)((byte*)_Right + 20) = 15;
			*(int*)((byte*)_Right + 16) = 0;
			*(sbyte*)_Right = 0;
		}
		return self;
	}

	internal unsafe static uint dpg(std.cs* self)
	{
		return (uint)(*(int*)((byte*)self + 16));
	}

	internal unsafe static std.ef* dpk(std.ef* self, std.ea* _Al)
	{
		return self;
	}

	internal unsafe static void dpl(std.ef* self)
	{
	}

	internal unsafe static std.ea* dpm(std.ea* self)
	{
		return self;
	}

	[SpecialName]
	internal unsafe static std.ea* dpm(std.ea* self, std.ea* other)
	{
		return self;
	}

	/// <summary>
	/// Same move as dpf, for 16-bit data with threshold 8.
	/// </summary>
	internal unsafe static std.dc* dpn(std.dc* self, std.dc* _Right)
	{
		if (self != _Right)
		{
			if (8u <= *(uint*)((byte*)self + 20))
			{
				delete(*(void**)self);
			}
			*(int*)((byte*)self + 20) = 7;
			*(int*)((byte*)self + 16) = 0;
			*(short*)self = 0;
			if (*(uint*)((byte*)_Right + 20) < 8u)
			{
				// Inline bytes are count * 2 plus 2 for the 16-bit terminator; a count of 3 copies
				// 8 bytes.
				memmove(self, _Right, (*(uint*)((byte*)_Right + 16) << 1) + 2u);
			}
			else
			{
				*(int*)self = *(int*)_Right;
				*(int*)_Right = 0;
			}
			*(int*)((byte*)self + 16) = *(int*)((byte*)_Right + 16);
			*(int*)((byte*)self + 20) = *(int*)((byte*)_Right + 20);
			*(int*)((byte*)_Right + 20) = 7;
			*(int*)((byte*)_Right + 16) = 0;
			*(short*)_Right = 0;
		}
		return self;
	}

	internal unsafe static uint dpo(std.dc* self)
	{
		return (uint)(*(int*)((byte*)self + 16));
	}

	internal unsafe static std.ei* dpr(std.ei* self, std.ec* _Al)
	{
		return self;
	}

	internal unsafe static void dps(std.ei* self)
	{
	}

	internal unsafe static std.ec* dpt(std.ec* self)
	{
		return self;
	}

	[SpecialName]
	internal unsafe static std.ec* dpt(std.ec* self, std.ec* other)
	{
		return self;
	}

	/// <summary>
	/// Forwards to the four-argument dpf with offset 0 and uint.MaxValue. dqb, eki and ekk do the
	/// same for their types.
	/// </summary>
	internal unsafe static std.cs* dpu(std.cs* self, std.cs* _Right)
	{
		return dpf(self, _Right, 0u, uint.MaxValue);
	}

	/// <summary>
	/// self is ignored; the allocator pointer passed in is returned as is.
	/// </summary>
	internal unsafe static std.ea* dpv(std.cs* self, std.ea* allocator)
	{
		return allocator;
	}

	/// <summary>
	/// True when _Ptr lies in [data, data + count). The data start is the heap pointer or the
	/// object itself, chosen as in doy. The terminator slot at data + count counts as outside, and
	/// null is never inside.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool dpy(std.cs* self, sbyte* _Ptr)
	{
		if (_Ptr != null)
		{
			uint capacity = *(uint*)((byte*)self + 20);
			sbyte* data;
			if (16u <= capacity)
			{
				data = *(sbyte**)self;
			}
			else
			{
				data = (sbyte*)self;
			}
			if (_Ptr >= data && _Ptr < data + *(int*)((byte*)self + 16))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// count is ignored; the pointer is simply deleted.
	/// </summary>
	internal unsafe static void dqa(std.ea* self, sbyte* _Ptr, uint count)
	{
		delete(_Ptr);
	}

	internal unsafe static std.dc* dqb(std.dc* self, std.dc* _Right)
	{
		return dpn(self, _Right, 0u, uint.MaxValue);
	}

	internal unsafe static std.ec* dqd(std.dc* self, std.ec* allocator)
	{
		return allocator;
	}

	/// <summary>
	/// Stores the new count and writes a 16-bit zero at index _Newsize of the active buffer. The
	/// caller must keep _Newsize within the capacity.
	/// </summary>
	internal unsafe static void dqe(std.dc* self, uint _Newsize)
	{
		*(int*)((byte*)self + 16) = (int)_Newsize;
		char* data;
		if (8u <= *(uint*)((byte*)self + 20))
		{
			data = *(char**)self;
		}
		else
		{
			data = (char*)self;
		}
		data[_Newsize] = '\0';
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool dqg(std.dc* self, char* _Ptr)
	{
		if (_Ptr != null)
		{
			uint capacity = *(uint*)((byte*)self + 20);
			char* data;
			if (8u <= capacity)
			{
				data = *(char**)self;
			}
			else
			{
				data = (char*)self;
			}
			if (_Ptr >= data && _Ptr < data + *(int*)((byte*)self + 16))
			{
				return true;
			}
		}
		return false;
	}

	internal unsafe static void dqi(std.ec* self, char* _Ptr, uint count)
	{
		delete(_Ptr);
	}

	internal unsafe static std.cs* eki(std.cs* self, std.cs* _Right)
	{
		return dpf(self, _Right, 0u, uint.MaxValue);
	}

	/// <summary>
	/// Returns a fixed constant that does not depend on self, as do dqn, dqr and dqt.
	/// </summary>
	internal unsafe static uint dqk(std.cs* self)
	{
		return uint.MaxValue - 1u;
	}

	internal unsafe static std.dc* ekk(std.dc* self, std.dc* _Right)
	{
		return dpn(self, _Right, 0u, uint.MaxValue);
	}

	internal unsafe static uint dqn(std.dc* self)
	{
		return int.MaxValue - 1;
	}

	internal unsafe static uint dqr(std.ea* self)
	{
		return uint.MaxValue;
	}

	internal unsafe static char* dqs(std.ec* self, uint _Count)
	{
		return (char*)drb(_Count, 0);
	}

	internal unsafe static uint dqt(std.ec* self)
	{
		return int.MaxValue;
	}

	internal unsafe static std.ea* dqu(std.ea* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.cs* dqv(std.cs* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.ec* dqw(std.ec* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.dc* dqx(std.dc* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// dqy and dqz report false for every pair, while drc and drd report true.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool dqy(std.ea* _Left, std.ea* _Right)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool dqz(std.ec* _Left, std.ec* _Right)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool drc(std.ea* self, std.ea* other)
	{
		return true;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool drd(std.ec* self, std.ec* other)
	{
		return true;
	}

	/// <summary>
	/// Math.Abs throws OverflowException for int.MinValue.
	/// </summary>
	internal static int abs(int _X)
	{
		return Math.Abs(_X);
	}

	internal static float fabsf(float _X)
	{
		return (float)Math.Abs((double)_X);
	}

	internal static float fabs(float _X)
	{
		return (float)Math.Abs((double)_X);
	}

	/// <summary>
	/// Returns 1 when |a - b| &lt;= t, otherwise 0; a = 1.0, b = 1.05, t = 0.1 gives 1. A NaN in
	/// any argument makes the comparison false, giving 0. The subtraction is done in float before
	/// widening.
	/// </summary>
	internal static ushort IsClose(float a, float b, float t)
	{
		ushort result;
		if ((double)Math.Abs(a - b) <= (double)t)
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// oldSize is not used; only newSize reaches realloc.
	/// </summary>
	internal unsafe static void* myRealloc(void* ptr, uint oldSize, uint newSize)
	{
		return realloc(ptr, newSize);
	}

	/// <summary>
	/// The byte size is the int at offset 1900 times 2, plus 20. That is one 16-bit entry per unit
	/// plus 10 spare; 1000 gives 2020 bytes. The caller frees the result, which is null if malloc
	/// fails.
	/// </summary>
	internal unsafe static ushort* _st_allocRuns(void* hBarcode)
	{
		return (ushort*)malloc((uint)(*(int*)((byte*)hBarcode + 1900) * 2 + 20));
	}

	/// <summary>
	/// When the int at offset 4460 is zero, the point passes through unchanged. Otherwise it is
	/// moved to centre-origin coordinates, rotated with the doubles at offsets 4568 and 4576, and
	/// shifted onto the dimensions at 4584 and 4588.
	/// </summary>
	internal unsafe static void rotatedImageMapPoint(void* hBarcode, int inX, int inY, int* outX, int* outY)
	{
		if (*(int*)((byte*)hBarcode + 4460) == 0)
		{
			*outX = inX;
			*outY = inY;
		}
		else
		{
			inX -= (int)((uint)(*(int*)((byte*)hBarcode + 1348)) >> 1);
			int height = *(int*)((byte*)hBarcode + 1352);
			// height minus half of height, rounded down, is the upper half. For height 7, y
			// becomes 4 - inY, so y grows upward from the centre.
			inY = height - (int)((uint)height >> 1) - inY;
			double sinAngle = *(double*)((byte*)hBarcode + 4568);
			double cosAngle = *(double*)((byte*)hBarcode + 4576);
			int rotatedHeight = *(int*)((byte*)hBarcode + 4588);
			int rotatedWidth = *(int*)((byte*)hBarcode + 4584);
			double y = inY;
			double x = inX;
			// Rotation: x' = x·cos + y·sin and y' = y·cos − x·sin. Half the rotated size is added
			// and y is flipped back. Both int casts truncate toward zero.
			double mappedY = rotatedHeight - (cosAngle * y - x * sinAngle + rotatedHeight / 2);
			*outX = (int)(y * sinAngle + cosAngle * x + rotatedWidth / 2);
			*outY = (int)mappedY;
		}
	}

	/// <summary>
	/// Clears bars (runs of set bits, scanned from the most significant bit down) that are shorter
	/// than limit in a packed bit row. A bar still open when sz bytes end is never measured, so it
	/// is left as is.
	/// </summary>
	internal unsafe static void _st_remove_runs(void* hBarcode, byte* in_ptr, uint sz, ushort limit)
	{
		bool seekingBar = true;
		byte spaceMask = 128;
		int barStart = 0;
		int clearCount = 0;
		uint index = 0u;
		while (index < sz)
		{
			byte mask = 128;
			uint bit = 0u;
			do
			{
				int pending = clearCount;
				clearCount--;
				// While clearCount is positive, each bit is cleared instead of examined.
				// clearCount keeps decreasing on later bits, so only the bits right after a rewind
				// are affected.
				if (pending > 0)
				{
					in_ptr[index] = (byte)(~mask & in_ptr[index]);
					mask = (byte)((uint)mask >> 1);
				}
				else
				{
					if (seekingBar)
					{
						if ((in_ptr[index] & mask) != 0)
						{
							seekingBar = false;
							barStart = (int)(index * 8u + bit);
						}
						else
						{
							// Records the mask of the latest space bit; after a rewind this mask
							// points at the bit just before the bar.
							spaceMask = mask;
						}
					}
					else if ((in_ptr[index] & mask) == 0)
					{
						// When a short bar ends, the scan rewinds to the bit before barStart, and
						// the following barLength bits are cleared. Example: limit 3, bits 0 1 1
						// 0. The bar is bits 1-2 (length 2), so the scan rewinds to bit 0 and then
						// clears bits 1 and 2.
						int barLength = ((int)index << 3) - barStart + (int)bit;
						if (barLength < (int)limit)
						{
							int rewind = barStart - 1;
							index = (uint)(rewind / 8);
							bit = (uint)(rewind % 8);
							mask = spaceMask;
							clearCount = barLength;
						}
						spaceMask = mask;
						seekingBar = true;
					}
					mask = (byte)((uint)mask >> 1);
				}
				bit += 1u;
			}
			while (bit < 8u);
			index += 1u;
		}
	}

	/// <summary>
	/// Counts set 4-neighbours (left, right, above, below) of one pixel in a packed one-bit image.
	/// The pixel is given as a byte index and a single-bit mask with 128 leftmost. The result is 0
	/// to 4, and neighbours beyond an edge are not counted.
	/// </summary>
	internal unsafe static int _st_speckle_sample(void* hBarcode, byte* image, int image_width_bytes, int image_length, int row, int @byte, int bit)
	{
		int neighbours = 0;
		int column;
		int mask;
		if (@byte != 0 || bit != 128)
		{
			// The left neighbour of the leftmost bit (128) is bit 1 of the previous byte;
			// otherwise it is the next higher bit in the same byte.
			if (bit == 128)
			{
				column = @byte - 1;
				mask = 1;
			}
			else
			{
				mask = bit << 1;
				column = @byte;
			}
			if ((image[image_width_bytes * row + column] & mask) != 0)
			{
				neighbours = 1;
			}
		}
		if (@byte < image_width_bytes - 1 || bit > 1)
		{
			// The right neighbour of bit 1 is bit 128 of the next byte.
			if (bit == 1)
			{
				column = @byte + 1;
				mask = 128;
			}
			else
			{
				mask = bit / 2;
				column = @byte;
			}
			if ((image[image_width_bytes * row + column] & mask) != 0)
			{
				neighbours++;
			}
		}
		if (row != 0 && (image[(row - 1) * image_width_bytes + @byte] & bit) != 0)
		{
			neighbours++;
		}
		if (row < image_length - 1 && (image[(row + 1) * image_width_bytes + @byte] & bit) != 0)
		{
			neighbours++;
		}
		return neighbours;
	}

	internal unsafe static int dri(void* hBarcode, tagBITMAP* pBitmap, int line, ushort* out_ptr, int start, int end)
	{
		// Unless the int at offset 1884 is non-zero, lines outside the range set by the ints at
		// offsets 1580 and 1572 yield 0 runs.
		if (*(int*)((byte*)hBarcode + 1884) == 0)
		{
			if (line < *(int*)((byte*)hBarcode + 1580) || line > *(int*)((byte*)hBarcode + 1572))
			{
				return 0;
			}
		}
		byte* buffer = (byte*)malloc((uint)(*(int*)((byte*)pBitmap + 4)));
		if (buffer == null)
		{
			return 0;
		}
		// The row address is the stride (offset 12) times line, plus the bits address held at
		// offset 20. drh fills buffer from it, drg turns buffer into runs, and buffer is freed
		// whatever drg returns.
		drh(hBarcode, pBitmap, (byte*)(*(int*)((byte*)pBitmap + 12) * line + *(int*)((byte*)pBitmap + 20)), buffer, start, end);
		int result = drg(hBarcode, buffer, *(int*)((byte*)pBitmap + 4), out_ptr, 1);
		free(buffer);
		return result;
	}

	internal unsafe static int drk(void* hBarcode, tagBITMAP* pBitmap, int line, ushort* out_ptr, int start, int end)
	{
		// The buffer holds the ints at pBitmap offsets 4 and 8 added together, and drg then reads
		// the offset 8 length from it.
		byte* buffer = (byte*)malloc((uint)(*(int*)((byte*)pBitmap + 4) + *(int*)((byte*)pBitmap + 8)));
		if (buffer == null)
		{
			return 0;
		}
		drj(hBarcode, pBitmap, buffer, line, start, end);
		int result = drg(hBarcode, buffer, *(int*)((byte*)pBitmap + 8), out_ptr, 0);
		free(buffer);
		return result;
	}

	internal unsafe static int drl(void* hBarcode, tagBITMAP* pBitmap, int line, ushort* out_ptr, int bUseCache, int start, int end)
	{
		int count;
		// The method is chosen by the ushort at offset 276: 5 uses dri, 10 uses drk, and anything
		// else yields 0 runs without reversal or caching.
		switch (*(ushort*)((byte*)hBarcode + 276))
		{
		case 5:
			count = dri(hBarcode, pBitmap, line, out_ptr, start, end);
			break;
		case 10:
			count = drk(hBarcode, pBitmap, line, out_ptr, start, end);
			break;
		default:
			return 0;
		}
		if (*(ushort*)((byte*)hBarcode + 1360) != 0)
		{
			_st_reverse_runs(out_ptr, count);
		}
		// Runs go to drq only when the caller asks for it and the byte at offset 2072 is set.
		if (bUseCache != 0 && *((byte*)hBarcode + 2072) != 0)
		{
			drq(hBarcode, out_ptr, count, line);
		}
		return count;
	}

	internal unsafe static int _st_make_runs(void* hBarcode, tagBITMAP* pBitmap, int line, ushort* out_ptr, int bUseCache)
	{
		// -1 is passed for both start and end.
		return _st_make_runs_ex(hBarcode, pBitmap, line, out_ptr, bUseCache, -1, -1);
	}

	/// <summary>
	/// Builds runs down one bitmap column, beginning at the last row in memory. The column is
	/// selected by line: byte line / 8, mask 128 &gt;&gt; (line % 8). Visited pixels 0,0,1,1,1,0
	/// give runs 2,3,1 and a return of 3.
	/// </summary>
	internal unsafe static int drn(void* hBarcode, tagBITMAP* pBitmap, int line, ushort* out_ptr, int start, int end)
	{
		int direction = 1;
		bool skipPhase = false;
		int skew = *(int*)((byte*)hBarcode + 1884);
		// The int at offset 1884 picks a step mask and its sign gives the direction. For each row
		// whose phase bit (cycling 128 down to 1) is in the mask, the column shifts one pixel.
		byte stepMask = *((byte*)hBarcode + Math.Abs(skew) + 1907);
		byte savedStepMask = stepMask;
		if (skew < 0)
		{
			direction = -1;
		}
		ushort bitMask = (ushort)(128 >> line % 8);
		uint column = (uint)(line / 8);
		bool inSpace = true;
		int runCount = 0;
		int runStart = 0;
		byte phaseBit = 128;
		int bitsAddress = *(int*)((byte*)pBitmap + 20);
		byte* imageStart = (byte*)bitsAddress;
		int stride = *(int*)((byte*)pBitmap + 12);
		int height = *(int*)((byte*)pBitmap + 8);
		byte* imageEnd = (byte*)(height * stride + bitsAddress);
		byte* rowPtr = imageEnd + stride;
		for (int i = 0; i < *(int*)((byte*)pBitmap + 8); i++)
		{
			int rowStride = *(int*)((byte*)pBitmap + 12);
			rowPtr -= rowStride;
			byte pixel = 0;
			if (column < (uint)rowStride)
			{
				byte* pixelPtr = rowPtr - rowStride + (int)column;
				// A pixel address outside the bitmap reads as clear.
				if (pixelPtr >= imageStart && pixelPtr < imageEnd)
				{
					pixel = (byte)(*pixelPtr & bitMask);
				}
			}
			if (inSpace)
			{
				if (pixel != 0)
				{
					out_ptr[runCount] = (ushort)(i - runStart);
					runStart = i;
					runCount++;
					inSpace = false;
				}
			}
			else if (pixel == 0)
			{
				out_ptr[runCount] = (ushort)(i - runStart);
				runStart = i;
				runCount++;
				inSpace = true;
			}
			if ((phaseBit & stepMask) != 0)
			{
				if (direction > 0)
				{
					bitMask = (ushort)((uint)bitMask >> 1);
					// A move into the next byte happens only while one remains; at an edge the
					// mask is not wrapped.
					if (bitMask == 0 && (int)column < *(int*)((byte*)pBitmap + 12) - 1)
					{
						column++;
						bitMask = 128;
					}
				}
				else
				{
					bitMask = (ushort)((uint)bitMask << 1);
					if ((bitMask & 256) != 0 && column > 0u)
					{
						column--;
						bitMask = 1;
					}
				}
			}
			phaseBit = (byte)((uint)phaseBit >> 1);
			if (phaseBit == 0)
			{
				phaseBit = 128;
				// When the int at offset 1888 is non-zero, stepping is switched off for every
				// other group of 8 rows, which halves the slope.
				if (*(int*)((byte*)hBarcode + 1888) != 0)
				{
					if (!skipPhase)
					{
						skipPhase = true;
						stepMask = 0;
					}
					else
					{
						skipPhase = false;
						stepMask = savedStepMask;
					}
				}
			}
		}
		// Closes the final run at the row count, so the run lengths always add up to the height.
		out_ptr[runCount] = (ushort)(*(int*)((byte*)pBitmap + 8) - runStart);
		return runCount + 1;
	}

	/// <summary>
	/// Builds runs for one row by a vote over three rows: the row itself and the rows 3 strides
	/// above and below. A bit counts as bar when at least two of the three are set. The method
	/// returns 0 when either of those rows falls outside the bitmap.
	/// </summary>
	internal unsafe static int drp(void* hBarcode, tagBITMAP* pBitmap, byte* in_ptr, ushort* out_ptr, int start, int end)
	{
		uint runCount = 0u;
		bool inSpace = true;
		int runStart = 0;
		uint width = (uint)(*(int*)((byte*)pBitmap + 4));
		uint stride = (uint)(*(int*)((byte*)pBitmap + 12));
		int offset = (int)stride * 3;
		byte* above = in_ptr - offset;
		byte* below = in_ptr + offset;
		uint pixel = 0u;
		int bitsAddress = *(int*)((byte*)pBitmap + 20);
		if (above < (byte*)bitsAddress)
		{
			return 0;
		}
		if (below >= (byte*)(*(int*)((byte*)pBitmap + 8) * (int)stride + bitsAddress))
		{
			return 0;
		}
		uint column = 0u;
		while (column < stride)
		{
			byte mask = 128;
			int bit = 0;
			// pixel runs across bytes and stops at width, so padding bits at the end of the stride
			// are ignored.
			while (pixel < width)
			{
				// Each term is either 0 or mask, so sum > mask means two or three rows are set.
				// With mask 32 and rows set, set, clear, the sum is 64 and the bit is a bar.
				uint sum = ((uint)(*below) & mask) + ((uint)(*in_ptr) & mask) + ((uint)(*above) & mask);
				if (inSpace)
				{
					if (sum > mask)
					{
						out_ptr[runCount] = (ushort)((int)pixel - runStart);
						runStart = (int)pixel;
						runCount++;
						// Once width runs are stored, the method returns width and the closing run
						// is not written.
						if (runCount >= width)
						{
							return (int)width;
						}
						inSpace = false;
					}
				}
				else if (sum <= mask)
				{
					out_ptr[runCount] = (ushort)((int)pixel - runStart);
					runStart = (int)pixel;
					runCount++;
					inSpace = true;
					if (runCount >= width)
					{
						return (int)width;
					}
				}
				mask = (byte)((uint)mask >> 1);
				bit++;
				pixel++;
				if (bit >= 8)
				{
					break;
				}
			}
			column++;
			in_ptr++;
			above++;
			below++;
		}
		out_ptr[runCount] = (ushort)((int)width - runStart);
		return (int)runCount + 1;
	}

	/// <summary>
	/// Even entries are spaces and odd entries are bars. Interior spaces narrower than w are merged
	/// with the bars on both sides into one bar. [5,3,1,4,9] with w = 2 becomes [5,8,9] and returns
	/// 3. The first and last entries are always kept.
	/// </summary>
	internal unsafe static uint _st_remove_spaces(ushort* runs, uint length, ushort w)
	{
		if (w < 2)
		{
			return length;
		}
		if (length == 0u)
		{
			return 0u;
		}
		int source = 1;
		int target = 1;
		uint last = length - 1u;
		if (1 < (int)last)
		{
			do
			{
				if (source % 2 != 0)
				{
					runs[target] = runs[source];
					target++;
				}
				else
				{
					ushort space = runs[source];
					if (space < w)
					{
						runs[target - 1] = (ushort)(runs[source + 1] + runs[target - 1] + space);
						source++;
					}
					else
					{
						runs[target] = space;
						target++;
					}
				}
				source++;
			}
			while (source < (int)last);
		}
		runs[target] = runs[length - 1u];
		return (uint)(target + 1);
	}

	/// <summary>
	/// Follows a bar up from (iRow, iPos), then down, rebuilding runs for each row in a window of
	/// pos ± 10. The row passed is the int at offset 1896 minus row. The reported rows are those
	/// where the test first failed, or the image limit. The result is -1 if allocation fails or no
	/// width is found going up, otherwise 0.
	/// </summary>
	internal unsafe static int _st_find_top_of_bar(void* hBarcode, int iRow, uint iPos, int* oRow, uint* oPos, int* oBottomRow, uint* oBottomPos, int color)
	{
		int barWidth = -1;
		ushort* runs = (ushort*)malloc((uint)(*(int*)((byte*)hBarcode + 1900) * 2 + 20));
		if (runs == null)
		{
			return -1;
		}
		int pos = (int)iPos;
		int row = iRow;
		if (iRow > 0)
		{
			do
			{
				int edge = 0;
				int count = _st_make_runs_ex(hBarcode, *(tagBITMAP**)((byte*)hBarcode + 1916), *(int*)((byte*)hBarcode + 1896) - row, runs, 0, pos - 10, pos + 10);
				int i = 0;
				if (0 < count)
				{
					// On the starting row this finds the run containing pos. On later rows it
					// stops at the first boundary within 2 pixels of pos, so the trace can drift 2
					// pixels per row.
					while (row != iRow || pos < edge || pos >= runs[i] + edge)
					{
						edge = runs[i] + edge;
						if (Math.Abs(edge - pos) <= 2)
						{
							break;
						}
						i++;
						if (i >= count)
						{
							break;
						}
					}
				}
				if (i >= count - 1)
				{
					break;
				}
				// The first width found, runs[i + 1], becomes the reference. A later row whose
				// width differs from it by more than 2 ends the trace.
				if (barWidth >= 0)
				{
					if (Math.Abs(barWidth - runs[i + 1]) > 2)
					{
						break;
					}
				}
				else
				{
					barWidth = runs[i + 1];
				}
				pos = edge;
				row--;
			}
			while (row > 0);
		}
		if (barWidth < 0)
		{
			free(runs);
			return -1;
		}
		*oRow = row;
		*oPos = (uint)pos;
		row = iRow;
		pos = (int)iPos;
		int height = *(int*)((byte*)hBarcode + 1896);
		if (iRow < height)
		{
			do
			{
				int edge = 0;
				int count = _st_make_runs_ex(hBarcode, *(tagBITMAP**)((byte*)hBarcode + 1916), height - row, runs, 0, pos - 10, pos + 10);
				int i = 0;
				if (0 < count)
				{
					while (row != iRow || pos < edge || pos >= runs[i] + edge)
					{
						edge = runs[i] + edge;
						if (Math.Abs(edge - pos) <= 2)
						{
							break;
						}
						i++;
						if (i >= count)
						{
							break;
						}
					}
				}
				if (i >= count - 1 || Math.Abs(barWidth - runs[i + 1]) > 2)
				{
					break;
				}
				pos = edge;
				row++;
				height = *(int*)((byte*)hBarcode + 1896);
			}
			while (row < height);
		}
		*oBottomRow = row;
		*oBottomPos = (uint)pos;
		free(runs);
		return 0;
	}

	internal unsafe static void _st_reverse_runs(ushort* runs, int length)
	{
		// An even length gets a zero run appended, so after reversal spaces stay at even indices:
		// [2,3] becomes [0,3,2]. runs needs room for that extra entry.
		if (length % 2 == 0)
		{
			runs[length] = 0;
			length++;
		}
		uint half = (uint)(length / 2);
		uint last = (uint)(length - 1);
		uint index = 0u;
		if (0u < half)
		{
			ushort* back = runs + last;
			do
			{
				ushort value = runs[index];
				runs[index] = *back;
				*back = value;
				index++;
				back--;
			}
			while (index < half);
		}
	}

	/// <summary>
	/// Frees every node in the list whose head pointer is at offset 1932, along with the buffer in
	/// its first word, then zeroes the head.
	/// </summary>
	internal unsafe static void _st_runCacheClear(void* hBarcode)
	{
		rundata* node = *(rundata**)((byte*)hBarcode + 1932);
		if (node != null)
		{
			rundata* next;
			do
			{
				// next is read before the node is freed because the node's memory is gone
				// afterwards.
				next = *(rundata**)((byte*)node + 12);
				free(*(void**)node);
				free(node);
				node = next;
			}
			while (next != null);
		}
		*(int*)((byte*)hBarcode + 1932) = 0;
	}

	/// <summary>
	/// Linear search for the node whose int at offset 8 equals row. It returns that node's buffer
	/// and stores the int at offset 4 in *pLength. When no node matches it returns null and leaves
	/// *pLength untouched. The buffer stays owned by the list.
	/// </summary>
	internal unsafe static ushort* drr(void* hBarcode, int row, int* pLength)
	{
		rundata* node = *(rundata**)((byte*)hBarcode + 1932);
		if (node != null)
		{
			rundata* next = *(rundata**)((byte*)node + 12);
			while (node != null)
			{
				if (*(int*)((byte*)node + 8) == row)
				{
					*pLength = *(int*)((byte*)node + 4);
					return *(ushort**)node;
				}
				node = next;
				if (node != null)
				{
					next = *(rundata**)((byte*)node + 12);
				}
			}
		}
		return null;
	}

	internal unsafe static int _st_rowMap(void* hBarcode, int col, int row)
	{
		ushort mirrorWidth = *(ushort*)((byte*)hBarcode + 1360);
		// A non-zero ushort at offset 1360 mirrors col to that value minus col.
		if (mirrorWidth != 0)
		{
			col = mirrorWidth - col;
		}
		// The row is shifted by skew · col / ((int at 1888 + 1) · 8) and truncated toward zero.
		// With skew 2, int at 1888 = 0 and col 40, the shift is 10, giving row − 10.
		return (int)(row - (double)(*(int*)((byte*)hBarcode + 1884)) * (double)col / ((*(int*)((byte*)hBarcode + 1888) + 1) * 8.0));
	}
}
