internal partial class Module1 {
    /// <summary>
    /// Writes one bit slot into the row-major nrow by ncol grid as chr*10+bit, so a reader recovers
    /// the codeword as value/10 and the bit (1 to 8) as value%10. A negative row or column is
    /// wrapped to the opposite edge and shifts the other coordinate. For example, with nrow 10 a
    /// row of -1 becomes 9 and the column moves by 4 - 14%8 = -2. The row is wrapped before the
    /// column, so a wrap of the row can push the column negative and trigger the second wrap.
    /// </summary>
    internal static unsafe void ebn(int* array, int nrow, int ncol, int row, int col, int chr, int bit) {
        if(row < 0) {
            row += nrow;
            col += 4 - (nrow + 4) % 8;
        }
        if(col < 0) {
            col += ncol;
            row += 4 - (ncol + 4) % 8;
        }
        array[row * ncol + col] = chr * 10 + bit;
    }
    /// <summary>
    /// Places the eight bits of codeword chr in the standard Data Matrix shape whose bit 8 sits at
    /// (row, col): bits 1-2 two rows up, bits 3-5 one row up, and bits 6-8 on the row itself. Any
    /// offset that goes past the top or left edge is wrapped by ebn.
    /// </summary>
    internal static unsafe void ebo(int* array, int nrow, int ncol, int row, int col, int chr) {
        ebn(array, nrow, ncol, row - 2, col - 2, chr, 1);
        ebn(array, nrow, ncol, row - 2, col - 1, chr, 2);
        ebn(array, nrow, ncol, row - 1, col - 2, chr, 3);
        ebn(array, nrow, ncol, row - 1, col - 1, chr, 4);
        ebn(array, nrow, ncol, row - 1, col, chr, 5);
        ebn(array, nrow, ncol, row, col - 2, chr, 6);
        ebn(array, nrow, ncol, row, col - 1, chr, 7);
        ebn(array, nrow, ncol, row, col, chr, 8);
    }
    /// <summary>
    /// This and the next three methods are fixed corner patterns that ignore row and col. Each puts
    /// bits 1 to 3 on the bottom row or left column and bits 4 to 8 near the top-right corner, at
    /// absolute positions.
    /// </summary>
    internal static unsafe void ebp(int* array, int nrow, int ncol, int chr) {
        ebn(array, nrow, ncol, nrow - 1, 0, chr, 1);
        ebn(array, nrow, ncol, nrow - 1, 1, chr, 2);
        ebn(array, nrow, ncol, nrow - 1, 2, chr, 3);
        ebn(array, nrow, ncol, 0, ncol - 2, chr, 4);
        ebn(array, nrow, ncol, 0, ncol - 1, chr, 5);
        ebn(array, nrow, ncol, 1, ncol - 1, chr, 6);
        ebn(array, nrow, ncol, 2, ncol - 1, chr, 7);
        ebn(array, nrow, ncol, 3, ncol - 1, chr, 8);
    }
    /// <summary>
    /// Differs from ebq's neighbour pattern by taking four cells along the top row and only one
    /// below it, instead of two on top and three down the last column.
    /// </summary>
    internal static unsafe void ebq(int* array, int nrow, int ncol, int chr) {
        ebn(array, nrow, ncol, nrow - 3, 0, chr, 1);
        ebn(array, nrow, ncol, nrow - 2, 0, chr, 2);
        ebn(array, nrow, ncol, nrow - 1, 0, chr, 3);
        ebn(array, nrow, ncol, 0, ncol - 4, chr, 4);
        ebn(array, nrow, ncol, 0, ncol - 3, chr, 5);
        ebn(array, nrow, ncol, 0, ncol - 2, chr, 6);
        ebn(array, nrow, ncol, 0, ncol - 1, chr, 7);
        ebn(array, nrow, ncol, 1, ncol - 1, chr, 8);
    }
    internal static unsafe void ebr(int* array, int nrow, int ncol, int chr) {
        ebn(array, nrow, ncol, nrow - 3, 0, chr, 1);
        ebn(array, nrow, ncol, nrow - 2, 0, chr, 2);
        ebn(array, nrow, ncol, nrow - 1, 0, chr, 3);
        ebn(array, nrow, ncol, 0, ncol - 2, chr, 4);
        ebn(array, nrow, ncol, 0, ncol - 1, chr, 5);
        ebn(array, nrow, ncol, 1, ncol - 1, chr, 6);
        ebn(array, nrow, ncol, 2, ncol - 1, chr, 7);
        ebn(array, nrow, ncol, 3, ncol - 1, chr, 8);
    }
    /// <summary>
    /// Uses both bottom corners for bits 1 and 2, then a 2 by 3 block in the top-right corner for
    /// bits 4 to 8.
    /// </summary>
    internal static unsafe void ebs(int* array, int nrow, int ncol, int chr) {
        ebn(array, nrow, ncol, nrow - 1, 0, chr, 1);
        ebn(array, nrow, ncol, nrow - 1, ncol - 1, chr, 2);
        ebn(array, nrow, ncol, 0, ncol - 3, chr, 3);
        ebn(array, nrow, ncol, 0, ncol - 2, chr, 4);
        ebn(array, nrow, ncol, 0, ncol - 1, chr, 5);
        ebn(array, nrow, ncol, 1, ncol - 3, chr, 6);
        ebn(array, nrow, ncol, 1, ncol - 2, chr, 7);
        ebn(array, nrow, ncol, 1, ncol - 1, chr, 8);
    }
    /// <summary>
    /// Returns 1 when the longest run is at most 20 times the shortest, using integer division: 41
    /// and 2 give 20 and pass, while 42 and 2 give 21 and fail. An empty list gives 0.
    /// </summary>
    internal static unsafe int ebt(ushort* runs, int count) {
        if(count == 0) {
            return 0;
        }
        int longest = runs[0];
        int shortest = longest;
        for(int i = 1; i < count; i++) {
            ushort run = runs[i];
            if(run < shortest) {
                shortest = run;
            }
            if(run > longest) {
                longest = run;
            }
        }
        return longest / shortest <= 20 ? 1 : 0;
    }
    /// <summary>
    /// Computes the binomial coefficient n choose r without building full factorials. It multiplies
    /// by the factors from n down to the larger of r and n-r plus one, and divides by 1, 2, … up to
    /// the smaller one as it goes. For ebv(5,2), smaller is 2 and larger is 3: 5/1 = 5, then 20/2 =
    /// 10. Each division is exact because the running product of k consecutive integers is
    /// divisible by k!.
    /// </summary>
    internal static int ebv(int n, int r) {
        int smaller;
        int larger;
        int rest = n - r;
        if(rest > r) {
            smaller = r;
            larger = rest;
        } else {
            smaller = rest;
            larger = r;
        }
        int value = 1;
        int divisor = 1;
        for(int factor = n; factor > larger; factor--) {
            value = factor * value;
            if(divisor <= smaller) {
                value = value / divisor;
                divisor++;
            }
        }
        for(; divisor <= smaller; divisor++) {
            value = value / divisor;
        }
        return value;
    }
    /// <summary>
    /// Turns a set of element widths into the combinatorial value used by GS1 DataBar. For every
    /// element except the last, it counts the width patterns that a narrower width at that position
    /// would allow. These counts come from ebv. They leave out patterns with an element wider than
    /// maxWidth, and also those with no narrow element when noNarrow is 0.
    /// </summary>
    internal static unsafe int ebw(int* widths, int elements, int maxWidth, int noNarrow) {
        int total = 0;
        for(int i = 0; i < elements; i++) {
            total += widths[i];
        }
        int value = 0;
        int narrowMask = 0;
        for(int bar = 0; bar < elements - 1; bar++) {
            int elementWidth = 1;
            // The bit for this element stays set only while its width is still 1. narrowMask is
            // zero once every element so far is wider than one.
            narrowMask |= 1 << bar;
            for(; elementWidth < widths[bar]; elementWidth++, narrowMask &= ~(1 << bar)) {
                int remaining = elements - bar - 1;
                int subValue = ebv(total - elementWidth - 1, remaining - 1);
                // When no element so far is narrow, the remaining elements must hold a width of 1.
                // Patterns without one are subtracted here.
                if(noNarrow == 0 && narrowMask == 0 && total - elementWidth - remaining >= remaining) {
                    subValue -= ebv(total - elementWidth - remaining - 1, remaining - 1);
                }
                // Subtracts the patterns in which one of the remaining elements would exceed
                // maxWidth, counted once for each position that element could take.
                if(remaining > 1) {
                    int lessValue = 0;
                    for(int widest = total - elementWidth - remaining + 1; widest > maxWidth; widest--) {
                        lessValue += ebv(total - elementWidth - widest - 1, remaining - 2);
                    }
                    subValue -= remaining * lessValue;
                } else if(total - elementWidth > maxWidth) {
                    subValue--;
                }
                value += subValue;
            }
            // The rest of the loop works on the width still left for the elements to the right.
            total -= elementWidth;
        }
        return value;
    }
    /// <summary>
    /// Rebuilds element widths from edge distances, where eDist[i] is widths[i] + widths[i+1]. It
    /// starts with a first width of 1 and alternates the subtraction. It tracks the smallest
    /// odd-index width, including the last width, which takes whatever is left of n. When that
    /// smallest width is above 1, widths shift between even and odd slots so that it becomes
    /// exactly 1, and each pair sum stays unchanged.
    /// </summary>
    internal static unsafe void ebx(int* eDist, int* widths, int n, int K) {
        int minWidth = 10;
        widths[0] = 1;
        int sum = 1;
        int last = K * 2 - 2;
        for(int i = 1; i < last; i += 2) {
            widths[i] = eDist[i - 1] - widths[i - 1];
            widths[i + 1] = eDist[i] - widths[i];
            sum += widths[i] + widths[i + 1];
            if(widths[i] < minWidth) {
                minWidth = widths[i];
            }
        }
        int lastWidth = n - sum;
        widths[K * 2 - 1] = lastWidth;
        if(lastWidth < minWidth) {
            minWidth = lastWidth;
        }
        if(minWidth > 1) {
            for(int i = 0; i < K * 2; i += 2) {
                widths[i] += minWidth - 1;
                widths[i + 1] += 1 - minWidth;
            }
        }
    }
    /// <summary>
    /// Does the same reconstruction but seeds the first width with 8 and tracks the smallest
    /// even-index width, with the seed itself as the starting minimum. The shift then brings the
    /// narrowest even element down to 1. The last (odd) width is not checked.
    /// </summary>
    internal static unsafe void eby(int* eDist, int* widths, int n, int k) {
        int minWidth = 8;
        widths[0] = 8;
        int sum = 8;
        int last = k * 2 - 2;
        for(int i = 1; i < last; i += 2) {
            widths[i] = eDist[i - 1] - widths[i - 1];
            widths[i + 1] = eDist[i] - widths[i];
            sum += widths[i] + widths[i + 1];
            if(widths[i + 1] < minWidth) {
                minWidth = widths[i + 1];
            }
        }
        widths[k * 2 - 1] = n - sum;
        if(minWidth > 1) {
            for(int i = 0; i < k * 2; i += 2) {
                widths[i] += 1 - minWidth;
                widths[i + 1] += minWidth - 1;
            }
        }
    }
    /// <summary>
    /// Accepts when runs 0 and 1 together make up about 79% to 89% of runs 0 to 3. For example,
    /// 4,4,1,1 gives 8/10 = 0.8 and is accepted.
    /// </summary>
    internal static unsafe int ebz(void* hBarcode, ushort* runs) {
        int pair = runs[1] + runs[0];
        double ratio = pair / (double)(runs[2] + pair + runs[3]);
        return 0.7916666666666666 <= ratio && ratio <= 0.8928571428571429 ? 1 : 0;
    }
    /// <summary>
    /// Builds a weighted sum of eight widths for character cIndex and stores it in the slot at 24 +
    /// cIndex*4. The first weight is 4 to the power cIndex-1, and each later weight is the previous
    /// one times 3 mod 79.
    /// </summary>
    internal static unsafe void ecb(void* hBarcode, tagRSS14Barcode* pBarcode, int* e, int cIndex) {
        int weight = 1;
        for(int i = 1; i < cIndex; i++) {
            weight = weight << 2;
        }
        int value = e[0] * weight;
        for(int i = 1; i < 8; i++) {
            weight = weight * 3 % 79;
            value = e[i] * weight + value;
        }
        *(int*)((byte*)pBarcode + 24 + cIndex * 4) = value;
    }
    /// <summary>
    /// Adds the four character values from slots 1 to 4 mod 79, then skips the results 8 and 72 by
    /// bumping the value upward. It splits the result into base-9 digits and compares them with the
    /// two stored values at offsets 16 and 20. For example, a sum of 100 gives 21, then 22, so left
    /// is 2 and right is 4.
    /// </summary>
    internal static unsafe int ecd(void* hBarcode, tagRSS14Barcode* pBarcode) {
        int checksum = *(int*)((byte*)pBarcode + 28) + *(int*)((byte*)pBarcode + 32) + *(int*)((byte*)pBarcode + 36) + *(int*)((byte*)pBarcode + 40);
        checksum = checksum % 79;
        if(checksum >= 8) {
            checksum++;
        }
        if(checksum >= 72) {
            checksum++;
        }
        int left = checksum / 9;
        return *(int*)((byte*)pBarcode + 16) == left && *(int*)((byte*)pBarcode + 20) == checksum - left * 9 ? 1 : 0;
    }
    /// <summary>
    /// Appends a mod-10 check digit after thirteen ASCII digits and terminates the string. Even
    /// positions are weighted 3 and odd positions 1. When the sum is a multiple of 10, check
    /// becomes 10 and check%10 writes '0'.
    /// </summary>
    internal static unsafe void ece(void* hBarcode, tagRSS14Barcode* pBarcode) {
        int sum = 0;
        for(int i = 0; i < 13; i++) {
            int digit = *((sbyte*)pBarcode + 44 + i) - 48;
            sum += (i & 1) != 0 ? digit : digit * 3;
        }
        int check = (sum / 10 + 1) * 10 - sum;
        *((sbyte*)pBarcode + 57) = (sbyte)(check % 10 + 48);
        *((sbyte*)pBarcode + 58) = 0;
    }
    /// <summary>
    /// The weights start at 1 for character 1 and at 20 otherwise. They are multiplied by 3 mod 89
    /// after each of the fourteen widths.
    /// </summary>
    internal static unsafe void eci(void* hBarcode, tagRSSLimitedBarcode* pBarcode, int* e, int cIndex) {
        int weight = cIndex != 1 ? 20 : 1;
        int value = 0;
        for(int i = 0; i < 14; i++) {
            value = e[i] * weight + value;
            weight = weight * 3 % 89;
        }
        *(int*)((byte*)pBarcode + 12 + cIndex * 4) = value;
    }
    /// <summary>
    /// Checks that at least 45 runs remain after index. It then requires the middle 14-run group to
    /// be between about 18/27.5 and 18/24.5 times both the first and the last group, with
    /// truncation. For example, a first sum of 30 allows a middle sum from 19 to 22.
    /// </summary>
    internal static unsafe int eck(void* hBarcode, int iRow, uint iPos, ushort* runs, uint index, uint length, uint quiet_size, uint bar_count) {
        if(length - index < 45) {
            return 0;
        }
        ushort* start = runs + index;
        int firstSum = 0;
        int middleSum = 0;
        int lastSum = 0;
        for(int i = 0; i < 14; i++) {
            firstSum += start[1 + i];
            middleSum += start[15 + i];
            lastSum += start[29 + i];
        }
        double firstScaled = firstSum * 18;
        if((int)(firstScaled / 27.5) > middleSum) {
            return 0;
        }
        if((int)(firstScaled / 24.5) < middleSum) {
            return 0;
        }
        double lastScaled = lastSum * 18;
        if((int)(lastScaled / 27.5) > middleSum) {
            return 0;
        }
        return (int)(lastScaled / 24.5) >= middleSum ? 1 : 0;
    }
    /// <summary>
    /// Uses the same mod-10 check digit as ece, over a different digit field.
    /// </summary>
    internal static unsafe void ecl(void* hBarcode, tagRSSLimitedBarcode* pBarcode) {
        int sum = 0;
        for(int i = 0; i < 13; i++) {
            int digit = *((sbyte*)pBarcode + 24 + i) - 48;
            sum += (i & 1) != 0 ? digit : digit * 3;
        }
        int check = (sum / 10 + 1) * 10 - sum;
        *((sbyte*)pBarcode + 37) = (sbyte)(check % 10 + 48);
        *((sbyte*)pBarcode + 38) = 0;
    }
    /// <summary>
    /// dir sets the stride, so the pattern is read forward or backward from runs[0]. It accepts
    /// when the first two runs make up between 95/120 and 125/140 of the four. For example, 4,4,1,1
    /// gives 960 ≥ 950 and 1120 ≤ 1250, so it is accepted.
    /// </summary>
    internal static unsafe int ecr(void* hBarcode, ushort* runs, int dir) {
        ushort second = runs[dir];
        ushort first = runs[0];
        int pair = first + second;
        int total = runs[dir * 3] + runs[dir * 2] + first + second;
        if(pair * 120 < total * 95) {
            return 0;
        }
        return pair * 140 <= total * 125 ? 1 : 0;
    }
    /// <summary>
    /// Reads one bit of the data stream, which is packed as 12-bit words. Bit b lives in word
    /// b/12+1 and is read most-significant first, so bit 13 tests mask 1024 of word 2. A word index
    /// equal to the stored count yields 0. Going beyond it also sets the flag at offset 764.
    /// </summary>
    internal static unsafe int ect(void* hBarcode, tagRSSExpandedBarcode* pBarcode, int bit) {
        int word = bit / 12;
        int symbol = word + 1;
        int count = *(int*)((byte*)pBarcode + 652);
        if(symbol == count) {
            return 0;
        }
        if(symbol > count) {
            *(int*)((byte*)pBarcode + 764) = 1;
            return 0;
        }
        int value = *(int*)((byte*)pBarcode + 324 + symbol * 4);
        int position = bit - word * 12;
        return (2048 >> position & value) != 0 ? 1 : 0;
    }
    /// <summary>
    /// Reads length bits starting at offset into an integer, first bit highest.
    /// </summary>
    internal static unsafe int ecu(void* hBarcode, tagRSSExpandedBarcode* pBarcode, int offset, int length) {
        int value = 0;
        for(int bit = offset; bit < offset + length; bit++) {
            value = value * 2 + ect(hBarcode, pBarcode, bit);
        }
        return value;
    }
    /// <summary>
    /// The weight 3 falls on even absolute indices, not on even positions relative to offset. The
    /// result is 0 for a multiple of 10, otherwise the amount up to the next multiple of 10. For
    /// example, a sum of 23 gives 20 - 23 + 10 = 7.
    /// </summary>
    internal static unsafe int ecv(void* hBarcode, tagRSSExpandedBarcode* pBarcode, int offset, int count) {
        int sum = 0;
        for(int i = offset; i < offset + count; i++) {
            int digit = *((sbyte*)pBarcode + 660 + i) - 48;
            sum += i % 2 == 0 ? digit * 3 : digit;
        }
        int rounded = sum / 10 * 10;
        return rounded == sum ? 0 : rounded - sum + 10;
    }
    /// <summary>
    /// Decodes a 7-bit field as two base-11 digits after subtracting 8. For example, 100 gives 92,
    /// which is 8 and 4, so the output is '8' and '4'. A digit of 10 leaves its output character as
    /// 0.
    /// </summary>
    internal static unsafe void ecw(void* hBarcode, tagRSSExpandedBarcode* pBarcode, int offset, sbyte* pc1, sbyte* pc2) {
        int value = ecu(hBarcode, pBarcode, offset, 7) - 8;
        int first = value / 11;
        int second = value % 11;
        *pc2 = 0;
        *pc1 = 0;
        if(first < 10) {
            *pc1 = (sbyte)(first + 48);
        }
        if(second < 10) {
            *pc2 = (sbyte)(second + 48);
        }
    }
    /// <summary>
    /// Compares the sum of the stored values for words 1 to count-1, mod 211, with word 0's value
    /// mod 211.
    /// </summary>
    internal static unsafe int edb(void* hBarcode, tagRSSExpandedBarcode* pBarcode) {
        int count = *(int*)((byte*)pBarcode + 652);
        int sum = 0;
        for(int i = 1; i < count; i++) {
            sum += *(int*)((byte*)pBarcode + 484 + i * 4);
        }
        return sum % 211 == *(int*)((byte*)pBarcode + 324) % 211 ? 1 : 0;
    }
    /// <summary>
    /// Verifies two trailing check values in a string of character values. The first covers
    /// positions sz-3 down to 1 with weights 1 to 20 repeating from the right, mod 47, and must
    /// equal barcode[sz-2]. The second also covers that check value, with weights 1 to 15, and must
    /// equal barcode[sz-1].
    /// </summary>
    internal static unsafe int edh(void* hBarcode, sbyte* barcode, int sz) {
        int weight = 1;
        int sum = 0;
        for(int i = sz - 3; i > 0; i--) {
            sum = barcode[i] * weight + sum;
            weight++;
            if(weight > 20) {
                weight = 1;
            }
        }
        if(sum % 47 != barcode[sz - 2]) {
            return 0;
        }
        weight = 1;
        sum = 0;
        for(int i = sz - 2; i > 0; i--) {
            sum = barcode[i] * weight + sum;
            weight++;
            if(weight > 15) {
                weight = 1;
            }
        }
        return sum % 47 == barcode[sz - 1] ? 1 : 0;
    }
    /// <summary>
    /// Applies the pending shift in *mode to one character, then clears it so the shift never
    /// carries over to the next character. For example, with 43 'A' becomes 1, with 44 'A' becomes
    /// 27 and 85 becomes 0, with 45 'O' becomes 47, and with 46 'A' becomes 97. Characters outside
    /// the listed ranges pass through unchanged.
    /// </summary>
    internal static unsafe int edi(int ch, int* mode) {
        int shift = *mode;
        if(shift == 43) {
            ch = ch - 64;
        } else if(shift == 44) {
            if((uint)(ch - 65) <= 4) {
                ch = ch - 38;
            } else if((uint)(ch - 70) <= 4) {
                ch = ch - 11;
            } else if((uint)(ch - 75) <= 4) {
                ch = ch + 16;
            } else if((uint)(ch - 80) <= 4) {
                ch = ch + 43;
            } else if(ch == 85) {
                ch = 0;
            } else if(ch == 86) {
                ch = 64;
            } else if(ch == 87) {
                ch = 96;
            }
        } else if(shift == 45) {
            if((uint)(ch - 65) <= 11) {
                ch = ch - 32;
            } else if(ch == 79) {
                ch = 47;
            } else if(ch == 90) {
                ch = 58;
            }
        } else if(shift == 46) {
            ch = ch + 32;
        }
        *mode = 0;
        return ch;
    }
    /// <summary>
    /// Converts a null-terminated UTF-8 string to a malloc'ed UTF-16 string that the caller must
    /// free. Because the input length is -1, the count includes the terminator. An empty string or
    /// a failed conversion gives a count of at most 1 and returns null.
    /// </summary>
    internal static unsafe char* edn(sbyte* utf8) {
        char* wide = null;
        int length = MultiByteToWideChar(65001, 0, utf8, -1, null, 0);
        if(length > 1) {
            wide = (char*)malloc((uint)(length << 1));
            if(wide != null) {
                MultiByteToWideChar(65001, 0, utf8, -1, wide, length);
            }
        }
        return wide;
    }
    /// <summary>
    /// When the flag at offset 2074 is set, the path is treated as UTF-8 and opened through the
    /// wide API. A conversion failure, including an empty path, returns -1. The converted path is
    /// freed before the handle is returned.
    /// </summary>
    internal static unsafe int _st_open(void* hBarcode, sbyte* filePath, int mode) {
        if(*(ushort*)((byte*)hBarcode + 2074) != 0) {
            char* widePath = edn(filePath);
            if(widePath == null) {
                return -1;
            }
            int handle = _wopen(widePath, mode, 0);
            free((void*)widePath);
            return handle;
        }
        return open(filePath, mode);
    }
    /// <summary>
    /// Both strings are converted. If converting the mode fails, the already converted path is
    /// freed before -1 is returned.
    /// </summary>
    internal static unsafe int _st_fopen_s(void* hBarcode, _iobuf** fp, sbyte* filePath, sbyte* mode) {
        if(*(ushort*)((byte*)hBarcode + 2074) != 0) {
            char* widePath = edn(filePath);
            if(widePath == null) {
                return -1;
            }
            char* wideMode = edn(mode);
            if(wideMode == null) {
                free((void*)widePath);
                return -1;
            }
            int result = _wfopen_s(fp, widePath, wideMode);
            free((void*)widePath);
            free((void*)wideMode);
            return result;
        }
        return fopen_s(fp, filePath, mode);
    }
    /// <summary>
    /// Follows the same conversion and cleanup steps as _st_fopen_s, but signals failure with null.
    /// </summary>
    internal static unsafe _iobuf* _st_fopen(void* hBarcode, sbyte* filePath, sbyte* mode) {
        if(*(ushort*)((byte*)hBarcode + 2074) != 0) {
            char* widePath = edn(filePath);
            if(widePath == null) {
                return null;
            }
            char* wideMode = edn(mode);
            if(wideMode == null) {
                free((void*)widePath);
                return null;
            }
            _iobuf* file = _wfopen(widePath, wideMode);
            free((void*)widePath);
            free((void*)wideMode);
            return file;
        }
        return fopen(filePath, mode);
    }
    /// <summary>
    /// When the field at offset 244 is nonzero, only the single sample at (x, y) counts. Otherwise,
    /// with black set, (x, y) alone is enough. Failing that, the step neighbour (x+dx, y+dy) must
    /// pass together with one of the cells one or two steps to either side, at right angles to (dx,
    /// dy).
    /// </summary>
    internal static unsafe int edu(void* hBarcode, tabqrCode* qr, int x, int y, int dx, int dy, int black) {
        if(*(int*)((byte*)qr + 244) != 0) {
            return edq(hBarcode, qr, x, y);
        }
        if(black != 0) {
            if(edq(hBarcode, qr, x, y) != 0) {
                return 1;
            }
            if(edq(hBarcode, qr, x + dx, y + dy) != 0) {
                if(edq(hBarcode, qr, x + dy, y - dx) != 0 || edq(hBarcode, qr, x - dy, y + dx) != 0 || edq(hBarcode, qr, dy * 2 + x, y - dx * 2) != 0 || edq(hBarcode, qr, x - dy * 2, dx * 2 + y) != 0) {
                    return 1;
                }
            }
            return 0;
        }
        // Without black, both (x, y) and the step neighbour must be nonzero.
        return edq(hBarcode, qr, x, y) != 0 && edq(hBarcode, qr, x + dx, y + dy) != 0 ? 1 : 0;
    }
}
