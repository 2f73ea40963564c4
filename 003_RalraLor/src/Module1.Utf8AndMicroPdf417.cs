/*
 * Helpers that work on raw C strings and byte buffers: a numeric compare of digit strings,
 * splitting a path into its directory and file name, removing surrounding double quotes, a
 * point-near-segment test, tolerance checks on arrays of run widths, UTF-8 validation, encoding
 * and decoding, and a lookup that turns six widths into a number from 1 to 52. The methods share
 * no state and call into one another only through dzh. Each works in place on memory the caller
 * owns, so the caller must size every output buffer and keep every input NUL-terminated. The two
 * UTF-8 encoders append to the current end of an existing NUL-terminated buffer, while dzo reads
 * one character at a time and moves a caller-held index forward.
 */
using System;

internal unsafe partial class Module1 {

  /// <summary>
  /// Compares two strings of decimal digits as unsigned numbers and returns 1, -1 or 0. Leading
  /// zeros are skipped, a longer remaining string is the larger number, and equal lengths are
  /// compared byte by byte from the left. For example, "0123" against "99" becomes "123" against
  /// "99", and length 3 beats length 2, so the result is 1.
  /// </summary>
  internal static int _st_math_compare(sbyte* input1, sbyte* input2) {
    // An all-zero string is skipped to its terminator and counts as length 0, so "000" and "0"
    // compare equal.
    if ( (int)1 * *input1 == (int)'0' ){
	do {
	  input1 = input1 + (int)1;
	}while ( (int)1 * *input1 == (int)'0' );
    }
    if ( (int)1 * *input2 == (int)'0' ){
	do {
	  input2 = input2 + (int)1;
	}while ( (int)1 * *input2 == (int)'0' );
    }
    sbyte* s = input2;
    sbyte* r = input1;
    if ( (int)1 * *input1 != (int)'\0' ){
	do {
	  r = r + (int)1;
	}while ( (int)1 * *r != (int)'\0' );
    }
    int i = (int)((nint)r - (nint)input1);
    if ( (int)1 * *input2 != (int)'\0' ){
	do {
	  s = s + (int)1;
	}while ( (int)1 * *s != (int)'\0' );
    }
    int j = (int)((nint)s - (nint)input2);
    if ( j < i ){
	return (int)1;
    }
    if ( i < j ){
	return (int)-1;
    }
    // Lengths are equal here, so the first differing byte decides the result, and digit order
    // matches numeric order.
    int k = (int)0;
    if ( (int)0 >= i ){
	return k;
    }
    sbyte* p = input2;
    for ( ; ; ){
	sbyte q = *p;
	sbyte m = *(input1 + (p - input2));
	if ( q < m ){
	    return (int)1;
	}
	if ( m < q ){
	    return (int)-1;
	}
	k = k + (int)1;
	p = (sbyte*)(1L + (long)p);
	if ( k >= i ){
		break;
	}
    }
    return (int)0;
  }

  /// <summary>
  /// Returns 1 when point (p,q) lies within minDistance of the segment from (x1,y1) to (x2,y2) and
  /// its projection falls between the two ends. It returns 0 otherwise, and also when both ends
  /// coincide.
  /// </summary>
  internal static int _st_IsPointCloseToLine(int x1, int y1, int x2, int y2, int p, int q, double minDistance) {
    int i = x1 - x2;
    // j is the squared segment length, and m and t are the squared distances from the point to
    // each end, so the test uses only one square root.
    int j = (y1 - y2) * (y1 - y2) + i * i;
    if ( j == (int)0 ){
	return (int)0;
    }
    int k = x1 - p;
    int m = (y1 - q) * (y1 - q) + k * k;
    int s = x2 - p;
    int t = (y2 - q) * (y2 - q) + s * s;
    // u is the projection of the point onto the segment, measured from (x1,y1), found with the law
    // of cosines: u = (m - t + j) / (2·√j).
    double u = (double)(m - t + j) / (Math.Sqrt((double)j) * (double)2);
    // r is the squared perpendicular distance, truncated to an int. For the segment (0,0)-(10,0)
    // and the point (5,3): j=100, m=t=34, u=5, r=9, and √9=3 is compared with minDistance.
    int r = (int)((double)m - u * u);
    if ( Math.Sqrt((double)r) > minDistance ){
	return (int)0;
    }
    // If m > j + r, the projection lies past (x2,y2). For the point (15,1): m=226, n=101, so the
    // result is 0. The test on t below rejects projections that lie before (x1,y1).
    int n = j + r;
    if ( m > n ){
	return (int)0;
    }
    int l;
    if ( t <= n ){
	l = (int)1;
    } else {
	l = (int)0;
    }
    return l;
  }

  /// <summary>
  /// Decrements the 32-bit integer at byte offset 4 of the structure, and leaves it unchanged when
  /// it is already zero.
  /// </summary>
  internal static void dyq(XMLSTR* str) {
    int i = *(int*)((nint)str + (nint)4);
    if ( i == (int)0 ){
	return;
    }
    *(int*)((nint)str + (nint)4) = i - (int)1;
  }

  /// <summary>
  /// Writes the part of input before its last '/' or '\\' into output, NUL-terminated. For example,
  /// "a/b/c.txt" gives "a/b", and "/x" gives an empty string. Returns 0 on success and -1 when
  /// output is too small.
  /// </summary>
  internal static int dyw(sbyte* input, sbyte* output, int len) {
    int i = (int)0;
    int k = (int)-1;
    // k keeps the index of the last separator seen, so it stays -1 when there is none. The length
    // is measured again on every pass.
    for ( ; ; ){
	sbyte* j = input;
	if ( (int)1 * *input != (int)'\0' ){
	    do {
		j = j + (int)1;
	    }while ( (int)1 * *j != (int)'\0' );
	}
	int m = (int)((nint)j - (nint)input);
	if ( i >= m ){
		break;
	}
	sbyte l = *(input + i);
	if ( l == (int)'/' || l == (int)'\\'){
	    k = i;
	}
	i = i + (int)1;
    }
    // With no separator in the path, output receives the current working directory from _getcwd
    // instead, and ~0 turns a null result into -1.
    if ( k < (int)0 ){
	int n = (int)0;
	if ( (sbyte*)(long)_getcwd(output, len) == null ){
	    n = ~n;
	}
	return n;
    }
    // len must exceed k so that the k copied bytes and the terminator fit.
    if ( len <= k ){
	return (int)-1;
    }
    strncpy(output, input, (uint)((nint)k));
    *(output + k) = (sbyte)0;
    return (int)0;
  }

  /// <summary>
  /// Writes the part of input after its last '/' or '\\' into output, NUL-terminated, and returns
  /// -1 if len cannot hold it.
  /// </summary>
  internal static int dyx(sbyte* input, sbyte* output, int len) {
    sbyte* i = input;
    if ( (int)1 * *input != (int)'\0' ){
	do {
	  i = i + (int)1;
	}while ( (int)1 * *i != (int)'\0' );
    }
    // j scans back from the last character and stops at a separator, or at -1 when there is none,
    // so that the whole string is taken.
    int j = (int)((nint)i - (nint)input - (nint)1);
    if ( j >= (int)0 ){
	do {
	  sbyte l = *(input + j);
	  if ( l == (int)'/' || l == (int)'\\'){
		break;
	  }
	  j = j - (int)1;
	}while ( j >= (int)0 );
    }
    sbyte* k = input;
    if ( (int)1 * *input != (int)'\0' ){
	do {
	  k = k + (int)1;
	}while ( (int)1 * *k != (int)'\0' );
    }
    // m is the length of the name. For "a/b/c.txt": length 9, separator at j=3, so m=5 and "c.txt"
    // is copied. A trailing separator or an empty input gives m=0 and an empty output.
    int m = (int)((nint)k - (nint)input - (nint)j - (nint)1);
    if ( len <= m ){
	return (int)-1;
    }
    strncpy(output, input + (int)1 + j, (uint)((nint)m));
    *(output + m) = (sbyte)0;
    return (int)0;
  }

  /// <summary>
  /// Removes a leading double quote in place and, if the string then ends in a double quote,
  /// removes that too. A string that does not start with '"' is left unchanged.
  /// </summary>
  internal static void dzb(sbyte* ptr) {
    sbyte* j = ptr;
    if ( (int)1 * *ptr != (int)'\0' ){
	do {
	  j = j + (int)1;
	}while ( (int)1 * *j != (int)'\0' );
    }
    int i = (int)((nint)j - (nint)ptr);
    if ( (int)1 * *ptr != (int)'"' ){
	return;
    }
    int k = (int)0;
    int m = i - (int)1;
    // Shifts every byte after the leading quote one place left, then the terminator is rewritten
    // one place earlier. For example, "\"abc\"" (i=5) becomes "abc\"".
    if ( (int)0 < m ){
	do {
	  sbyte* n = ptr + k;
	  sbyte* o = (sbyte*)((long)ptr + (long)(k + (int)1) * (long)sizeof(sbyte));
	  *n = *o;
	  k = k + (int)1;
	}while ( k < m );
    }
    *(ptr + i - (int)1) = (sbyte)0;
    // Only after a shift of at least one byte can the original last byte, now at i-2, be a closing
    // quote, so "\"abc\"" ends as "abc" while "\"abc" stays "abc".
    if ( i <= (int)1 || (int)1 * *(ptr + i - (int)2) != (int)'"' ){
	return;
    }
    *(ptr + i - (int)2) = (sbyte)0;
  }

  /// <summary>
  /// Tries dzf first and calls dzg only when dzf returns non-zero. Returns 0 if either call returns
  /// 0, and -1 only when both fail.
  /// </summary>
  internal static int dzh(void* hBarcode, sbyte* tag, sbyte* val) {
    if ( dzf(hBarcode, tag, val) != (int)0 && dzg(hBarcode, tag, val) != (int)0 ){
	return (int)-1;
    }
    return (int)0;
  }

  /// <summary>
  /// Returns 1 when runs[1], runs[2] and runs[3] each lie within a tolerance of runs[0], and 0 at
  /// the first one that does not.
  /// </summary>
  internal static int dzl(ushort* runs) {
    int i = (int)1;
    ushort j = *runs;
    // The tolerance is 30% of runs[0], with integer division and a minimum of 3. For example,
    // runs[0]=20 gives 6, so {20,18,25,22} passes with differences 2, 5 and 2.
    ushort l = (ushort)((ushort)(j * (int)3) / (int)10);
    if ( (int)l < (int)3 ){
	l = (ushort)(int)3;
    }
    for ( ; ; ){
	if ( (ushort)Math.Abs((int)*(ushort*)((nint)runs + (nint)2 * (nint)i) - j) > (int)l ){
		break;
	}
	i = i + (int)1;
	if ( (int)4 <= i ){
	    return (int)1;
	}
    }
    return (int)0;
  }

  /// <summary>
  /// Returns 1 when runs[2] through runs[5] are each within 30% (at least 3) of runs[1] and runs[0]
  /// is at least runs[1] + runs[2]. Otherwise it returns 0.
  /// </summary>
  internal static int dzn(ushort* runs) {
    int i = (int)2;
    ushort j = *(ushort*)((nint)runs + (nint)2);
    ushort l = (ushort)((ushort)(j * (int)3) / (int)10);
    if ( (int)l < (int)3 ){
	l = (ushort)(int)3;
    }
    for ( ; ; ){
	if ( (ushort)Math.Abs((int)*(ushort*)((nint)runs + (nint)2 * (nint)i) - j) > (int)l ){
		return (int)0;
	}
	i = i + (int)1;
	// The loop stops once i reaches 6, so it reads indices 2 to 5 and never index 6.
	if ( (int)6 <= i ){
	    break;
	}
    }
    int k;
    // For example, runs[1]=10 gives a tolerance of 3. With runs[2..5] = {9,11,10,12}, runs[0]=20
    // passes because 20 ≥ 10 + 9.
    if ( *runs >= *(ushort*)((nint)runs + (nint)4) + j ){
	k = (int)1;
    } else {
	k = (int)0;
    }
    return k;
  }

  /// <summary>
  /// Returns 1 when the first sz bytes are well-formed UTF-8 that contains no control characters
  /// except tab, LF and CR. Returns 0 otherwise, and 0 for a null pointer or a string whose first
  /// byte is 0.
  /// </summary>
  internal static int _st_is_utf8(sbyte* @string, int sz) {
    if ( @string == null ){
	return (int)0;
    }
    byte* p = (byte*)@string;
    if ( (int)1 * *(byte*)@string == (int)'\0' ){
	return (int)0;
    }
    // i marks the end of the checked range. Every multi-byte branch below checks that i - p leaves
    // room for all of its continuation bytes, so no read goes past sz.
    byte* i = (byte*)((nint)@string + (nint)sz);
    if ( p >= i ){
	return (int)1;
    }
    byte q;
    byte s;
    byte j;
    byte l;
    byte k;
    do {
      q = *p;
      // Single bytes are accepted only as tab, LF, CR or 32..126, so a 0 byte or DEL inside the
      // range makes the result 0.
      if ( q == (int)9 || q == (int)10 || q == (int)13 || q >= (int)32 && q <= (int)126 ){
	p = p + (int)1;
	continue;
      }
      // Lead bytes 194..223 begin two-byte forms. 192 and 193 are left out because they could only
      // encode values that fit in one byte.
      if ( 194U <= q && q <= 223U && i - p > 1 ){
	s = *(p + 1);
	if ( 128U <= s && s <= 191U ){
	    p = p + (int)2;
	    continue;
	}
      }
      // The second-byte ranges follow the UTF-8 table: E0 needs A0..BF, so there are no overlong
      // forms, and ED needs 80..9F, which keeps out the surrogate range. Each lead byte matches at
      // most one branch.
      bool threeBytes = false;
      if ( q == 224U && i - p > 2 ){
	s = *(p + 1);
	if ( 160U <= s && s <= 191U ){
	    l = *(p + 2);
	    threeBytes = 128U <= l && l <= 191U;
	}
      }
      if ( (225U <= q && q <= 236U || q == 238U || q == 239U) && i - p > 2 ){
	s = *(p + 1);
	if ( 128U <= s && s <= 191U ){
	    l = *(p + 2);
	    threeBytes = 128U <= l && l <= 191U;
	}
      }
      if ( q == 237U && i - p > 2 ){
	s = *(p + 1);
	if ( 128U <= s && s <= 159U ){
	    l = *(p + 2);
	    threeBytes = 128U <= l && l <= 191U;
	}
      }
      if ( threeBytes ){
	p = p + (int)3;
	continue;
      }
      // For four-byte forms, F0 needs 90..BF and F4 needs 80..8F, which keeps code points at or
      // below U+10FFFF.
      bool fourBytes = false;
      if ( q == 240U && i - p > 3 ){
	s = *(p + 1);
	if ( 144U <= s && s <= 191U ){
	    k = *(p + 2);
	    if ( 128U <= k && k <= 191U ){
		j = *(p + 3);
		fourBytes = 128U <= j && j <= 191U;
	    }
	}
      }
      if ( 241U <= q && q <= 243U && i - p > 3 ){
	s = *(p + 1);
	if ( 128U <= s && s <= 191U ){
	    k = *(p + 2);
	    if ( 128U <= k && k <= 191U ){
		j = *(p + 3);
		fourBytes = 128U <= j && j <= 191U;
	    }
	}
      }
      if ( q == 244U && i - p > 3 ){
	s = *(p + 1);
	if ( 128U <= s && s <= 143U ){
	    k = *(p + 2);
	    if ( 128U <= k && k <= 191U ){
		j = *(p + 3);
		fourBytes = 128U <= j && j <= 191U;
	    }
	}
      }
      if ( fourBytes ){
	p = p + (int)4;
	continue;
      }
      return (int)0;
    }while ( p < i );
    return (int)1;
  }

  /// <summary>
  /// Appends code point v as UTF-8 at the current NUL terminator of ptr, then writes a new
  /// terminator. The buffer needs room for up to 4 bytes plus the terminator. For example, v=233
  /// gives 233&gt;&gt;6|192 = 0xC3 and 233&amp;63|128 = 0xA9.
  /// </summary>
  internal static void _st_encode_add_utf8(byte* ptr, int v) {
    byte* p = ptr;
    if ( (int)1 * *(sbyte*)ptr != (int)'\0' ){
	do {
	  p = p + (int)1;
	}while ( (int)1 * *(sbyte*)p != (int)'\0' );
    }
    int i = (int)((nint)p - (nint)ptr);
    // Subtracting 1 as unsigned makes only 1..127 a single byte. v=0 wraps to a large value and
    // falls through to the two-byte branch, which writes 0xC0 0x80 so that no terminator lands
    // inside the text.
    uint j = (uint)(v - (int)1);
    if ( j <= 126U ){
	*(sbyte*)(ptr + i) = (sbyte)v;
	i = i + (int)1;
    } else if ( v < (int)2048 ){
	*(sbyte*)(ptr + i) = (sbyte)((uint)v >> (int)6 | (int)192);
	i = i + (int)1;
	*(sbyte*)(ptr + i) = (sbyte)(v & (int)63 | (int)128);
	i = i + (int)1;
    } else if ( v < (int)65536 ){
	*(sbyte*)(ptr + i) = (sbyte)((uint)v >> (int)12 | (int)224);
	i = i + (int)1;
	*(sbyte*)(ptr + i) = (sbyte)((uint)v >> (int)6 & (int)63 | (int)128);
	i = i + (int)1;
	*(sbyte*)(ptr + i) = (sbyte)(v & (int)63 | (int)128);
	i = i + (int)1;
    } else if ( v < (int)2097152 ){
	*(sbyte*)(ptr + i) = (sbyte)((uint)v >> (int)18 | (int)240);
	i = i + (int)1;
	*(sbyte*)(ptr + i) = (sbyte)((uint)v >> (int)12 & (int)63 | (int)128);
	i = i + (int)1;
	*(sbyte*)(ptr + i) = (sbyte)((uint)v >> (int)6 & (int)63 | (int)128);
	i = i + (int)1;
	*(sbyte*)(ptr + i) = (sbyte)(v & (int)63 | (int)128);
	i = i + (int)1;
    }
    *(sbyte*)(ptr + i) = (sbyte)0;
  }

  /// <summary>
  /// Appends each byte of str to ptr through the same range tests as _st_encode_add_utf8. Bytes
  /// 1..127 are copied unchanged. An empty str returns before ptr is touched.
  /// </summary>
  internal static void _st_encode_add_str_utf8(byte* ptr, sbyte* str) {
    uint i = 0U;
    sbyte* u = str;
    if ( (int)1 * *str != (int)'\0' ){
	do {
	  u = u + (int)1;
	}while ( (int)1 * *u != (int)'\0' );
    }
    int k = (int)((nint)u - (nint)str);
    if ( i >= (uint)k ){
		return;
    }
    int j;
    byte* t;
    byte* l;
    do {
	// Each byte is read as a signed value, and since the loop stops before str's terminator, j is
	// never zero.
	j = (int)1 * *(str + i);
	// The end of ptr is found again for every input byte, so each append lands after the bytes
	// written on the previous pass.
	l = ptr;
	if ( (int)1 * *(sbyte*)ptr != (int)'\0' ){
	    do {
		l = l + (int)1;
	    }while ( (int)1 * *(sbyte*)l != (int)'\0' );
	}
	int m = (int)((nint)l - (nint)ptr);
	t = ptr + m;
	uint n = (uint)(j - (int)1);
	if ( n <= 126U ){
	    *(sbyte*)t = (sbyte)j;
	    m = m + (int)1;
	} else if ( j < (int)2048 ){
	    *(sbyte*)t = (sbyte)((uint)j >> (int)6 | (int)192);
	    m = m + (int)1;
	    *(sbyte*)(ptr + m) = (sbyte)(j & (int)63 | (int)128);
	    m = m + (int)1;
	} else if ( j < (int)65536 ){
	    *(sbyte*)t = (sbyte)((uint)j >> (int)12 | (int)224);
	    m = m + (int)1;
	    *(sbyte*)(ptr + m) = (sbyte)((uint)j >> (int)6 & (int)63 | (int)128);
	    m = m + (int)1;
	    *(sbyte*)(ptr + m) = (sbyte)(j & (int)63 | (int)128);
	    m = m + (int)1;
	} else if ( j < (int)2097152 ){
	    *(sbyte*)t = (sbyte)((uint)j >> (int)18 | (int)240);
	    m = m + (int)1;
	    *(sbyte*)(ptr + m) = (sbyte)((uint)j >> (int)12 & (int)63 | (int)128);
	    m = m + (int)1;
	    *(sbyte*)(ptr + m) = (sbyte)((uint)j >> (int)6 & (int)63 | (int)128);
	    m = m + (int)1;
	    *(sbyte*)(ptr + m) = (sbyte)(j & (int)63 | (int)128);
	    m = m + (int)1;
	}
	*(sbyte*)(ptr + m) = (sbyte)0;
	i = i + (uint)1;
    }while ( i < (uint)k );
  }

  /// <summary>
  /// Decodes one UTF-8 sequence from ptr starting at index *p and returns its code point, moving *p
  /// past the bytes it used. It returns -1, with *p unchanged, when *p is at or past sz or the
  /// sequence would run past sz.
  /// </summary>
  internal static int dzo(byte* ptr, int* p, int sz) {
    int j = *p;
    if ( j >= sz ){
	return (int)-1;
    }
    // Multiplying by 1 reads the byte as 0..255. Lead bytes are classed by their high bits, and
    // continuation bytes are masked to 6 bits without checking their 10xxxxxx form.
    int k = (int)1 * *(ptr + j);
    j = j + (int)1;
    int l;
    if ( (k & (int)240) == (int)240 ){
	// j already points at the first continuation byte, so j+2 < sz is needed for the three bytes a
	// four-byte form uses.
	if ( j + (int)2 >= sz ){
		return (int)-1;
	}
	l = k & (int)7;
	k = (int)1 * *(ptr + j);
	j = j + (int)1;
	l = k & (int)63 | l << (int)6;
	k = (int)1 * *(ptr + j);
	j = j + (int)1;
	l = k & (int)63 | l << (int)6;
	k = (int)1 * *(ptr + j);
	j = j + (int)1;
	l = k & (int)63 | l << (int)6;
    } else if ( (k & (int)224) == (int)224 ){
	// A three-byte form needs indices j and j+1, so m = j+1 must be below sz.
	int m = j + (int)1;
	if ( m >= sz ){
	    return (int)-1;
	}
	l = k & (int)15;
	k = (int)1 * *(ptr + j);
	j = m;
	l = k & (int)63 | l << (int)6;
	k = (int)1 * *(ptr + j);
	j = j + (int)1;
	l = k & (int)63 | l << (int)6;
    } else if ( (k & (int)192) == (int)192 ){
	// For example, C3 A9 at index 0 with sz=2: j=1 < 2, l = 3, then l = 0x29 | 3<<6 = 233, and *p
	// becomes 2.
	if ( j >= sz ){
	    return (int)-1;
	}
	l = k & (int)31;
	k = (int)1 * *(ptr + j);
	j = j + (int)1;
	l = k & (int)63 | l << (int)6;
    } else {
	// A byte below 0xC0 is returned as its own value, and this includes a stray continuation byte.
	l = k;
    }
    *p = j;
    return l;
  }

  /// <summary>
  /// Reads six consecutive ints at s and returns a number from 1 to 52 for each pattern listed
  /// below, or -1 for any other input. In every listed pattern the first int is 2, 3 or 4, each int
  /// is at least 1, and the six sum to 10.
  /// </summary>
  internal static int _st_micropdf417_cluster_lr(int* s) {
    // The first int picks the group and the later ints are matched in order. For example,
    // {2,1,1,1,2,3} gives 44, {3,1,1,1,1,3} gives 26 and {4,2,1,1,1,1} gives 11.
    int i = *s;
    if ( i == (int)2 ){
	int j = *(int*)((nint)s + 4);
	if ( j == (int)1 ){
	    int y = *(int*)((nint)s + 8);
	    if ( y == (int)1 ){
		int d = *(int*)((nint)s + 12);
		if ( d == (int)1 ){
		    int kp = *(int*)((nint)s + 16);
		    int l0 = kp;
		    if ( l0 == (int)2 && *(int*)((nint)s + 20) == (int)3 ){
			return (int)44;
		    }
		    int l1 = kp;
		    if ( l1 == (int)3 && *(int*)((nint)s + 20) == (int)2 ){
			return (int)45;
		    }
		    int l2 = kp;
		    if ( l2 == (int)4 && *(int*)((nint)s + 20) == (int)1 ){
			return (int)46;
		    }
		}
		int l = *(int*)((nint)s + 12);
		if ( l == (int)2 ){
		    int lp = *(int*)((nint)s + 16);
		    if ( lp == (int)1 && *(int*)((nint)s + 20) == (int)3 ){
			return (int)43;
		    }
		    if ( lp == (int)2 && *(int*)((nint)s + 20) == (int)2 ){
			return (int)48;
		    }
		    if ( lp == (int)3 && *(int*)((nint)s + 20) == (int)1 ){
			return (int)47;
		    }
		}
		int l3 = *(int*)((nint)s + 12);
		if ( l3 == (int)3 ){
		    int lp = *(int*)((nint)s + 16);
		    if ( lp == (int)1 && *(int*)((nint)s + 20) == (int)2 ){
			return (int)49;
		    }
		    if ( lp == (int)2 && *(int*)((nint)s + 20) == (int)1 ){
			return (int)50;
		    }
		}
		int l4 = *(int*)((nint)s + 12);
		if ( l4 == (int)4 ){
		    int lp = *(int*)((nint)s + 16);
		    if ( lp == (int)1 && *(int*)((nint)s + 20) == (int)1 ){
			return (int)51;
		    }
		}
	    }
	    int l5 = *(int*)((nint)s + 8);
	    if ( l5 == (int)2 ){
		int l6 = *(int*)((nint)s + 12);
		if ( l6 == (int)1 ){
		    int l7 = *(int*)((nint)s + 16);
		    int l7_1 = l7;
		    if ( l7_1 == (int)1 && *(int*)((nint)s + 20) == (int)3 ){
			return (int)42;
		    }
		    int l7_2 = l7;
		    if ( l7_2 == (int)2 && *(int*)((nint)s + 20) == (int)2 ){
			return (int)41;
		    }
		    int l7_3 = l7;
		    if ( l7_3 == (int)3 && *(int*)((nint)s + 20) == (int)1 ){
			return (int)40;
		    }
		}
		int l6_2 = *(int*)((nint)s + 12);
		if ( l6_2 == (int)2 ){
		    int l7 = *(int*)((nint)s + 16);
		    if ( l7 == (int)1 && *(int*)((nint)s + 20) == (int)2 ){
			return (int)38;
		    }
		    if ( l7 == (int)2 && *(int*)((nint)s + 20) == (int)1 ){
			return (int)39;
		    }
		}
		int l6_3 = *(int*)((nint)s + 12);
		if ( l6_3 == (int)3 ){
		    int l7 = *(int*)((nint)s + 16);
		    if ( l7 == (int)1 && *(int*)((nint)s + 20) == (int)1 ){
			return (int)52;
		    }
		}
	    }
	    int l8 = *(int*)((nint)s + 8);
	    if ( l8 == (int)3 ){
		int l9 = *(int*)((nint)s + 12);
		if ( l9 == (int)1 && *(int*)((nint)s + 16) == (int)1 && *(int*)((nint)s + 20) == (int)2 ){
			return (int)37;
		}
		if ( l9 == (int)2 && *(int*)((nint)s + 16) == (int)1 && *(int*)((nint)s + 20) == (int)1 ){
			return (int)5;
		}
	    }
	    if ( *(int*)((nint)s + 8) == (int)4 && *(int*)((nint)s + 12) == (int)1 && *(int*)((nint)s + 16) == (int)1 && *(int*)((nint)s + 20) == (int)1 ){
		return (int)6;
	    }
	}
	int l12 = *(int*)((nint)s + 4);
	if ( l12 == (int)2 ){
	    int l13 = *(int*)((nint)s + 8);
	    if ( l13 == (int)1 ){
		int l14 = *(int*)((nint)s + 12);
		if ( l14 == (int)1 ){
		    int l15 = *(int*)((nint)s + 16);
		    int l15_1 = l15;
		    if ( l15_1 == (int)1 && *(int*)((nint)s + 20) == (int)3 ){
			return (int)27;
		    }
		    int l15_2 = l15;
		    if ( l15_2 == (int)2 && *(int*)((nint)s + 20) == (int)2 ){
			return (int)28;
		    }
		    int l15_3 = l15;
		    if ( l15_3 == (int)3 && *(int*)((nint)s + 20) == (int)1 ){
			return (int)29;
		    }
		}
		int l14_2 = *(int*)((nint)s + 12);
		if ( l14_2 == (int)2 && *(int*)((nint)s + 16) == (int)2 && *(int*)((nint)s + 20) == (int)1 ){
			return (int)30;
		}
		int l14_3 = *(int*)((nint)s + 12);
		if ( l14_3 == (int)3 && *(int*)((nint)s + 16) == (int)1 && *(int*)((nint)s + 20) == (int)1 ){
			return (int)1;
		}
	    }
	    int l16 = *(int*)((nint)s + 8);
	    if ( l16 == (int)2 ){
		int l17 = *(int*)((nint)s + 12);
		if ( l17 == (int)1 ){
		    int l18 = *(int*)((nint)s + 16);
		    int l18_1 = l18;
		    if ( l18_1 == (int)1 && *(int*)((nint)s + 20) == (int)2 ){
			return (int)36;
		    }
		    int l18_2 = l18;
		    if ( l18_2 == (int)2 && *(int*)((nint)s + 20) == (int)1 ){
			return (int)31;
		    }
		}
		int l17_2 = *(int*)((nint)s + 12);
		if ( l17_2 == (int)2 && *(int*)((nint)s + 16) == (int)1 && *(int*)((nint)s + 20) == (int)1 ){
			return (int)4;
		}
	    }
	    if ( *(int*)((nint)s + 8) == (int)3 && *(int*)((nint)s + 12) == (int)1 && *(int*)((nint)s + 16) == (int)1 && *(int*)((nint)s + 20) == (int)1 ){
		return (int)7;
	    }
	}
	int l19 = *(int*)((nint)s + 4);
	if ( l19 == (int)3 ){
	    int l20 = *(int*)((nint)s + 8);
	    if ( l20 == (int)1 ){
		int l21 = *(int*)((nint)s + 12);
		if ( l21 == (int)1 ){
		    int l22 = *(int*)((nint)s + 16);
		    int l22_1 = l22;
		    if ( l22_1 == (int)1 && *(int*)((nint)s + 20) == (int)2 ){
			return (int)35;
		    }
		    int l22_2 = l22;
		    if ( l22_2 == (int)2 && *(int*)((nint)s + 20) == (int)1 ){
			return (int)34;
		    }
		}
		int l21_2 = *(int*)((nint)s + 12);
		if ( l21_2 == (int)2 && *(int*)((nint)s + 16) == (int)1 && *(int*)((nint)s + 20) == (int)1 ){
			return (int)15;
		}
	    }
	    if ( *(int*)((nint)s + 8) == (int)2 && *(int*)((nint)s + 12) == (int)1 && *(int*)((nint)s + 16) == (int)1 && *(int*)((nint)s + 20) == (int)1 ){
		return (int)14;
	    }
	}
	if ( *(int*)((nint)s + 4) == (int)4 && *(int*)((nint)s + 8) == (int)1 && *(int*)((nint)s + 12) == (int)1 && *(int*)((nint)s + 16) == (int)1 && *(int*)((nint)s + 20) == (int)1 ){
	    return (int)13;
	}
    }
    if ( i == (int)3 ){
	int j = *(int*)((nint)s + 4);
	if ( j == (int)1 ){
	    int y = *(int*)((nint)s + 8);
	    if ( y == (int)1 ){
		int d = *(int*)((nint)s + 12);
		if ( d == (int)1 ){
		    int ldp = *(int*)((nint)s + 16);
		    int l23 = ldp;
		    if ( l23 == (int)1 && *(int*)((nint)s + 20) == (int)3 ){
			return (int)26;
		    }
		    int l24 = ldp;
		    if ( l24 == (int)2 && *(int*)((nint)s + 20) == (int)2 ){
			return (int)25;
		    }
		    int l25 = ldp;
		    if ( l25 == (int)3 && *(int*)((nint)s + 20) == (int)1 ){
			return (int)24;
		    }
		}
		int l = *(int*)((nint)s + 12);
		if ( l == (int)2 ){
		    int l26 = *(int*)((nint)s + 16);
		    if ( l26 == (int)1 && *(int*)((nint)s + 20) == (int)2 ){
			return (int)22;
		    }
		    if ( l26 == (int)2 && *(int*)((nint)s + 20) == (int)1 ){
			return (int)23;
		    }
		}
		int l27 = *(int*)((nint)s + 12);
		if ( l27 == (int)3 && *(int*)((nint)s + 16) == (int)1 && *(int*)((nint)s + 20) == (int)1 ){
			return (int)2;
		}
	    }
	    int l5 = *(int*)((nint)s + 8);
	    if ( l5 == (int)2 ){
		int l28 = *(int*)((nint)s + 12);
		if ( l28 == (int)1 ){
		    int lp = *(int*)((nint)s + 16);
		    int l29 = lp;
		    if ( l29 == (int)1 && *(int*)((nint)s + 20) == (int)2 ){
			return (int)21;
		    }
		    int l30 = lp;
		    if ( l30 == (int)2 && *(int*)((nint)s + 20) == (int)1 ){
			return (int)32;
		    }
		}
		int l28_2 = *(int*)((nint)s + 12);
		if ( l28_2 == (int)2 && *(int*)((nint)s + 16) == (int)1 && *(int*)((nint)s + 20) == (int)1 ){
			return (int)3;
		}
	    }
	    int l31 = *(int*)((nint)s + 8);
	    if ( l31 == (int)3 && *(int*)((nint)s + 12) == (int)1 && *(int*)((nint)s + 16) == (int)1 && *(int*)((nint)s + 20) == (int)1 ){
		return (int)8;
	    }
	}
	int l32 = *(int*)((nint)s + 4);
	if ( l32 == (int)2 ){
	    int l33 = *(int*)((nint)s + 8);
	    if ( l33 == (int)1 ){
		int l34 = *(int*)((nint)s + 12);
		if ( l34 == (int)1 ){
		    int lp = *(int*)((nint)s + 16);
		    int l35 = lp;
		    if ( l35 == (int)1 && *(int*)((nint)s + 20) == (int)2 ){
			return (int)20;
		    }
		    int l36 = lp;
		    if ( l36 == (int)2 && *(int*)((nint)s + 20) == (int)1 ){
			return (int)33;
		    }
		}
		int l34_2 = *(int*)((nint)s + 12);
		if ( l34_2 == (int)2 && *(int*)((nint)s + 16) == (int)1 && *(int*)((nint)s + 20) == (int)1 ){
			return (int)16;
		}
	    }
	    int l37 = *(int*)((nint)s + 8);
	    if ( l37 == (int)2 && *(int*)((nint)s + 12) == (int)1 && *(int*)((nint)s + 16) == (int)1 && *(int*)((nint)s + 20) == (int)1 ){
		return (int)9;
	    }
	}
	if ( *(int*)((nint)s + 4) == (int)3 && *(int*)((nint)s + 8) == (int)1 && *(int*)((nint)s + 12) == (int)1 && *(int*)((nint)s + 16) == (int)1 && *(int*)((nint)s + 20) == (int)1 ){
	    return (int)12;
	}
    }
    if ( i == (int)4 ){
	int j = *(int*)((nint)s + 4);
	if ( j == (int)1 ){
	    int y = *(int*)((nint)s + 8);
	    if ( y == (int)1 ){
		int d = *(int*)((nint)s + 12);
		if ( d == (int)1 ){
		    int lp = *(int*)((nint)s + 16);
		    int l38 = lp;
		    if ( l38 == (int)1 && *(int*)((nint)s + 20) == (int)2 ){
			return (int)19;
		    }
		    int l39 = lp;
		    if ( l39 == (int)2 && *(int*)((nint)s + 20) == (int)1 ){
			return (int)18;
		    }
		}
		int l = *(int*)((nint)s + 12);
		if ( l == (int)2 && *(int*)((nint)s + 16) == (int)1 && *(int*)((nint)s + 20) == (int)1 ){
			return (int)17;
		}
	    }
	    int l5 = *(int*)((nint)s + 8);
	    if ( l5 == (int)2 && *(int*)((nint)s + 12) == (int)1 && *(int*)((nint)s + 16) == (int)1 && *(int*)((nint)s + 20) == (int)1 ){
		return (int)10;
	    }
	}
	if ( *(int*)((nint)s + 4) == (int)2 && *(int*)((nint)s + 8) == (int)1 && *(int*)((nint)s + 12) == (int)1 && *(int*)((nint)s + 16) == (int)1 && *(int*)((nint)s + 20) == (int)1 ){
	    return (int)11;
	}
    }
    // This is reached by a first int outside 2..4 or by any combination of the six ints not listed
    // above.
    return (int)-1;
  }


}
