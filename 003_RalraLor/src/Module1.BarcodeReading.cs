/*
 * Helpers for a barcode reading session kept in a raw memory block reached through hBarcode, whose
 * fields are read and written at fixed byte offsets. Arrays of ushort run widths feed the pattern
 * tests: guard, start, quiet-zone, module and digit matching. The skew helpers build and read
 * shift histograms, and the string helpers compare decoded texts. Session results are reset by
 * _st_init_results and freed by _st_results_free. STFreeBarCodeSession frees the whole block, so
 * it must be the last call on a handle. readBarCodesAtAngle rotates an image, reads it through due
 * and reports only the results that pass added.
 */
using System;

internal partial class Module1
{

	/// <summary>
	/// Counts shifts across three ushort position arrays r0, r1 and r2, whose lengths are l0, l1
	/// and l2. For each usable r1 value it pairs an r0 entry and an r2 entry whose offsets from it
	/// agree within tolerance. It then bins the shift from r0 to r1: positive shifts go to
	/// dxPositive[shift] and negative ones to dxNegative[-shift], so both arrays need maxDiff+1
	/// entries. Example: r0=100, r1=103, r2=106 give shifts 3 and 3, which differ by 0, so
	/// dxPositive[3] grows.
	/// </summary>
	internal unsafe static void accumulateSkewHistogram(void* hBarcode, tagBITMAP* pBitmap, int maxDiff, int start, int tolerance, ushort* r0, ushort* r1, ushort* r2, int l0, int l1, int l2, int* dxNegative, int* dxPositive)
	{
		int num, iMax;
		ushort* src;
		int num2, num3, num4, num5;
		uint num6;
		// The upper bound for r1 values comes from the bitmap field at offset 8 or at offset 4,
		// depending on whether the 16-bit session field at offset 276 equals 10.
		if (*(ushort*)((byte*)hBarcode + 276) == 10)
		{
			iMax = *(int*)((byte*)pBitmap + 8);
		}
		else
		{
			iMax = *(int*)((byte*)pBitmap + 4);
		}
		if (start < l1)
		{
			src = r1 + start;
			// This is the number of entries visited when stepping by 2 from start while staying
			// below l1. For start=0 and l1=5 it is (4>>1)+1=3, covering indices 0, 2 and 4. The
			// do-while needs a count of at least 1, which the start < l1 test ensures.
			num6 = (uint)((l1 - start - 1 >> 1) + 1);
			do
			{
				// Zero entries, and values at or above the bound, are skipped.
				if (*src != 0 && (int)(*src) < iMax)
				{
					num3 = start;
					while (num3 < l0)
					{
						num = (int)(*src) - (int)r0[num3];
						// An r0 value more than maxDiff below the r1 value is passed over. num5 >
						// maxDiff then means r0 is more than maxDiff above it, and the r0 scan
						// stops there.
						if (num <= maxDiff)
						{
							num5 = Math.Abs(num);
							if (num5 > maxDiff)
							{
								break;
							}
							num2 = start;
							while (num2 < l2)
							{
								num4 = (int)r2[num2] - (int)(*src);
								// The r2 scan likewise stops at the first entry more than maxDiff
								// above the r1 value and passes over entries more than maxDiff
								// below it.
								if (num4 > maxDiff)
								{
									break;
								}
								if (Math.Abs(num4) <= maxDiff)
								{
									// The two shifts must differ by less than tolerance, so a
									// tolerance of 0 or less counts nothing. A zero shift lands in
									// dxPositive[0].
									if (Math.Abs(num - num4) < tolerance)
									{
										if (num < 0)
										{
											dxNegative[num5]++;
										}
										else
										{
											dxPositive[num]++;
										}
									}
								}
								// Both inner scans also step by 2 from start, so only entries with
								// the same parity as start are compared.
								num2 += 2;
							}
						}
						num3 += 2;
					}
				}
				src += 2;
				num6 -= 1u;
			}
			while (num6 > 0u);
		}
	}

	/// <summary>
	/// Divides the session field at offset 1896 by 100 and clamps the result between bounds that
	/// are both 10, so it returns 10 for any input.
	/// </summary>
	internal unsafe static int getSkewSearchRange(void* hBarcode)
	{
		int num = *(int*)((byte*)hBarcode + 1896) / 100;
		if (num < 10)
		{
			num = 10;
		}
		else if (num > 10)
		{
			num = 10;
		}
		return num;
	}

	/// <summary>
	/// Finds the tallest bin among indices 0..step in each array. It returns the positive index
	/// when that bin is strictly taller, otherwise the negated negative index. The &gt;= test lets
	/// a later bin win a tie, and equal peaks on both sides give the negative answer. Example: a
	/// positive peak of 5 at index 2 and a negative peak of 5 at index 3 return -3.
	/// </summary>
	internal unsafe static int findPeakSkew(void* hBarcode, int step, int* dxPositive, int* dxNegative)
	{
		int num, num2, num3;
		num2 = 0;
		num = 1;
		if (1 <= step)
		{
			int num4 = 0;
			do
			{
				// num4 holds the byte offset of the current best bin and starts at bin 0, so bin 0
				// is kept only when no later bin reaches its count.
				if (*(int*)((byte*)dxPositive + num * 4) >= *(int*)((byte*)dxPositive + num4))
				{
					num2 = num;
					num4 = num * 4;
				}
				num++;
			}
			while (num <= step);
		}
		num3 = 0;
		num = 1;
		if (1 <= step)
		{
			int num4 = 0;
			do
			{
				if (*(int*)((byte*)dxNegative + num * 4) >= *(int*)((byte*)dxNegative + num4))
				{
					num3 = num;
					num4 = num * 4;
				}
				num++;
			}
			while (num <= step);
		}
		int result = -num3;
		if (*(int*)((byte*)dxPositive + num2 * 4) > *(int*)((byte*)dxNegative + num3 * 4))
		{
			result = num2;
		}
		return result;
	}

	/// <summary>
	/// Returns 10 whatever the session holds.
	/// </summary>
	internal unsafe static int _st_getDeskewMinSlope(void* hBarcode)
	{
		return 10;
	}

	/// <summary>
	/// Accepts three consecutive runs only when two tests pass. Their total must lie within a tenth
	/// of four module widths; the tenth uses integer division, so totals under 10 get no slack.
	/// Then |runs[0] - runs[2] + runs[1]| times 10 must be at most the total. Example: runs 2, 4, 6
	/// with moduleSize 3 total 12, equal 4*3, and give |2-6+4|=0, so the result is 1.
	/// </summary>
	internal unsafe static int checkGuardRuns(void* hBarcode, ushort* runs, float moduleSize)
	{
		int num;
		ushort num2, num4;
		ushort num3 = (ushort)((int)(*(ushort*)((byte*)runs + 4)));
		num4 = (ushort)((int)(*(ushort*)((byte*)runs + 2)));
		num2 = *(runs);
		num = num2 + num4 + num3;
		if ((float)Math.Abs((float)(moduleSize * 4.0 - (float)num)) > (float)(num / 10))
		{
			return 0;
		}
		int result;
		if (Math.Abs(num2 - num3 + num4) * 10 <= num)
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
	/// Returns -1 unless all eight parity bytes equal 101. It then weights eight ASCII digits
	/// 3,1,3,1,3,1,3,1, subtracting 48 to get each digit's value. A sum divisible by 10 returns
	/// ~(-1), which is 0; any other sum returns -1. Example: "12345670" sums 3+2+9+4+15+6+21+0=60,
	/// giving 0.
	/// </summary>
	internal unsafe static int verifyCheckDigit(void* hBarcode, sbyte* barcode, sbyte* parity)
	{
		int num;
		int num2 = 0;
		while (num2 < 8)
		{
			if (*(sbyte*)((byte*)parity + num2) != 101)
			{
				return -1;
			}
			num2++;
		}
		num = (barcode[0] - 48) * 3;
		num = barcode[1] + num - 48;
		num = (barcode[2] - 48) * 3 + num;
		num = barcode[3] + num - 48;
		num = (barcode[4] - 48) * 3 + num;
		num = barcode[5] + num - 48;
		num = (barcode[6] - 48) * 3 + num;
		num = barcode[7] + num - 48;
		int result = -1;
		if (num - checked(num / 10) * 10 == 0)
		{
			result = ~result;
		}
		return result;
	}

	/// <summary>
	/// Reads upc_table as 20 rows of four ints and returns the first row index whose values equal
	/// runs[0..3] exactly, or -1 if no row matches. Matching allows no width tolerance.
	/// </summary>
	internal unsafe static int matchUpcTable(void* hBarcode, int* upc_table, ushort* runs)
	{
		int num;
		int num3 = 0;
		int* ptr = upc_table;
		while (num3 < 20)
		{
			num = 0;
			int* ptr2 = ptr;
			while (*(int*)ptr2 == (int)(*(ushort*)((byte*)runs + num * 2)))
			{
				num++;
				ptr2++;
				if (num >= 4)
				{
					break;
				}
			}
			if (num == 4)
			{
				return num3;
			}
			num3++;
			ptr += 4;
		}
		return -1;
	}

	/// <summary>
	/// Odd rows try dsj and then dsk; even rows try dsk and then dsj; the first non-negative result
	/// is kept. A result below 10 goes to even_ch. A result of 10 or more puts its last decimal
	/// digit in odd_ch, so 13 gives 3. On failure both outputs become -1.
	/// </summary>
	internal unsafe static int decodeUpcDigit(void* hBarcode, ushort* runs, int iRow, uint index, float iModuleSize, uint length, int* upc_table, int* even_ch, int* odd_ch)
	{
		int num;
		if (iRow % 2 != 0)
		{
			num = dsj(hBarcode, runs, iRow, index, iModuleSize, length, upc_table, even_ch, odd_ch);
			if (num < 0)
			{
				num = dsk(hBarcode, runs, iRow, index, iModuleSize, length, upc_table, even_ch, odd_ch);
			}
		}
		else
		{
			num = dsk(hBarcode, runs, iRow, index, iModuleSize, length, upc_table, even_ch, odd_ch);
			if (num < 0)
			{
				num = dsj(hBarcode, runs, iRow, index, iModuleSize, length, upc_table, even_ch, odd_ch);
			}
		}
		if (num < 0)
		{
			*even_ch = -1;
			*odd_ch = -1;
			return -1;
		}
		if (num < 10)
		{
			*even_ch = num;
			*odd_ch = -1;
		}
		else
		{
			*even_ch = -1;
			*odd_ch = checked(unchecked(num) - unchecked(checked(num / 10)) * 10);
		}
		return num;
	}

	/// <summary>
	/// Returns 0 when the run at i, if i &lt; length, is wider than 3.5 module widths, such as 8
	/// against moduleWidth 2 (limit 7). Otherwise it returns 1 when fewer than three runs follow i,
	/// or when runs[i+1] or runs[i+2] reaches quiet_size. Failing those, the result depends on
	/// runs[i+3] reaching quiet_size.
	/// </summary>
	internal unsafe static int checkQuietZone(void* hBarcode, ushort* runs, uint i, uint length, uint quiet_size, double moduleWidth)
	{
		int result;
		if (i < length && (uint)(*(ushort*)((byte*)runs + i * 2)) > moduleWidth * 3.5)
		{
			result = 0;
		}
		else
		{
			uint num = i + 3u;
			if (num >= length)
			{
				result = 1;
			}
			else if ((uint)(*(ushort*)((byte*)runs + i * 2 + 2)) >= quiet_size)
			{
				result = 1;
			}
			else if ((uint)(*(ushort*)((byte*)runs + i * 2 + 4)) >= quiet_size)
			{
				result = 1;
			}
			else if ((uint)(*(ushort*)((byte*)runs + num * 2)) < quiet_size)
			{
				result = 0;
			}
			else
			{
				result = 1;
			}
		}
		return result;
	}

	/// <summary>
	/// Three-way comparator returning 1, -1 or 0. It compares rather than subtracts, so values far
	/// apart cannot overflow the result.
	/// </summary>
	internal unsafe static int compareInt(void* elem1, void* elem2)
	{
		int result;
		int num = *(int*)elem1;
		int num2 = *(int*)elem2;
		if (num > num2)
		{
			result = 1;
		}
		else if (num < num2)
		{
			result = -1;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Reduces dsz's result to 1 for nonzero and 0 for zero.
	/// </summary>
	internal unsafe static int _code25_check_for_barcode(void* hBarcode, int iRow, uint iPos, ushort* runs, uint index, uint length, uint quiet_size, ushort interleaved, int bar_count)
	{
		int result;
		if (dsz(hBarcode, iRow, iPos, runs, index, length, quiet_size, interleaved, bar_count) != 0)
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
	/// idxw and idxb hold indices into inruns. The pattern fails when the runs at idxw[2] and
	/// idxw[3] are equal, or when the idxw[2] run is narrower than the idxb[0] run. It then passes
	/// only if twice the idxw[2] run is at least the idxw[0] run. Example: w2=5, b0=4, w0=9 give 10
	/// &gt;= 9, so 1.
	/// </summary>
	internal unsafe static int checkStartPatternA(void* hBarcode, ushort* inruns, int* idxb, int* idxw)
	{
		ushort num;
		ushort num2;
		num = (ushort)((int)(*(ushort*)((byte*)inruns + (*(int*)((byte*)idxw + 8)) * 2)));
		if (num == *(ushort*)((byte*)inruns + (*(int*)((byte*)idxw + 12)) * 2))
		{
			return 0;
		}
		num2 = (ushort)((int)(*(ushort*)((byte*)inruns + (*idxb) * 2)));
		if ((uint)num < (uint)num2)
		{
			return 0;
		}
		int result;
		if (((int)num << 1) >= (int)(*(ushort*)((byte*)inruns + (*idxw) * 2)))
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
	/// Uses runs b0..b3 at idxb[0..3] and w0..w2 at idxw[0..2]. It fails on b1 == b2 or w0 == w1,
	/// or when 2*b1 &lt; b0, 5*w0 &lt; 2*b0, 5*b1 &lt; 2*w0 or w2 &gt; b0. The final test needs b1
	/// - b2 &gt;= b2 - b3 - 1, done in int, so differences may be negative. Example: b1=6, b2=4,
	/// b3=3 give 2 &gt;= 0.
	/// </summary>
	internal unsafe static int checkStartPatternB(void* hBarcode, ushort* inruns, int* idxb, int* idxw)
	{
		ushort num;
		ushort num2;
		ushort num3;
		ushort num4;
		num = (ushort)((int)(*(ushort*)((byte*)inruns + (*(int*)((byte*)idxb + 4)) * 2)));
		num2 = (ushort)((int)(*(ushort*)((byte*)inruns + (*(int*)((byte*)idxb + 8)) * 2)));
		if (num == num2)
		{
			return 0;
		}
		num3 = (ushort)((int)(*(ushort*)((byte*)inruns + (*idxw) * 2)));
		num4 = (ushort)((int)(*(ushort*)((byte*)inruns + (*(int*)((byte*)idxw + 4)) * 2)));
		if (num3 == num4)
		{
			return 0;
		}
		ushort num5 = (ushort)((int)(*(ushort*)((byte*)inruns + (*idxb) * 2)));
		if (((int)(num) << 1) < (int)num5)
		{
			return 0;
		}
		if (((int)num3) * 5 < ((int)num5 << 1))
		{
			return 0;
		}
		if ((int)num * 5 < (int)num3 << 1)
		{
			return 0;
		}
		if ((uint)(*(ushort*)((byte*)inruns + (*(int*)((byte*)idxw + 8)) * 2)) > (uint)num5)
		{
			return 0;
		}
		ushort num6 = (ushort)((int)(*(ushort*)((byte*)inruns + (*(int*)((byte*)idxb + 8)) * 2)));
		int result;
		if (num - num6 >= num6 - *(ushort*)((byte*)inruns + (*(int*)((byte*)idxb + 12)) * 2) - 1)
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
	/// One selection pass over entries start..8: each later entry wider than ptr[start] is swapped
	/// into it. ptr[start] ends as the largest and the others get reordered, so 3, 7, 5 become 7,
	/// 3, 5. A start of 8 or more changes nothing.
	/// </summary>
	internal unsafe static void moveLargestRunFirst(ushort* ptr, int start)
	{
		int num = start + 1;
		if (num < 9)
		{
			do
			{
				ushort num2 = (ushort)((int)(*(ushort*)((byte*)ptr + num * 2)));
				ushort num3 = (ushort)((int)(*(ushort*)((byte*)ptr + start * 2)));
				if (num2 > num3)
				{
					short num4 = (short)(unchecked((ushort)num3));
					*(ushort*)((byte*)ptr + start * 2) = num2;
					*(ushort*)((byte*)ptr + num * 2) = unchecked((ushort)num4);
				}
				num++;
			}
			while (num < 9);
		}
	}

	/// <summary>
	/// Packs seven runs from runs[index] into bits 64 down to 1. A run divided by bza within num5
	/// of iModuleSize gives a 1. A run within num5 as it stands gives a 0, and the 1 test wins when
	/// both hold. A run fitting neither, or reaching length before seven runs, returns -1.
	/// </summary>
	internal unsafe static int decodeModulePattern(void* hBarcode, ushort* runs, uint index, float iModuleSize, int length, ushort start)
	{
		int num;
		ushort* src;
		int num2;
		int num3;
		ushort num4;
		float num5 = (float)(byz * iModuleSize) + 1f;
		num3 = 64;
		num2 = 0;
		num = 0;
		src = (ushort*)((byte*)runs + checked((nint)(unchecked(index * 2u))));
		while (num + unchecked((int)index) < length)
		{
			num4 = *(ushort*)src;
			if ((double)Math.Abs((float)((double)num4 / bza) - iModuleSize) <= (double)num5)
			{
				num2 += num3;
			}
			else if ((double)Math.Abs(num4 - iModuleSize) > (double)num5)
			{
				return -1;
			}
			num3 >>= 1;
			num++;
			src++;
			if (num >= 7)
			{
				return num2;
			}
		}
		return -1;
	}

	/// <summary>
	/// Returns -1 if any of the seven runs lies outside [min, max]. It then ranks even-index runs
	/// (0,2,4,6) and odd-index runs (1,3,5) by width, with ties keeping the earlier index. Each
	/// chosen run sets bit 256 &gt;&gt; index, so run 0 is 256 and run 6 is 4. If the widest odd
	/// run is at least the second even run, the two widest odd runs and the widest even run are
	/// marked; otherwise the three widest even runs. A tie with the group's next run gives 0.
	/// </summary>
	internal unsafe static int _st_mask_codabar(ushort* runs, ushort min, ushort max, int* pAltMask)
	{
		ushort num;
		int num3, num4, num5, num6, num7, num8, num9, num10, num11, num12, num13, num14, num15, num16, num17, num18, num20;
		int num19 = 0;
		num18 = 0;
		num17 = 0;
		num16 = 0;
		num15 = -1;
		num10 = -1;
		num5 = -1;
		num11 = -1;
		num9 = -1;
		num12 = 0;
		num8 = 0;
		num14 = 0;
		num13 = 0;
		num4 = 0;
		num3 = 0;
		while (num3 < 7)
		{
			num = *(ushort*)((byte*)runs + num3 * 2);
			if ((uint)num < (uint)min || (uint)num > (uint)max)
			{
				return -1;
			}
			if (num3 % 2 != 0)
			{
				if (num > (ushort)num4)
				{
					num9 = num3;
					num4 = num;
				}
			}
			else if (num > (ushort)num14)
			{
				num5 = num3;
				num14 = num;
			}
			num3++;
		}
		num6 = 0;
		do
		{
			if ((num6 & 1) != 0)
			{
				if (num6 != num9)
				{
					num = *(ushort*)((byte*)runs + num6 * 2);
					if (num > (ushort)num13)
					{
						num11 = num6;
						num13 = num;
					}
				}
			}
			else if (num6 != num5)
			{
				num = *(ushort*)((byte*)runs + num6 * 2);
				if (num > (ushort)num8)
				{
					num10 = num6;
					num8 = num;
				}
			}
			num6++;
		}
		while (num6 < 7);
		num7 = 0;
		do
		{
			if (num7 != num5 && num7 != num10)
			{
				num = *(ushort*)((byte*)runs + num7 * 2);
				if (num > (ushort)num12)
				{
					num15 = num7;
					num12 = num;
				}
			}
			num7 += 2;
		}
		while (num7 < 7);
		num20 = 1;
		do
		{
			if (num20 != num9 && num20 != num11 && *(ushort*)((byte*)runs + num20 * 2) >= (ushort)num13)
			{
				num18 = 1;
			}
			num20 += 2;
		}
		while (num20 < 7);
		// num19 flags the second even run reaching the widest, and num17 flags the third reaching
		// the second. Either one sets pAltMask to 0 in its branch; otherwise pAltMask pairs the
		// widest even run with the widest odd run or the second even run.
		if (num8 >= num14)
		{
			num19 = 1;
		}
		if (num12 >= num8)
		{
			num17 = 1;
		}
		num3 = 0;
		while (num3 < 7)
		{
			if (num3 != num5 && num3 != num10 && num3 != num15 && *(ushort*)((byte*)runs + num3 * 2) >= (ushort)num12)
			{
				num16 = 1;
			}
			num3 += 2;
		}
		if (num4 >= num8)
		{
			if (num19 != 0)
			{
				*pAltMask = 0;
			}
			else
			{
				*pAltMask = 256 >> num9 | 256 >> num5;
			}
		}
		else if (num17 != 0)
		{
			*pAltMask = 0;
		}
		else
		{
			*pAltMask = 256 >> num10 | 256 >> num5;
		}
		if (num4 >= num8)
		{
			if (num18 != 0)
			{
				return 0;
			}
			return 256 >> num11 | 256 >> num9 | 256 >> num5;
		}
		else
		{
			if (num16 != 0)
			{
				return 0;
			}
			return 256 >> num15 | 256 >> num10 | 256 >> num5;
		}
	}

	/// <summary>
	/// Ranks all seven runs together; runs 1 to 6 must lie in [min, max] or it returns -1. It finds
	/// the widest, second and third runs with strict comparisons, so ties keep the earlier index.
	/// pAltMask gets bits 256 &gt;&gt; index for the top two runs, and the result also adds the
	/// third.
	/// </summary>
	internal unsafe static int _old_st_mask_codabar(ushort* runs, ushort min, ushort max, int* pAltMask)
	{
		int num;
		int num2;
		int num3;
		ushort num4;
		int num8 = 0;
		int num9 = 0;
		ushort num10 = *runs;
		num2 = num10;
		num3 = 0;
		num = 1;
		while (num < 7)
		{
			num4 = (ushort)((int)(*(ushort*)((byte*)runs + num * 2)));
			if ((uint)num4 < (uint)min || (ushort)((int)num4 & 65535) > max)
			{
				return -1;
			}
			if (num4 > (ushort)num2)
			{
				num3 = num;
				num2 = (int)num4;
			}
			num++;
		}
		int num5 = -1;
		// When the widest run is run 0, num5 starts at -1, so any later run can become second;
		// otherwise run 0 is the first candidate.
		if (num3 != 0)
		{
			num8 = 0;
			num5 = num10;
		}
		if (num3 != 1 && (int)(*(ushort*)((byte*)runs + 2)) > num5)
		{
			num8 = 1;
			num5 = (int)(*(ushort*)((byte*)runs + 2));
		}
		if (num3 != 2 && (int)(*(ushort*)((byte*)runs + 4)) > num5)
		{
			num8 = 2;
			num5 = (int)(*(ushort*)((byte*)runs + 4));
		}
		if (num3 != 3 && (int)(*(ushort*)((byte*)runs + 6)) > num5)
		{
			num8 = 3;
			num5 = (int)(*(ushort*)((byte*)runs + 6));
		}
		if (num3 != 4 && (int)(*(ushort*)((byte*)runs + 8)) > num5)
		{
			num8 = 4;
			num5 = (int)(*(ushort*)((byte*)runs + 8));
		}
		if (num3 != 5 && (int)(*(ushort*)((byte*)runs + 10)) > num5)
		{
			num8 = 5;
			num5 = (int)(*(ushort*)((byte*)runs + 10));
		}
		if (num3 != 6 && (int)(*(ushort*)((byte*)runs + 12)) > num5)
		{
			num8 = 6;
		}
		num2 = -1;
		num = 0;
		while (num < 7)
		{
			if (num != num3 && num != num8)
			{
				num4 = (ushort)((int)(*(ushort*)((byte*)runs + num * 2)));
				if (num4 > num2)
				{
					num9 = num;
					num2 = (int)num4;
				}
			}
			num++;
		}
		int num6 = 256 >> num8;
		int num7 = 256 >> num3;
		*pAltMask = (num7 | num6);
		return 256 >> num9 | num7 | num6;
	}

	/// <summary>
	/// Frees the buffer at offset 1072 and zeroes it. Then it frees every node of the chain
	/// starting at offset 4 and linked at offset 464, including the last. The head is dereferenced
	/// unchecked, so it must be set.
	/// </summary>
	internal unsafe static void _st_free_properties(void* hBarcode)
	{
		tagST_PROPERTIES* next;
		uint num = (uint)(*(int*)((byte*)hBarcode + 1072));
		if (num != 0u)
		{
			free((void*)num);
			*(int*)((byte*)hBarcode + 1072) = 0;
		}
		next = *(tagST_PROPERTIES**)((byte*)hBarcode + 4);
		if (*(int*)((byte*)next + 464) != 0)
		{
			do
			{
				tagST_PROPERTIES* next2 = *(tagST_PROPERTIES**)((byte*)next + 464);
				free((void*)next);
				next = next2;
			}
			while (*(int*)((byte*)next + 464) != 0);
		}
		free((void*)next);
	}

	/// <summary>
	/// Zeroes eighteen 16-bit fields of a properties block. Gaps such as 304 and 328 to 330 keep
	/// their values.
	/// </summary>
	internal unsafe static void disableAllBarcodeTypes(tagST_PROPERTIES* p)
	{
		*(ushort*)((byte*)p + 28) = 0;
		*(ushort*)((byte*)p + 292) = 0;
		*(ushort*)((byte*)p + 294) = 0;
		*(ushort*)((byte*)p + 296) = 0;
		*(ushort*)((byte*)p + 298) = 0;
		*(ushort*)((byte*)p + 300) = 0;
		*(ushort*)((byte*)p + 302) = 0;
		*(ushort*)((byte*)p + 306) = 0;
		*(ushort*)((byte*)p + 312) = 0;
		*(ushort*)((byte*)p + 314) = 0;
		*(ushort*)((byte*)p + 316) = 0;
		*(ushort*)((byte*)p + 318) = 0;
		*(ushort*)((byte*)p + 320) = 0;
		*(ushort*)((byte*)p + 322) = 0;
		*(ushort*)((byte*)p + 324) = 0;
		*(ushort*)((byte*)p + 326) = 0;
		*(ushort*)((byte*)p + 332) = 0;
		*(ushort*)((byte*)p + 334) = 0;
	}

	/// <summary>
	/// A nonzero stored angle sets the byte at 4457 and returns a newly rotated bitmap. Zero clears
	/// that byte and returns pBitmap itself.
	/// </summary>
	internal unsafe static tagBITMAP* rotateForAngle(void* hBarcode, tagBITMAP* pBitmap, ushort bOneIsBlack)
	{
		int num = *(int*)((byte*)hBarcode + 4460);
		tagBITMAP* result;
		if (num != 0)
		{
			*(sbyte*)((byte*)hBarcode + 4457) = 1;
			result = _st_FineImageRotate(hBarcode, pBitmap, num, bOneIsBlack);
		}
		else
		{
			*(sbyte*)((byte*)hBarcode + 4457) = 0;
			result = pBitmap;
		}
		return result;
	}

	/// <summary>
	/// Returns the number of results this pass added to the count at offset 1380, or a negative
	/// value: -1 when rotation fails, or due's own. A negative angle is shifted by 90 and
	/// truncated, so -30.5 becomes 59.
	/// </summary>
	internal unsafe static int readBarCodesAtAngle(void* hBarcode, tagBITMAP* pBitmap, float resolution, ushort bOneIsBlack, sbyte*** bar_codes, sbyte*** bar_codes_type, double angle)
	{
		if (angle < 0.0)
		{
			angle += 90.0;
		}
		int num = (int)angle;
		*(int*)((byte*)hBarcode + 4460) = num;
		tagBITMAP* ptr;
		if (num != 0)
		{
			*(sbyte*)((byte*)hBarcode + 4457) = 1;
			ptr = _st_FineImageRotate(hBarcode, pBitmap, num, bOneIsBlack);
		}
		else
		{
			*(sbyte*)((byte*)hBarcode + 4457) = 0;
			ptr = pBitmap;
		}
		if (ptr == null)
		{
			return -1;
		}
		// The scan rectangle is taken from the bitmap about to be read, so a rotated copy uses its
		// own dimensions.
		_st_select_scan_rect(hBarcode, (byte*)*(int*)((byte*)ptr + 20), *(int*)((byte*)ptr + 4), *(int*)((byte*)ptr + 12), *(ushort*)((byte*)ptr + 18), *(int*)((byte*)ptr + 8), -1, -1, -1, -1, 0);
		int num3 = *(int*)((byte*)hBarcode + 1380);
		int num2 = due(hBarcode, ptr, resolution, bOneIsBlack, bar_codes, bar_codes_type);
		// Only a bitmap allocated by rotation is freed, pixels and header both, before results are
		// mapped back onto pBitmap from the saved count.
		if (*(int*)((byte*)hBarcode + 4460) != 0)
		{
			free((void*)*(int*)((byte*)ptr + 20));
			free((void*)ptr);
		}
		if (num2 < 0)
		{
			return num2;
		}
		mapResultRectangles(hBarcode, num3, pBitmap);
		return *(int*)((byte*)hBarcode + 1380) - num3;
	}

	/// <summary>
	/// Frees only the pixel buffer at offset 20; the header and its now stale pointer stay with the
	/// caller.
	/// </summary>
	internal unsafe static void _STFreeBitmap(void* hBarcode, tagBITMAP* pBitmap)
	{
		free((void*)*(int*)((byte*)pBitmap + 20));
	}

	/// <summary>
	/// Returns -1 for any input, as do the JPEG, PNG, GIF and descriptor readers below;
	/// _STCreateSplitFiles does nothing.
	/// </summary>
	internal unsafe static int STReadBarCodeFromTiff(void* hBarcode, sbyte* file, sbyte*** bar_codes, sbyte*** bar_codes_type)
	{
		return -1;
	}

	internal unsafe static int STReadBarCodeFromFdTiff(void* hBarcode, int fd, sbyte*** bar_codes, sbyte*** bar_codes_type)
	{
		return -1;
	}

	internal unsafe static void _STCreateSplitFiles(void* hBarcode)
	{
	}

	internal unsafe static int STReadBarCodeFromJPEG(void* hBarcode, sbyte* file, sbyte*** bar_codes, sbyte*** bar_codes_type)
	{
		return -1;
	}

	internal unsafe static int STReadBarCodeFromPNG(void* hBarcode, sbyte* file, sbyte*** bar_codes, sbyte*** bar_codes_type)
	{
		return -1;
	}

	internal unsafe static int STReadBarCodeFromGIF(void* hBarcode, sbyte* file, sbyte*** bar_codes, sbyte*** bar_codes_type)
	{
		return -1;
	}

	/// <summary>
	/// Resets and frees the results, then several buffers. The one at 3396 is freed only when the
	/// flag at 3948 is zero. Next come the properties chain and the rundata list, whose nodes link
	/// at offset 12 and own a buffer at offset 0. hBarcode is freed last.
	/// </summary>
	internal unsafe static void STFreeBarCodeSession(void* hBarcode)
	{
		_st_init_results(hBarcode);
		_st_results_free(hBarcode);
		uint num = (uint)(*(int*)((byte*)hBarcode + 1404));
		if (num != 0u)
		{
			free((void*)num);
		}
		uint num2 = (uint)(*(int*)((byte*)hBarcode + 1408));
		if (num2 != 0u)
		{
			free((void*)num2);
		}
		uint num3 = (uint)(*(int*)((byte*)hBarcode + 1872));
		if (num3 != 0u)
		{
			free((void*)num3);
		}
		uint num4 = (uint)(*(int*)((byte*)hBarcode + 1876));
		if (num4 != 0u)
		{
			free((void*)num4);
		}
		if (*(ushort*)((byte*)hBarcode + 3948) == 0)
		{
			uint num5 = (uint)(*(int*)((byte*)hBarcode + 3396));
			if (num5 != 0u)
			{
				free((void*)num5);
			}
		}
		_st_free_properties(hBarcode);
		rundata* next = *(rundata**)((byte*)hBarcode + 1932);
		if (next != null)
		{
			do
			{
				rundata* next2 = *(rundata**)((byte*)next + 12);
				free((void*)*(int*)next);
				free((void*)next);
				next = next2;
			}
			while (next != null);
		}
		*(int*)((byte*)hBarcode + 1932) = 0;
		free(hBarcode);
	}

	/// <summary>
	/// Clears the byte at 3920 before duk. If that byte is nonzero afterwards, the byte at 3921 is
	/// incremented; otherwise it is reset, so it counts consecutive calls that leave the flag set.
	/// </summary>
	internal unsafe static int scanRowCountingRepeats(void* hBarcode, int nRow, ushort* scan_direction)
	{
		*(sbyte*)((byte*)hBarcode + 3920) = 0;
		int result = duk(hBarcode, nRow, scan_direction);
		if (*(byte*)((byte*)hBarcode + 3920) != 0)
		{
			*(sbyte*)((byte*)hBarcode + 3921) = (sbyte)(*(byte*)((byte*)hBarcode + 3921) + 1);
		}
		else
		{
			*(sbyte*)((byte*)hBarcode + 3921) = 0;
		}
		return result;
	}

	/// <summary>
	/// Widens the target with the span x1..x2 on row y: the smallest x1 with its y, the largest x2
	/// with its y, and the smallest and largest y each with the span midpoint. Comparisons are
	/// strict, so the first span to reach an extreme keeps it. Example: x1=10, x2=21 store the
	/// midpoint 15.
	/// </summary>
	internal unsafe static void updateTargetExtremes(void* hBarcode, datamatrixTarget* t, int x1, int x2, int y)
	{
		if (x1 < *(int*)((byte*)t + 76))
		{
			*(int*)((byte*)t + 76) = x1;
			*(int*)((byte*)t + 80) = y;
		}
		if (x2 > *(int*)((byte*)t + 60))
		{
			*(int*)((byte*)t + 60) = x2;
			*(int*)((byte*)t + 64) = y;
		}
		if (y < *(int*)((byte*)t + 56))
		{
			*(int*)((byte*)t + 52) = (x1 + x2) / 2;
			*(int*)((byte*)t + 56) = y;
		}
		if (y > *(int*)((byte*)t + 72))
		{
			*(int*)((byte*)t + 68) = (x1 + x2) / 2;
			*(int*)((byte*)t + 72) = y;
		}
	}

	/// <summary>
	/// Returns 0 for null; otherwise |field16 - field20| * |field0 - field4|, so 10, 30, 2, 7 give
	/// 20*5=100.
	/// </summary>
	internal unsafe static int targetAreaSize(void* hBarcode, targetArea* t)
	{
		if (t == null)
		{
			return 0;
		}
		return Math.Abs(*(int*)((byte*)t + 16) - *(int*)((byte*)t + 20)) * Math.Abs(*(int*)t - *(int*)((byte*)t + 4));
	}

	/// <summary>
	/// Direction 10 reduces noise in place, with the width taken as the stride at offset 12 times
	/// 8. Other directions rotate, reduce with the dimensions swapped and rotate back into a new
	/// buffer that replaces offset 20, so old pixel pointers become invalid.
	/// </summary>
	internal unsafe static void _STNoiseReductionA(void* hBarcode, tagBITMAP* pBitmap, ushort direction)
	{
		if (direction == 10)
		{
			_st_noise_reduction(hBarcode, (byte*)*(int*)((byte*)pBitmap + 20), (uint)(*(int*)((byte*)pBitmap + 12) << 3), (uint)(*(int*)((byte*)pBitmap + 8)));
		}
		else
		{
			byte* ptr = _st_rotate_image(hBarcode, (byte*)*(int*)((byte*)pBitmap + 20), *(int*)((byte*)pBitmap + 12) << 3, *(int*)((byte*)pBitmap + 8), 1);
			uint num;
			uint num2 = (uint)(*(int*)((byte*)pBitmap + 8));
			num = (uint)(*(int*)((byte*)pBitmap + 12) << 3);
			_st_noise_reduction(hBarcode, ptr, num2, num);
			free((void*)*(int*)((byte*)pBitmap + 20));
			*(int*)((byte*)pBitmap + 20) = (int)_st_rotate_image(hBarcode, ptr, (int)num2, (int)num, 0);
			free((void*)ptr);
		}
	}

	/// <summary>
	/// Frees five result buffers, then zeroes them and the count at 1392, so a repeated call frees
	/// nothing twice.
	/// </summary>
	internal unsafe static void _st_results_free(void* hBarcode)
	{
		uint num, num2, num3, num4;
		uint num5 = (uint)(*(int*)((byte*)hBarcode + 1396));
		if (num5 != 0u)
		{
			free((void*)num5);
		}
		num4 = (uint)(*(int*)((byte*)hBarcode + 1400));
		if (num4 != 0u)
		{
			free((void*)num4);
		}
		num3 = (uint)(*(int*)((byte*)hBarcode + 2064));
		if (num3 != 0u)
		{
			free((void*)num3);
		}
		num2 = (uint)(*(int*)((byte*)hBarcode + 2056));
		if (num2 != 0u)
		{
			free((void*)num2);
		}
		num = (uint)(*(int*)((byte*)hBarcode + 1864));
		if (num != 0u)
		{
			free((void*)num);
		}
		*(int*)((byte*)hBarcode + 1396) = 0;
		*(int*)((byte*)hBarcode + 1400) = 0;
		*(int*)((byte*)hBarcode + 2064) = 0;
		*(int*)((byte*)hBarcode + 2056) = 0;
		*(int*)((byte*)hBarcode + 1864) = 0;
		*(int*)((byte*)hBarcode + 1392) = 0;
	}

	/// <summary>
	/// Zeroes the same pointers and count without freeing, so the buffers are no longer reachable
	/// through the session.
	/// </summary>
	internal unsafe static void _st_results_null(void* hBarcode)
	{
		*(int*)((byte*)hBarcode + 1396) = 0;
		*(int*)((byte*)hBarcode + 1400) = 0;
		*(int*)((byte*)hBarcode + 2064) = 0;
		*(int*)((byte*)hBarcode + 2056) = 0;
		*(int*)((byte*)hBarcode + 1864) = 0;
		*(int*)((byte*)hBarcode + 1392) = 0;
	}

	/// <summary>
	/// Does nothing when the field at 3962 is nonzero. Otherwise it resets counters, records
	/// clock() at 3904, frees results, and recurses into 28-byte slots from 3976 whose word at
	/// offset 4 is nonzero.
	/// </summary>
	internal unsafe static void _st_init_results(void* hBarcode)
	{
		if (*(ushort*)((byte*)hBarcode + 3962) == 0)
		{
			// This reads the count at 1392 before _st_results_free zeroes it.
			_st_freeTmpResults(hBarcode, 0, *(int*)((byte*)hBarcode + 1392) - 1);
			*(int*)((byte*)hBarcode + 1380) = 0;
			*(int*)((byte*)hBarcode + 1384) = 0;
			*(int*)((byte*)hBarcode + 1412) = 0;
			*(int*)((byte*)hBarcode + 1416) = 0;
			*(int*)((byte*)hBarcode + 1868) = 0;
			*(int*)((byte*)hBarcode + 2060) = 0;
			*(int*)((byte*)hBarcode + 2068) = 0;
			*(int*)((byte*)hBarcode + 8) = 0;
			*(int*)((byte*)hBarcode + 2040) = -1;
			*(int*)((byte*)hBarcode + 2036) = -1;
			*(sbyte*)((byte*)hBarcode + 2080) = 0;
			*(int*)((byte*)hBarcode + 3904) = clock();
			*(ushort*)((byte*)hBarcode + 3908) = 0;
			*(ushort*)((byte*)hBarcode + 3910) = 0;
			*(sbyte*)((byte*)hBarcode + 4456) = 0;
			*(sbyte*)((byte*)hBarcode + 4457) = 0;
			*(sbyte*)((byte*)hBarcode + 1906) = 1;
			_st_results_free(hBarcode);
			byte* ptr = (byte*)hBarcode + 3976;
			uint num = 16u;
			do
			{
				if (*(int*)(ptr + 4) != 0)
				{
					uint num2 = (uint)(*(int*)ptr);
					if (num2 != 0u)
					{
						_st_init_results((void*)num2);
					}
				}
				ptr += 28;
				num -= 1u;
			}
			while (num > 0u);
		}
	}

	/// <summary>
	/// Falls back to dvi(hBarcode, 0) only when dvi(hBarcode, 1) returns 0.
	/// </summary>
	internal unsafe static void _st_best_bet(void* hBarcode)
	{
		if (dvi(hBarcode, 1) == 0)
		{
			dvi(hBarcode, 0);
		}
	}

	/// <summary>
	/// Returns 1 when shorter str1 occurs in str2, -1 when shorter str2 occurs in str1, and 0
	/// otherwise. Equal lengths, including identical strings, and empty strings also give 0.
	/// Example: "23" against "1234" fails at offset 0 and matches at 1.
	/// </summary>
	internal unsafe static int containsOther(byte* str1, byte* str2)
	{
		int num, num2;
		byte* ptr = str1;
		while (*(sbyte*)ptr != 0)
		{
			ptr++;
		}
		num2 = checked((int)((long)ptr - (long)str1));
		byte* ptr2 = str2;
		while (*(sbyte*)ptr2 != 0)
		{
			ptr2++;
		}
		num = checked((int)((long)ptr2 - (long)str2));
		if (num2 == num)
		{
			return 0;
		}
		if (num2 == 0 || num == 0)
		{
			return 0;
		}
		byte* ptr3;
		byte* cs;
		int num4;
		int num5;
		int result;
		if (num2 < num)
		{
			cs = str1;
			ptr3 = str2;
			num4 = num2;
			num5 = num;
			result = 1;
		}
		else
		{
			cs = str2;
			ptr3 = str1;
			num4 = num;
			num5 = num2;
			result = -1;
		}
		int num6 = 0;
		int num7 = num5 - num4;
		if (0 <= num7)
		{
			while (strncmp((sbyte*)(ptr3 + num6), (sbyte*)cs, checked((uint)num4)) != 0)
			{
				num6++;
				if (num6 > num7)
				{
					return 0;
				}
			}
			return result;
		}
		return 0;
	}

	/// <summary>
	/// Returns 1 when the shorter string aligns somewhere in the longer one with at most two
	/// mismatched characters. Example: "ABCD" against "XABXDY" at offset 1 has one mismatch. A
	/// shorter string of two characters or fewer always matches.
	/// </summary>
	internal unsafe static int fuzzyContains(void* hBarcode, sbyte* s1, sbyte* s2)
	{
		int num;
		int num2;
		sbyte* ptr;
		int num3;
		sbyte* ptr2;
		// If s1 is longer, the pointers are swapped and the lengths measured again, so s1 ends as
		// the shorter string.
		while (true)
		{
			ptr2 = s1;
			if (*s1 != 0)
			{
				do
				{
					ptr2++;
				}
				while (*ptr2 != 0);
			}
			num = checked((int)((long)ptr2 - (long)s1));
			ptr = s2;
			if (*s2 != 0)
			{
				do
				{
					ptr++;
				}
				while (*ptr != 0);
			}
			num3 = checked((int)((long)ptr - (long)s2));
			if (num <= num3)
			{
				break;
			}
			// Swap s1 and s2 using temporary variable
			sbyte* tmp = s1;
			s1 = s2;
			s2 = tmp;
		}
		num2 = 0;
		int num4 = num3 - num;
		while (num2 <= num4)
		{
			int num5 = 0;
			int num6 = 0;
			while (num6 < num)
			{
				if (s2[num6 + num2] != s1[num6])
				{
					num5++;
				}
				num6++;
			}
			if (num5 <= 2)
			{
				return 1;
			}
			num2++;
		}
		return 0;
	}

	internal unsafe static int matchesPattern(void* hBarcode, sbyte* barcode, sbyte* pattern)
	{
		// Passes the pattern first and returns regex_check's result unchanged.
		return regex_check(pattern, barcode);
	}

	internal unsafe static int _st_add_bar_code(void* hBarcode, sbyte* barcode, sbyte* type, int nRow, uint nStart, uint nEnd)
	{
		// Uses nRow as both start and end row, with 0 as the final argument.
		return _st_add_bar_codex(hBarcode, barcode, type, nRow, nRow, nStart, nEnd, 0);
	}
}
