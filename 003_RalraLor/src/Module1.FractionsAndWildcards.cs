using System;

internal partial class Module1
{

	internal static unsafe void UnionRect(void* hBarcode, BARCODE_RECT* rect1, BARCODE_RECT* rect2)
	{
		int num2 = *(int*)rect2;
		if (num2 < *(int*)rect1) {
			*(int*)rect1 = num2;
		}
		int num4 = *(int*)((byte*)rect2 + 8);
		if (num4 < *(int*)rect1) {
			*(int*)rect1 = num4;
		}
		int num6 = *(int*)rect2;
		if (num6 > *(int*)((byte*)rect1 + 8)) {
			*(int*)((byte*)rect1 + 8) = num6;
		}
		int num8 = *(int*)((byte*)rect2 + 8);
		if (num8 > *(int*)((byte*)rect1 + 8)) {
			*(int*)((byte*)rect1 + 8) = num8;
		}
		int num10 = *(int*)((byte*)rect2 + 4);
		if (num10 < *(int*)((byte*)rect1 + 4)) {
			*(int*)((byte*)rect1 + 4) = num10;
		}
		int num12 = *(int*)((byte*)rect2 + 12);
		if (num12 < *(int*)((byte*)rect1 + 4)) {
			*(int*)((byte*)rect1 + 4) = num12;
		}
		int num14 = *(int*)((byte*)rect2 + 4);
		if (num14 > *(int*)((byte*)rect1 + 12)) {
			*(int*)((byte*)rect1 + 12) = num14;
		}
		int num16 = *(int*)((byte*)rect2 + 12);
		if (num16 > *(int*)((byte*)rect1 + 12)) {
			*(int*)((byte*)rect1 + 12) = num16;
		}
	}
	internal static unsafe int _st_add_2d_bar_code(void* hBarcode, sbyte* barcode, sbyte* type, BARCODE_RECT rect, int nRow)
	{
		return _st_add_2d_bar_codex(hBarcode, barcode, type, rect, nRow, 0, 100);
	}

	internal static int IntMin(int a, int b)
	{
		if (a < b) {
			return a;
		}
		return b;
	}

	internal static int IntMax(int a, int b)
	{
		if (a > b) {
			return a;
		}
		return b;
	}
	internal static unsafe int _st_rectcmp_overlap(BARCODE_RECT* pRect1, BARCODE_RECT* pRect2, int* pcnt1, int* pcnt2)
	{
		int bottom1 = *(int*)((byte*)pRect1 + 12);
		int top2 = *(int*)((byte*)pRect2 + 4);
		if (bottom1 < top2) {
			return 0;
		}
		int top1 = *(int*)((byte*)pRect1 + 4);
		int bottom2 = *(int*)((byte*)pRect2 + 12);
		if (top1 > bottom2) {
			return 0;
		}
		int right1 = *(int*)((byte*)pRect1 + 8);
		int left2 = *(int*)pRect2;
		if (right1 < left2) {
			return 0;
		}
		int left1 = *(int*)pRect1;
		int right2 = *(int*)((byte*)pRect2 + 8);
		if (left1 > right2) {
			return 0;
		}
		int num11 = IntMin(bottom1, bottom2) - IntMax(top1, top2);
		int num10 = IntMin(right1, right2) - IntMax(left1, left2);
		if ((num10 != 0) && (num11 != 0)) {
			int value = Math.Abs(num10 * num11);
			int num12 = (right1 - left1) * (bottom1 - top1);
			int num13 = (right2 - left2) * (bottom2 - top2);
			if ((num12 != 0) && (num13 != 0)) {
				int num14 = value * 100;
				*pcnt1 = num14 / num12;
				*pcnt2 = num14 / num13;
				return 1;
			}
		}
		*pcnt1 = 0;
		*pcnt2 = 0;
		return 1;
	}

	internal static unsafe int MatchWildcard(byte* str_a, byte* str_b)
	{
		byte* ptr;
		ptr = str_a;
		if (((*ptr) != 0))
		{
			do
				ptr++;
			while ((*ptr != 0));
		}
		int num = (int)(ptr - str_a);
		ptr = str_b;
		if (((*ptr) != 0))
		{
			do
				ptr++;
			while ((*ptr != 0));
		}
		if ((num != (int)(ptr - str_b)))
		{
			return 0;
		}
		int num2 = 0;
		byte* ptr2 = str_b;
		long num3 = (long)((str_a - str_b));
		byte* ptr3;
		while (true)
		{
			ptr3 = str_a;
			if (((*ptr3) != 0))
			{
				do
					ptr3++;
				while ((*ptr3 != 0));
			}
			if ((num2 >= ( ptr3 - str_a)))
			{
				break;
			}
			byte num4 = ((*(ptr2 + num3)));
			byte num5 = (*ptr2);
			if ((num4 != num5))
			{
				if (!((num4 == 129)) && !((num5 == 129)))
				{
					return 0;
				}
			}
			num2 = (num2 + 1);
			ptr2++;
		}
		return 1;
	}

	internal static unsafe void FillWildcards(void* hBarcode, ushort index, byte* str_a, byte* str_b)
	{
		byte* ptr;
		int num = 0;
		ptr = str_a;
		long num2 = (long)((str_b - str_a));
		byte* ptr2;
		int num3;
		while (true)
		{
			ptr2 = str_a;
			if (((*ptr2) != 0))
			{
				do
					ptr2++;
				while ((*ptr2 != 0));
			}
			num3 = (int)(ptr2 - str_a);
			if ((num >= num3))
			{
				break;
			}
			if (((*ptr) == 129))
			{
				byte num4 = ((*(ptr + num2)));
				if ((num4 != 129))
				{
					(*ptr) = num4;
				}
			}
			num = (num + 1);
			ptr++;
		}
	}
	internal static unsafe int _st_check_trial_license(void* hBarcode)
	{
		return 0;
	}
	internal static unsafe ushort _STAssessPhotoMetric(void* hBarcode, tagBITMAP* pBitmap, ushort bOneIsBlack)
	{
		uint num3;
		if (((*(ushort*)((byte*)pBitmap + 18)) > 1))
		{
			return bOneIsBlack;
		}
		byte* ptr = ((byte*)(*(int*)((byte*)pBitmap + 20)));
		uint num2 = (uint)(((*(int*)((byte*)pBitmap + 12)) * (*(int*)((byte*)pBitmap + 8))));
		uint num = 0;
		num3 = 0;
		if (0 < num2)
		{
			uint result = num2;
			do
			{
				byte num4 = (*ptr);
				if ((num4 != 255))
				{
					if ((num4 == 0))
					{
						num = (uint)(num + 1);
					}
				}
				else
				{
					num3 = (uint)(num3 + 1);
				}
				ptr++;
				result = (uint)(result - 1);
			}
			while (result > 0);
		}
		if ((num * 100 / num2 > 70))
		{
			return 0;
		}
		if ((num3 * 100 / num2 > 70))
		{
			return 1;
		}
		return (ushort)(bOneIsBlack & 1);
	}

	internal static unsafe void _STFixPhotoMetric(void* hBarcode, tagBITMAP* pBitmap)
	{
		if (((*(ushort*)((byte*)pBitmap + 18)) <= 1))
		{
			byte* ptr = ((byte*)(*(int*)((byte*)pBitmap + 20)));
			uint num = (uint)(((*(int*)((byte*)pBitmap + 12)) * (*(int*)((byte*)pBitmap + 8))));
			if (0 < num)
			{
				uint result = 0;
				while (true)
				{
					ptr[0] = ((byte)~ptr[0]);
					ptr++;
					result = (uint)(result + 1);
					if (!(result < num))
					{
						break;
					}
				}
			}
		}
	}

	internal static unsafe void FreeColumnData(tagpdf417Column* pColumnData, int n)
	{
		if (n > 0)
		{
			tagpdf417Column* ptr = pColumnData;
			int num = n;
			do
			{
				if (((*(int*)ptr) != 0))
				{
					free((void*)(*(int*)((byte*)ptr + 12)));
				}
				ptr = (tagpdf417Column*)((byte*)ptr + 16);
				num = num - 1;
			}
			while (num > 0);
		}
		free(pColumnData);
	}

	internal static unsafe int AddColumnValue(void* hBarcode, tagpdf417Barcode* pdf, tagpdf417Column* pColumnData, int nColumn, int value, int K, int row, int pos)
	{
		if (((value < 0)))
		{
			return 0;
		}
		tagpdf417Column* ptr = (tagpdf417Column*)((byte*)pColumnData + nColumn * 16);
		int num2 = (*(int*)ptr);
		if (((num2 == 0)))
		{
			(*(int*)ptr) = 1;
			(*(int*)((byte*)ptr + 4)) = 10;
			(*(int*)((byte*)ptr + 12)) = (int)malloc(280u);
		}
		else
		{
			uint num3 = (uint)(*(int*)((byte*)ptr + 4));
			if (num2 < (int)num3)
			{
				(*(int*)ptr) = num2 + 1;
			}
			else
			{
				(*(int*)ptr) = num2 + 1;
				uint num4 = (num3 + 10u) * 28u;
				void* ptr2 = (void*)(*(int*)((byte*)ptr + 12));
				(*(int*)((byte*)ptr + 12)) = (int)realloc(ptr2, num4);
				(*(int*)((byte*)ptr + 4)) = (*(int*)((byte*)ptr + 4)) + 10;
			}
		}
		int num5 = (*(int*)((byte*)ptr + 12));
		if (num5 == 0)
		{
			return -1;
		}
		byte* ptr3 = (byte*)num5 + (*(int*)ptr) * 28 - 28;
		*(int*)ptr3 = row;
		*(int*)(ptr3 + 8) = -1;
		*(int*)(ptr3 + 12) = value;
		*(int*)(ptr3 + 16) = K;
		*(int*)(ptr3 + 4) = pos;
		*(int*)(ptr3 + 24) = (*(int*)((byte*)pdf + 188));
		if ((((*(int*)((byte*)pdf + 76)) == 0)) && ((nColumn == 0)) && ((K == 6)))
		{
			int num8 = value - value / 30 * 30 + 3;
			*(int*)((byte*)pdf + 368) = num8;
			if (((*(int*)((byte*)pdf + 72)) != 0))
			{
				*(int*)((byte*)pdf + 368) = num8 - 1;
			}
		}
		return 0;
	}

	internal static unsafe void SetColumnWidth(void* hBarcode, tagpdf417Barcode* pdf, tagpdf417Column* pColumnData, int nColumn, ushort* runs, int index, int micro)
	{
		int num = 0;
		int num2 = 8;
		int* ptr = (int*)((byte*)pColumnData + nColumn * 16 + 8);
		if (((*ptr) == 0))
		{
			if (((micro != 0)))
			{
				num2 = 6;
			}
			int num3 = 0;
			int num7 = 0;
			int num8 = 0;
			if ((2 <= num2))
			{
				ushort* ptr2 = runs + index;
				uint num9 = (uint)(((num2 - 2 >> 1) + 1));
				num3 = (int)num9 << 1;
				while (true)
				{
					num8 = ptr2[0] + num8;
					num7 = ptr2[1] + num7;
					ptr2 += 2;
					uint num10 = (uint)(num9 - 1);
					num9 = num10;
					if (num10 <= 0)
					{
						break;
					}
				}
			}
			if ((num3 < num2))
			{
				num = runs[num3 + index];
			}
			(*ptr) = num7 + num8 + num;
		}
	}

	internal static unsafe void CopyFraction(tagFraction* a, tagFraction* b)
	{
		*(int*)a = *(int*)b;
		*(int*)((byte*)a + 4) = *(int*)((byte*)b + 4);
	}
	internal static unsafe void MultiplyFraction(tagFraction* a, tagFraction* b)
	{
		*(int*)a = *(int*)a * *(int*)b;
		*(int*)((byte*)a + 4) = *(int*)((byte*)b + 4) * *(int*)((byte*)a + 4);
		*(int*)a = *(int*)a % 929;
		*(int*)((byte*)a + 4) = *(int*)((byte*)a + 4) % 929;
	}

	internal static unsafe void DivideFraction(tagFraction* a, tagFraction* b)
	{
		*(int*)a = *(int*)((byte*)b + 4) * *(int*)a;
		*(int*)((byte*)a + 4) = *(int*)((byte*)a + 4) * *(int*)b;
		*(int*)a = *(int*)a % 929;
		*(int*)((byte*)a + 4) = *(int*)((byte*)a + 4) % 929;
	}

	internal static unsafe void SubtractProductFraction(tagFraction* a, tagFraction* b, tagFraction* c)
	{
		int num = *(int*)((byte*)a + 4);
		*(int*)a = *(int*)a * *(int*)((byte*)c + 4) * *(int*)((byte*)b + 4) - *(int*)b * num * *(int*)c;
		*(int*)((byte*)a + 4) = *(int*)((byte*)c + 4) * num * *(int*)((byte*)b + 4);
		*(int*)a = *(int*)a % 929;
		*(int*)((byte*)a + 4) = *(int*)((byte*)a + 4) % 929;
	}

	internal static unsafe void AddFraction(tagFraction* a, tagFraction* b)
	{
		int num = *(int*)((byte*)a + 4);
		*(int*)a = num * *(int*)b + *(int*)a * *(int*)((byte*)b + 4);
		*(int*)((byte*)a + 4) = num * *(int*)((byte*)b + 4);
		*(int*)a = *(int*)a % 929;
		*(int*)((byte*)a + 4) = *(int*)((byte*)a + 4) % 929;
	}

	internal static unsafe void SetFraction(tagFraction* a, int t, int b)
	{
		*(int*)a = t;
		*(int*)((byte*)a + 4) = b;
	}

	internal static unsafe void ModFraction(tagFraction* a)
	{
		*(int*)a = *(int*)a % 929;
		*(int*)((byte*)a + 4) = *(int*)((byte*)a + 4) % 929;
	}
	internal static int GetRowNumber(int value, int K)
	{
		return value / 30 * 3 + K / 3;
	}

	internal static unsafe int GetMicroEccCount(tagpdf417Barcode* pdf)
	{
		int value = (*(int*)((byte*)pdf + 4));
		switch (value)
		{
			case 1:
				switch ((*(int*)((byte*)pdf + 12)) - 11)
				{
					case 0:
					case 3:
					case 6:
						return 7;
					case 9:
					case 13:
					case 17:
						return 8;
				}
				break;
			case 2:
				switch ((*(int*)((byte*)pdf + 12)) - 8)
				{
					case 0:
						return 8;
					case 3:
					case 6:
						return 9;
					case 9:
						return 10;
					case 12:
						return 11;
					case 15:
						return 13;
					case 18:
						return 15;
				}
				break;
			case 3:
				switch ((*(int*)((byte*)pdf + 12)) - 6)
				{
					case 0:
						return 12;
					case 2:
						return 14;
					case 4:
						return 16;
					case 6:
						return 18;
					case 9:
						return 21;
					case 14:
						return 26;
					case 20:
						return 32;
					case 26:
						return 38;
					case 32:
						return 44;
					case 38:
						return 50;
				}
				break;
			case 4:
				switch ((*(int*)((byte*)pdf + 12)) - 3)
				{
					case 0:
						return 4;
					case 1:
						return 8;
					case 3:
						return 12;
					case 5:
						return 14;
					case 7:
						return 16;
					case 9:
						return 18;
					case 12:
						return 21;
					case 17:
						return 26;
					case 23:
						return 32;
					case 29:
						return 38;
					case 35:
						return 44;
					case 41:
						return 50;
				}
				break;
		}
		return -1;
	}
	internal static int IsInRange(int x, int l, int h)
	{
		if (((x < 0)))
		{
			return 1;
		}
		if ((h > l))
		{
			int result;
			if ((((x >= l)) & ((x <= h))))
			{
				result = 1;
			}
			else
			{
				result = 0;
			}
			return result;
		}
		int result2;
		if ((((x <= h)) | ((x >= l))))
		{
			result2 = 1;
		}
		else
		{
			result2 = 0;
		}
		return result2;
	}

	internal static unsafe int _st_pdf417_cluster(int K, int* s)
	{
		switch (K)
		{
			case 0:
				int result7 = dxx(s);
				return result7;
			case 3:
				int result8 = dxy(s);
				return result8;
			case 6:
				int result9 = dxz(s);
				return result9;
			default:
				return -1;
		}
	}
}
