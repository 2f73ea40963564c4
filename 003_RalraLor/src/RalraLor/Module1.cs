/*
 * Decodes QR code content and handles native helper tasks for a barcode reader, all through raw
 * offsets into unmanaged state blocks (`tabqrCode`, `hBarcode`, `taglinearSearch`). eec fixes the
 * version and grid size from point positions held in the QR block. efd then resets the text buffer
 * and reads 4-bit mode indicators, sending each segment to a reader that appends characters and
 * checks the length limit at 8524. eeh and eei answer per-module questions from the mask index at
 * 284 and the grid size at 276, so eec must run before them. The rest frees buffers, resets
 * progress or abort flags across child states, converts strings and paths, and checks key
 * characters.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System;
using System.Text.RegularExpressions;
using Microsoft.VisualC;
using System.Security.Permissions;
namespace RalraLor
{
	internal partial class Module1
	{
		/// <summary>
		/// Gets the version from the points at 28/32 and 80/84, or takes V when it is nonzero, and
		/// returns it. It stores the rounded distance at 256 and the grid size at 276. It writes
		/// per-axis step sizes at 260..272 and the orientation at 8536: 0 when the X distance is
		/// larger than the Y distance, else 1. It returns -1 when the estimated module size is zero
		/// or the version ends up above 40. A rounded estimate of zero or below is not rejected.
		/// </summary>
		internal static unsafe int eec(void* hBarcode, tabqrCode* qr, int V)
		{
			int version;
			float span;
			tabqrCode* versionPtr;
			tabqrCode* cell0;
			tabqrCode* cell1;
			tabqrCode* cell2;
			tabqrCode* cell3;
			tabqrCode* orientationPtr;
			double sizeA;
			float sizeAf;
			double sizeB;
			float sizeBf;
			double angle;
			double moduleSize;
			int originX = *(int*)((byte*)qr + 28);
			int deltaX = originX - *(int*)((byte*)qr + 80);
			int absDeltaX = System.Math.Abs(deltaX);
			double distX = (double)absDeltaX;
			int originY = *(int*)((byte*)qr + 32);
			int deltaY = originY - *(int*)((byte*)qr + 84);
			int absDeltaY = System.Math.Abs(deltaY);
			double distY = (double)absDeltaY;
			double distance = System.Math.Sqrt(distY * distY + distX * distX);
			// Both branches use the same two sizes; orientation only decides which cells (260/268
			// or 264/272) get sizeA and which get sizeB.
			if (absDeltaX > absDeltaY)
			{
				sizeA = (double)(*(int*)((byte*)qr + 88) + *(int*)((byte*)qr + 36)) / 14.0;
				sizeAf = (float)sizeA;
				cell0 = (tabqrCode*)((byte*)qr + 260);
				*(float*)cell0 = sizeAf;
				cell2 = (tabqrCode*)((byte*)qr + 268);
				*(float*)cell2 = sizeAf;
				sizeB = (double)(*(int*)((byte*)qr + 144) + *(int*)((byte*)qr + 40)) / 14.0;
				sizeBf = (float)sizeB;
				cell1 = (tabqrCode*)((byte*)qr + 264);
				*(float*)cell1 = sizeBf;
				cell3 = (tabqrCode*)((byte*)qr + 272);
				*(float*)cell3 = sizeBf;
				orientationPtr = (tabqrCode*)((byte*)qr + 8536);
				*(int*)orientationPtr = 0;
			}
			else
			{
				orientationPtr = (tabqrCode*)((byte*)qr + 8536);
				*(int*)orientationPtr = 1;
				sizeA = (double)(*(int*)((byte*)qr + 88) + *(int*)((byte*)qr + 36)) / 14.0;
				sizeAf = (float)sizeA;
				cell1 = (tabqrCode*)((byte*)qr + 264);
				*(float*)cell1 = sizeAf;
				cell2 = (tabqrCode*)((byte*)qr + 268);
				*(float*)cell2 = sizeAf;
				sizeB = (double)(*(int*)((byte*)qr + 144) + *(int*)((byte*)qr + 40)) / 14.0;
				sizeBf = (float)sizeB;
				cell0 = (tabqrCode*)((byte*)qr + 260);
				*(float*)cell0 = sizeBf;
				cell3 = (tabqrCode*)((byte*)qr + 272);
				*(float*)cell3 = sizeBf;
			}
			// 0.785398175 is pi/4. Below 45 degrees the X-based size is projected with cosine,
			// otherwise the Y-based size is projected with sine. A vertical line (distX 0) uses
			// sizeB directly, which avoids dividing by zero in Atan.
			if (distX != 0.0)
			{
				angle = System.Math.Atan(distY / distX);
				if (angle < 0.785398175)
				{
					moduleSize = System.Math.Cos(angle) * sizeA;
				}
				else
				{
					moduleSize = System.Math.Sin(angle) * sizeB;
				}
			}
			else
			{
				moduleSize = sizeB;
			}
			int distancePixels = (int)(distance + 0.5);
			*(int*)((byte*)qr + 256) = distancePixels;
			if (V != 0)
			{
				versionPtr = (tabqrCode*)((byte*)qr + 252);
				*(int*)versionPtr = V;
			}
			else
			{
				if (moduleSize == 0.0)
				{
					return -1;
				}
				// The estimate is (distance/module - 10)/4. For example, 140 px at a 10 px module
				// gives (14 - 10) * 0.25 = 1.0, which rounds to version 1. Adding 0.5 before the
				// cast rounds to nearest for positive values.
				float estimatedVersion = (float)(((double)distancePixels / moduleSize - 10.0) * 0.25);
				*(float*)((byte*)qr + 248) = estimatedVersion;
				int roundedVersion = (int)(estimatedVersion + 0.5);
				versionPtr = (tabqrCode*)((byte*)qr + 252);
				*(int*)versionPtr = roundedVersion;
				if (roundedVersion > 40)
				{
					*(int*)versionPtr = 40;
				}
			}
			version = *(int*)versionPtr;
			*(int*)((byte*)qr + 276) = version * 4 + 17;
			if (version * 4 + 17 == 7)
			{
				return -1;
			}
			// Once the version is known, the provisional step sizes are replaced by extent divided
			// by (side - 7). For a 21-module grid, a 140 px extent gives 140/14 = 10 px per
			// module.
			if (*(int*)orientationPtr != 0)
			{
				float extentY = (float)System.Math.Abs((double)(float)deltaY);
				span = version * 4 + 17 - 7;
				float stepY = (float)((double)extentY / (double)span);
				*(float*)cell1 = stepY;
				*(float*)cell2 = stepY;
				float extentX = (float)System.Math.Abs((double)(float)(originX - *(int*)((byte*)qr + 132)));
				float stepX = (float)((double)extentX / (double)span);
				*(float*)cell0 = stepX;
				*(float*)cell3 = stepX;
			}
			else
			{
				float extentX = (float)System.Math.Abs((double)(float)deltaX);
				span = version * 4 + 17 - 7;
				float stepX = (float)((double)extentX / (double)span);
				*(float*)cell0 = stepX;
				*(float*)cell2 = stepX;
				float extentY = (float)System.Math.Abs((double)(float)(originY - *(int*)((byte*)qr + 136)));
				float stepY = (float)((double)extentY / (double)span);
				*(float*)cell1 = stepY;
				*(float*)cell3 = stepY;
			}
			if (version > 40)
			{
				return -1;
			}
			return version;
		}

		/// <summary>
		/// Returns 1 when the module at row i, column j is inverted by the mask pattern indexed at
		/// 284, and 0 otherwise. Cases 0..7 follow the QR mask formulas. Any other index leaves
		/// maskValue at 0, so every module reports 1. Example: mask 0, i=1, j=2 gives 3%2 = 1, so
		/// the result is 0.
		/// </summary>
		internal static unsafe int eeh(void* hBarcode, tabqrCode* qr, int i, int j)
		{
			int maskValue;
			switch (*(int*)((byte*)qr + 284))
			{
				case 0:
					maskValue = (i + j) % 2;
					break;
				case 1:
					maskValue = i % 2;
					break;
				case 2:
					// This equals j % 3 for non-negative j.
					maskValue = j - j / 3 * 3;
					break;
				case 3:
					maskValue = (i + j) % 3;
					break;
				case 4:
					maskValue = (i / 2 + j / 3) % 2;
					break;
				case 5:
				{
					int product = i * j;
					maskValue = product % 3 + product % 2;
					break;
				}
				case 6:
				{
					int product = i * j;
					int sum = product % 3 + product % 2;
					maskValue = sum % 2;
					break;
				}
				case 7:
				{
					int sum = ((i + j) % 2 + i * j % 3) % 2;
					maskValue = sum;
					break;
				}
				default:
					maskValue = 0;
					break;
			}
			return (maskValue == 0) ? 1 : 0;
		}

		/// <summary>
		/// Returns -1 for modules in the three corner squares and 0 elsewhere. The top-left square
		/// is 9x9. The other two squares are 9 wide on one axis and 8 on the other, measured from
		/// the grid side at 276. With side 21, limit is 13, so (13..20, 0..8) and (0..8, 13..20)
		/// are excluded. The 276 field must be set by eec first.
		/// </summary>
		internal static unsafe int eei(void* hBarcode, tabqrCode* qr, int x, int y)
		{
			int result;
			if (x < 9 && y < 9)
			{
				result = -1;
			}
			else
			{
				int limit = *(int*)((byte*)qr + 276) - 8;
				if (x >= limit && y < 9)
				{
					result = -1;
				}
				else
				{
					if (x < 9 && y >= limit)
					{
						result = -1;
					}
					else
					{
						result = 0;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Maps a QR alphanumeric value 0..44 to its ASCII code, and returns -1 for negatives or
		/// values above 44. 0..9 becomes '0'..'9' and 10..35 becomes 'A'..'Z'; for example, 10 + 55
		/// = 65 = 'A'. 36..44 becomes space, $, %, *, +, -, ., / and :.
		/// </summary>
		internal static int eex(int v)
		{
			int result;
			if (v < 0)
			{
				result = -1;
			}
			else
			{
				if (v < 10)
				{
					result = v + 48;
				}
				else
				{
					if (v < 36)
					{
						result = v + 55;
					}
					else
					{
						int character;
						switch (v - 36)
						{
							case 0:
								character = 32;
								break;
							case 1:
								character = 36;
								break;
							case 2:
								character = 37;
								break;
							case 3:
								character = 42;
								break;
							case 4:
								character = 43;
								break;
							case 5:
								character = 45;
								break;
							case 6:
								character = 46;
								break;
							case 7:
								character = 47;
								break;
							case 8:
								character = 58;
								break;
							default:
								result = -1;
								return result;
						}
						result = character;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Reads a byte-mode segment. The character count is 8 bits below version 10 and 16 bits
		/// from version 10 on. Each 8-bit value is appended as UTF-8 to the text at 328. Returns -1
		/// on a negative read or when the text reaches the limit at 8524. A negative count makes
		/// the loop run zero times.
		/// </summary>
		internal static unsafe int eey(void* hBarcode, tabqrCode* qr)
		{
			int bits;
			if (*(int*)((byte*)qr + 252) >= 10)
			{
				bits = 16;
			}
			else
			{
				bits = 8;
			}
			for (int count = eew(hBarcode, qr, bits), i = 0; i < count; i++)
			{
				int value = eew(hBarcode, qr, 8);
				if (value < 0)
				{
					return -1;
				}
				tabqrCode* text = (tabqrCode*)((byte*)qr + 328);
				_st_encode_add_utf8((byte*)text, value);
				// The length is recounted by scanning to the terminator after every append,
				// because one value can add more than one UTF-8 byte.
				tabqrCode* end = text;
				while (*(sbyte*)end != 0)
				{
					end = (tabqrCode*)((byte*)end + 1);
				}
				int length = (int)((byte*)end - (byte*)text);
				*(int*)((byte*)qr + 8520) = length;
				if (length >= *(int*)((byte*)qr + 8524))
				{
					return -1;
				}
			}
			return 0;
		}

		/// <summary>
		/// Reads a Kanji-mode segment. The count field is 8 bits below version 10, 10 bits for
		/// versions 10..26 and 12 bits from version 27 on. Each 13-bit value becomes a Shift JIS
		/// code, is converted to Unicode and is appended as UTF-8. The failure rules match eey.
		/// </summary>
		internal static unsafe int efb(void* hBarcode, tabqrCode* qr)
		{
			int bits;
			int version = *(int*)((byte*)qr + 252);
			if (version < 10)
			{
				bits = 8;
			}
			else
			{
				if (version >= 27)
				{
					bits = 12;
				}
				else
				{
					bits = 10;
				}
			}
			int result;
			for (int count = eew(hBarcode, qr, bits), i = 0; i < count; i++)
			{
				int value = eew(hBarcode, qr, 13);
				if (value < 0)
				{
					result = -1;
					return result;
				}
				// value/192*64 + value equals (value/192)*256 + value%192, the two-byte form. The
				// offset is then 0x8140 below 0x1F00, else 0xC140. Example: 0 gives 0x8140, and
				// 0x1F00 gives 0x1F00 + 0xC140 = 0xE040.
				int code = value / 192 * 64 + value;
				if (code >= 7936)
				{
					code += 49472;
				}
				else
				{
					code += 33088;
				}
				tabqrCode* text = (tabqrCode*)((byte*)qr + 328);
				_st_encode_add_utf8((byte*)text, convertShiftJISUnicode(code));
				tabqrCode* end = text;
				while (*(sbyte*)end != 0)
				{
					end = (tabqrCode*)((byte*)end + 1);
				}
				int length = (int)((byte*)end - (byte*)text);
				*(int*)((byte*)qr + 8520) = length;
				if (length >= *(int*)((byte*)qr + 8524))
				{
					result = -1;
					return result;
				}
			}
			result = 0;
			return result;
		}

		/// <summary>
		/// Reads an ECI designator of one, two or three bytes, chosen by the top bits of the first
		/// byte, and stores it at 8724. Example: bytes 0x81, 0x02 give (1*256 + 2) = 258. It always
		/// returns 0, even when a read fails.
		/// </summary>
		internal static unsafe int efc(void* hBarcode, tabqrCode* qr)
		{
			int first = eew(hBarcode, qr, 8);
			int designator;
			if ((first & 128) != 0)
			{
				int second = eew(hBarcode, qr, 8);
				if ((first & 64) != 0)
				{
					designator = eew(hBarcode, qr, 8) + ((first & 63) * 256 + second) * 256;
				}
				else
				{
					designator = (first & 63) * 256 + second;
				}
			}
			else
			{
				designator = first;
			}
			*(int*)((byte*)qr + 8724) = designator;
			return 0;
		}

		/// <summary>
		/// Resets the segment state and text buffer, then reads mode indicators until one is zero
		/// or negative, or is unknown. Returns -1 only when a segment reader fails. The NUL at 328
		/// and the limit at 8524 must be set before any reader appends, because each reader scans
		/// to the terminator and checks that limit.
		/// </summary>
		internal static unsafe int efd(void* hBarcode, tabqrCode* qr)
		{
			*(int*)((byte*)qr + 8692) = 0;
			*(int*)((byte*)qr + 8696) = 0;
			*(int*)((byte*)qr + 8700) = 0;
			*(int*)((byte*)qr + 320) = 0;
			*(int*)((byte*)qr + 324) = 128;
			*(sbyte*)((byte*)qr + 328) = 0;
			*(int*)((byte*)qr + 8520) = 0;
			*(int*)((byte*)qr + 8524) = 4086;
			// Mode 3 reads three fields in stream order into 8696, 8692 (plus one) and 8700. Mode
			// 9 discards 8 bits. Mode 5 reads nothing more. Reordering these reads would shift
			// every later bit.
			int mode = eew(hBarcode, qr, 4);
			while (mode > 0)
			{
				if (mode == 4)
				{
					if (eey(hBarcode, qr) < 0)
					{
						return -1;
					}
				}
				else if (mode == 1)
				{
					if (eez(hBarcode, qr) < 0)
					{
						return -1;
					}
				}
				else if (mode == 2)
				{
					if (efa(hBarcode, qr) < 0)
					{
						return -1;
					}
				}
				else if (mode == 3)
				{
					*(int*)((byte*)qr + 8696) = eew(hBarcode, qr, 4);
					*(int*)((byte*)qr + 8692) = eew(hBarcode, qr, 4) + 1;
					*(int*)((byte*)qr + 8700) = eew(hBarcode, qr, 8);
				}
				else if (mode == 8)
				{
					if (efb(hBarcode, qr) < 0)
					{
						return -1;
					}
				}
				else if (mode == 7)
				{
					if (efc(hBarcode, qr) < 0)
					{
						return -1;
					}
				}
				else if (mode == 9)
				{
					eew(hBarcode, qr, 8);
				}
				else if (mode != 5)
				{
					break;
				}
				mode = eew(hBarcode, qr, 4);
			}
			return 0;
		}

		/// <summary>
		/// Puts the five pointer fields and flags into their empty state and sets the defaults 6
		/// and 100. efo frees buffers found in these fields, so this must run before efo sees the
		/// block.
		/// </summary>
		internal static unsafe void efn(void* hBarcode, tabqrCode* qr)
		{
			*(int*)((byte*)qr + 288) = 0;
			*(int*)((byte*)qr + 292) = 0;
			*(int*)((byte*)qr + 296) = 0;
			*(int*)((byte*)qr + 300) = 0;
			*(int*)((byte*)qr + 8528) = 0;
			*(int*)((byte*)qr + 8716) = 0;
			*(int*)((byte*)qr + 8724) = 0;
			*(int*)((byte*)qr + 8728) = 6;
			*(sbyte*)((byte*)qr + 304) = 0;
			*(sbyte*)((byte*)qr + 8732) = 0;
			*(sbyte*)((byte*)qr + 8733) = 0;
			*(int*)((byte*)qr + 8736) = 100;
		}

		/// <summary>
		/// Frees each nonzero buffer among 288, 292, 296, 300 and 8528, then restores the same
		/// defaults as efn, so a second call finds nulls and frees nothing. The pointers are held
		/// as 32-bit ints, so this layout assumes 32-bit addresses.
		/// </summary>
		internal static unsafe void efo(void* hBarcode, tabqrCode* qr)
		{
			void* ptr = (void*)(*(int*)((byte*)qr + 288));
			if (ptr != null)
			{
				free((void*)ptr);
			}
			void* ptr2 = (void*)(*(int*)((byte*)qr + 292));
			if (ptr2 != null)
			{
				free((void*)ptr2);
			}
			void* ptr3 = (void*)(*(int*)((byte*)qr + 296));
			if (ptr3 != null)
			{
				free((void*)ptr3);
			}
			void* ptr4 = (void*)(*(int*)((byte*)qr + 300));
			if (ptr4 != null)
			{
				free((void*)ptr4);
			}
			void* ptr5 = (void*)(*(int*)((byte*)qr + 8528));
			if (ptr5 != null)
			{
				free((void*)ptr5);
			}
			*(int*)((byte*)qr + 288) = 0;
			*(int*)((byte*)qr + 292) = 0;
			*(int*)((byte*)qr + 296) = 0;
			*(int*)((byte*)qr + 300) = 0;
			*(int*)((byte*)qr + 8528) = 0;
			*(int*)((byte*)qr + 8716) = 0;
			*(int*)((byte*)qr + 8724) = 0;
			*(int*)((byte*)qr + 8728) = 6;
			*(sbyte*)((byte*)qr + 304) = 0;
			*(sbyte*)((byte*)qr + 8732) = 0;
			*(sbyte*)((byte*)qr + 8733) = 0;
			*(int*)((byte*)qr + 8736) = 100;
		}

		/// <summary>
		/// Ignores its arguments and always returns 0.
		/// </summary>
		internal static unsafe int efp(void* hBarcode, sbyte* value)
		{
			return 0;
		}

		/// <summary>
		/// Looks at the 52-byte record number fIndex inside hBarcode. It returns 1 when the value
		/// at +2100 is above a threshold, and 0 otherwise. The threshold is 2, or count/7 - 3 when
		/// the count at +2124 exceeds 41; count 70 gives 7.
		/// </summary>
		internal static unsafe byte efq(void* hBarcode, tabqrCode* qr, int fIndex)
		{
			void* ptr = (void*)((byte*)hBarcode + fIndex * 52);
			int count = *(int*)((byte*)ptr + 2124L);
			int threshold = 2;
			if (count > 41)
			{
				threshold = count / 7 - 3;
			}
			byte result;
			if (*(int*)((byte*)ptr + 2100L) <= threshold)
			{
				result = 0;
			}
			else
			{
				result = 1;
			}
			return result;
		}

		/// <summary>
		/// Zeroes three fields at 3384..3392 and always returns 0.
		/// </summary>
		internal static unsafe int init_qrcode(void* hBarcode)
		{
			*(int*)((byte*)hBarcode + 3384L) = 0;
			*(int*)((byte*)hBarcode + 3388L) = 0;
			*(int*)((byte*)hBarcode + 3392L) = 0;
			return 0;
		}

		/// <summary>
		/// Returns 1 only when the short at 278 is 1, the ints at 1884 and 1888 are zero, and both
		/// 1920 and 1928 are nonzero. Any other combination returns 0.
		/// </summary>
		internal static unsafe int efv(void* hBarcode)
		{
			int result;
			if (*(short*)((byte*)hBarcode + 278L) != 1)
			{
				result = 0;
			}
			else
			{
				if (*(int*)((byte*)hBarcode + 1884L) != 0)
				{
					result = 0;
				}
				else
				{
					if (*(int*)((byte*)hBarcode + 1888L) != 0)
					{
						result = 0;
					}
					else
					{
						if (*(int*)((byte*)hBarcode + 1920L) == 0)
						{
							result = 0;
						}
						else
						{
							result = ((*(int*)((byte*)hBarcode + 1928L) == 0) ? 0 : 1);
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Copies the value at 2108, the one at 2120 and the flag at 2232 into their paired slots;
		/// efy copies the other way. After either call both slots hold the same pointer and flag,
		/// so calling both efz and _linear_resync_free would free one buffer twice.
		/// </summary>
		internal static unsafe void efx(taglinearSearch* barInfo)
		{
			*(int*)((byte*)barInfo + 2112L) = *(int*)((byte*)barInfo + 2108L);
			*(int*)((byte*)barInfo + 2124L) = *(int*)((byte*)barInfo + 2120L);
			*(sbyte*)((byte*)barInfo + 2233L) = *(sbyte*)((byte*)barInfo + 2232L);
		}

		internal static unsafe void efy(taglinearSearch* barInfo)
		{
			*(int*)((byte*)barInfo + 2108L) = *(int*)((byte*)barInfo + 2112L);
			*(int*)((byte*)barInfo + 2120L) = *(int*)((byte*)barInfo + 2124L);
			*(sbyte*)((byte*)barInfo + 2232L) = *(sbyte*)((byte*)barInfo + 2233L);
		}

		/// <summary>
		/// Frees the buffer at 2112 only if its flag at 2233 is set, then clears the flag, so
		/// repeated calls free once.
		/// </summary>
		internal static unsafe void efz(taglinearSearch* barInfo)
		{
			if (*(sbyte*)((byte*)barInfo + 2233L) != 0)
			{
				free((void*)(*(int*)((byte*)barInfo + 2112L)));
			}
			*(sbyte*)((byte*)barInfo + 2233L) = 0;
		}

		/// <summary>
		/// Same pattern as efz for the buffer at 2108 and flag at 2232.
		/// </summary>
		internal static unsafe void _linear_resync_free(taglinearSearch* barInfo)
		{
			if (*(sbyte*)((byte*)barInfo + 2232L) != 0)
			{
				free((void*)(*(int*)((byte*)barInfo + 2108L)));
			}
			*(sbyte*)((byte*)barInfo + 2232L) = 0;
		}

		/// <summary>
		/// Has no body; none of the multi-thread entry points in this class do any work.
		/// </summary>
		internal static unsafe void _STTerminateThreads(void* hBarcode)
		{
		}

		/// <summary>
		/// Always reports -1.
		/// </summary>
		internal static unsafe short STScanMultipleThreads(void* hBarcode)
		{
			return -1;
		}

		internal static unsafe int _STCanUseMultiThreadDocLevel(void* hBarcode)
		{
			return 0;
		}

		internal static unsafe int _STCanUseMultiThreadPageLevel(void* hBarcode)
		{
			return 0;
		}

		/// <summary>
		/// Always returns -1 without touching the bitmap or output arrays.
		/// </summary>
		internal static unsafe int readPortraitAndLandscapeThreads(void* hBarcode, tagBITMAP* pBitmap, float resolution, ushort bOneIsBlack, sbyte*** bar_codes, sbyte*** bar_codes_type)
		{
			return -1;
		}

		/// <summary>
		/// Zeroes the progress counters at 1380, 1412 and 1416 on this handle and on each child
		/// state. Slots are 28 bytes from 3972+4. Starting at +32 with 15 iterations covers slots
		/// 1..15, one fewer than STSCanBarCodeAbort, which starts at slot 0. A slot counts only if
		/// its +4 int is nonzero and its +0 pointer is nonzero.
		/// </summary>
		internal static unsafe int STInitProgress(void* hBarcode)
		{
			*(int*)((byte*)hBarcode + 1412L) = 0;
			*(int*)((byte*)hBarcode + 1416L) = 0;
			*(int*)((byte*)hBarcode + 1380L) = 0;
			void* ptr = (void*)((byte*)hBarcode + 3972L + 32L);
			uint num = 15u;
			while (true)
			{
				if (*(int*)((byte*)ptr + 4L) != 0)
				{
					uint state = (uint)(*(int*)ptr);
					if (state != 0u)
					{
						tagST_BARCODE_STATE* child = (tagST_BARCODE_STATE*)state;
						*(int*)((byte*)child + 1412L) = 0;
						*(int*)((byte*)child + 1380L) = 0;
						*(int*)((byte*)child + 1416L) = 0;
					}
				}
				ptr = (void*)((byte*)ptr + 28);
				num -= 1u;
				if (num <= 0u)
				{
					break;
				}
			}
			return 0;
		}

		/// <summary>
		/// Sets the abort flag at 4456 and then recurses into each child state in the 16 slots, so
		/// the flag spreads through the whole tree of states.
		/// </summary>
		internal static unsafe int STSCanBarCodeAbort(void* hBarcode)
		{
			*(sbyte*)((byte*)hBarcode + 4456L) = 1;
			void* ptr = (void*)((byte*)hBarcode + 3972L + 4L);
			uint num = 16u;
			while (true)
			{
				if (*(int*)((byte*)ptr + 4L) != 0)
				{
					uint state = (uint)(*(int*)ptr);
					if (state != 0u)
					{
						STSCanBarCodeAbort((void*)state);
					}
				}
				ptr = (void*)((byte*)ptr + 28);
				num -= 1u;
				if (num <= 0u)
				{
					break;
				}
			}
			return 0;
		}

		/// <summary>
		/// Counts wide chars up to the terminator; an empty string gives 0.
		/// </summary>
		internal static unsafe uint egb(char* _First)
		{
			char* ptr = _First;
			while (*(short*)ptr != 0)
			{
				ptr++;
			}
			uint result = (uint)(ptr - _First);
			return result;
		}

		internal static unsafe void egc(void* hBarcode, int level)
		{
		}

		internal static unsafe void egd(void* hBarcode, int level)
		{
		}

		/// <summary>
		/// Converts a NUL-terminated UTF-8 string (code page 65001) to a new wide string from
		/// malloc, which the caller frees. The first call returns the size including the
		/// terminator, so "ab" gives 3 chars and 6 bytes. An empty string (count 1) or a failed
		/// size query returns null.
		/// </summary>
		internal static unsafe char* ege(sbyte* utf8)
		{
			char* ptr = null;
			int count = MultiByteToWideChar(65001u, 0u, utf8, -1, null, 0);
			if (count > 1)
			{
				ptr = (char*)malloc((uint)(count << 1));
				if (ptr != null)
				{
					MultiByteToWideChar(65001u, 0u, utf8, -1, ptr, count);
				}
			}
			return ptr;
		}

		/// <summary>
		/// Expands lpFileName to a full ANSI path, then replaces it in lpBuffer with its short
		/// form. The path goes through wide chars because GetShortPathNameW is used. Returns the
		/// byte count written, or 0. Failures record 2015 or 2016 at 564 and the GetLastError value
		/// at 568.
		/// </summary>
		internal static unsafe uint egf(void* hBarcode, sbyte* lpFileName, uint nBufferLength, sbyte* lpBuffer, sbyte** lpFilePart)
		{
			uint num = GetFullPathNameA(lpFileName, nBufferLength, lpBuffer, lpFilePart);
			uint result;
			if (num <= 0u)
			{
				*(int*)((byte*)hBarcode + 564L) = 2015;
				*(int*)((byte*)hBarcode + 568L) = (int)GetLastError();
				result = num;
			}
			else
			{
				int wideCount = MultiByteToWideChar(0u, 0u, lpBuffer, -1, null, 0);
				char* ptr = (char*)malloc((uint)(wideCount << 1));
				if (ptr != null)
				{
					MultiByteToWideChar(0u, 0u, lpBuffer, -1, ptr, wideCount);
				}
				// The size query includes the terminator. Converting num2 chars back therefore
				// also writes the NUL into lpBuffer. Flag 1024 is WC_NO_BEST_FIT_CHARS.
				uint num2 = GetShortPathNameW(ptr, null, 0u);
				char* ptr2 = (char*)calloc(num2, 2u);
				GetShortPathNameW(ptr, ptr2, num2);
				num = (uint)WideCharToMultiByte(0u, 1024u, ptr2, (int)num2, lpBuffer, (int)nBufferLength, null, null);
				free((void*)ptr2);
				free((void*)ptr);
				if (num <= 0u)
				{
					*(int*)((byte*)hBarcode + 564L) = 2016;
					*(int*)((byte*)hBarcode + 568L) = (int)GetLastError();
				}
				result = num;
			}
			return result;
		}

		/// <summary>
		/// Always returns 1. If the expansion fails, the error at 564 is cleared and the name is
		/// copied unchanged, terminator included, so callers always get a usable buffer.
		/// </summary>
		internal static unsafe uint egg(void* hBarcode, sbyte* lpFileName, uint nBufferLength, sbyte* lpBuffer, sbyte** lpFilePart)
		{
			*(int*)((byte*)hBarcode + 564L) = 0;
			if (egf(hBarcode, lpFileName, nBufferLength, lpBuffer, lpFilePart) <= 0u)
			{
				*(int*)((byte*)hBarcode + 564L) = 0;
				sbyte* ptr = lpFileName;
				while (*ptr != 0)
				{
					ptr++;
				}
				int length = (int)(ptr - lpFileName);
				strncpy_s(lpBuffer, nBufferLength, lpFileName, (uint)(length + 1));
			}
			return 1u;
		}

		internal static unsafe void egh(DebenuPDFLibraryDLL1411* qp)
		{
			cfr(qp);
		}

		/// <summary>
		/// Runs cfr on a, deletes the object only when bit 0 of b is set, and returns a either way.
		/// </summary>
		internal static unsafe void* egi(DebenuPDFLibraryDLL1411* a, uint b)
		{
			cfr(a);
			if ((b & 1u) != 0u)
			{
				delete((void*)a);
			}
			return (void*)a;
		}

		internal static unsafe int PDFPageCount(void* hBarcode, sbyte* file)
		{
			return egm(hBarcode, file);
		}

		internal static unsafe int egu(void* hBarcode, sbyte* file, int page, std.cs* data, byte pdfImageOnly, int createHandle)
		{
			return egt(hBarcode, file, page, data, pdfImageOnly, createHandle);
		}

		/// <summary>
		/// Copies filePath up to and including its last backslash (92) into folderPath. If there is
		/// no backslash, index ends at -1 and zero chars are copied. An empty path starts at -1 and
		/// skips the scan.
		/// </summary>
		internal static unsafe void getFolderFromFilePath(sbyte* filePath, sbyte* folderPath, uint size)
		{
			sbyte* ptr = filePath;
			while (*ptr != 0)
			{
				ptr++;
			}
			int index = (int)(ptr - filePath) - 1;
			if (index >= 0)
			{
				while (*(filePath + index) != 92)
				{
					index--;
					if (index < 0)
					{
						break;
					}
				}
			}
			strncpy_s(folderPath, size, filePath, (uint)(index + 1));
		}

		internal static unsafe std.cs* ekm(std.cs* a, std.cs* _Right)
		{
			return dpf(a, _Right);
		}

		/// <summary>
		/// Puts the wide string object into its empty state (capacity 7 at 20, size 0 at 16, first
		/// char 0) before assigning, so dpn never reads stale fields.
		/// </summary>
		internal static unsafe std.dc* dpc(std.dc* a, char* _Ptr)
		{
			*(int*)((byte*)a + 20L) = 7;
			*(int*)((byte*)a + 16L) = 0;
			*(short*)a = 0;
			char* ptr = _Ptr;
			while (*(short*)ptr != 0)
			{
				ptr++;
			}
			uint num = (uint)(ptr - _Ptr);
			dpn(a, _Ptr, num);
			return a;
		}

		/// <summary>
		/// Measures _Ptr to its terminator and forwards to the three-argument dpn.
		/// </summary>
		internal static unsafe std.dc* dpn(std.dc* a, char* _Ptr)
		{
			char* ptr = _Ptr;
			while (*(short*)ptr != 0)
			{
				ptr++;
			}
			uint num = (uint)(ptr - _Ptr);
			return dpn(a, _Ptr, num);
		}

		internal static unsafe long egy(long* _Time)
		{
			return _time64(_Time);
		}

		/// <summary>
		/// Returns 1 only if the fixed positions checked below, 2 through 31, all hold the expected
		/// bytes. Other positions are not read. k must point to at least 32 readable bytes.
		/// </summary>
		internal static unsafe int CheckKeyA(sbyte* k)
		{
			if (*(k + 2) != 54)
			{
				return 0;
			}
			if (*(k + 3) != 113)
			{
				return 0;
			}
			if (*(k + 7) != 56)
			{
				return 0;
			}
			if (*(k + 10) != 98)
			{
				return 0;
			}
			if (*(k + 11) != 71)
			{
				return 0;
			}
			if (*(k + 16) != 108)
			{
				return 0;
			}
			if (*(k + 17) != 81)
			{
				return 0;
			}
			if (*(k + 18) != 120)
			{
				return 0;
			}
			if (*(k + 20) != 114)
			{
				return 0;
			}
			if (*(k + 23) != 56)
			{
				return 0;
			}
			if (*(k + 24) != 97)
			{
				return 0;
			}
			if (*(k + 25) != 81)
			{
				return 0;
			}
			if (*(k + 26) != 122)
			{
				return 0;
			}
			if (*(k + 30) != 83)
			{
				return 0;
			}
			return (*(k + 31) == 66) ? 1 : 0;
		}

		/// <summary>
		/// Same kind of check as CheckKeyA with its own positions, 1 through 31.
		/// </summary>
		internal static unsafe int CheckKeyB(sbyte* k)
		{
			if (*(k + 1) != 110)
			{
				return 0;
			}
			if (*(k + 3) != 54)
			{
				return 0;
			}
			if (*(k + 4) != 102)
			{
				return 0;
			}
			if (*(k + 5) != 70)
			{
				return 0;
			}
			if (*(k + 6) != 97)
			{
				return 0;
			}
			if (*(k + 8) != 57)
			{
				return 0;
			}
			if (*(k + 11) != 50)
			{
				return 0;
			}
			if (*(k + 12) != 78)
			{
				return 0;
			}
			if (*(k + 13) != 120)
			{
				return 0;
			}
			if (*(k + 17) != 48)
			{
				return 0;
			}
			if (*(k + 18) != 104)
			{
				return 0;
			}
			if (*(k + 19) != 71)
			{
				return 0;
			}
			if (*(k + 23) != 49)
			{
				return 0;
			}
			if (*(k + 24) != 65)
			{
				return 0;
			}
			if (*(k + 25) != 122)
			{
				return 0;
			}
			if (*(k + 28) != 108)
			{
				return 0;
			}
			if (*(k + 30) != 83)
			{
				return 0;
			}
			return (*(k + 31) == 80) ? 1 : 0;
		}

		/// <summary>
		/// Same kind of check, positions 0 through 31.
		/// </summary>
		internal static unsafe int CheckKeyC(sbyte* k)
		{
			if (*k != 49)
			{
				return 0;
			}
			if (*(k + 2) != 109)
			{
				return 0;
			}
			if (*(k + 4) != 50)
			{
				return 0;
			}
			if (*(k + 5) != 106)
			{
				return 0;
			}
			if (*(k + 7) != 88)
			{
				return 0;
			}
			if (*(k + 8) != 99)
			{
				return 0;
			}
			if (*(k + 18) != 48)
			{
				return 0;
			}
			if (*(k + 19) != 103)
			{
				return 0;
			}
			if (*(k + 22) != 49)
			{
				return 0;
			}
			if (*(k + 23) != 113)
			{
				return 0;
			}
			if (*(k + 30) != 76)
			{
				return 0;
			}
			return (*(k + 31) == 77) ? 1 : 0;
		}

		/// <summary>
		/// Same kind of check, positions 4 through 31.
		/// </summary>
		internal static unsafe int CheckKeyD(sbyte* k)
		{
			if (*(k + 4) != 105)
			{
				return 0;
			}
			if (*(k + 7) != 57)
			{
				return 0;
			}
			if (*(k + 8) != 98)
			{
				return 0;
			}
			if (*(k + 17) != 112)
			{
				return 0;
			}
			if (*(k + 19) != 80)
			{
				return 0;
			}
			if (*(k + 22) != 102)
			{
				return 0;
			}
			if (*(k + 25) != 51)
			{
				return 0;
			}
			if (*(k + 28) != 86)
			{
				return 0;
			}
			if (*(k + 30) != 68)
			{
				return 0;
			}
			return (*(k + 31) == 66) ? 1 : 0;
		}

		/// <summary>
		/// Same kind of check, positions 0 through 31.
		/// </summary>
		internal static unsafe int CheckKeyE(sbyte* k)
		{
			if (*k != 115)
			{
				return 0;
			}
			if (*(k + 2) != 57)
			{
				return 0;
			}
			if (*(k + 3) != 113)
			{
				return 0;
			}
			if (*(k + 5) != 122)
			{
				return 0;
			}
			if (*(k + 11) != 117)
			{
				return 0;
			}
			if (*(k + 16) != 52)
			{
				return 0;
			}
			if (*(k + 18) != 121)
			{
				return 0;
			}
			if (*(k + 21) != 54)
			{
				return 0;
			}
			if (*(k + 24) != 103)
			{
				return 0;
			}
			if (*(k + 25) != 69)
			{
				return 0;
			}
			if (*(k + 28) != 54)
			{
				return 0;
			}
			if (*(k + 30) != 68)
			{
				return 0;
			}
			return (*(k + 31) == 80) ? 1 : 0;
		}

		/// <summary>
		/// Same kind of check, positions 8 through 31.
		/// </summary>
		internal static unsafe int CheckKeyH(sbyte* k)
		{
			if (*(k + 8) != 56)
			{
				return 0;
			}
			if (*(k + 9) != 54)
			{
				return 0;
			}
			if (*(k + 11) != 108)
			{
				return 0;
			}
			if (*(k + 14) != 114)
			{
				return 0;
			}
			if (*(k + 15) != 82)
			{
				return 0;
			}
			if (*(k + 18) != 50)
			{
				return 0;
			}
			if (*(k + 21) != 57)
			{
				return 0;
			}
			if (*(k + 22) != 68)
			{
				return 0;
			}
			if (*(k + 26) != 111)
			{
				return 0;
			}
			if (*(k + 27) != 51)
			{
				return 0;
			}
			if (*(k + 29) != 90)
			{
				return 0;
			}
			if (*(k + 30) != 66)
			{
				return 0;
			}
			return (*(k + 31) == 83) ? 1 : 0;
		}

		/// <summary>
		/// Releases the narrow string object. Storage is a separate heap block only when the
		/// capacity at 20 is 16 or more. The object is then reset to empty with capacity 15, and
		/// deleted itself when bit 0 of b is set.
		/// </summary>
		internal static unsafe void* egz(std.cs* a, uint b)
		{
			if (16u <= (uint)(*(int*)((byte*)a + 20L)))
			{
				delete((void*)(*(int*)a));
			}
			*(int*)((byte*)a + 20L) = 15;
			*(int*)((byte*)a + 16L) = 0;
			*(sbyte*)a = 0;
			if ((b & 1u) != 0u)
			{
				delete((void*)a);
			}
			return (void*)a;
		}

		/// <summary>
		/// Returns 0 when pBarcode matches pPattern and 1 when it does not. Singleline lets '.'
		/// match newlines. An invalid pattern throws from the Regex constructor.
		/// </summary>
		internal static unsafe int regex_check(sbyte* pPattern, sbyte* pBarcode)
		{
			Regex regex = new Regex(new string(pPattern), RegexOptions.Singleline);
			string text = new string(pBarcode);
			return regex.IsMatch(text) ? 0 : 1;
		}

		/// <summary>
		/// Allocates _size bytes through ejv and stores the pointer in a; ehb frees it and ehc
		/// reads it.
		/// </summary>
		internal static unsafe msclr.interop.details.mm* eha(msclr.interop.details.mm* a, uint _size)
		{
			*(int*)a = (int)((void*)ejv(_size));
			return a;
		}

		internal static unsafe void ehb(msclr.interop.details.mm* a)
		{
			ejt((void*)(*(int*)a));
		}

		internal static unsafe sbyte* ehc(msclr.interop.details.mm* a)
		{
			return (sbyte*)(*(int*)a);
		}

		/// <summary>
		/// Hands the buffer to the caller and zeroes the stored pointer, so a later ehb passes zero
		/// to ejt instead of the released buffer.
		/// </summary>
		internal static unsafe sbyte* ehd(msclr.interop.details.mm* a)
		{
			int value = *(int*)a;
			*(int*)a = 0;
			return (sbyte*)value;
		}

		/// <summary>
		/// Sets the narrow string object to empty with capacity 15, matching the state egz leaves.
		/// </summary>
		internal static unsafe std.cs* dox(std.cs* a)
		{
			*(int*)((byte*)a + 20L) = 15;
			*(int*)((byte*)a + 16L) = 0;
			*(sbyte*)a = 0;
			return a;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		internal static bool ehf()
		{
			// True whenever the stored reason differs from uint.MaxValue; ehg and ehh test for 1
			// and 0.
			return __native_dllmain_reason != uint.MaxValue;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		internal static bool ehg()
		{
			return __native_dllmain_reason == 1u;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		internal static bool ehh()
		{
			return __native_dllmain_reason == 0u;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		internal static bool ehi()
		{
			return __native_vcclrit_reason != uint.MaxValue;
		}
	}
}
