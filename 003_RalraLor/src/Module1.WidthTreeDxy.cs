internal partial class Module1
{
	/// <summary>
	/// Walks a fixed decision tree over the eight widths s[0] to s[7] and returns the value for the
	/// one exact pattern it finds, or -1. The first six widths are loaded into f, e, d, c, b and a
	/// in that order, so f is s[0] and a is s[5]; s[6] and s[7] are only compared inline. Each
	/// element is read only after all earlier ones matched a known prefix. No length is checked, so
	/// the caller must pass at least eight readable ints already reduced to whole units, because no
	/// tolerance is applied.
	/// </summary>
	internal static unsafe int dxy(int* s) 
	{
		// These start with no values. Each one is assigned on the path just before it is tested,
		// which satisfies definite assignment. On some paths b or a is never assigned, because the
		// code tests *(s + 4) or *(s + 5) directly when a prefix allows only one continuation.
		int a, b, c, d, e;
		// Every pattern in the tree totals 17, for example 1,1,1,1,4,2,1,6 (44) and
		// 6,3,3,1,1,1,1,1 (836). The first width picks one of six blocks, 1 to 6. Any other value,
		// such as 0, a negative width or 7, fails all six tests and reaches return -1 after this
		// single read.
		int f = *s;
	
		// With f = 1 the other seven widths must total 16. The blocks are plain ifs rather than
		// else-ifs, so a failed match inside this block falls out and the f == 2 to f == 6 tests
		// run; they fail because f is unchanged.
		if (f == 1) 
		{
			// The second width splits this block into e = 1 to 6. Once e is read, at most one of
			// those six tests can be true, so the order of the sibling ifs does not change the
			// result.
			e = *(s + 1);
			if (e == 1) 
			{
				// With f and e both 1, d runs from 1 to 6. Each d value opens its own subtree, and
				// a mismatch anywhere below drops back to the next sibling test and then to the
				// end.
				d = *(s + 2);
				if (d == 1) 
				{
					// Fourth width. Under f = e = d = 1, c takes 1 to 5; any other c passes every
					// sibling test without matching and ends at -1.
					c = *(s + 3);
					if (c == 1) 
					{ // d=1,c=1
						// Under this prefix b must be 4, 5 or 6. In each of those groups s[6]
						// equals b minus 3 (1, 2, 3). This keeps (f - d + b - s[6]) at 3 for every
						// entry, the same remainder mod 9 seen throughout the tree.
						b = *(s + 4);
						// Here f+e+d+c+b = 8 and s[6] is 1, so a plus s[7] must be 8 to reach 17.
						// The four entries are a = 2..5 with s[7] = 6..3.
						if (b == 4) 
						{ // d=1,c=1, b=4
							// a is read only after b matched, so inputs rejected at b never cause
							// a read of s[5].
							a = *(s + 5);
							if (a == 2) 
							{ // d=1,c=1,b=4,a=2
								// Worked example: widths 1,1,1,1,4,2,1,6 reach this test and
								// return 44. With 1,1,1,1,4,2,1,5 the test fails, the a == 3..5
								// tests also fail, and control ends at -1.
								if (*(s + 6) == 1 && *(s + 7) == 6)
								{
									return 44;
								}
							}
							// Raising a by one lowers s[7] by one, so the total stays 17. The
							// results 44, 47, 50 and 52 rise with a.
							if (a == 3) 
							{ // d=1,c=1,b=4,a=3
								if (*(s + 6) == 1 && *(s + 7) == 5)
								{
									return 47;
								}
							}
							if (a == 4) 
							{ // d=1,c=1,b=4,a=4
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 50;
								}
							}
							if (a == 5) 
							{ // d=1,c=1,b=4,a=5
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 52;
								}
							}
						}
						// f..b total 9 and s[6] is 2 here, so a + s[7] = 6. a = 1..4 give 54, 57,
						// 59 and 61.
						if (b == 5) 
						{ // d=1,c=1, b=5
							a = *(s + 5);
							if (a == 1) 
							{ // d=1,c=1,b=5,a=1
								if (*(s + 6) == 2 && *(s + 7) == 5)
								{
									return 54;
								}
							}
							if (a == 2) 
							{ // d=1,c=1,b=5,a=2
								if (*(s + 6) == 2 && *(s + 7) == 4)
								{
									return 57;
								}
							}
							if (a == 3) 
							{ // d=1,c=1,b=5,a=3
								// 1,1,1,1,5,3,2,3 adds to 17 and returns 59; a different s[7] with
								// a = 3 matches nothing.
								if (*(s + 6) == 2 && *(s + 7) == 3)
								{
									return 59;
								}
							}
							if (a == 4) 
							{ // d=1,c=1,b=5,a=4
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 61;
								}
							}
						}
						// f..b total 10 and s[6] is 3, leaving a + s[7] = 4. Only a = 1..3 fit,
						// giving 62, 64 and 65.
						if (b == 6) 
						{ // d=1,c=1, b=6
							a = *(s + 5);
							if (a == 1) 
							{ // d=1,c=1,b=6,a=1
								if (*(s + 6) == 3 && *(s + 7) == 3)
								{
									return 62;
								}
							}
							if (a == 2) 
							{ // d=1,c=1,b=6,a=2
								if (*(s + 6) == 3 && *(s + 7) == 2)
								{
									return 64;
								}
							}
							if (a == 3) 
							{ // d=1,c=1,b=6,a=3
								// 1,1,1,1,6,3,3,1 adds to 17 and returns 65, the largest value
								// under c = 1.
								if (*(s + 6) == 3 && *(s + 7) == 1)
								{
									return 65;
								}
							}
						}
					}
		
					// c = 2 repeats the b = 4, 5, 6 layout with s[6] = b - 3. The larger c leaves
					// one unit less for a and s[7] in each group.
					if (c == 2) 
					{ // d=1,c=2
						b = *(s + 4);
						// f..b = 9 and s[6] = 1, so a + s[7] = 7. a = 1..5 with s[7] = 6..2 return
						// 102, 105, 108, 110 and 112.
						if (b == 4) 
						{ // d=1,c=2, b=4
							a = *(s + 5);
							if (a == 1) 
							{ // d=1,c=2,b=4,a=1
								if (*(s + 6) == 1 && *(s + 7) == 6)
								{
									return 102;
								}
							}
							if (a == 2) 
							{ // d=1,c=2,b=4,a=2
								if (*(s + 6) == 1 && *(s + 7) == 5)
								{
									return 105;
								}
							}
							if (a == 3) 
							{ // d=1,c=2,b=4,a=3
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 108;
								}
							}
							if (a == 4) 
							{ // d=1,c=2,b=4,a=4
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 110;
								}
							}
							if (a == 5) 
							{ // d=1,c=2,b=4,a=5
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 112;
								}
							}
						}
						// f..b = 10 and s[6] = 2, so a + s[7] = 5. a = 1..4 give 113, 115, 117 and
						// 118.
						if (b == 5) 
						{ // d=1,c=2, b=5
							a = *(s + 5);
							if (a == 1) 
							{ // d=1,c=2,b=5,a=1
								if (*(s + 6) == 2 && *(s + 7) == 4)
								{
									return 113;
								}
							}
							if (a == 2) 
							{ // d=1,c=2,b=5,a=2
								if (*(s + 6) == 2 && *(s + 7) == 3)
								{
									return 115;
								}
							}
							if (a == 3) 
							{ // d=1,c=2,b=5,a=3
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 117;
								}
							}
							if (a == 4) 
							{ // d=1,c=2,b=5,a=4
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 118;
								}
							}
						}
						// f..b = 11 and s[6] = 3, so a + s[7] = 3. This allows only a = 1 (119)
						// and a = 2 (120).
						if (b == 6) 
						{ // d=1,c=2, b=6
							a = *(s + 5);
							if (a == 1) 
							{ // d=1,c=2,b=6,a=1
								if (*(s + 6) == 3 && *(s + 7) == 2)
								{
									return 119;
								}
							}
							if (a == 2) 
							{ // d=1,c=2,b=6,a=2
								if (*(s + 6) == 3 && *(s + 7) == 1)
								{
									return 120;
								}
							}
						}
					}
		
					// c = 3 again uses b = 4, 5, 6. For b = 4, f..b = 10 and s[6] = 1, so a + s[7]
					// = 6 and a = 1..5 return 148 to 156.
					if (c == 3) 
					{ // d=1,c=3
						b = *(s + 4);
						if (b == 4) 
						{ // d=1,c=3, b=4
							a = *(s + 5);
							if (a == 1) 
							{ // d=1,c=3,b=4,a=1
								if (*(s + 6) == 1 && *(s + 7) == 5)
								{
									return 148;
								}
							}
							if (a == 2) 
							{ // d=1,c=3,b=4,a=2
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 151;
								}
							}
							if (a == 3) 
							{ // d=1,c=3,b=4,a=3
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 153;
								}
							}
							if (a == 4) 
							{ // d=1,c=3,b=4,a=4
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 155;
								}
							}
							if (a == 5) 
							{ // d=1,c=3,b=4,a=5
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 156;
								}
							}
						}
						// f..b = 11 and s[6] = 2, so a + s[7] = 4. a = 1..3 give 157, 159 and 160.
						if (b == 5) 
						{ // d=1,c=3, b=5
							a = *(s + 5);
							if (a == 1) 
							{ // d=1,c=3,b=5,a=1
								if (*(s + 6) == 2 && *(s + 7) == 3)
								{
									return 157;
								}
							}
							if (a == 2) 
							{ // d=1,c=3,b=5,a=2
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 159;
								}
							}
							if (a == 3) 
							{ // d=1,c=3,b=5,a=3
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 160;
								}
							}
						}
						// Only one pattern remains for b = 6: 1,1,1,3,6,1,3,1, totalling 17 and
						// giving 161. The last three widths are checked in one && chain that stops
						// at the first mismatch.
						if (b == 6) 
						{ // d=1,c=3, b=6
							if (*(s + 5) == 1 && *(s + 6) == 3 && *(s + 7) == 1)
							{
								return 161;
							}
						}
					}
		
					// c = 4 has b = 4 and b = 5 only. For b = 4, f..b = 11 and s[6] = 1, so a +
					// s[7] = 5 and a = 1..4 return 180, 182, 184 and 185.
					if (c == 4) 
					{ // d=1,c=4
						b = *(s + 4);
						if (b == 4) 
						{ // d=1,c=4, b=4
							a = *(s + 5);
							if (a == 1) 
							{ // d=1,c=4,b=4,a=1
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 180;
								}
							}
							if (a == 2) 
							{ // d=1,c=4,b=4,a=2
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 182;
								}
							}
							if (a == 3) 
							{ // d=1,c=4,b=4,a=3
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 184;
								}
							}
							if (a == 4) 
							{ // d=1,c=4,b=4,a=4
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 185;
								}
							}
						}
						// f..b = 12 and s[6] = 2, so a + s[7] = 3. a = 1 gives 186 and a = 2 gives
						// 187.
						if (b == 5) 
						{ // d=1,c=4, b=5
							a = *(s + 5);
							if (a == 1) 
							{ // d=1,c=4,b=5,a=1
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 186;
								}
							}
							if (a == 2) 
							{ // d=1,c=4,b=5,a=2
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 187;
								}
							}
						}
					}
		
					// c = 5 allows only b = 4. f..b = 12 and s[6] = 1, so a + s[7] = 4 and a =
					// 1..3 return 200, 202 and 203.
					if (c == 5) 
					{ // d=1,c=5
						b = *(s + 4);
						if (b == 4) 
						{ // d=1,c=5, b=4
							a = *(s + 5);
							if (a == 1) 
							{ // d=1,c=5,b=4,a=1
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 200;
								}
							}
							if (a == 2) 
							{ // d=1,c=5,b=4,a=2
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 202;
								}
							}
							if (a == 3) 
							{ // d=1,c=5,b=4,a=3
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 203;
								}
							}
						}
					}
				}
				// Under d = 2 the b values change to 1, 5 and 6. For b = 1, s[6] is 6, so 1 - 2 +
				// 1 - 6 = -6, which is 3 mod 9, the same remainder as before.
				if (d == 2) 
				{ // d=2
					c = *(s + 3);
					if (c == 1) 
					{ // d=2,c=1
						b = *(s + 4);
						// f..b = 6 and s[6] = 6 leave a + s[7] = 5. a = 1..3 with s[7] = 4..2
						// return 267, 270 and 273.
						if (b == 1) 
						{ // d=2,c=1, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // d=2,c=1,b=1,a=1
								if (*(s + 6) == 6 && *(s + 7) == 4)
								{
									return 267;
								}
							}
							if (a == 2) 
							{ // d=2,c=1,b=1,a=2
								if (*(s + 6) == 6 && *(s + 7) == 3)
								{
									return 270;
								}
							}
							if (a == 3) 
							{ // d=2,c=1,b=1,a=3
								if (*(s + 6) == 6 && *(s + 7) == 2)
								{
									return 273;
								}
							}
						}
						// f..b = 10 and s[6] = 1, so a + s[7] = 6. a = 1..4 give 321, 324, 327 and
						// 329.
						if (b == 5) 
						{ // d=2,c=1, b=5
							a = *(s + 5);
							if (a == 1) 
							{ // d=2,c=1,b=5,a=1
								if (*(s + 6) == 1 && *(s + 7) == 5)
								{
									return 321;
								}
							}
							if (a == 2) 
							{ // d=2,c=1,b=5,a=2
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 324;
								}
							}
							if (a == 3) 
							{ // d=2,c=1,b=5,a=3
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 327;
								}
							}
							if (a == 4) 
							{ // d=2,c=1,b=5,a=4
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 329;
								}
							}
						}
						// f..b = 11 and s[6] = 2, so a + s[7] = 4. a = 1..3 give 333, 335 and 337.
						if (b == 6) 
						{ // d=2,c=1, b=6
							a = *(s + 5);
							if (a == 1) 
							{ // d=2,c=1,b=6,a=1
								if (*(s + 6) == 2 && *(s + 7) == 3)
								{
									return 333;
								}
							}
							if (a == 2) 
							{ // d=2,c=1,b=6,a=2
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 335;
								}
							}
							if (a == 3) 
							{ // d=2,c=1,b=6,a=3
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 337;
								}
							}
						}
					}
		
					// c = 2 under d = 2 keeps b = 1, 5, 6 with the same s[6] values (6, 1, 2). For
					// b = 1, f..b = 7, so a + s[7] = 4 and a = 1..3 return 341, 344 and 346.
					if (c == 2) 
					{ // d=2,c=2
						b = *(s + 4);
						if (b == 1) 
						{ // d=2,c=2, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // d=2,c=2,b=1,a=1
								if (*(s + 6) == 6 && *(s + 7) == 3)
								{
									return 341;
								}
							}
							if (a == 2) 
							{ // d=2,c=2,b=1,a=2
								if (*(s + 6) == 6 && *(s + 7) == 2)
								{
									return 344;
								}
							}
							if (a == 3) 
							{ // d=2,c=2,b=1,a=3
								if (*(s + 6) == 6 && *(s + 7) == 1)
								{
									return 346;
								}
							}
						}
						// f..b = 11 and s[6] = 1, so a + s[7] = 5. a = 1..4 return 380, 383, 385
						// and 387.
						if (b == 5) 
						{ // d=2,c=2, b=5
							a = *(s + 5);
							if (a == 1) 
							{ // d=2,c=2,b=5,a=1
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 380;
								}
							}
							if (a == 2) 
							{ // d=2,c=2,b=5,a=2
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 383;
								}
							}
							if (a == 3) 
							{ // d=2,c=2,b=5,a=3
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 385;
								}
							}
							if (a == 4) 
							{ // d=2,c=2,b=5,a=4
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 387;
								}
							}
						}
						// f..b = 12 and s[6] = 2, so a + s[7] = 3. a = 1 gives 389 and a = 2 gives
						// 391.
						if (b == 6) 
						{ // d=2,c=2, b=6
							a = *(s + 5);
							if (a == 1) 
							{ // d=2,c=2,b=6,a=1
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 389;
								}
							}
							if (a == 2) 
							{ // d=2,c=2,b=6,a=2
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 391;
								}
							}
						}
					}
		
					// For b = 1, f..b = 8 and s[6] = 6, so a + s[7] = 3. a = 1 gives 394 and a = 2
					// gives 396.
					if (c == 3) 
					{ // d=2,c=3
						b = *(s + 4);
						if (b == 1) 
						{ // d=2,c=3, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // d=2,c=3,b=1,a=1
								if (*(s + 6) == 6 && *(s + 7) == 2)
								{
									return 394;
								}
							}
							if (a == 2) 
							{ // d=2,c=3,b=1,a=2
								if (*(s + 6) == 6 && *(s + 7) == 1)
								{
									return 396;
								}
							}
						}
						// f..b = 12 and s[6] = 1, so a + s[7] = 4. a = 1..3 return 421, 423 and
						// 425.
						if (b == 5) 
						{ // d=2,c=3, b=5
							a = *(s + 5);
							if (a == 1) 
							{ // d=2,c=3,b=5,a=1
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 421;
								}
							}
							if (a == 2) 
							{ // d=2,c=3,b=5,a=2
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 423;
								}
							}
							if (a == 3) 
							{ // d=2,c=3,b=5,a=3
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 425;
								}
							}
						}
						// The single b = 6 pattern is 1,1,2,3,6,1,2,1, totalling 17, which returns
						// 427.
						if (b == 6) 
						{ // d=2,c=3, b=6
							if (*(s + 5) == 1 && *(s + 6) == 2 && *(s + 7) == 1)
							{
								return 427;
							}
						}
					}
		
					// c = 4 under d = 2 has b = 1 and b = 5.
					if (c == 4) 
					{ // d=2,c=4
						b = *(s + 4);
						// 1,1,2,4,1,1,6,1 is the only b = 1 pattern and totals 17, giving 429. The
						// whole tail is checked in one && chain.
						if (b == 1) 
						{ // d=2,c=4, b=1
							if (*(s + 5) == 1 && *(s + 6) == 6 && *(s + 7) == 1)
							{
								return 429;
							}
						}
						// f..b = 13 and s[6] = 1, so a + s[7] = 3. a = 1 gives 444 and a = 2 gives
						// 446.
						if (b == 5) 
						{ // d=2,c=4, b=5
							a = *(s + 5);
							if (a == 1) 
							{ // d=2,c=4,b=5,a=1
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 444;
								}
							}
							if (a == 2) 
							{ // d=2,c=4,b=5,a=2
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 446;
								}
							}
						}
					}
				}
				// d = 3. Under c = 1 the b values are 1, 2 and 6, with s[6] = 5, 6 and 1
				// respectively.
				if (d == 3) 
				{ // d=3
					c = *(s + 3);
					if (c == 1) 
					{ // d=3,c=1
						b = *(s + 4);
						// f..b = 7 and s[6] = 5, so a + s[7] = 5. a = 1..4 return 549, 552, 555
						// and 556.
						if (b == 1) 
						{ // d=3,c=1, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // d=3,c=1,b=1,a=1
								if (*(s + 6) == 5 && *(s + 7) == 4)
								{
									return 549;
								}
							}
							if (a == 2) 
							{ // d=3,c=1,b=1,a=2
								if (*(s + 6) == 5 && *(s + 7) == 3)
								{
									return 552;
								}
							}
							if (a == 3) 
							{ // d=3,c=1,b=1,a=3
								if (*(s + 6) == 5 && *(s + 7) == 2)
								{
									return 555;
								}
							}
							if (a == 4) 
							{ // d=3,c=1,b=1,a=4
								if (*(s + 6) == 5 && *(s + 7) == 1)
								{
									return 556;
								}
							}
						}
						// f..b = 8 and s[6] = 6, so a + s[7] = 3. a = 1 gives 562 and a = 2 gives
						// 566.
						if (b == 2) 
						{ // d=3,c=1, b=2
							a = *(s + 5);
							if (a == 1) 
							{ // d=3,c=1,b=2,a=1
								if (*(s + 6) == 6 && *(s + 7) == 2)
								{
									return 562;
								}
							}
							if (a == 2) 
							{ // d=3,c=1, b=2,a=2
								if (*(s + 6) == 6 && *(s + 7) == 1)
								{
									return 566;
								}
							}
						}
						// f..b = 12 and s[6] = 1, so a + s[7] = 4. a = 1..3 return 602, 605 and
						// 607.
						if (b == 6) 
						{ // d=3,c=1, b=6
							a = *(s + 5);
							if (a == 1) 
							{ // d=3,c=1, b=6,a=1
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 602;
								}
							}
							if (a == 2) 
							{ // d=3,c=1, b=6,a=2
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 605;
								}
							}
							if (a == 3) 
							{ // d=3,c=1, b=6,a=3
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 607;
								}
							}
						}
					}
		
					// c = 2 under d = 3 has b = 1, 2 and 6. For b = 1, f..b = 8 and s[6] = 5, so a
					// + s[7] = 4 and a = 1..3 give 611, 614 and 615.
					if (c == 2) 
					{ // d=3,c=2
						b = *(s + 4);
						if (b == 1) 
						{ // d=3,c=2,b=1
							a = *(s + 5);
							if (a == 1) 
							{ // d=3,c=2,b=1,a=1
								if (*(s + 6) == 5 && *(s + 7) == 3)
								{
									return 611;
								}
							}
							if (a == 2) 
							{ // d=3,c=2,b=1,a=2
								if (*(s + 6) == 5 && *(s + 7) == 2)
								{
									return 614;
								}
							}
							if (a == 3) 
							{ // d=3,c=2,b=1,a=3
								if (*(s + 6) == 5 && *(s + 7) == 1)
								{
									return 615;
								}
							}
						}
						// 1,1,3,2,2,1,6,1 totals 17 and is the only b = 2 pattern here, returning
						// 620.
						if (b == 2) 
						{ // d=3,c=2, b=2
							if (*(s + 5) == 1 && *(s + 6) == 6 && *(s + 7) == 1)
							{
								return 620;
							}
						}
						// f..b = 13 and s[6] = 1, so a + s[7] = 3. a = 1 gives 643 and a = 2 gives
						// 645.
						if (b == 6) 
						{ // d=3,c=2, b=6
							a = *(s + 5);
							if (a == 1) 
							{ // d=3,c=2,b=6,a=1
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 643;
								}
							}
							if (a == 2) 
							{ // d=3,c=2,b=6,a=2
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 645;
								}
							}
						}
					}
		
					// c = 3: for b = 1, f..b = 9 and s[6] = 5, so a + s[7] = 3, giving 647 (a = 1)
					// and 648 (a = 2).
					if (c == 3) 
					{ // d=3,c=3
						b = *(s + 4);
						if (b == 1) 
						{ // d=3,c=3, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // d=3,c=3, b=1,a=1
								if (*(s + 6) == 5 && *(s + 7) == 2)
								{
									return 647;
								}
							}
							if (a == 2) 
							{ // d=3,c=3, b=1,a=2
								if (*(s + 6) == 5 && *(s + 7) == 1)
								{
									return 648;
								}
							}
						}
						// 1,1,3,3,6,1,1,1 totals 17 and returns 662. All the remaining widths are
						// minimal.
						if (b == 6) 
						{ // d=3,c=3, b=6
							if (*(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
							{
								return 662;
							}
						}
					}
		
					// c = 4 under d = 3 has one pattern, 1,1,3,4,1,1,5,1 (17), so b, a, s[6] and
					// s[7] are tested in one chain and b is never stored.
					if (c == 4) 
					{ // d=3,c=4
						if (*(s + 4) == 1 && *(s + 5) == 1 && *(s + 6) == 5 && *(s + 7) == 1)
						{
							return 663;
						}
					}
				}
				// d = 4. For b = 1, s[6] is now 4, since 1 - 4 + 1 - 4 = -6 keeps the remainder of
				// 3 mod 9. f..b = 8, so a + s[7] = 5 and a = 1..4 return 762 to 767.
				if (d == 4) 
				{ // d=4
					c = *(s + 3);
					if (c == 1) 
					{ // d=4,c=1
						b = *(s + 4);
						if (b == 1) 
						{ // d=4,c=1, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // d=4,c=1, b=1,a=1
								if (*(s + 6) == 4 && *(s + 7) == 4)
								{
									return 762;
								}
							}
							if (a == 2) 
							{ // d=4,c=1, b=1,a=2
								if (*(s + 6) == 4 && *(s + 7) == 3)
								{
									return 764;
								}
							}
							if (a == 3) 
							{ // d=4,c=1, b=1,a=3
								if (*(s + 6) == 4 && *(s + 7) == 2)
								{
									return 766;
								}
							}
							if (a == 4) 
							{ // d=4,c=1, b=1,a=4
								if (*(s + 6) == 4 && *(s + 7) == 1)
								{
									return 767;
								}
							}
						}
						// f..b = 9 and s[6] = 5, so a + s[7] = 3. a = 1 gives 771 and a = 2 gives
						// 773.
						if (b == 2) 
						{ // d=4,c=1, b=2
							a = *(s + 5);
							if (a == 1) 
							{ // d=4,c=1, b=2,a=1
								if (*(s + 6) == 5 && *(s + 7) == 2)
								{
									return 771;
								}
							}
							if (a == 2) 
							{ // d=4,c=1, b=2,a=2
								if (*(s + 6) == 5 && *(s + 7) == 1)
								{
									return 773;
								}
							}
						}
					}
		
					// c = 2: for b = 1, f..b = 9 and s[6] = 4, so a + s[7] = 4 and a = 1..3 give
					// 792, 794 and 795.
					if (c == 2) 
					{ // d=4,c=2
						b = *(s + 4);
						if (b == 1) 
						{ // d=4,c=2, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // d=4,c=2, b=1,a=1
								if (*(s + 6) == 4 && *(s + 7) == 3)
								{
									return 792;
								}
							}
							if (a == 2) 
							{ // d=4,c=2, b=1,a=2
								if (*(s + 6) == 4 && *(s + 7) == 2)
								{
									return 794;
								}
							}
							if (a == 3) 
							{ // d=4,c=2, b=1,a=3
								if (*(s + 6) == 4 && *(s + 7) == 1)
								{
									return 795;
								}
							}
						}
						// The single b = 2 pattern 1,1,4,2,2,1,5,1 totals 17 and returns 797.
						if (b == 2) 
						{ // d=4,c=2, b=2
							if (*(s + 5) == 1 && *(s + 6) == 5 && *(s + 7) == 1)
							{
								return 797;
							}
						}
					}
		
					// Here *(s + 4) is compared without storing it in b, because only b = 1
					// continues under c = 3. f..b = 10 and s[6] = 4, so a + s[7] = 3 (798, 799).
					if (c == 3) 
					{ // d=4,c=3
						if (*(s + 4) == 1) 
						{ // d=4,c=3, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // d=4,c=3, b=1,a=1
								if (*(s + 6) == 4 && *(s + 7) == 2)
								{
									return 798;
								}
							}
							if (a == 2) 
							{ // d=4,c=3, b=1,a=2
								if (*(s + 6) == 4 && *(s + 7) == 1)
								{
									return 799;
								}
							}
						}
					}
		
					// 1,1,4,4,1,1,4,1 (17) is the only c = 4 pattern and returns 800.
					if (c == 4) 
					{ // d=4,c=4
						if (*(s + 4) == 1 && *(s + 5) == 1 && *(s + 6) == 4 && *(s + 7) == 1)
						{
							return 800;
						}
					}
				}
				// d = 5. For b = 1, s[6] = 3. f..b = 9, so a + s[7] = 5 and a = 1..4 return 859,
				// 861, 863 and 864.
				if (d == 5) 
				{ // d=5
					c = *(s + 3);
					if (c == 1) 
					{ // d=5,c=1
						b = *(s + 4);
						if (b == 1) 
						{ // d=5,c=1, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // d=5,c=1, b=1,a=1
								if (*(s + 6) == 3 && *(s + 7) == 4)
								{
									return 859;
								}
							}
							if (a == 2) 
							{ // d=5,c=1, b=1,a=2
								if (*(s + 6) == 3 && *(s + 7) == 3)
								{
									return 861;
								}
							}
							if (a == 3) 
							{ // d=5,c=1, b=1,a=3
								if (*(s + 6) == 3 && *(s + 7) == 2)
								{
									return 863;
								}
							}
							if (a == 4) 
							{ // d=5,c=1, b=1,a=4
								if (*(s + 6) == 3 && *(s + 7) == 1)
								{
									return 864;
								}
							}
						}
						// f..b = 10 and s[6] = 4, so a + s[7] = 3. a = 1 gives 866 and a = 2 gives
						// 868.
						if (b == 2) 
						{ // d=5,c=1, b=2
							a = *(s + 5);
							if (a == 1) 
							{ // d=5,c=1, b=2,a=1
								if (*(s + 6) == 4 && *(s + 7) == 2)
								{
									return 866;
								}
							}
							if (a == 2) 
							{ // d=5,c=1, b=2,a=2
								if (*(s + 6) == 4 && *(s + 7) == 1)
								{
									return 868;
								}
							}
						}
					}
		
					// c = 2: for b = 1, f..b = 10 and s[6] = 3, so a + s[7] = 4. a = 1..3 return
					// 869, 871 and 872.
					if (c == 2) 
					{ // d=5,c=2
						b = *(s + 4);
						if (b == 1) 
						{ // d=5,c=2, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // d=5,c=2, b=1,a=1
								if (*(s + 6) == 3 && *(s + 7) == 3)
								{
									return 869;
								}
							}
							if (a == 2) 
							{ // d=5,c=2, b=1,a=2
								if (*(s + 6) == 3 && *(s + 7) == 2)
								{
									return 871;
								}
							}
							if (a == 3) 
							{ // d=5,c=2, b=1,a=3
								if (*(s + 6) == 3 && *(s + 7) == 1)
								{
									return 872;
								}
							}
						}
						// 1,1,5,2,2,1,4,1 totals 17, the only b = 2 pattern under c = 2, returning
						// 874.
						if (b == 2) 
						{ // d=5,c=2, b=2
							if (*(s + 5) == 1 && *(s + 6) == 4 && *(s + 7) == 1)
							{
								return 874;
							}
						}
					}
		
					// Only b = 1 continues, so it is tested without storing. f..b = 11 and s[6] =
					// 3, so a + s[7] = 3, giving 875 and 876.
					if (c == 3) 
					{ // d=5,c=3
						if (*(s + 4) == 1) 
						{ // d=5,c=3, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // d=5,c=3, b=1,a=1
								if (*(s + 6) == 3 && *(s + 7) == 2)
								{
									return 875;
								}
							}
							if (a == 2) 
							{ // d=5,c=3, b=1,a=2
								if (*(s + 6) == 3 && *(s + 7) == 1)
								{
									return 876;
								}
							}
						}
					}
		
					// 1,1,5,4,1,1,3,1 totals 17 and returns 877.
					if (c == 4) 
					{ //d=5,c=4
					
						if (*(s + 4) == 1 && *(s + 5) == 1 && *(s + 6) == 3 && *(s + 7) == 1)
						{
							return 877;
						}
					}
				}
				// d = 6. For b = 1, s[6] = 2; f..b = 10, so a + s[7] = 5 and a = 1..4 return 900,
				// 902, 904 and 905.
				if (d == 6) 
				{ // d=6
					c = *(s + 3);
					if (c == 1) 
					{ // d=6,c=1
						b = *(s + 4);
						if (b == 1) 
						{ // d=6,c=1, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // d=6,c=1, b=1,a=1
								if (*(s + 6) == 2 && *(s + 7) == 4)
								{
									return 900;
								}
							}
							if (a == 2) 
							{ // d=6,c=1, b=1,a=2
								if (*(s + 6) == 2 && *(s + 7) == 3)
								{
									return 902;
								}
							}
							if (a == 3) 
							{ // d=6,c=1, b=1,a=3
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 904;
								}
							}
							if (a == 4) 
							{ // d=6,c=1, b=1,a=4
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 905;
								}
							}
						}
						// f..b = 11 and s[6] = 3, so a + s[7] = 3. a = 1 gives 907 and a = 2 gives
						// 909.
						if (b == 2) 
						{ // d=6,c=1, b=2
							a = *(s + 5);
							if (a == 1) 
							{ // d=6,c=1, b=2,a=1
								if (*(s + 6) == 3 && *(s + 7) == 2)
								{
									return 907;
								}
							}
							if (a == 2) 
							{ // d=6,c=1, b=2,a=2
								if (*(s + 6) == 3 && *(s + 7) == 1)
								{
									return 909;
								}
							}
						}
					}
		
					// c = 2: for b = 1, f..b = 11 and s[6] = 2, so a + s[7] = 4. a = 1..3 give
					// 910, 912 and 913.
					if (c == 2) 
					{ // d=6,c=2
						b = *(s + 4);
						if (b == 1) 
						{ // d=6,c=2, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // d=6,c=2, b=1,a=1
								if (*(s + 6) == 2 && *(s + 7) == 3)
								{
									return 910;
								}
							}
							if (a == 2) 
							{ // d=6,c=2, b=1,a=2
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 912;
								}
							}
							if (a == 3) 
							{ // d=6,c=2, b=1,a=3
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 913;
								}
							}
						}
						// 1,1,6,2,2,1,3,1 totals 17 and returns 915.
						if (b == 2) 
						{ // d=6,c=2, b=2
							if (*(s + 5) == 1 && *(s + 6) == 3 && *(s + 7) == 1)
							{
								return 915;
							}
						}
					}
		
					// Only b = 1 continues under c = 3. f..b = 12 and s[6] = 2, so a + s[7] = 3
					// (916, 917). Any other input in the e = 1 subtree falls through to the e == 2
					// test, which fails because e is 1.
					if (c == 3) 
					{ // d=6,c=3
						if (*(s + 4) == 1) 
						{ // d=6,c=3, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // d=6,c=3, b=1,a=1
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 916;
								}
							}
							if (a == 2) 
							{ // d=6,c=3, b=1,a=2
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 917;
								}
							}
						}
					}
				}
			}
		
			// e = 2 under f = 1. The layout mirrors e = 1, but each group has one unit less for a
			// and s[7]. The d = 1 subtree again uses b = 4, 5, 6 with s[6] = b - 3.
			if (e == 2) 
			{ // e=2
				d = *(s + 2);
				if (d == 1) 
				{ // e=2,d=1
					c = *(s + 3);
					if (c == 1) 
					{ // e=2,d=1,c=1
						b = *(s + 4);
						// f..b = 9 and s[6] = 1, so a + s[7] = 7. a = 1..5 with s[7] = 6..2 return
						// 246, 249, 252, 254 and 256.
						if (b == 4) 
						{ // e=2,d=1,c=1, b=4
							a = *(s + 5);
							if (a == 1) 
							{ // e=2,d=1,c=1, b=4,a=1
								if (*(s + 6) == 1 && *(s + 7) == 6)
								{
									return 246;
								}
							}
							if (a == 2) 
							{ // e=2,d=1,c=1, b=4,a=2
								if (*(s + 6) == 1 && *(s + 7) == 5)
								{
									return 249;
								}
							}
							if (a == 3) 
							{ // e=2,d=1,c=1, b=4,a=3
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 252;
								}
							}
							if (a == 4) 
							{ // e=2,d=1,c=1, b=4,a=4
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 254;
								}
							}
							if (a == 5) 
							{ // e=2,d=1,c=1, b=4,a=5
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 256;
								}
							}
						}
						// f..b = 10 and s[6] = 2, so a + s[7] = 5. a = 1..4 give 257, 259, 261 and
						// 262.
						if (b == 5) 
						{ // e=2,d=1,c=1, b=5
							a = *(s + 5);
							if (a == 1) 
							{ // e=2,d=1,c=1, b=5,a=1
								if (*(s + 6) == 2 && *(s + 7) == 4)
								{
									return 257;
								}
							}
							if (a == 2) 
							{ // e=2,d=1,c=1, b=5,a=2
								if (*(s + 6) == 2 && *(s + 7) == 3)
								{
									return 259;
								}
							}
							if (a == 3) 
							{ // e=2,d=1,c=1, b=5,a=3
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 261;
								}
							}
							if (a == 4) 
							{ // e=2,d=1,c=1, b=5,a=4
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 262;
								}
							}
						}
						// f..b = 11 and s[6] = 3, so a + s[7] = 3. a = 1 gives 263 and a = 2 gives
						// 264.
						if (b == 6) 
						{ // e=2,d=1,c=1, b=6
							a = *(s + 5);
							if (a == 1) 
							{ // e=2,d=1,c=1, b=6,a=1
								if (*(s + 6) == 3 && *(s + 7) == 2)
								{
									return 263;
								}
							}
							if (a == 2) 
							{ // e=2,d=1,c=1, b=6,a=2
								if (*(s + 6) == 3 && *(s + 7) == 1)
								{
									return 264;
								}
							}
						}
					}
		
					// c = 2 under e = 2, d = 1 keeps b = 4, 5, 6.
					if (c == 2) 
					{ // e=2,d=1,c=2
						b = *(s + 4);
						// f..b = 10 and s[6] = 1, so a + s[7] = 6. The accepted a values are 1, 2,
						// 4 and 5, giving 318, 322, 328 and 330; a = 3 matches no test and ends at
						// -1.
						if (b == 4) 
						{ // e=2,d=1,c=2, b=4
							a = *(s + 5);
							if (a == 1) 
							{ // e=2,d=1,c=2, b=4,a=1
								if (*(s + 6) == 1 && *(s + 7) == 5)
								{
									return 318;
								}
							}
							if (a == 2) 
							{ // e=2,d=1,c=2, b=4,a=2
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 322;
								}
							}
							if (a == 4) 
							{ // e=2,d=1,c=2, b=4,a=4
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 328;
								}
							}
							if (a == 5) 
							{ // e=2,d=1,c=2, b=4,a=5
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 330;
								}
							}
						}
						// f..b = 11 and s[6] = 2, so a + s[7] = 4. a = 1..3 return 331, 334 and
						// 336.
						if (b == 5) 
						{ // e=2,d=1,c=2, b=5
							a = *(s + 5);
							if (a == 1) 
							{ // e=2,d=1,c=2, b=5,a=1
								if (*(s + 6) == 2 && *(s + 7) == 3)
								{
									return 331;
								}
							}
							if (a == 2) 
							{ // e=2,d=1,c=2, b=5,a=2
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 334;
								}
							}
							if (a == 3) 
							{ // e=2,d=1,c=2, b=5,a=3
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 336;
								}
							}
						}
						// 1,2,1,2,6,1,3,1 totals 17 and returns 338.
						if (b == 6) 
						{ // e=2,d=1,c=2, b=6
							if (*(s + 5) == 1 && *(s + 6) == 3 && *(s + 7) == 1)
							{
								return 338;
							}
						}
					}
		
					// c = 3: for b = 4, f..b = 11 and s[6] = 1, so a + s[7] = 5. The accepted a
					// values are 1, 2 and 4, giving 378, 381 and 386.
					if (c == 3) 
					{ // e=2,d=1,c=3
						b = *(s + 4);
						if (b == 4) 
						{ // e=2,d=1,c=3, b=4
							a = *(s + 5);
							if (a == 1) 
							{ // e=2,d=1,c=3, b=4,a=1
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 378;
								}
							}
							if (a == 2) 
							{ // e=2,d=1,c=3, b=4,a=2
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 381;
								}
							}
							if (a == 4) 
							{ // e=2,d=1,c=3, b=4,a=4
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 386;
								}
							}
						}
						// f..b = 12 and s[6] = 2, so a + s[7] = 3. a = 1 gives 388 and a = 2 gives
						// 390.
						if (b == 5) 
						{ // e=2,d=1,c=3, b=5
							a = *(s + 5);
							if (a == 1) 
							{ // e=2,d=1,c=3, b=5,a=1
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 388;
								}
							}
							if (a == 2) 
							{ // e=2,d=1,c=3, b=5,a=2
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 390;
								}
							}
						}
					}
		
					// c = 4: for b = 4, f..b = 12 and s[6] = 1, so a + s[7] = 4. a = 1..3 give
					// 419, 422 and 424.
					if (c == 4) 
					{ // e=2,d=1,c=4
						b = *(s + 4);
						if (b == 4) 
						{ // e=2,d=1,c=4, b=4
							a = *(s + 5);
							if (a == 1) 
							{ // e=2,d=1,c=4,b=4,a=1
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 419;
								}
							}
							if (a == 2) 
							{ // e=2,d=1,c=4,b=4,a=2
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 422;
								}
							}
							if (a == 3) 
							{ // e=2,d=1,c=4,b=4,a=3
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 424;
								}
							}
						}
						// 1,2,1,4,5,1,2,1 totals 17 and returns 426.
						if (b == 5) 
						{ // e=2,d=1,c=4, b=5
							if (*(s + 5) == 1 && *(s + 6) == 2 && *(s + 7) == 1)
							{
								return 426;
							}
						}
					}
		
					// Only b = 4 continues under c = 5 and is tested without storing. f..b = 13
					// and s[6] = 1, so a + s[7] = 3 (443, 445).
					if (c == 5) 
					{ // e=2,d=1,c=5
						if (*(s + 4) == 4) 
						{ // e=2,d=1,c=5, b=4
							a = *(s + 5);
							if (a == 1) 
							{ // e=2,d=1,c=5,b=4,a=1
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 443;
								}
							}
							if (a == 2) 
							{ // e=2,d=1,c=5,b=4,a=2
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 445;
								}
							}
						}
					}
				}
				// d = 2 under e = 2 switches to b = 1, 5, 6 with s[6] = 6, 1, 2. This is the same
				// shape as d = 2 under e = 1.
				if (d == 2) 
				{ // e=2,d=2
					c = *(s + 3);
					if (c == 1) 
					{ // e=2,d=2,c=1
						b = *(s + 4);
						// f..b = 7 and s[6] = 6, so a + s[7] = 4. a = 1..3 return 497, 500 and
						// 502.
						if (b == 1) 
						{ // e=2,d=2,c=1, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // e=2,d=2,c=1, b=1,a=1
								if (*(s + 6) == 6 && *(s + 7) == 3)
								{
									return 497;
								}
							}
							if (a == 2) 
							{ // e=2,d=2,c=1, b=1,a=2
								if (*(s + 6) == 6 && *(s + 7) == 2)
								{
									return 500;
								}
							}
							if (a == 3) 
							{ // e=2,d=2,c=1, b=1,a=3
								if (*(s + 6) == 6 && *(s + 7) == 1)
								{
									return 502;
								}
							}
						}
						// f..b = 11 and s[6] = 1, so a + s[7] = 5. a = 1..4 return 536, 539, 541
						// and 543.
						if (b == 5) 
						{ // e=2,d=2,c=1, b=5
							a = *(s + 5);
							if (a == 1) 
							{ // e=2,d=2,c=1, b=5,a=1
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 536;
								}
							}
							if (a == 2) 
							{ // e=2,d=2,c=1, b=5,a=2
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 539;
								}
							}
							if (a == 3) 
							{ // e=2,d=2,c=1, b=5,a=3
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 541;
								}
							}
							if (a == 4) 
							{ // e=2,d=2,c=1, b=5,a=4
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 543;
								}
							}
						}
						// f..b = 12 and s[6] = 2, so a + s[7] = 3. a = 1 gives 545 and a = 2 gives
						// 547.
						if (b == 6) 
						{ // e=2,d=2,c=1, b=6
							a = *(s + 5);
							if (a == 1) 
							{ // e=2,d=2,c=1, b=6,a=1
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 545;
								}
							}
							if (a == 2) 
							{ // e=2,d=2,c=1, b=6,a=2
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 547;
								}
							}
						}
					}
		
					// c = 2: for b = 1, f..b = 8 and s[6] = 6, so a + s[7] = 3, giving 559 and
					// 563.
					if (c == 2) 
					{ // e=2,d=2,c=2
						b = *(s + 4);
						if (b == 1) 
						{ // e=2,d=2,c=2, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // e=2,d=2,c=2, b=1,a=1
								if (*(s + 6) == 6 && *(s + 7) == 2)
								{
									return 559;
								}
							}
							if (a == 2) 
							{ // e=2,d=2,c=2, b=1,a=2
								if (*(s + 6) == 6 && *(s + 7) == 1)
								{
									return 563;
								}
							}
						}
						// f..b = 12 and s[6] = 1, so a + s[7] = 4. a = 1..3 return 600, 603 and
						// 606.
						if (b == 5) 
						{ // e=2,d=2,c=2, b=5
							a = *(s + 5);
							if (a == 1) 
							{ // e=2,d=2,c=2, b=5,a=1
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 600;
								}
							}
							if (a == 2) 
							{ // e=2,d=2,c=2, b=5,a=2
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 603;
								}
							}
							if (a == 3) 
							{ // e=2,d=2,c=2, b=5,a=3
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 606;
								}
							}
						}
						// 1,2,2,2,6,1,2,1 totals 17 and returns 609.
						if (b == 6) 
						{ // e=2,d=2,c=2, b=6
							if (*(s + 5) == 1 && *(s + 6) == 2 && *(s + 7) == 1)
							{
								return 609;
							}
						}
					}
		
					// c = 3 has b = 1 and b = 5.
					if (c == 3) 
					{ // e=2,d=2,c=3
						b = *(s + 4);
						if (b == 1) 
						{ // e=2,d=2,c=3, b=1
							// 1,2,2,3,1,1,6,1 totals 17 and returns 617.
							if (*(s + 5) == 1 && *(s + 6) == 6 && *(s + 7) == 1)
							{
								return 617;
							}
						}
						// f..b = 13 and s[6] = 1, so a + s[7] = 3. a = 1 gives 641 and a = 2 gives
						// 644.
						if (b == 5) 
						{ // e=2,d=2,c=3, b=5
							a = *(s + 5);
							if (a == 1) 
							{ // e=2,d=2,c=3, b=5,a=1
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 641;
								}
							}
							if (a == 2) 
							{ // e=2,d=2,c=3, b=5,a=2
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 644;
								}
							}
						}
					}
		
					// 1,2,2,4,5,1,1,1 totals 17, the only c = 4 pattern, returning 661.
					if (c == 4) 
					{ // e=2,d=2,c=4
						if (*(s + 4) == 5 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
						{
							return 661;
						}
					}
				}
				// d = 3 under e = 2. For b = 1, s[6] = 5; f..b = 8, so a + s[7] = 4 and a = 1..3
				// return 727, 730 and 731.
				if (d == 3) 
				{ // e=2,d=3
					c = *(s + 3);
					if (c == 1) 
					{ // e=2,d=3,c=1
						b = *(s + 4);
						if (b == 1) 
						{ // e=2,d=3,c=1, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // e=2,d=3,c=1, b=1,a=1
								if (*(s + 6) == 5 && *(s + 7) == 3)
								{
									return 727;
								}
							}
							if (a == 2) 
							{ // e=2,d=3,c=1, b=1,a=2
								if (*(s + 6) == 5 && *(s + 7) == 2)
								{
									return 730;
								}
							}
							if (a == 3) 
							{ // e=2,d=3,c=1, b=1,a=3
								if (*(s + 6) == 5 && *(s + 7) == 1)
								{
									return 731;
								}
							}
						}
						// 1,2,3,1,2,1,6,1 totals 17 and returns 736.
						if (b == 2) 
						{ // e=2,d=3,c=1, b=2
							if (*(s + 5) == 1 && *(s + 6) == 6 && *(s + 7) == 1)
							{
								return 736;
							}
						}
						// f..b = 13 and s[6] = 1, so a + s[7] = 3. a = 1 gives 759 and a = 2 gives
						// 761.
						if (b == 6) 
						{ // e=2,d=3,c=1, b=6
							a = *(s + 5);
							if (a == 1) 
							{ // e=2,d=3,c=1, b=6,a=1
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 759;
								}
							}
							if (a == 2) 
							{ // e=2,d=3,c=1, b=6,a=2
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 761;
								}
							}
						}
					}
		
					// c = 2: for b = 1, f..b = 9 and s[6] = 5, so a + s[7] = 3, giving 769 and
					// 772.
					if (c == 2) 
					{ // e=2,d=3,c=2
						b = *(s + 4);
						if (b == 1) 
						{ // e=2,d=3,c=2, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // e=2,d=3,c=2, b=1,a=1
								if (*(s + 6) == 5 && *(s + 7) == 2)
								{
									return 769;
								}
							}
							if (a == 2) 
							{ // e=2,d=3,c=2, b=1,a=2
								if (*(s + 6) == 5 && *(s + 7) == 1)
								{
									return 772;
								}
							}
						}
						if (b == 6) 
						{ // e=2,d=3,c=2, b=6
							// 1,2,3,2,6,1,1,1 totals 17 and returns 791.
							if (*(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
							{
								return 791;
							}
						}
					}
		
					// 1,2,3,3,1,1,5,1 totals 17 and returns 796.
					if (c == 3) 
					{ // e=2,d=3,c=3
						if (*(s + 4) == 1 && *(s + 5) == 1 && *(s + 6) == 5 && *(s + 7) == 1)
						{
							return 796;
						}
					}
				}
				// d = 4 under e = 2. For b = 1, f..b = 9 and s[6] = 4, so a + s[7] = 4 and a =
				// 1..3 give 853, 855 and 856.
				if (d == 4) 
				{ // e=2,d=4
					c = *(s + 3);
					if (c == 1) 
					{ // e=2,d=4,c=1
						b = *(s + 4);
						if (b == 1) 
						{ // e=2,d=4,c=1, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // e=2,d=4,c=1, b=1,a=1
								if (*(s + 6) == 4 && *(s + 7) == 3)
								{
									return 853;
								}
							}
							if (a == 2) 
							{ // e=2,d=4,c=1, b=1,a=2
								if (*(s + 6) == 4 && *(s + 7) == 2)
								{
									return 855;
								}
							}
							if (a == 3) 
							{ // e=2,d=4,c=1, b=1,a=3
								if (*(s + 6) == 4 && *(s + 7) == 1)
								{
									return 856;
								}
							}
						}
						// 1,2,4,1,2,1,5,1 totals 17 and returns 858.
						if (b == 2) 
						{ // e=2,d=4,c=1, b=2
							if (*(s + 5) == 1 && *(s + 6) == 5 && *(s + 7) == 1)
							{
								return 858;
							}
						}
					}
		
					// Only b = 1 continues. f..b = 10 and s[6] = 4, so a + s[7] = 3, giving 865
					// and 867.
					if (c == 2) 
					{ // e=2,d=4,c=2
						if (*(s + 4) == 1) 
						{ // e=2,d=4,c=2, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // e=2,d=4,c=2, b=1,a=1
								if (*(s + 6) == 4 && *(s + 7) == 2)
								{
									return 865;
								}
							}
							if (a == 2) 
							{ // e=2,d=4,c=2, b=1,a=2
								if (*(s + 6) == 4 && *(s + 7) == 1)
								{
									return 867;
								}
							}
						}
					}
		
					// 1,2,4,3,1,1,4,1 totals 17 and returns 873.
					if (c == 3) 
					{ // e=2,d=4,c=3
						if (*(s + 4) == 1 && *(s + 5) == 1 && *(s + 6) == 4 && *(s + 7) == 1)
						{
							return 873;
						}
					}
				}
				// d = 5 under e = 2. For b = 1, f..b = 10 and s[6] = 3, so a + s[7] = 4 and a =
				// 1..3 give 894, 896 and 897.
				if (d == 5) 
				{ // e=2,d=5
					c = *(s + 3);
					if (c == 1) 
					{ // e=2,d=5,c=1
						b = *(s + 4);
						if (b == 1) 
						{ // e=2,d=5,c=1, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // e=2,d=5,c=1, b=1,a=1
								if (*(s + 6) == 3 && *(s + 7) == 3)
								{
									return 894;
								}
							}
							if (a == 2) 
							{ // e=2,d=5,c=1, b=1,a=2
								if (*(s + 6) == 3 && *(s + 7) == 2)
								{
									return 896;
								}
							}
							if (a == 3) 
							{ // e=2,d=5,c=1, b=1,a=3
								if (*(s + 6) == 3 && *(s + 7) == 1)
								{
									return 897;
								}
							}
						}
						// 1,2,5,1,2,1,4,1 totals 17 and returns 899.
						if (b == 2) 
						{ // e=2,d=5,c=1, b=2
							if (*(s + 5) == 1 && *(s + 6) == 4 && *(s + 7) == 1)
							{
								return 899;
							}
						}
					}
		
					// Only b = 1 continues. f..b = 11 and s[6] = 3, so a + s[7] = 3, giving 906
					// and 908.
					if (c == 2) 
					{ // e=2,d=5,c=2
						if (*(s + 4) == 1) 
						{ // e=2,d=5,c=2, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // e=2,d=5,c=2, b=1,a=1
								if (*(s + 6) == 3 && *(s + 7) == 2)
								{
									return 906;
								}
							}
							if (a == 2) 
							{ // e=2,d=5,c=2, b=1,a=2
								if (*(s + 6) == 3 && *(s + 7) == 1)
								{
									return 908;
								}
							}
						}
					}
		
					// 1,2,5,3,1,1,3,1 totals 17 and returns 914.
					if (c == 3) 
					{ // e=2,d=5,c=3
						if (*(s + 4) == 1 && *(s + 5) == 1 && *(s + 6) == 3 && *(s + 7) == 1)
						{
							return 914;
						}
					}
				}
				// d = 6 under e = 2. For b = 1, f..b = 11 and s[6] = 2, so a + s[7] = 4 and a =
				// 1..3 give 921, 923 and 924.
				if (d == 6) 
				{ // e=2,d=6
					c = *(s + 3);
					if (c == 1) 
					{ // e=2,d=6,c=1
						b = *(s + 4);
						if (b == 1) 
						{ // e=2,d=6,c=1, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // e=2,d=6,c=1, b=1,a=1
								if (*(s + 6) == 2 && *(s + 7) == 3)
								{
									return 921;
								}
							}
							if (a == 2) 
							{ // e=2,d=6,c=1, b=1,a=2
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 923;
								}
							}
							if (a == 3) 
							{ // e=2,d=6,c=1, b=1,a=3
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 924;
								}
							}
						}
						// 1,2,6,1,2,1,3,1 totals 17 and returns 926.
						if (b == 2) 
						{ // e=2,d=6,c=1, b=2
							if (*(s + 5) == 1 && *(s + 6) == 3 && *(s + 7) == 1)
							{
								return 926;
							}
						}
					}
		
					// Only b = 1 continues. f..b = 12 and s[6] = 2, so a + s[7] = 3.
					if (c == 2) 
					{ // e=2,d=6,c=2
						if (*(s + 4) == 1) 
						{ // e=2,d=6,c=2, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // e=2,d=6,c=2, b=1,a=1
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 927;
								}
							}
							if (a == 2) 
							{ // e=2,d=6,c=2, b=1,a=2
								// 1,2,6,2,1,2,2,1 returns 928, the largest value this method
								// produces; the range of results is 0..928 plus -1.
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 928;
								}
							}
						}
					}
				}
			}
		
			// e = 3 under f = 1. The d = 1 subtree again uses b = 4, 5, 6 with s[6] = b - 3.
			if (e == 3) 
			{ // e=3
				d = *(s + 2);
				if (d == 1) 
				{ // e=3,d=1
					c = *(s + 3);
					if (c == 1) 
					{ // e=3,d=1,c=1
						b = *(s + 4);
						// f..b = 10 and s[6] = 1, so a + s[7] = 6. a = 1..5 return 481, 484, 486,
						// 488 and 489.
						if (b == 4) 
						{ // e=3,d=1,c=1, b=4
							a = *(s + 5);
							if (a == 1) 
							{ // e=3,d=1,c=1, b=4,a=1
								if (*(s + 6) == 1 && *(s + 7) == 5)
								{
									return 481;
								}
							}
							if (a == 2) 
							{ // e=3,d=1,c=1, b=4,a=2
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 484;
								}
							}
							if (a == 3) 
							{ // e=3,d=1,c=1, b=4,a=3
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 486;
								}
							}
							if (a == 4) 
							{ // e=3,d=1,c=1, b=4,a=4
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 488;
								}
							}
							if (a == 5) 
							{ // e=3,d=1,c=1, b=4,a=5
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 489;
								}
							}
						}
						// f..b = 11 and s[6] = 2, so a + s[7] = 4. a = 1..3 give 490, 492 and 493.
						if (b == 5) 
						{ // e=3,d=1,c=1, b=5
							a = *(s + 5);
							if (a == 1) 
							{ // e=3,d=1,c=1, b=5,a=1
								if (*(s + 6) == 2 && *(s + 7) == 3)
								{
									return 490;
								}
							}
							if (a == 2) 
							{ // e=3,d=1,c=1, b=5,a=2
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 492;
								}
							}
							if (a == 3) 
							{ // e=3,d=1,c=1, b=5,a=3
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 493;
								}
							}
						}
						// 1,3,1,1,6,1,3,1 totals 17 and returns 494.
						if (b == 6) 
						{ // e=3,d=1,c=1, b=6
							if (*(s + 5) == 1 && *(s + 6) == 3 && *(s + 7) == 1)
							{
								return 494;
							}
						}
					}
		
					// c = 2: for b = 4, f..b = 11 and s[6] = 1, so a + s[7] = 5. The accepted a
					// values are 1, 2 and 4 (534, 537, 542).
					if (c == 2) 
					{ // e=3,d=1,c=2
						b = *(s + 4);
						if (b == 4) 
						{ // e=3,d=1,c=2, b=4
							a = *(s + 5);
							if (a == 1) 
							{ // e=3,d=1,c=2, b=4,a=1
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 534;
								}
							}
							if (a == 2) 
							{ // e=3,d=1,c=2, b=4,a=2
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 537;
								}
							}
							if (a == 4) 
							{ // e=3,d=1,c=2, b=4,a=4
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 542;
								}
							}
						}
						// f..b = 12 and s[6] = 2, so a + s[7] = 3. a = 1 gives 544 and a = 2 gives
						// 546.
						if (b == 5) 
						{ // e=3,d=1,c=2, b=5
							a = *(s + 5);
							if (a == 1) 
							{ // e=3,d=1,c=2, b=5,a=1
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 544;
								}
							}
							if (a == 2) 
							{ // e=3,d=1,c=2, b=5,a=2
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 546;
								}
							}
						}
					}
		
					// c = 3: for b = 4, f..b = 12 and s[6] = 1, so a + s[7] = 4. a = 1..3 return
					// 598, 601 and 604.
					if (c == 3) 
					{ // e=3,d=1,c=3
						b = *(s + 4);
						if (b == 4) 
						{ // e=3,d=1,c=3, b=4
							a = *(s + 5);
							if (a == 1) 
							{ // e=3,d=1,c=3, b=4,a=1
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 598;
								}
							}
							if (a == 2) 
							{ // e=3,d=1,c=3, b=4,a=2
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 601;
								}
							}
							if (a == 3) 
							{ // e=3,d=1,c=3, b=4,a=3
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 604;
								}
							}
						}
						// 1,3,1,3,5,1,2,1 totals 17 and returns 608.
						if (b == 5) 
						{ // e=3,d=1,c=3, b=5
							if (*(s + 5) == 1 && *(s + 6) == 2 && *(s + 7) == 1)
							{
								return 608;
							}
						}
					}
		
					// Only b = 4 continues. f..b = 13 and s[6] = 1, so a + s[7] = 3, giving 640
					// and 642.
					if (c == 4) 
					{ // e=3,d=1,c=4
						if (*(s + 4) == 4) 
						{ // e=3,d=1,c=4, b=4
							a = *(s + 5);
							if (a == 1) 
							{ // e=3,d=1,c=4, b=4,a=1
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 640;
								}
							}
							if (a == 2) 
							{ // e=3,d=1,c=4, b=4,a=2
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 642;
								}
							}
						}
					}
		
					// 1,3,1,5,4,1,1,1 totals 17 and returns 660.
					if (c == 5) 
					{ // e=3,d=1,c=5
						if (*(s + 4) == 4 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
						{
							return 660;
						}
					}
				}
				// d = 2 under e = 3 uses b = 1, 5, 6. For b = 1, f..b = 8 and s[6] = 6, so a +
				// s[7] = 3, giving 692 and 694.
				if (d == 2) 
				{ // e=3,d=2
					c = *(s + 3);
					if (c == 1) 
					{ // e=3,d=2,c=1
						b = *(s + 4);
						if (b == 1) 
						{ // e=3,d=2,c=1, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // e=3,d=2,c=1, b=1,a=1
								if (*(s + 6) == 6 && *(s + 7) == 2)
								{
									return 692;
								}
							}
							if (a == 2) 
							{ // e=3,d=2,c=1, b=1,a=2
								if (*(s + 6) == 6 && *(s + 7) == 1)
								{
									return 694;
								}
							}
						}
						// f..b = 12 and s[6] = 1, so a + s[7] = 4. a = 1..3 return 719, 721 and
						// 723.
						if (b == 5) 
						{ // e=3,d=2,c=1, b=5
							a = *(s + 5);
							if (a == 1) 
							{ // e=3,d=2,c=1, b=5,a=1
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 719;
								}
							}
							if (a == 2) 
							{ // e=3,d=2,c=1, b=5,a=2
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 721;
								}
							}
							if (a == 3) 
							{ // e=3,d=2,c=1, b=5,a=3
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 723;
								}
							}
						}
						// 1,3,2,1,6,1,2,1 totals 17 and returns 725.
						if (b == 6) 
						{ // e=3,d=2,c=1, b=6
							if (*(s + 5) == 1 && *(s + 6) == 2 && *(s + 7) == 1)
							{
								return 725;
							}
						}
					}
		
					// c = 2 has b = 1 and b = 5.
					if (c == 2) 
					{ // e=3,d=2,c=2
						b = *(s + 4);
						// 1,3,2,2,1,1,6,1 totals 17 and returns 733.
						if (b == 1) 
						{ // e=3,d=2,c=2, b=1
							if (*(s + 5) == 1 && *(s + 6) == 6 && *(s + 7) == 1)
							{
								return 733;
							}
						}
						// f..b = 13 and s[6] = 1, so a + s[7] = 3. a = 1 gives 757 and a = 2 gives
						// 760.
						if (b == 5) 
						{ // e=3,d=2,c=2, b=5
							a = *(s + 5);
							if (a == 1) 
							{ // e=3,d=2,c=2, b=5,a=1
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 757;
								}
							}
							if (a == 2) 
							{ // e=3,d=2,c=2, b=5,a=2
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 760;
								}
							}
						}
					}
		
					// 1,3,2,3,5,1,1,1 totals 17 and returns 790.
					if (c == 3) 
					{ // e=3,d=2,c=3
						if (*(s + 4) == 5 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
						{
							return 790;
						}
					}
				}
				// d = 3 under e = 3. For b = 1, f..b = 9 and s[6] = 5, so a + s[7] = 3, giving 837
				// and 838.
				if (d == 3) 
				{ // e=3,d=3
					c = *(s + 3);
					if (c == 1) 
					{ // e=3,d=3,c=1
						b = *(s + 4);
						if (b == 1) 
						{ // e=3,d=3,c=1, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // e=3,d=3,c=1, b=1,a=1
								if (*(s + 6) == 5 && *(s + 7) == 2)
								{
									return 837;
								}
							}
							if (a == 2) 
							{ // e=3,d=3,c=1, b=1,a=2
								if (*(s + 6) == 5 && *(s + 7) == 1)
								{
									return 838;
								}
							}
						}
						// 1,3,3,1,6,1,1,1 totals 17 and returns 852.
						if (b == 6) 
						{ // e=3,d=3,c=1, b=6
							if (*(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
							{
								return 852;
							}
						}
					}
		
					// 1,3,3,2,1,1,5,1 totals 17 and returns 857.
					if (c == 2) 
					{ // e=3,d=3,c=2
						if (*(s + 4) == 1 && *(s + 5) == 1 && *(s + 6) == 5 && *(s + 7) == 1)
						{
							return 857;
						}
					}
				}
				// d = 4 under e = 3. Only b = 1 continues under c = 1; f..b = 10 and s[6] = 4, so
				// a + s[7] = 3 (892, 893).
				if (d == 4) 
				{ // e=3,d=4
					c = *(s + 3);
					if (c == 1) 
					{ // e=3,d=4,c=1
						if (*(s + 4) == 1) 
						{ // e=3,d=4,c=1, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // e=3,d=4,c=1, b=1,a=1
								if (*(s + 6) == 4 && *(s + 7) == 2)
								{
									return 892;
								}
							}
							if (a == 2) 
							{ // e=3,d=4,c=1, b=1,a=2
								if (*(s + 6) == 4 && *(s + 7) == 1)
								{
									return 893;
								}
							}
						}
					}
		
					// 1,3,4,2,1,1,4,1 totals 17 and returns 898.
					if (c == 2) 
					{ // e=3,d=4,c=2
						if (*(s + 4) == 1 && *(s + 5) == 1 && *(s + 6) == 4 && *(s + 7) == 1)
						{
							return 898;
						}
					}
				}
				// d = 5 under e = 3. For b = 1, f..b = 11 and s[6] = 3, so a + s[7] = 3, giving
				// 919 and 920.
				if (d == 5) 
				{ // e=3,d=5
					c = *(s + 3);
					if (c == 1) 
					{ // e=3,d=5,c=1
						if (*(s + 4) == 1) 
						{ // e=3,d=5,c=1, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // e=3,d=5,c=1, b=1,a=1
								if (*(s + 6) == 3 && *(s + 7) == 2)
								{
									return 919;
								}
							}
							if (a == 2) 
							{ // e=3,d=5,c=1, b=1,a=2
								if (*(s + 6) == 3 && *(s + 7) == 1)
								{
									return 920;
								}
							}
						}
					}
		
					// 1,3,5,2,1,1,3,1 totals 17 and returns 925.
					if (c == 2) 
					{ // e=3,d=5,c=2
						if (*(s + 4) == 1 && *(s + 5) == 1 && *(s + 6) == 3 && *(s + 7) == 1)
						{
							return 925;
						}
					}
				}
			}
		
			// e = 4 under f = 1. Five of the seven remaining units are already taken, so the
			// subtrees are short.
			if (e == 4) 
			{ // e=4
				d = *(s + 2);
				if (d == 1) 
				{ // e=4,d=1
					c = *(s + 3);
					if (c == 1) 
					{ // e=4,d=1,c=1
						b = *(s + 4);
						// f..b = 11 and s[6] = 1, so a + s[7] = 5. a = 1..4 return 682, 684, 686
						// and 687.
						if (b == 4) 
						{ // e=4,d=1,c=1, b=4
							a = *(s + 5);
							if (a == 1) 
							{ // e=4,d=1,c=1, b=4,a=1
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 682;
								}
							}
							if (a == 2) 
							{ // e=4,d=1,c=1, b=4,a=2
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 684;
								}
							}
							if (a == 3) 
							{ // e=4,d=1,c=1, b=4,a=3
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 686;
								}
							}
							if (a == 4) 
							{ // e=4,d=1,c=1, b=4,a=4
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 687;
								}
							}
						}
						// f..b = 12 and s[6] = 2, so a + s[7] = 3. a = 1 gives 688 and a = 2 gives
						// 689.
						if (b == 5) 
						{ // e=4,d=1,c=1, b=5
							a = *(s + 5);
							if (a == 1) 
							{ // e=4,d=1,c=1, b=5,a=1
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 688;
								}
							}
							if (a == 2) 
							{ // e=4,d=1,c=1, b=5,a=2
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 689;
								}
							}
						}
					}
		
					// c = 2: for b = 4, f..b = 12 and s[6] = 1, so a + s[7] = 4. a = 1..3 give
					// 717, 720 and 722.
					if (c == 2) 
					{ // e=4,d=1,c=2
						b = *(s + 4);
						if (b == 4) 
						{ // e=4,d=1,c=2, b=4
							a = *(s + 5);
							if (a == 1) 
							{ // e=4,d=1,c=2, b=4,a=1
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 717;
								}
							}
							if (a == 2) 
							{ // e=4,d=1,c=2, b=4,a=2
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 720;
								}
							}
							if (a == 3) 
							{ // e=4,d=1,c=2, b=4,a=3
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 722;
								}
							}
						}
						// 1,4,1,2,5,1,2,1 totals 17 and returns 724.
						if (b == 5) 
						{ // e=4,d=1,c=2, b=5
							if (*(s + 5) == 1 && *(s + 6) == 2 && *(s + 7) == 1)
							{
								return 724;
							}
						}
					}
		
					// Only b = 4 continues. f..b = 13 and s[6] = 1, so a + s[7] = 3, giving 756
					// and 758.
					if (c == 3) 
					{ // e=4,d=1,c=3
						if (*(s + 4) == 4) 
						{ // e=4,d=1,c=3, b=4
							a = *(s + 5);
							if (a == 1) 
							{ // e=4,d=1,c=3, b=4,a=1
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 756;
								}
							}
							if (a == 2) 
							{ // e=4,d=1,c=3, b=4,a=2
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 758;
								}
							}
						}
					}
		
					// 1,4,1,4,4,1,1,1 totals 17 and returns 789.
					if (c == 4) 
					{ // e=4,d=1,c=4
						if (*(s + 4) == 4 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
						{
							return 789;
						}
					}
				}
				// d = 2 under e = 4 has c = 1 with b = 1 or 5, and c = 2.
				if (d == 2) 
				{ // e=4,d=2
					c = *(s + 3);
					if (c == 1) 
					{ // e=4,d=2,c=1
						b = *(s + 4);
						// 1,4,2,1,1,1,6,1 totals 17 and returns 818.
						if (b == 1) 
						{ // e=4,d=2,c=1, b=1
							if (*(s + 5) == 1 && *(s + 6) == 6 && *(s + 7) == 1)
							{
								return 818;
							}
						}
						// f..b = 13 and s[6] = 1, so a + s[7] = 3. a = 1 gives 833 and a = 2 gives
						// 835.
						if (b == 5) 
						{ // e=4,d=2,c=1, b=5
							a = *(s + 5);
							if (a == 1) 
							{ // e=4,d=2,c=1, b=5,a=1
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 833;
								}
							}
							if (a == 2) 
							{ // e=4,d=2,c=1, b=5,a=2
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 835;
								}
							}
						}
					}
		
					// 1,4,2,2,5,1,1,1 totals 17 and returns 851.
					if (c == 2) 
					{ // e=4,d=2,c=2
						if (*(s + 4) == 5 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
						{
							return 851;
						}
					}
				}
				// d = 3 has one pattern, 1,4,3,1,1,1,5,1 (17), so c and every later width are
				// checked in a single chain without storing them, returning 891.
				if (d == 3) 
				{ // e=4,d=3
					if (*(s + 3) == 1 && *(s + 4) == 1 && *(s + 5) == 1 && *(s + 6) == 5 && *(s + 7) == 1)
					{
						return 891;
					}
				}
				// 1,4,4,1,1,1,4,1 totals 17 and returns 918.
				if (d == 4) 
				{ // e=4,d=4
					if (*(s + 3) == 1 && *(s + 4) == 1 && *(s + 5) == 1 && *(s + 6) == 4 && *(s + 7) == 1)
					{
						return 918;
					}
				}
			}
		
			// e = 5 under f = 1 leaves only 11 units for the last six widths.
			if (e == 5) 
			{ // e=5
				d = *(s + 2);
				if (d == 1) 
				{ // e=5,d=1
					c = *(s + 3);
					if (c == 1) 
					{ // e=5,d=1,c=1
						b = *(s + 4);
						// f..b = 12 and s[6] = 1, so a + s[7] = 4. a = 1..3 return 812, 814 and
						// 815.
						if (b == 4) 
						{ // e=5,d=1,c=1, b=4
							a = *(s + 5);
							if (a == 1) 
							{ // e=5,d=1,c=1, b=4,a=1
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 812;
								}
							}
							if (a == 2) 
							{ // e=5,d=1,c=1, b=4,a=2
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 814;
								}
							}
							if (a == 3) 
							{ // e=5,d=1,c=1, b=4,a=3
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 815;
								}
							}
						}
						// 1,5,1,1,5,1,2,1 totals 17 and returns 816.
						if (b == 5) 
						{ // e=5,d=1,c=1, b=5
							if (*(s + 5) == 1 && *(s + 6) == 2 && *(s + 7) == 1)
							{
								return 816;
							}
						}
					}
		
					// Only b = 4 continues. f..b = 13 and s[6] = 1, so a + s[7] = 3, giving 832
					// and 834.
					if (c == 2) 
					{ // e=5,d=1,c=2
						if (*(s + 4) == 4) 
						{ // e=5,d=1,c=2, b=4
							a = *(s + 5);
							if (a == 1) 
							{ // e=5,d=1,c=2, b=4,a=1
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 832;
								}
							}
							if (a == 2) 
							{ // e=5,d=1,c=2, b=4,a=2
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 834;
								}
							}
						}
					}
		
					// 1,5,1,3,4,1,1,1 totals 17 and returns 850.
					if (c == 3) 
					{ // e=5,d=1,c=3
						if (*(s + 4) == 4 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
						{
							return 850;
						}
					}
				}
				// The d = 2 branch is folded into one condition: 1,5,2,1,5,1,1,1 (17) returns 890.
				// The && chain reads no further than the first mismatch.
				if (d == 2 && *(s + 3) == 1 && *(s + 4) == 5 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
				{
					return 890;
				}
			}
		
			// e = 6 under f = 1 leaves 10 units for six widths, so only three patterns remain.
			if (e == 6) 
			{ // e=6
				if (*(s + 2) == 1) 
				{ // d=1
					// c = 1 and b = 4 are checked together. f..b = 13 and s[6] = 1, so a + s[7] =
					// 3, giving 882 and 883.
					if (*(s + 3) == 1 && *(s + 4) == 4) 
					{ // e=6,d=1,c=1,b=4
						a = *(s + 5);
						if (a == 1) 
						{ // e=6,d=1,c=1,b=4,a=1
							if (*(s + 6) == 1 && *(s + 7) == 2)
							{
								return 882;
							}
						}
						if (a == 2) 
						{ // e=6,d=1,c=1,b=4,a=2
							if (*(s + 6) == 1 && *(s + 7) == 1)
							{
								return 883;
							}
						}
					}
					// 1,6,1,2,4,1,1,1 totals 17 and returns 889. This is the last chance in the f
					// = 1 block before control moves to the f == 2 test.
					if (*(s + 3) == 2 && *(s + 4) == 4 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
					{
						return 889;
					}
				}
			}
		}
		// f = 2 block. In its d = 1 subtrees b starts one lower than under f = 1 (3, 4, 5, 6), and
		// s[6] equals b - 2. This keeps f - d + b - s[6] at 3.
		if (f == 2) 
		{ // f=2
			e = *(s + 1);
			if (e == 1) 
			{ // f=2, e=1
				d = *(s + 2);
				if (d == 1) 
				{ // f=2, e=1,d=1
					c = *(s + 3);
					if (c == 1) 
					{ // f=2, e=1,d=1,c=1
						b = *(s + 4);
						// f..b = 8 and s[6] = 1, so a + s[7] = 8. a = 2..6 with s[7] = 6..2 return
						// 30, 33, 36, 38 and 40.
						if (b == 3) 
						{ // f=2, e=1,d=1,c=1, b=3
							a = *(s + 5);
							if (a == 2) 
							{ // f=2, e=1,d=1,c=1, b=3,a=2
								if (*(s + 6) == 1 && *(s + 7) == 6)
								{
									return 30;
								}
							}
							if (a == 3) 
							{ // f=2, e=1,d=1,c=1, b=3,a=3
								if (*(s + 6) == 1 && *(s + 7) == 5)
								{
									return 33;
								}
							}
							if (a == 4) 
							{ // f=2, e=1,d=1,c=1, b=3,a=4
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 36;
								}
							}
							if (a == 5) 
							{ // f=2, e=1,d=1,c=1, b=3,a=5
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 38;
								}
							}
							if (a == 6) 
							{ // f=2, e=1,d=1,c=1, b=3,a=6
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 40;
								}
							}
						}
						// f..b = 9 and s[6] = 2, so a + s[7] = 6. a = 1..5 return 41, 45, 48, 51
						// and 53.
						if (b == 4) 
						{ // f=2, e=1,d=1,c=1, b=4
							a = *(s + 5);
							if (a == 1) 
							{ // f=2, e=1,d=1,c=1, b=4,a=1
								if (*(s + 6) == 2 && *(s + 7) == 5)
								{
									return 41;
								}
							}
							if (a == 2) 
							{ // f=2, e=1,d=1,c=1, b=4,a=2
								if (*(s + 6) == 2 && *(s + 7) == 4)
								{
									return 45;
								}
							}
							if (a == 3) 
							{ // f=2, e=1,d=1,c=1, b=4,a=3
								if (*(s + 6) == 2 && *(s + 7) == 3)
								{
									return 48;
								}
							}
							if (a == 4) 
							{ // f=2, e=1,d=1,c=1, b=4,a=4
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 51;
								}
							}
							if (a == 5) 
							{ // f=2, e=1,d=1,c=1, b=4,a=5
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 53;
								}
							}
						}
						// f..b = 10 and s[6] = 3, so a + s[7] = 4. a = 1..3 give 55, 58 and 60.
						if (b == 5) 
						{ // f=2, e=1,d=1,c=1, b=5
							a = *(s + 5);
							if (a == 1) 
							{ // f=2, e=1,d=1,c=1, b=5,a=1
								if (*(s + 6) == 3 && *(s + 7) == 3)
								{
									return 55;
								}
							}
							if (a == 2) 
							{ // f=2, e=1,d=1,c=1, b=5,a=2
								if (*(s + 6) == 3 && *(s + 7) == 2)
								{
									return 58;
								}
							}
							if (a == 3) 
							{ // f=2, e=1,d=1,c=1, b=5,a=3
								if (*(s + 6) == 3 && *(s + 7) == 1)
								{
									return 60;
								}
							}
						}
						// 2,1,1,1,6,1,4,1 totals 17 and returns 63.
						if (b == 6) 
						{ // f=2, e=1,d=1,c=1, b=6
							if (*(s + 5) == 1 && *(s + 6) == 4 && *(s + 7) == 1)
							{
								return 63;
							}
						}
					}
		
					// c = 2 under f = 2, e = d = 1 uses b = 3, 4, 5.
					if (c == 2) 
					{ // f=2, e=1,d=1,c=2
						b = *(s + 4);
						// f..b = 9 and s[6] = 1, so a + s[7] = 7. All six a values from 1 to 6
						// fit, returning 90, 93, 96, 98, 100 and 101.
						if (b == 3) 
						{ // f=2, e=1,d=1,c=2, b=3
							a = *(s + 5);
							if (a == 1) 
							{ // f=2, e=1,d=1,c=2, b=3,a=1
								if (*(s + 6) == 1 && *(s + 7) == 6)
								{
									return 90;
								}
							}
							if (a == 2) 
							{ // f=2, e=1,d=1,c=2, b=3,a=2
								if (*(s + 6) == 1 && *(s + 7) == 5)
								{
									return 93;
								}
							}
							if (a == 3) 
							{ // f=2, e=1,d=1,c=2, b=3,a=3
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 96;
								}
							}
							if (a == 4) 
							{ // f=2, e=1,d=1,c=2, b=3,a=4
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 98;
								}
							}
							if (a == 5) 
							{ // f=2, e=1,d=1,c=2, b=3,a=5
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 100;
								}
							}
							if (a == 6) 
							{ // f=2, e=1,d=1,c=2, b=3,a=6
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 101;
								}
							}
						}
						// f..b = 10 and s[6] = 2, so a + s[7] = 5. a = 1..4 return 103, 106, 109
						// and 111.
						if (b == 4) 
						{ // f=2, e=1,d=1,c=2, b=4
							a = *(s + 5);
							if (a == 1) 
							{ // f=2, e=1,d=1,c=2, b=4,a=1
								if (*(s + 6) == 2 && *(s + 7) == 4)
								{
									return 103;
								}
							}
							if (a == 2) 
							{ // f=2, e=1,d=1,c=2, b=4,a=2
								if (*(s + 6) == 2 && *(s + 7) == 3)
								{
									return 106;
								}
							}
							if (a == 3) 
							{ // f=2, e=1,d=1,c=2, b=4,a=3
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 109;
								}
							}
							if (a == 4) 
							{ // f=2, e=1,d=1,c=2, b=4,a=4
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 111;
								}
							}
						}
						// f..b = 11 and s[6] = 3, so a + s[7] = 3. a = 1 gives 114 and a = 2 gives
						// 116.
						if (b == 5) 
						{ // f=2, e=1,d=1,c=2, b=5
							a = *(s + 5);
							if (a == 1) 
							{ // f=2, e=1,d=1,c=2, b=5,a=1
								if (*(s + 6) == 3 && *(s + 7) == 2)
								{
									return 114;
								}
							}
							if (a == 2) 
							{ // f=2, e=1,d=1,c=2, b=5,a=2
								if (*(s + 6) == 3 && *(s + 7) == 1)
								{
									return 116;
								}
							}
						}
					}
		
					// c = 3: for b = 3, f..b = 10 and s[6] = 1, so a + s[7] = 6. a = 1..5 return
					// 139 to 147.
					if (c == 3) 
					{ // f=2, e=1,d=1,c=3
						b = *(s + 4);
						if (b == 3) 
						{ // f=2, e=1,d=1,c=3, b=3
							a = *(s + 5);
							if (a == 1) 
							{ // f=2, e=1,d=1,c=3, b=3,a=1
								if (*(s + 6) == 1 && *(s + 7) == 5)
								{
									return 139;
								}
							}
							if (a == 2) 
							{ // f=2, e=1,d=1,c=3, b=3,a=2
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 142;
								}
							}
							if (a == 3) 
							{ // f=2, e=1,d=1,c=3, b=3,a=3
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 144;
								}
							}
							if (a == 4) 
							{ // f=2, e=1,d=1,c=3, b=3,a=4
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 146;
								}
							}
							if (a == 5) 
							{ // f=2, e=1,d=1,c=3, b=3,a=5
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 147;
								}
							}
						}
						// f..b = 11 and s[6] = 2, so a + s[7] = 4. a = 1..3 give 149, 152 and 154.
						if (b == 4) 
						{ // f=2, e=1,d=1,c=3, b=4
							a = *(s + 5);
							if (a == 1) 
							{ // f=2, e=1,d=1,c=3, b=4,a=1
								if (*(s + 6) == 2 && *(s + 7) == 3)
								{
									return 149;
								}
							}
							if (a == 2) 
							{ // f=2, e=1,d=1,c=3, b=4,a=2
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 152;
								}
							}
							if (a == 3) 
							{ // f=2, e=1,d=1,c=3, b=4,a=3
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 154;
								}
							}
						}
						// 2,1,1,3,5,1,3,1 totals 17 and returns 158.
						if (b == 5) 
						{ // f=2, e=1,d=1,c=3, b=5
							if (*(s + 5) == 1 && *(s + 6) == 3 && *(s + 7) == 1)
							{
								return 158;
							}
						}
					}
		
					// c = 4: for b = 3, f..b = 11 and s[6] = 1, so a + s[7] = 5. a = 1..4 return
					// 174, 176, 178 and 179.
					if (c == 4) 
					{ // f=2, e=1,d=1,c=4
						b = *(s + 4);
						if (b == 3) 
						{ // f=2, e=1,d=1,c=4, b=3
							a = *(s + 5);
							if (a == 1) 
							{ // f=2, e=1,d=1,c=4, b=3,a=1
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 174;
								}
							}
							if (a == 2) 
							{ // f=2, e=1,d=1,c=4, b=3,a=2
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 176;
								}
							}
							if (a == 3) 
							{ // f=2, e=1,d=1,c=4, b=3,a=3
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 178;
								}
							}
							if (a == 4) 
							{ // f=2, e=1,d=1,c=4, b=3,a=4
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 179;
								}
							}
						}
						// f..b = 12 and s[6] = 2, so a + s[7] = 3. a = 1 gives 181 and a = 2 gives
						// 183.
						if (b == 4) 
						{ // f=2, e=1,d=1,c=4, b=4
							a = *(s + 5);
							if (a == 1) 
							{ // f=2, e=1,d=1,c=4, b=4,a=1
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 181;
								}
							}
							if (a == 2) 
							{ // f=2, e=1,d=1,c=4, b=4,a=2
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 183;
								}
							}
						}
					}
		
					// c = 5: for b = 3, f..b = 12 and s[6] = 1, so a + s[7] = 4. a = 1..3 give
					// 196, 198 and 199.
					if (c == 5) 
					{ // f=2, e=1,d=1,c=5
						b = *(s + 4);
						if (b == 3) 
						{ // f=2, e=1,d=1,c=5, b=3
							a = *(s + 5);
							if (a == 1) 
							{ // f=2, e=1,d=1,c=5, b=3,a=1
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 196;
								}
							}
							if (a == 2) 
							{ // f=2, e=1,d=1,c=5, b=3,a=2
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 198;
								}
							}
							if (a == 3) 
							{ // f=2, e=1,d=1,c=5, b=3,a=3
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 199;
								}
							}
						}
						// 2,1,1,5,4,1,2,1 totals 17 and returns 201.
						if (b == 4) 
						{ // f=2, e=1,d=1,c=5, b=4
							if (*(s + 5) == 1 && *(s + 6) == 2 && *(s + 7) == 1)
							{
								return 201;
							}
						}
					}
		
					// Only b = 3 continues under c = 6. f..b = 13 and s[6] = 1, so a + s[7] = 3,
					// giving 208 and 209.
					if (c == 6) 
					{ // f=2, e=1,d=1,c=6
						if (*(s + 4) == 3) 
						{ // f=2, e=1,d=1,c=6, b=3
							a = *(s + 5);
							if (a == 1) 
							{ // f=2, e=1,d=1,c=6, b=3,a=1
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 208;
								}
							}
							if (a == 2) 
							{ // f=2, e=1,d=1,c=6, b=3,a=2
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 209;
								}
							}
						}
					}
				}
				// d = 2 under f = 2, e = 1.
				if (d == 2) 
				{ // f=2, e=1,d=2
					c = *(s + 3);
					if (c == 1) 
					{ // f=2, e=1,d=2,c=1
						b = *(s + 4);
						// f..b = 10 and s[6] = 1, so a + s[7] = 6. a = 1..5 return 307, 310, 313,
						// 315 and 317.
						if (b == 4) 
						{ // f=2, e=1,d=2,c=1, b=4
							a = *(s + 5);
							if (a == 1) 
							{ // f=2, e=1,d=2,c=1, b=4,a=1
								if (*(s + 6) == 1 && *(s + 7) == 5)
								{
									return 307;
								}
							}
							if (a == 2) 
							{ // f=2, e=1,d=2,c=1, b=4,a=2
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 310;
								}
							}
							if (a == 3) 
							{ // f=2, e=1,d=2,c=1, b=4,a=3
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 313;
								}
							}
							if (a == 4) 
							{ // f=2, e=1,d=2,c=1, b=4,a=4
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 315;
								}
							}
							if (a == 5) 
							{ // f=2, e=1,d=2,c=1, b=4,a=5
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 317;
								}
							}
						}
						// Here a is 2 rather than 1: 2,1,2,1,5,2,2,2 totals 17 and returns 325.
						if (b == 5) 
						{ // f=2, e=1,d=2,c=1, b=5
							if (*(s + 5) == 2 && *(s + 6) == 2 && *(s + 7) == 2)
							{
								return 325;
							}
						}
					}
		
					// c = 2: for b = 4, f..b = 11 and s[6] = 1, so a + s[7] = 5. a = 1..4 return
					// 370, 373, 375 and 377.
					if (c == 2) 
					{ // f=2, e=1,d=2,c=2
						b = *(s + 4);
						if (b == 4) 
						{ // f=2, e=1,d=2,c=2, b=4
							a = *(s + 5);
							if (a == 1) 
							{ // f=2, e=1,d=2,c=2, b=4,a=1
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 370;
								}
							}
							if (a == 2) 
							{ // f=2, e=1,d=2,c=2, b=4,a=2
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 373;
								}
							}
							if (a == 3) 
							{ // f=2, e=1,d=2,c=2, b=4,a=3
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 375;
								}
							}
							if (a == 4) 
							{ // f=2, e=1,d=2,c=2, b=4,a=4
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 377;
								}
							}
						}
						// 2,1,2,2,5,2,2,1 totals 17 and returns 384.
						if (b == 5) 
						{ // f=2, e=1,d=2,c=2, b=5
							if (*(s + 5) == 2 && *(s + 6) == 2 && *(s + 7) == 1)
							{
								return 384;
							}
						}
					}
		
					// Only b = 4 continues. f..b = 12 and s[6] = 1, so a + s[7] = 4, giving 414,
					// 416 and 418.
					if (c == 3) 
					{ // f=2, e=1,d=2,c=3
						if (*(s + 4) == 4) 
						{ // f=2, e=1,d=2,c=3, b=4
							a = *(s + 5);
							if (a == 1) 
							{ // f=2, e=1,d=2,c=3, b=4,a=1
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 414;
								}
							}
							if (a == 2) 
							{ // f=2, e=1,d=2,c=3, b=4,a=2
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 416;
								}
							}
							if (a == 3) 
							{ // f=2, e=1,d=2,c=3, b=4,a=3
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 418;
								}
							}
						}
					}
		
					// Only b = 4 continues. f..b = 13 and s[6] = 1, so a + s[7] = 3, giving 440
					// and 442.
					if (c == 4) 
					{ // f=2, e=1,d=2,c=4
						if (*(s + 4) == 4) 
						{ // f=2, e=1,d=2,c=4, b=4
							a = *(s + 5);
							if (a == 1) 
							{ // f=2, e=1,d=2,c=4, b=4,a=1
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 440;
								}
							}
							if (a == 2) 
							{ // f=2, e=1,d=2,c=4, b=4,a=2
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 442;
								}
							}
						}
					}
		
					// c = 5 is merged into the condition: 2,1,2,5,4,1,1,1 (17) returns 453.
					if (c == 5 && *(s + 4) == 4 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
					{
						return 453;
					}
				}
				// d = 3 uses b = 1 and 5. For b = 1, f..b = 8 and s[6] = 6, so a + s[7] = 3,
				// giving 550 and 553.
				if (d == 3) 
				{ // f=2,e=1,d=3
					c = *(s + 3);
					if (c == 1) 
					{ // f=2,e=1,d=3,c=1
						b = *(s + 4);
						if (b == 1) 
						{ // f=2,e=1,d=3,c=1, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // f=2,e=1,d=3,c=1, b=1,a=1
								if (*(s + 6) == 6 && *(s + 7) == 2)
								{
									return 550;
								}
							}
							if (a == 2) 
							{ // f=2,e=1,d=3,c=1, b=1,a=2
								if (*(s + 6) == 6 && *(s + 7) == 1)
								{
									return 553;
								}
							}
						}
						// f..b = 12 and s[6] = 1, so a + s[7] = 4. a = 1..3 return 592, 595 and
						// 597.
						if (b == 5) 
						{ // f=2,e=1,d=3,c=1, b=5
							a = *(s + 5);
							if (a == 1) 
							{ // f=2,e=1,d=3,c=1, b=5,a=1
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 592;
								}
							}
							if (a == 2) 
							{ // f=2,e=1,d=3,c=1, b=5,a=2
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 595;
								}
							}
							if (a == 3) 
							{ // f=2,e=1,d=3,c=1, b=5,a=3
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 597;
								}
							}
						}
					}
		
					// c = 2 has b = 1 and b = 5.
					if (c == 2) 
					{ // f=2,e=1,d=3,c=2
						b = *(s + 4);
						if (b == 1) 
						{ // f=2,e=1,d=3,c=2, b=1
							// 2,1,3,2,1,1,6,1 totals 17 and returns 612.
							if (*(s + 5) == 1 && *(s + 6) == 6 && *(s + 7) == 1)
							{
								return 612;
							}
						}
						// f..b = 13 and s[6] = 1, so a + s[7] = 3. a = 1 gives 637 and a = 2 gives
						// 639.
						if (b == 5) 
						{ // f=2,e=1,d=3,c=2, b=5
							a = *(s + 5);
							if (a == 1) 
							{ // f=2,e=1,d=3,c=2, b=5,a=1
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 637;
								}
							}
							if (a == 2) 
							{ // f=2,e=1,d=3,c=2, b=5,a=2
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 639;
								}
							}
						}
					}
		
					// 2,1,3,3,5,1,1,1 totals 17 and returns 659.
					if (c == 3) 
					{ // f=2,e=1,d=3,c=3
						if (*(s + 4) == 5 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
						{
							return 659;
						}
					}
				}
				// d = 4. For b = 1, f..b = 9 and s[6] = 5, so a + s[7] = 3, giving 763 and 765.
				if (d == 4) 
				{ // f=2,e=1,d=4
					c = *(s + 3);
					if (c == 1) 
					{ // f=2,e=1,d=4,c=1
						b = *(s + 4);
						if (b == 1) 
						{ // f=2,e=1,d=4,c=1, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // f=2,e=1,d=4,c=1, b=1,a=1
								if (*(s + 6) == 5 && *(s + 7) == 2)
								{
									return 763;
								}
							}
							if (a == 2) 
							{ // f=2,e=1,d=4,c=1, b=1,a=2
								if (*(s + 6) == 5 && *(s + 7) == 1)
								{
									return 765;
								}
							}
						}
						// 2,1,4,1,6,1,1,1 totals 17 and returns 788.
						if (b == 6) 
						{ // f=2,e=1,d=4,c=1, b=6
							if (*(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
							{
								return 788;
							}
						}
					}
		
					// 2,1,4,2,1,1,5,1 totals 17 and returns 793.
					if (c == 2) 
					{ // f=2,e=1,d=4,c=2
						if (*(s + 4) == 1 && *(s + 5) == 1 && *(s + 6) == 5 && *(s + 7) == 1)
						{
							return 793;
						}
					}
				}
				// d = 5. Only b = 1 continues under c = 1; f..b = 10 and s[6] = 4, so a + s[7] = 3
				// (860, 862).
				if (d == 5) 
				{ // f=2,e=1,d=5
					c = *(s + 3);
					if (c == 1) 
					{ // f=2,e=1,d=5,c=1
						if (*(s + 4) == 1) 
						{ // f=2,e=1,d=5,c=1, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // f=2,e=1,d=5,c=1, b=1,a=1
								if (*(s + 6) == 4 && *(s + 7) == 2)
								{
									return 860;
								}
							}
							if (a == 2) 
							{ // f=2,e=1,d=5,c=1, b=1,a=2
								if (*(s + 6) == 4 && *(s + 7) == 1)
								{
									return 862;
								}
							}
						}
					}
		
					// 2,1,5,2,1,1,4,1 totals 17 and returns 870.
					if (c == 2) 
					{ // f=2,e=1,d=5,c=2
						if (*(s + 4) == 1 && *(s + 5) == 1 && *(s + 6) == 4 && *(s + 7) == 1)
						{
							return 870;
						}
					}
				}
				// d = 6. Only b = 1 continues under c = 1; f..b = 11 and s[6] = 3, so a + s[7] = 3
				// (901, 903).
				if (d == 6) 
				{ // f=2,e=1,d=6
					c = *(s + 3);
					if (c == 1) 
					{ // f=2,e=1,d=6,c=1
						if (*(s + 4) == 1) 
						{ // f=2,e=1,d=6,c=1, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // f=2,e=1,d=6,c=1, b=1,a=1
								if (*(s + 6) == 3 && *(s + 7) == 2)
								{
									return 901;
								}
							}
							if (a == 2) 
							{ // f=2,e=1,d=6,c=1, b=1,a=2
								if (*(s + 6) == 3 && *(s + 7) == 1)
								{
									return 903;
								}
							}
						}
					}
		
					// 2,1,6,2,1,1,3,1 totals 17 and returns 911.
					if (c == 2) 
					{ // f=2,e=1,d=6,c=2
						if (*(s + 4) == 1 && *(s + 5) == 1 && *(s + 6) == 3 && *(s + 7) == 1)
						{
							return 911;
						}
					}
				}
			}
		
			// e = 2 under f = 2. The d = 1 subtree uses b = 3 to 6 with s[6] = b - 2.
			if (e == 2) 
			{ // f=2,e=2
				d = *(s + 2);
				if (d == 1) 
				{ // f=2,e=2,d=1
					c = *(s + 3);
					if (c == 1) 
					{ // f=2,e=2,d=1,c=1
						b = *(s + 4);
						// f..b = 9 and s[6] = 1, so a + s[7] = 7. a = 1..6 return 234, 237, 240,
						// 242, 244 and 245.
						if (b == 3) 
						{ // f=2,e=2,d=1,c=1, b=3
							a = *(s + 5);
							if (a == 1) 
							{ // f=2,e=2,d=1,c=1, b=3,a=1
								if (*(s + 6) == 1 && *(s + 7) == 6)
								{
									return 234;
								}
							}
							if (a == 2) 
							{ // f=2,e=2,d=1,c=1, b=3,a=2
								if (*(s + 6) == 1 && *(s + 7) == 5)
								{
									return 237;
								}
							}
							if (a == 3) 
							{ // f=2,e=2,d=1,c=1, b=3,a=3
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 240;
								}
							}
							if (a == 4) 
							{ // f=2,e=2,d=1,c=1, b=3,a=4
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 242;
								}
							}
							if (a == 5) 
							{ // f=2,e=2,d=1,c=1, b=3,a=5
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 244;
								}
							}
							if (a == 6) 
							{ // f=2,e=2,d=1,c=1, b=3,a=6
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 245;
								}
							}
						}
						// f..b = 10 and s[6] = 2, so a + s[7] = 5. a = 1..4 give 247, 250, 253 and
						// 255.
						if (b == 4) 
						{ // f=2,e=2,d=1,c=1, b=4
							a = *(s + 5);
							if (a == 1) 
							{ // f=2,e=2,d=1,c=1, b=4,a=1
								if (*(s + 6) == 2 && *(s + 7) == 4)
								{
									return 247;
								}
							}
							if (a == 2) 
							{ // f=2,e=2,d=1,c=1, b=4,a=2
								if (*(s + 6) == 2 && *(s + 7) == 3)
								{
									return 250;
								}
							}
							if (a == 3) 
							{ // f=2,e=2,d=1,c=1, b=4,a=3
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 253;
								}
							}
							if (a == 4) 
							{ // f=2,e=2,d=1,c=1, b=4,a=4
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 255;
								}
							}
						}
						// f..b = 11 and s[6] = 3, so a + s[7] = 3. a = 1 gives 258 and a = 2 gives
						// 260.
						if (b == 5) 
						{ // f=2,e=2,d=1,c=1, b=5
							a = *(s + 5);
							if (a == 1) 
							{ // f=2,e=2,d=1,c=1, b=5,a=1
								if (*(s + 6) == 3 && *(s + 7) == 2)
								{
									return 258;
								}
							}
							if (a == 2) 
							{ // f=2,e=2,d=1,c=1, b=5,a=2
								if (*(s + 6) == 3 && *(s + 7) == 1)
								{
									return 260;
								}
							}
						}
					}
		
					// c = 2 uses b = 3, 4, 5.
					if (c == 2) 
					{ // f=2,e=2,d=1,c=2
						b = *(s + 4);
						// f..b = 10 and s[6] = 1, so a + s[7] = 6. The accepted a values are 1, 2,
						// 4 and 5, giving 304, 308, 314 and 316.
						if (b == 3) 
						{ // f=2,e=2,d=1,c=2, b=3
							a = *(s + 5);
							if (a == 1) 
							{ // f=2,e=2,d=1,c=2, b=3,a=1
								if (*(s + 6) == 1 && *(s + 7) == 5)
								{
									return 304;
								}
							}
							if (a == 2) 
							{ // f=2,e=2,d=1,c=2, b=3,a=2
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 308;
								}
							}
							if (a == 4) 
							{ // f=2,e=2,d=1,c=2, b=3,a=4
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 314;
								}
							}
							if (a == 5) 
							{ // f=2,e=2,d=1,c=2, b=3,a=5
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 316;
								}
							}
						}
						// f..b = 11 and s[6] = 2, so a + s[7] = 4. a = 1..3 return 319, 323 and
						// 326.
						if (b == 4) 
						{ // f=2,e=2,d=1,c=2, b=4
							a = *(s + 5);
							if (a == 1) 
							{ // f=2,e=2,d=1,c=2, b=4,a=1
								if (*(s + 6) == 2 && *(s + 7) == 3)
								{
									return 319;
								}
							}
							if (a == 2) 
							{ // f=2,e=2,d=1,c=2, b=4,a=2
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 323;
								}
							}
							if (a == 3) 
							{ // f=2,e=2,d=1,c=2, b=4,a=3
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 326;
								}
							}
						}
						// 2,2,1,2,5,1,3,1 totals 17 and returns 332.
						if (b == 5) 
						{ // f=2,e=2,d=1,c=2, b=5
							if (*(s + 5) == 1 && *(s + 6) == 3 && *(s + 7) == 1)
							{
								return 332;
							}
						}
					}
		
					// c = 3: for b = 3, f..b = 11 and s[6] = 1, so a + s[7] = 5. The accepted a
					// values are 1, 2 and 4 (368, 371, 376).
					if (c == 3) 
					{ // f=2,e=2,d=1,c=3
						b = *(s + 4);
						if (b == 3) 
						{ // f=2,e=2,d=1,c=3, b=3
							a = *(s + 5);
							if (a == 1) 
							{ // f=2,e=2,d=1,c=3, b=3,a=1
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 368;
								}
							}
							if (a == 2) 
							{ // f=2,e=2,d=1,c=3, b=3,a=2
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 371;
								}
							}
							if (a == 4) 
							{ // f=2,e=2,d=1,c=3, b=3,a=4
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 376;
								}
							}
						}
						// f..b = 12 and s[6] = 2, so a + s[7] = 3. a = 1 gives 379 and a = 2 gives
						// 382.
						if (b == 4) 
						{ // f=2,e=2,d=1,c=3, b=4
							a = *(s + 5);
							if (a == 1) 
							{ // f=2,e=2,d=1,c=3, b=4,a=1
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 379;
								}
							}
							if (a == 2) 
							{ // f=2,e=2,d=1,c=3, b=4,a=2
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 382;
								}
							}
						}
					}
		
					// c = 4: for b = 3, f..b = 12 and s[6] = 1, so a + s[7] = 4. Only a = 1 (412)
					// and a = 3 (417) are tested.
					if (c == 4) 
					{ // f=2,e=2,d=1,c=4
						b = *(s + 4);
						if (b == 3) 
						{ // f=2,e=2,d=1,c=4, b=3
							a = *(s + 5);
							if (a == 1) 
							{ // f=2,e=2,d=1,c=4, b=3,a=1
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 412;
								}
							}
							if (a == 3) 
							{ // f=2,e=2,d=1,c=4, b=3,a=3
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 417;
								}
							}
						}
						// b = 4 and its tail are checked in one condition: 2,2,1,4,4,1,2,1 (17)
						// returns 420.
						if (b == 4 && *(s + 5) == 1 && *(s + 6) == 2 && *(s + 7) == 1)
						{
							return 420;
						}
					}
		
					// Only b = 3 continues. f..b = 13 and s[6] = 1, so a + s[7] = 3, giving 439
					// and 441.
					if (c == 5) 
					{ // f=2,e=2,d=1,c=5
						if (*(s + 4) == 3) 
						{ // f=2,e=2,d=1,c=5, b=3
							a = *(s + 5);
							if (a == 1) 
							{ // f=2,e=2,d=1,c=5, b=3,a=1
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 439;
								}
							}
							if (a == 2) 
							{ // f=2,e=2,d=1,c=5, b=3,a=2
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 441;
								}
							}
						}
					}
		
					// 2,2,1,6,3,1,1,1 totals 17 and returns 452.
					if (c == 6 && *(s + 4) == 3 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
					{
						return 452;
					}
				}
				// d = 2 under f = e = 2. For c = 1, b = 4: f..b = 11 and s[6] = 1, so a + s[7] =
				// 5, giving 526, 529, 531 and 533.
				if (d == 2) 
				{ // f=2,e=2,d=2
					c = *(s + 3);
					if (c == 1) 
					{ // f=2,e=2,d=2,c=1
						b = *(s + 4);
						if (b == 4) 
						{ // f=2,e=2,d=2,c=1, b=4
							a = *(s + 5);
							if (a == 1) 
							{ // f=2,e=2,d=2,c=1, b=4,a=1
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 526;
								}
							}
							if (a == 2) 
							{ // f=2,e=2,d=2,c=1, b=4,a=2
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 529;
								}
							}
							if (a == 3) 
							{ // f=2,e=2,d=2,c=1, b=4,a=3
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 531;
								}
							}
							if (a == 4) 
							{ // f=2,e=2,d=2,c=1, b=4,a=4
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 533;
								}
							}
						}
						// 2,2,2,1,5,2,2,1 totals 17 and returns 540.
						if (b == 5) 
						{ // f=2,e=2,d=2,c=1, b=5
							if (*(s + 5) == 2 && *(s + 6) == 2 && *(s + 7) == 1)
							{
								return 540;
							}
						}
					}
		
					// Only b = 4 continues. f..b = 12 and s[6] = 1, so a + s[7] = 4, giving 590,
					// 593 and 596.
					if (c == 2) 
					{ // f=2,e=2,d=2,c=2
						if (*(s + 4) == 4) 
						{ // f=2,e=2,d=2,c=2, b=4
							a = *(s + 5);
							if (a == 1) 
							{ // f=2,e=2,d=2,c=2, b=4,a=1
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 590;
								}
							}
							if (a == 2) 
							{ // f=2,e=2,d=2,c=2, b=4,a=2
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 593;
								}
							}
							if (a == 3) 
							{ // f=2,e=2,d=2,c=2, b=4,a=3
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 596;
								}
							}
						}
					}
		
					// Only b = 4 continues. f..b = 13 and s[6] = 1, so a + s[7] = 3, giving 635
					// and 638.
					if (c == 3) 
					{ // f=2,e=2,d=2,c=3
						if (*(s + 4) == 4) 
						{ // f=2,e=2,d=2,c=3, b=4
							a = *(s + 5);
							if (a == 1) 
							{ // f=2,e=2,d=2,c=3, b=4,a=1
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 635;
								}
							}
							if (a == 2) 
							{ // f=2,e=2,d=2,c=3, b=4,a=2
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 638;
								}
							}
						}
					}
		
					// 2,2,2,4,4,1,1,1 totals 17 and returns 658.
					if (c == 4 && *(s + 4) == 4 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
					{
						return 658;
					}
				}
				// d = 3 under f = e = 2 has c = 1 with b = 1 or 5, and c = 2.
				if (d == 3) 
				{ // f=2,e=2,d=3
					c = *(s + 3);
					if (c == 1) 
					{ // f=2,e=2,d=3,c=1
						b = *(s + 4);
						if (b == 1) 
						{ // f=2,e=2,d=3,c=1, b=1
							// 2,2,3,1,1,1,6,1 totals 17 and returns 728.
							if (*(s + 5) == 1 && *(s + 6) == 6 && *(s + 7) == 1)
							{
								return 728;
							}
						}
						// f..b = 13 and s[6] = 1, so a + s[7] = 3. a = 1 gives 753 and a = 2 gives
						// 755.
						if (b == 5) 
						{ // f=2,e=2,d=3,c=1, b=5
							a = *(s + 5);
							if (a == 1) 
							{ // f=2,e=2,d=3,c=1, b=5,a=1
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 753;
								}
							}
							if (a == 2) 
							{ // f=2,e=2,d=3,c=1, b=5,a=2
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 755;
								}
							}
						}
					}
		
					// 2,2,3,2,5,1,1,1 totals 17 and returns 787.
					if (c == 2) 
					{ // f=2,e=2,d=3,c=2
						if (*(s + 4) == 5 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
						{
							return 787;
						}
					}
				}
				// Each of d = 4, 5, 6 has one pattern and is written as a single condition.
				// 2,2,4,1,1,1,5,1 returns 854.
				if (d == 4 && *(s + 3) == 1 && *(s + 4) == 1 && *(s + 5) == 1 && *(s + 6) == 5 && *(s + 7) == 1)
				{
					return 854;
				}
				// 2,2,5,1,1,1,4,1 totals 17 and returns 895.
				if (d == 5 && *(s + 3) == 1 && *(s + 4) == 1 && *(s + 5) == 1 && *(s + 6) == 4 && *(s + 7) == 1)
				{
					return 895;
				}
				// 2,2,6,1,1,1,3,1 totals 17 and returns 922.
				if (d == 6 && *(s + 3) == 1 && *(s + 4) == 1 && *(s + 5) == 1 && *(s + 6) == 3 && *(s + 7) == 1)
				{
					return 922;
				}
			}
		
			// e = 3 under f = 2. The d = 1 subtree uses b = 3, 4, 5 with s[6] = b - 2.
			if (e == 3) 
			{ // f=2, e=3
				d = *(s + 2);
				if (d == 1) 
				{ // f=2,e=3,d=1
					c = *(s + 3);
					if (c == 1) 
					{ // f=2,e=3,d=1,c=1
						b = *(s + 4);
						// f..b = 10 and s[6] = 1, so a + s[7] = 6. a = 1..5 return 472, 475, 477,
						// 479 and 480.
						if (b == 3) 
						{ // f=2,e=3,d=1,c=1, b=3
							a = *(s + 5);
							if (a == 1) 
							{ // f=2,e=3,d=1,c=1, b=3,a=1
								if (*(s + 6) == 1 && *(s + 7) == 5)
								{
									return 472;
								}
							}
							if (a == 2) 
							{ // f=2,e=3,d=1,c=1, b=3,a=2
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 475;
								}
							}
							if (a == 3) 
							{ // f=2,e=3,d=1,c=1, b=3,a=3
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 477;
								}
							}
							if (a == 4) 
							{ // f=2,e=3,d=1,c=1, b=3,a=4
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 479;
								}
							}
							if (a == 5) 
							{ // f=2,e=3,d=1,c=1, b=3,a=5
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 480;
								}
							}
						}
						// f..b = 11 and s[6] = 2, so a + s[7] = 4. a = 1..3 give 482, 485 and 487.
						if (b == 4) 
						{ // f=2,e=3,d=1,c=1, b=4
							a = *(s + 5);
							if (a == 1) 
							{ // f=2,e=3,d=1,c=1, b=4,a=1
								if (*(s + 6) == 2 && *(s + 7) == 3)
								{
									return 482;
								}
							}
							if (a == 2) 
							{ // f=2,e=3,d=1,c=1, b=4,a=2
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 485;
								}
							}
							if (a == 3) 
							{ // f=2,e=3,d=1,c=1, b=4,a=3
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 487;
								}
							}
						}
						// 2,3,1,1,5,1,3,1 totals 17 and returns 491.
						if (b == 5 && *(s + 5) == 1 && *(s + 6) == 3 && *(s + 7) == 1)
						{
							return 491;
						}
					}
		
					// c = 2: for b = 3, f..b = 11 and s[6] = 1, so a + s[7] = 5. The accepted a
					// values are 1, 2 and 4 (524, 527, 532).
					if (c == 2) 
					{ // f=2,e=3,d=1,c=2
						b = *(s + 4);
						if (b == 3) 
						{ // f=2,e=3,d=1,c=2, b=3
							a = *(s + 5);
							if (a == 1) 
							{ // f=2,e=3,d=1,c=2, b=3,a=1
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 524;
								}
							}
							if (a == 2) 
							{ // f=2,e=3,d=1,c=2, b=3,a=2
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 527;
								}
							}
							if (a == 4) 
							{ // f=2,e=3,d=1,c=2, b=3,a=4
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 532;
								}
							}
						}
						// f..b = 12 and s[6] = 2, so a + s[7] = 3. a = 1 gives 535 and a = 2 gives
						// 538.
						if (b == 4) 
						{ // f=2,e=3,d=1,c=2, b=4
							a = *(s + 5);
							if (a == 1) 
							{ // f=2,e=3,d=1,c=2, b=4,a=1
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 535;
								}
							}
							if (a == 2) 
							{ // f=2,e=3,d=1,c=2, b=4,a=2
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 538;
								}
							}
						}
					}
		
					// c = 3: for b = 3, f..b = 12 and s[6] = 1, so a + s[7] = 4. a = 1..3 give
					// 588, 591 and 594.
					if (c == 3) 
					{ // f=2,e=3,d=1,c=3
						b = *(s + 4);
						if (b == 3) 
						{ // f=2,e=3,d=1,c=3, b=3
							a = *(s + 5);
							if (a == 1) 
							{ // f=2,e=3,d=1,c=3, b=3,a=1
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 588;
								}
							}
							if (a == 2) 
							{ // f=2,e=3,d=1,c=3, b=3,a=2
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 591;
								}
							}
							if (a == 3) 
							{ // f=2,e=3,d=1,c=3, b=3,a=3
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 594;
								}
							}
						}
						// 2,3,1,3,4,1,2,1 totals 17 and returns 599.
						if (b == 4 && *(s + 5) == 1 && *(s + 6) == 2 && *(s + 7) == 1)
						{
							return 599;
						}
					}
		
					// Only b = 3 continues. f..b = 13 and s[6] = 1, so a + s[7] = 3, giving 634
					// and 636.
					if (c == 4) 
					{ // f=2,e=3,d=1,c=4
						if (*(s + 4) == 3) 
						{ // f=2,e=3,d=1,c=4, b=3
							a = *(s + 5);
							if (a == 1) 
							{ // f=2,e=3,d=1,c=4, b=3,a=1
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 634;
								}
							}
							if (a == 2) 
							{ // f=2,e=3,d=1,c=4, b=3,a=2
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 636;
								}
							}
						}
					}
		
					// 2,3,1,5,3,1,1,1 totals 17 and returns 657.
					if (c == 5 && *(s + 4) == 3 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
					{
						return 657;
					}
				}
				// d = 2 under f = 2, e = 3. For c = 1, only b = 4: f..b = 12 and s[6] = 1, so a +
				// s[7] = 4 (712, 714, 716).
				if (d == 2) 
				{ // f=2,e=3,d=2
					c = *(s + 3);
					if (c == 1) 
					{ // f=2,e=3,d=2,c=1
						if (*(s + 4) == 4) 
						{ // f=2,e=3,d=2,c=1, b=4
							a = *(s + 5);
							if (a == 1) 
							{ // f=2,e=3,d=2,c=1, b=4,a=1
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 712;
								}
							}
							if (a == 2) 
							{ // f=2,e=3,d=2,c=1, b=4,a=2
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 714;
								}
							}
							if (a == 3) 
							{ // f=2,e=3,d=2,c=1, b=4,a=3
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 716;
								}
							}
						}
					}
		
					// Only b = 4 continues. f..b = 13 and s[6] = 1, so a + s[7] = 3, giving 751
					// and 754.
					if (c == 2) 
					{ // f=2,e=3,d=2,c=2
						if (*(s + 4) == 4) 
						{ // f=2,e=3,d=2,c=2, b=4
							a = *(s + 5);
							if (a == 1) 
							{ // f=2,e=3,d=2,c=2, b=4,a=1
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 751;
								}
							}
							if (a == 2) 
							{ // f=2,e=3,d=2,c=2, b=4,a=2
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 754;
								}
							}
						}
					}
		
					if (c == 3) 
					{ // f=2,e=3,d=2,c=3
						// 2,3,2,3,4,1,1,1 totals 17 and returns 786.
						if (*(s + 4) == 4 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
						{
							return 786;
						}
					}
				}
				// 2,3,3,1,5,1,1,1 totals 17 and returns 849.
				if (d == 3 && *(s + 3) == 1 && *(s + 4) == 5 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
				{
					return 849;
				}
			}
		
			// e = 4 under f = 2.
			if (e == 4) 
			{ // f=2,e=4
				d = *(s + 2);
				if (d == 1) 
				{ // f=2,e=4,d=1
					c = *(s + 3);
					if (c == 1) 
					{ // f=2,e=4,d=1,c=1
						b = *(s + 4);
						// f..b = 11 and s[6] = 1, so a + s[7] = 5. a = 1..4 return 676, 678, 680
						// and 681.
						if (b == 3) 
						{ // f=2,e=4,d=1,c=1, b=3
							a = *(s + 5);
							if (a == 1) 
							{ // f=2,e=4,d=1,c=1, b=3,a=1
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 676;
								}
							}
							if (a == 2) 
							{ // f=2,e=4,d=1,c=1, b=3,a=2
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 678;
								}
							}
							if (a == 3) 
							{ // f=2,e=4,d=1,c=1, b=3,a=3
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 680;
								}
							}
							if (a == 4) 
							{ // f=2,e=4,d=1,c=1, b=3,a=4
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 681;
								}
							}
						}
						// f..b = 12 and s[6] = 2, so a + s[7] = 3. a = 1 gives 683 and a = 2 gives
						// 685.
						if (b == 4) 
						{ // f=2,e=4,d=1,c=1, b=4
							a = *(s + 5);
							if (a == 1) 
							{ // f=2,e=4,d=1,c=1, b=4,a=1
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 683;
								}
							}
							if (a == 2) 
							{ // f=2,e=4,d=1,c=1, b=4,a=2
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 685;
								}
							}
						}
					}
		
					// c = 2: for b = 3, f..b = 12 and s[6] = 1, so a + s[7] = 4. a = 1..3 give
					// 710, 713 and 715.
					if (c == 2) 
					{ // f=2,e=4,d=1,c=2
						b = *(s + 4);
						if (b == 3) 
						{ // f=2,e=4,d=1,c=2, b=3
							a = *(s + 5);
							if (a == 1) 
							{ // f=2,e=4,d=1,c=2, b=3,a=1
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 710;
								}
							}
							if (a == 2) 
							{ // f=2,e=4,d=1,c=2, b=3,a=2
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 713;
								}
							}
							if (a == 3) 
							{ // f=2,e=4,d=1,c=2, b=3,a=3
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 715;
								}
							}
						}
						// 2,4,1,2,4,1,2,1 totals 17 and returns 718.
						if (b == 4 && *(s + 5) == 1 && *(s + 6) == 2 && *(s + 7) == 1)
						{
							return 718;
						}
					}
		
					// Only b = 3 continues. f..b = 13 and s[6] = 1, so a + s[7] = 3, giving 750
					// and 752.
					if (c == 3) 
					{ // f=2,e=4,d=1,c=3
						if (*(s + 4) == 3) 
						{ // f=2,e=4,d=1,c=3, b=3
							a = *(s + 5);
							if (a == 1) 
							{ // f=2,e=4,d=1,c=3, b=3,a=1
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 750;
								}
							}
							if (a == 2) 
							{ // f=2,e=4,d=1,c=3, b=3,a=2
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 752;
								}
							}
						}
					}
		
					// 2,4,1,4,3,1,1,1 totals 17 and returns 785.
					if (c == 4 && *(s + 4) == 3 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
					{
						return 785;
					}
				}
				// d = 2: for c = 1, only b = 4. f..b = 13 and s[6] = 1, so a + s[7] = 3 (829,
				// 831).
				if (d == 2) 
				{ // f=2,e=4,d=2
					c = *(s + 3);
					if (c == 1) 
					{ // f=2,e=4,d=2,c=1
						if (*(s + 4) == 4) 
						{ // f=2,e=4,d=2,c=1, b=4
							a = *(s + 5);
							if (a == 1) 
							{ // f=2,e=4,d=2,c=1, b=4,a=1
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 829;
								}
							}
							if (a == 2) 
							{ // f=2,e=4,d=2,c=1, b=4,a=2
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 831;
								}
							}
						}
					}
		
					if (c == 2) 
					{ // f=2,e=4,d=2,c=2
						// 2,4,2,2,4,1,1,1 totals 17 and returns 848.
						if (*(s + 4) == 4 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
						{
							return 848;
						}
					}
				}
			}
		
			// e = 5 under f = 2.
			if (e == 5) 
			{ // f=2,e=5
				d = *(s + 2);
				if (d == 1) 
				{ // f=2,e=5,d=1
					c = *(s + 3);
					if (c == 1) 
					{ // f=2,e=5,d=1,c=1
						b = *(s + 4);
						// f..b = 12 and s[6] = 1, so a + s[7] = 4. a = 1..3 return 808, 810 and
						// 811.
						if (b == 3) 
						{ // f=2,e=5,d=1,c=1, b=3
							a = *(s + 5);
							if (a == 1) 
							{ // f=2,e=5,d=1,c=1, b=3,a=1
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 808;
								}
							}
							if (a == 2) 
							{ // f=2,e=5,d=1,c=1, b=3,a=2
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 810;
								}
							}
							if (a == 3) 
							{ // f=2,e=5,d=1,c=1, b=3,a=3
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 811;
								}
							}
						}
						// 2,5,1,1,4,1,2,1 totals 17 and returns 813.
						if (b == 4 && *(s + 5) == 1 && *(s + 6) == 2 && *(s + 7) == 1)
						{
							return 813;
						}
					}
		
					// Only b = 3 continues. f..b = 13 and s[6] = 1, so a + s[7] = 3, giving 828
					// and 830.
					if (c == 2) 
					{ // f=2,e=5,d=1,c=2
						if (*(s + 4) == 3) 
						{ // f=2,e=5,d=1,c=2, b=3
							a = *(s + 5);
							if (a == 1) 
							{ // f=2,e=5,d=1,c=2, b=3,a=1
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 828;
								}
							}
							if (a == 2) 
							{ // f=2,e=5,d=1,c=2, b=3,a=2
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 830;
								}
							}
						}
					}
		
					if (c == 3) 
					{ // f=2,e=5,d=1,c=3
						// 2,5,1,3,3,1,1,1 totals 17 and returns 847.
						if (*(s + 4) == 3 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
						{
							return 847;
						}
					}
				}
				// 2,5,2,1,4,1,1,1 totals 17 and returns 888.
				if (d == 2 && *(s + 3) == 1 && *(s + 4) == 4 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
				{
					return 888;
				}
			}
		
			// e = 6 under f = 2. For c = 1, b = 3: f..b = 13 and s[6] = 1, so a + s[7] = 3 (880,
			// 881).
			if (e == 6) 
			{ // f=2,e=6
				if (*(s + 2) == 1) 
				{ // f=2,e=6,d=1
					c = *(s + 3);
					if (c == 1) 
					{ // f=2,e=6,d=1,c=1
						if (*(s + 4) == 3) 
						{ // f=2,e=6,d=1,c=1, b=3
							a = *(s + 5);
							if (a == 1) 
							{ // f=2,e=6,d=1,c=1, b=3,a=1
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 880;
								}
							}
							if (a == 2) 
							{ // f=2,e=6,d=1,c=1, b=3,a=2
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 881;
								}
							}
						}
					}
					// 2,6,1,2,3,1,1,1 totals 17 and returns 887. This is the last pattern of the f
					// = 2 block.
					if (c == 2 && *(s + 4) == 3 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
					{
						return 887;
					}
				}
			}
		}
		// f = 3 block. In its d = 1 subtrees b runs from 2, and s[6] = b - 1.
		if (f == 3) 
		{ // f=3
			e = *(s + 1);
			if (e == 1) 
			{ // f=3, e=1
				d = *(s + 2);
				if (d == 1) 
				{ // f=3, e=1,d=1
					c = *(s + 3);
					if (c == 1) 
					{ // f=3,d=1,c=1
						b = *(s + 4);
						// f..b = 8 and s[6] = 1, so a + s[7] = 8. a = 2..6 return 16, 19, 22, 24
						// and 26.
						if (b == 2) 
						{ // f=3,d=1,c=1, b=2
							a = *(s + 5);
							if (a == 2) 
							{ // f=3,d=1,c=1, b=2,a=2
								if (*(s + 6) == 1 && *(s + 7) == 6)
								{
									return 16;
								}
							}
							if (a == 3) 
							{ // f=3,d=1,c=1, b=2,a=3
								if (*(s + 6) == 1 && *(s + 7) == 5)
								{
									return 19;
								}
							}
							if (a == 4) 
							{ // f=3,d=1,c=1, b=2,a=4
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 22;
								}
							}
							if (a == 5) 
							{ // f=3,d=1,c=1, b=2,a=5
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 24;
								}
							}
							if (a == 6) 
							{ // f=3,d=1,c=1, b=2,a=6
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 26;
								}
							}
						}
						// f..b = 9 and s[6] = 2, so a + s[7] = 6. a = 1..5 return 27, 31, 34, 37
						// and 39.
						if (b == 3) 
						{ // f=3,d=1,c=1, b=3
							a = *(s + 5);
							if (a == 1) 
							{ // f=3,d=1,c=1, b=3,a=1
								if (*(s + 6) == 2 && *(s + 7) == 5)
								{
									return 27;
								}
							}
							if (a == 2) 
							{ // f=3,d=1,c=1, b=3,a=2
								if (*(s + 6) == 2 && *(s + 7) == 4)
								{
									return 31;
								}
							}
							if (a == 3) 
							{ // f=3,d=1,c=1, b=3,a=3
								if (*(s + 6) == 2 && *(s + 7) == 3)
								{
									return 34;
								}
							}
							if (a == 4) 
							{ // f=3,d=1,c=1, b=3,a=4
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 37;
								}
							}
							if (a == 5) 
							{ // f=3,d=1,c=1, b=3,a=5
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 39;
								}
							}
						}
						// f..b = 10 and s[6] = 3, so a + s[7] = 4. a = 1..3 give 42, 46 and 49.
						if (b == 4) 
						{ // f=3,d=1,c=1, b=4
							a = *(s + 5);
							if (a == 1) 
							{ // f=3,d=1,c=1, b=4,a=1
								if (*(s + 6) == 3 && *(s + 7) == 3)
								{
									return 42;
								}
							}
							if (a == 2) 
							{ // f=3,d=1,c=1, b=4,a=2
								if (*(s + 6) == 3 && *(s + 7) == 2)
								{
									return 46;
								}
							}
							if (a == 3) 
							{ // f=3,d=1,c=1, b=4,a=3
								if (*(s + 6) == 3 && *(s + 7) == 1)
								{
									return 49;
								}
							}
						}
						// 3,1,1,1,5,1,4,1 totals 17 and returns 56.
						if (b == 5 && *(s + 5) == 1 && *(s + 6) == 4 && *(s + 7) == 1)
						{
							return 56;
						}
					}
		
					// c = 2 under f = 3, e = d = 1 uses b = 2, 3, 4.
					if (c == 2) 
					{ // f=3,d=1,c=2
						b = *(s + 4);
						// f..b = 9 and s[6] = 1, so a + s[7] = 7. a = 1..6 return 78, 81, 84, 86,
						// 88 and 89.
						if (b == 2) 
						{ // f=3,d=1,c=2, b=2
							a = *(s + 5);
							if (a == 1) 
							{ // f=3,d=1,c=2, b=2,a=1
								if (*(s + 6) == 1 && *(s + 7) == 6)
								{
									return 78;
								}
							}
							if (a == 2) 
							{ // f=3,d=1,c=2, b=2,a=2
								if (*(s + 6) == 1 && *(s + 7) == 5)
								{
									return 81;
								}
							}
							if (a == 3) 
							{ // f=3,d=1,c=2, b=2,a=3
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 84;
								}
							}
							if (a == 4) 
							{ // f=3,d=1,c=2, b=2,a=4
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 86;
								}
							}
							if (a == 5) 
							{ // f=3,d=1,c=2, b=2,a=5
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 88;
								}
							}
							if (a == 6) 
							{ // f=3,d=1,c=2, b=2,a=6
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 89;
								}
							}
						}
						// f..b = 10 and s[6] = 2, so a + s[7] = 5. a = 1..4 give 91, 94, 97 and
						// 99.
						if (b == 3) 
						{ // f=3,d=1,c=2, b=3
							a = *(s + 5);
							if (a == 1) 
							{ // f=3,d=1,c=2, b=3,a=1
								if (*(s + 6) == 2 && *(s + 7) == 4)
								{
									return 91;
								}
							}
							if (a == 2) 
							{ // f=3,d=1,c=2, b=3,a=2
								if (*(s + 6) == 2 && *(s + 7) == 3)
								{
									return 94;
								}
							}
							if (a == 3) 
							{ // f=3,d=1,c=2, b=3,a=3
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 97;
								}
							}
							if (a == 4) 
							{ // f=3,d=1,c=2, b=3,a=4
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 99;
								}
							}
						}
						// f..b = 11 and s[6] = 3, so a + s[7] = 3. a = 1 gives 104 and a = 2 gives
						// 107.
						if (b == 4) 
						{ // f=3,d=1,c=2, b=4
							a = *(s + 5);
							if (a == 1) 
							{ // f=3,d=1,c=2, b=4,a=1
								if (*(s + 6) == 3 && *(s + 7) == 2)
								{
									return 104;
								}
							}
							if (a == 2) 
							{ // f=3,d=1,c=2, b=4,a=2
								if (*(s + 6) == 3 && *(s + 7) == 1)
								{
									return 107;
								}
							}
						}
					}
		
					// c = 3: for b = 2, f..b = 10 and s[6] = 1, so a + s[7] = 6. a = 1..5 return
					// 130 to 138.
					if (c == 3) 
					{ // f=3,d=1,c=3
						b = *(s + 4);
						if (b == 2) 
						{ // f=3,d=1,c=3, b=2
							a = *(s + 5);
							if (a == 1) 
							{ // f=3,d=1,c=3, b=2,a=1
								if (*(s + 6) == 1 && *(s + 7) == 5)
								{
									return 130;
								}
							}
							if (a == 2) 
							{ // f=3,d=1,c=3, b=2,a=2
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 133;
								}
							}
							if (a == 3) 
							{ // f=3,d=1,c=3, b=2,a=3
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 135;
								}
							}
							if (a == 4) 
							{ // f=3,d=1,c=3, b=2,a=4
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 137;
								}
							}
							if (a == 5) 
							{ // f=3,d=1,c=3, b=2,a=5
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 138;
								}
							}
						}
						// f..b = 11 and s[6] = 2, so a + s[7] = 4. a = 1..3 give 140, 143 and 145.
						if (b == 3) 
						{ // f=3,d=1,c=3, b=3
							a = *(s + 5);
							if (a == 1) 
							{ // f=3,d=1,c=3, b=3,a=1
								if (*(s + 6) == 2 && *(s + 7) == 3)
								{
									return 140;
								}
							}
							if (a == 2) 
							{ // f=3,d=1,c=3, b=3,a=2
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 143;
								}
							}
							if (a == 3) 
							{ // f=3,d=1,c=3, b=3,a=3
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 145;
								}
							}
						}
						// 3,1,1,3,4,1,3,1 totals 17 and returns 150.
						if (b == 4 && *(s + 5) == 1 && *(s + 6) == 3 && *(s + 7) == 1)
						{
							return 150;
						}
					}
		
					// c = 4: for b = 2, f..b = 11 and s[6] = 1, so a + s[7] = 5. a = 1..4 return
					// 168, 170, 172 and 173.
					if (c == 4) 
					{ // f=3,d=1,c=4
						b = *(s + 4);
						if (b == 2) 
						{ // f=3,d=1,c=4, b=2
							a = *(s + 5);
							if (a == 1) 
							{ // f=3,d=1,c=4, b=2,a=1
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 168;
								}
							}
							if (a == 2) 
							{ // f=3,d=1,c=4, b=2,a=2
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 170;
								}
							}
							if (a == 3) 
							{ // f=3,d=1,c=4, b=2,a=3
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 172;
								}
							}
							if (a == 4) 
							{ // f=3,d=1,c=4, b=2,a=4
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 173;
								}
							}
						}
						// f..b = 12 and s[6] = 2, so a + s[7] = 3. a = 1 gives 175 and a = 2 gives
						// 177.
						if (b == 3) 
						{ // f=3,d=1,c=4, b=3
							a = *(s + 5);
							if (a == 1) 
							{ // f=3,d=1,c=4, b=3,a=1
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 175;
								}
							}
							if (a == 2) 
							{ // f=3,d=1,c=4, b=3,a=2
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 177;
								}
							}
						}
					}
		
					// c = 5: for b = 2, f..b = 12 and s[6] = 1, so a + s[7] = 4. a = 1..3 give
					// 192, 194 and 195.
					if (c == 5) 
					{ // f=3,d=1,c=5
						b = *(s + 4);
						if (b == 2) 
						{ // f=3,d=1,c=5, b=2
							a = *(s + 5);
							if (a == 1) 
							{ // f=3,d=1,c=5, b=2,a=1
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 192;
								}
							}
							if (a == 2) 
							{ // f=3,d=1,c=5, b=2,a=2
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 194;
								}
							}
							if (a == 3) 
							{ // f=3,d=1,c=5, b=2,a=3
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 195;
								}
							}
						}
						// 3,1,1,5,3,1,2,1 totals 17 and returns 197.
						if (b == 3 && *(s + 5) == 1 && *(s + 6) == 2 && *(s + 7) == 1)
						{
							return 197;
						}
					}
		
					// Only b = 2 continues. f..b = 13 and s[6] = 1, so a + s[7] = 3, giving 206
					// and 207.
					if (c == 6) 
					{ // f=3,d=1,c=6
						if (*(s + 4) == 2) 
						{ // f=3,d=1,c=6, b=2
							a = *(s + 5);
							if (a == 1) 
							{ // f=3,d=1,c=6, b=2,a=1
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 206;
								}
							}
							if (a == 2) 
							{ // f=3,d=1,c=6, b=2,a=2
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 207;
								}
							}
						}
					}
				}
				// d = 2 under f = 3, e = 1.
				if (d == 2) 
				{ // f=3,d=2
					c = *(s + 3);
					if (c == 1) 
					{ // f=3,d=2,c=1
						b = *(s + 4);
						// f..b = 10 and s[6] = 1, so a + s[7] = 6. a = 1..5 return 293, 296, 299,
						// 301 and 303.
						if (b == 3) 
						{ // f=3,d=2,c=1, b=3
							a = *(s + 5);
							if (a == 1) 
							{ // f=3,d=2,c=1, b=3,a=1
								if (*(s + 6) == 1 && *(s + 7) == 5)
								{
									return 293;
								}
							}
							if (a == 2) 
							{ // f=3,d=2,c=1, b=3,a=2
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 296;
								}
							}
							if (a == 3) 
							{ // f=3,d=2,c=1, b=3,a=3
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 299;
								}
							}
							if (a == 4) 
							{ // f=3,d=2,c=1, b=3,a=4
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 301;
								}
							}
							if (a == 5) 
							{ // f=3,d=2,c=1, b=3,a=5
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 303;
								}
							}
						}
						// Here a is 2: 3,1,2,1,4,2,2,2 totals 17 and returns 311.
						if (b == 4 && *(s + 5) == 2 && *(s + 6) == 2 && *(s + 7) == 2)
						{
							return 311;
						}
					}
		
					// c = 2: for b = 3, f..b = 11 and s[6] = 1, so a + s[7] = 5. a = 1..4 return
					// 360, 363, 365 and 367.
					if (c == 2) 
					{ // f=3,d=2,c=2
						b = *(s + 4);
						if (b == 3) 
						{ // f=3,d=2,c=2, b=3
							a = *(s + 5);
							if (a == 1) 
							{ // f=3,d=2,c=2, b=3,a=1
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 360;
								}
							}
							if (a == 2) 
							{ // f=3,d=2,c=2, b=3,a=2
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 363;
								}
							}
							if (a == 3) 
							{ // f=3,d=2,c=2, b=3,a=3
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 365;
								}
							}
							if (a == 4) 
							{ // f=3,d=2,c=2, b=3,a=4
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 367;
								}
							}
						}
						// 3,1,2,2,4,2,2,1 totals 17 and returns 374.
						if (b == 4 && *(s + 5) == 2 && *(s + 6) == 2 && *(s + 7) == 1)
						{
							return 374;
						}
					}
		
					// c = 3: for b = 3, f..b = 12 and s[6] = 1, so a + s[7] = 4. a = 1..3 give
					// 407, 409 and 411.
					if (c == 3) 
					{ // f=3,d=2,c=3
						b = *(s + 4);
						if (b == 3) 
						{ // f=3,d=2,c=3, b=3
							a = *(s + 5);
							if (a == 1) 
							{ // f=3,d=2,c=3, b=3,a=1
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 407;
								}
							}
							if (a == 2) 
							{ // f=3,d=2,c=3, b=3,a=2
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 409;
								}
							}
							if (a == 3) 
							{ // f=3,d=2,c=3, b=3,a=3
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 411;
								}
							}
						}
						// 3,1,2,3,4,1,2,1 totals 17 and returns 415.
						if (b == 4 && *(s + 5) == 1 && *(s + 6) == 2 && *(s + 7) == 1)
						{
							return 415;
						}
					}
		
					// Only b = 3 continues. f..b = 13 and s[6] = 1, so a + s[7] = 3, giving 436
					// and 438.
					if (c == 4) 
					{ // f=3,d=2,c=4
						if (*(s + 4) == 3) 
						{ // f=3,d=2,c=4, b=3
							a = *(s + 5);
							if (a == 1) 
							{ // f=3,d=2,c=4, b=3,a=1
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 436;
								}
							}
							if (a == 2) 
							{ // f=3,d=2,c=4, b=3,a=2
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 438;
								}
							}
						}
					}
		
					// 3,1,2,5,3,1,1,1 totals 17 and returns 451.
					if (c == 5 && *(s + 4) == 3 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
					{
						return 451;
					}
				}
				// d = 3. For c = 1, only b = 4: f..b = 12 and s[6] = 1, so a + s[7] = 4 (582, 585,
				// 587).
				if (d == 3) 
				{ // f=3,d=3
					c = *(s + 3);
					if (c == 1) 
					{ // f=3,d=3,c=1
						if (*(s + 4) == 4) 
						{ // f=3,d=3,c=1, b=4
							a = *(s + 5);
							if (a == 1) 
							{ // f=3,d=3,c=1, b=4,a=1
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 582;
								}
							}
							if (a == 2) 
							{ // f=3,d=3,c=1, b=4,a=2
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 585;
								}
							}
							if (a == 3) 
							{ // f=3,d=3,c=1, b=4,a=3
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 587;
								}
							}
						}
					}
		
					// Only b = 4 continues. f..b = 13 and s[6] = 1, so a + s[7] = 3, giving 631
					// and 633.
					if (c == 2) 
					{ // f=3,d=3,c=2
						if (*(s + 4) == 4) 
						{ // f=3,d=3,c=2, b=4
							a = *(s + 5);
							if (a == 1) 
							{ // f=3,d=3,c=2, b=4,a=1
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 631;
								}
							}
							if (a == 2) 
							{ // f=3,d=3,c=2, b=4,a=2
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 633;
								}
							}
						}
					}
		
					if (c == 3) 
					{ // f=3,d=3,c=3
						// 3,1,3,3,4,1,1,1 totals 17 and returns 656.
						if (*(s + 4) == 4 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
						{
							return 656;
						}
					}
				}
				// 3,1,4,1,5,1,1,1 totals 17 and returns 784.
				if (d == 4 && *(s + 3) == 1 && *(s + 4) == 5 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
				{
					return 784;
				}
			}
		
			// e = 2 under f = 3. The d = 1 subtree uses b = 2, 3, 4 with s[6] = b - 1.
			if (e == 2) 
			{ // f=3,e=2
				d = *(s + 2);
				if (d == 1) 
				{ // f=3,e=2,d=1
					c = *(s + 3);
					if (c == 1) 
					{ // f=3,e=2,d=1,c=1
						b = *(s + 4);
						// f..b = 9 and s[6] = 1, so a + s[7] = 7. a = 1..6 return 222, 225, 228,
						// 230, 232 and 233.
						if (b == 2) 
						{ // f=3,e=2,d=1,c=1, b=2
							a = *(s + 5);
							if (a == 1) 
							{ // f=3,e=2,d=1,c=1, b=2,a=1
								if (*(s + 6) == 1 && *(s + 7) == 6)
								{
									return 222;
								}
							}
							if (a == 2) 
							{ // f=3,e=2,d=1,c=1, b=2,a=2
								if (*(s + 6) == 1 && *(s + 7) == 5)
								{
									return 225;
								}
							}
							if (a == 3) 
							{ // f=3,e=2,d=1,c=1, b=2,a=3
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 228;
								}
							}
							if (a == 4) 
							{ // f=3,e=2,d=1,c=1, b=2,a=4
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 230;
								}
							}
							if (a == 5) 
							{ // f=3,e=2,d=1,c=1, b=2,a=5
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 232;
								}
							}
							if (a == 6) 
							{ // f=3,e=2,d=1,c=1, b=2,a=6
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 233;
								}
							}
						}
						// f..b = 10 and s[6] = 2, so a + s[7] = 5. a = 1..4 give 235, 238, 241 and
						// 243.
						if (b == 3) 
						{ // f=3,e=2,d=1,c=1, b=3
							a = *(s + 5);
							if (a == 1) 
							{ // f=3,e=2,d=1,c=1, b=3,a=1
								if (*(s + 6) == 2 && *(s + 7) == 4)
								{
									return 235;
								}
							}
							if (a == 2) 
							{ // f=3,e=2,d=1,c=1, b=3,a=2
								if (*(s + 6) == 2 && *(s + 7) == 3)
								{
									return 238;
								}
							}
							if (a == 3) 
							{ // f=3,e=2,d=1,c=1, b=3,a=3
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 241;
								}
							}
							if (a == 4) 
							{ // f=3,e=2,d=1,c=1, b=3,a=4
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 243;
								}
							}
						}
						// f..b = 11 and s[6] = 3, so a + s[7] = 3. a = 1 gives 248 and a = 2 gives
						// 251.
						if (b == 4) 
						{ // f=3,e=2,d=1,c=1, b=4
							a = *(s + 5);
							if (a == 1) 
							{ // f=3,e=2,d=1,c=1, b=4,a=1
								if (*(s + 6) == 3 && *(s + 7) == 2)
								{
									return 248;
								}
							}
							if (a == 2) 
							{ // f=3,e=2,d=1,c=1, b=4,a=2
								if (*(s + 6) == 3 && *(s + 7) == 1)
								{
									return 251;
								}
							}
						}
					}
		
					// c = 2 uses b = 2, 3, 4.
					if (c == 2) 
					{ // f=3,e=2,d=1,c=2
						b = *(s + 4);
						// f..b = 10 and s[6] = 1, so a + s[7] = 6. The accepted a values are 1, 2,
						// 4 and 5 (290, 294, 300, 302).
						if (b == 2) 
						{ // f=3,e=2,d=1,c=2, b=2
							a = *(s + 5);
							if (a == 1) 
							{ // f=3,e=2,d=1,c=2, b=2,a=1
								if (*(s + 6) == 1 && *(s + 7) == 5)
								{
									return 290;
								}
							}
							if (a == 2) 
							{ // f=3,e=2,d=1,c=2, b=2,a=2
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 294;
								}
							}
							if (a == 4) 
							{ // f=3,e=2,d=1,c=2, b=2,a=4
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 300;
								}
							}
							if (a == 5) 
							{ // f=3,e=2,d=1,c=2, b=2,a=5
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 302;
								}
							}
						}
						// f..b = 11 and s[6] = 2, so a + s[7] = 4. a = 1..3 return 305, 309 and
						// 312.
						if (b == 3) 
						{ // f=3,e=2,d=1,c=2, b=3
							a = *(s + 5);
							if (a == 1) 
							{ // f=3,e=2,d=1,c=2, b=3,a=1
								if (*(s + 6) == 2 && *(s + 7) == 3)
								{
									return 305;
								}
							}
							if (a == 2) 
							{ // f=3,e=2,d=1,c=2, b=3,a=2
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 309;
								}
							}
							if (a == 3) 
							{ // f=3,e=2,d=1,c=2, b=3,a=3
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 312;
								}
							}
						}
						// 3,2,1,2,4,1,3,1 totals 17 and returns 320.
						if (b == 4 && *(s + 5) == 1 && *(s + 6) == 3 && *(s + 7) == 1)
						{
							return 320;
						}
					}
		
					// c = 3: for b = 2, f..b = 11 and s[6] = 1, so a + s[7] = 5. The accepted a
					// values are 1, 2 and 4 (358, 361, 366).
					if (c == 3) 
					{ // f=3,e=2,d=1,c=3
						b = *(s + 4);
						if (b == 2) 
						{ // f=3,e=2,d=1,c=3, b=2
							a = *(s + 5);
							if (a == 1) 
							{ // f=3,e=2,d=1,c=3, b=2,a=1
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 358;
								}
							}
							if (a == 2) 
							{ // f=3,e=2,d=1,c=3, b=2,a=2
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 361;
								}
							}
							if (a == 4) 
							{ // f=3,e=2,d=1,c=3, b=2,a=4
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 366;
								}
							}
						}
						// f..b = 12 and s[6] = 2, so a + s[7] = 3. a = 1 gives 369 and a = 2 gives
						// 372.
						if (b == 3) 
						{ // f=3,e=2,d=1,c=3, b=3
							a = *(s + 5);
							if (a == 1) 
							{ // f=3,e=2,d=1,c=3, b=3,a=1
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 369;
								}
							}
							if (a == 2) 
							{ // f=3,e=2,d=1,c=3, b=3,a=2
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 372;
								}
							}
						}
					}
		
					// c = 4: for b = 2, f..b = 12 and s[6] = 1, so a + s[7] = 4. a = 1..3 give
					// 405, 408 and 410.
					if (c == 4) 
					{ // f=3,e=2,d=1,c=4
						b = *(s + 4);
						if (b == 2) 
						{ // f=3,e=2,d=1,c=4, b=2
							a = *(s + 5);
							if (a == 1) 
							{ // f=3,e=2,d=1,c=4, b=2,a=1
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 405;
								}
							}
							if (a == 2) 
							{ // f=3,e=2,d=1,c=4, b=2,a=2
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 408;
								}
							}
							if (a == 3) 
							{ // f=3,e=2,d=1,c=4, b=2,a=3
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 410;
								}
							}
						}
						// 3,2,1,4,3,1,2,1 totals 17 and returns 413.
						if (b == 3 && *(s + 5) == 1 && *(s + 6) == 2 && *(s + 7) == 1)
						{
							return 413;
						}
					}
		
					// Only b = 2 continues. f..b = 13 and s[6] = 1, so a + s[7] = 3, giving 435
					// and 437.
					if (c == 5) 
					{ // f=3,e=2,d=1,c=5
						if (*(s + 4) == 2) 
						{ // f=3,e=2,d=1,c=5, b=2
							a = *(s + 5);
							if (a == 1) 
							{ // f=3,e=2,d=1,c=5, b=2,a=1
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 435;
								}
							}
							if (a == 2) 
							{ // f=3,e=2,d=1,c=5, b=2,a=2
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 437;
								}
							}
						}
					}
		
					// 3,2,1,6,2,1,1,1 totals 17 and returns 450.
					if (c == 6 && *(s + 4) == 2 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
					{
						return 450;
					}
				}
				// d = 2 under f = 3, e = 2. For c = 1, b = 3: f..b = 11 and s[6] = 1, so a + s[7]
				// = 5, giving 516, 519, 521 and 523.
				if (d == 2) 
				{ // f=3,e=2,d=2
					c = *(s + 3);
					if (c == 1) 
					{ // f=3,e=2,d=2,c=1
						b = *(s + 4);
						if (b == 3) 
						{ // f=3,e=2,d=2,c=1, b=3
							a = *(s + 5);
							if (a == 1) 
							{ // f=3,e=2,d=2,c=1, b=3,a=1
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 516;
								}
							}
							if (a == 2) 
							{ // f=3,e=2,d=2,c=1, b=3,a=2
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 519;
								}
							}
							if (a == 3) 
							{ // f=3,e=2,d=2,c=1, b=3,a=3
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 521;
								}
							}
							if (a == 4) 
							{ // f=3,e=2,d=2,c=1, b=3,a=4
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 523;
								}
							}
						}
						// 3,2,2,1,4,2,2,1 totals 17 and returns 530.
						if (b == 4 && *(s + 5) == 2 && *(s + 6) == 2 && *(s + 7) == 1)
						{
							return 530;
						}
					}
		
					// Only b = 3 continues. f..b = 12 and s[6] = 1, so a + s[7] = 4, giving 580,
					// 583 and 586.
					if (c == 2) 
					{ // f=3,e=2,d=2,c=2
						if (*(s + 4) == 3) 
						{ // f=3,e=2,d=2,c=2, b=3
							a = *(s + 5);
							if (a == 1) 
							{ // f=3,e=2,d=2,c=2, b=3,a=1
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 580;
								}
							}
							if (a == 2) 
							{ // f=3,e=2,d=2,c=2, b=3,a=2
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 583;
								}
							}
							if (a == 3) 
							{ // f=3,e=2,d=2,c=2, b=3,a=3
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 586;
								}
							}
						}
					}
		
					// Only b = 3 continues. f..b = 13 and s[6] = 1, so a + s[7] = 3, giving 629
					// and 632.
					if (c == 3) 
					{ // f=3,e=2,d=2,c=3
						if (*(s + 4) == 3) 
						{ // f=3,e=2,d=2,c=3, b=3
							a = *(s + 5);
							if (a == 1) 
							{ // f=3,e=2,d=2,c=3, b=3,a=1
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 629;
								}
							}
							if (a == 2) 
							{ // f=3,e=2,d=2,c=3, b=3,a=2
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 632;
								}
							}
						}
					}
		
					// 3,2,2,4,3,1,1,1 totals 17 and returns 655.
					if (c == 4 && *(s + 4) == 3 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
					{
						return 655;
					}
				}
				// d = 3. For c = 1, only b = 4: f..b = 13 and s[6] = 1, so a + s[7] = 3 (747,
				// 749).
				if (d == 3) 
				{ // f=3,e=2,d=3
					c = *(s + 3);
					if (c == 1) 
					{ // f=3,e=2,d=3,c=1
						if (*(s + 4) == 4) 
						{ // f=3,e=2,d=3,c=1, b=4
							a = *(s + 5);
							if (a == 1) 
							{ // f=3,e=2,d=3,c=1, b=4,a=1
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 747;
								}
							}
							if (a == 2) 
							{ // f=3,e=2,d=3,c=1, b=4,a=2
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 749;
								}
							}
						}
					}
		
					if (c == 2) 
					{ // f=3,e=2,d=3,c=2
						// 3,2,3,2,4,1,1,1 totals 17 and returns 783.
						if (*(s + 4) == 4 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
						{
							return 783;
						}
					}
				}
			}
		
			// e = 3 under f = 3.
			if (e == 3) 
			{ // f=3,e=3
				d = *(s + 2);
				if (d == 1) 
				{ // f=3,e=3,d=1
					c = *(s + 3);
					if (c == 1) 
					{ // f=3,e=3,d=1,c=1
						b = *(s + 4);
						// f..b = 10 and s[6] = 1, so a + s[7] = 6. a = 1..5 return 463, 466, 468,
						// 470 and 471.
						if (b == 2) 
						{ // f=3,e=3,d=1,c=1, b=2
							a = *(s + 5);
							if (a == 1) 
							{ // f=3,e=3,d=1,c=1, b=2,a=1
								if (*(s + 6) == 1 && *(s + 7) == 5)
								{
									return 463;
								}
							}
							if (a == 2) 
							{ // f=3,e=3,d=1,c=1, b=2,a=2
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 466;
								}
							}
							if (a == 3) 
							{ // f=3,e=3,d=1,c=1, b=2,a=3
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 468;
								}
							}
							if (a == 4) 
							{ // f=3,e=3,d=1,c=1, b=2,a=4
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 470;
								}
							}
							if (a == 5) 
							{ // f=3,e=3,d=1,c=1, b=2,a=5
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 471;
								}
							}
						}
						// f..b = 11 and s[6] = 2, so a + s[7] = 4. a = 1..3 give 473, 476 and 478.
						if (b == 3) 
						{ // f=3,e=3,d=1,c=1, b=3
							a = *(s + 5);
							if (a == 1) 
							{ // f=3,e=3,d=1,c=1, b=3,a=1
								if (*(s + 6) == 2 && *(s + 7) == 3)
								{
									return 473;
								}
							}
							if (a == 2) 
							{ // f=3,e=3,d=1,c=1, b=3,a=2
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 476;
								}
							}
							if (a == 3) 
							{ // f=3,e=3,d=1,c=1, b=3,a=3
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 478;
								}
							}
						}
						// 3,3,1,1,4,1,3,1 totals 17 and returns 483.
						if (b == 4 && *(s + 5) == 1 && *(s + 6) == 3 && *(s + 7) == 1)
						{
							return 483;
						}
					}
		
					// c = 2: for b = 2, f..b = 11 and s[6] = 1, so a + s[7] = 5. The accepted a
					// values are 1, 2 and 4 (514, 517, 522).
					if (c == 2) 
					{ // f=3,e=3,d=1,c=2
						b = *(s + 4);
						if (b == 2) 
						{ // f=3,e=3,d=1,c=2, b=2
							a = *(s + 5);
							if (a == 1) 
							{ // f=3,e=3,d=1,c=2, b=2,a=1
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 514;
								}
							}
							if (a == 2) 
							{ // f=3,e=3,d=1,c=2, b=2,a=2
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 517;
								}
							}
							if (a == 4) 
							{ // f=3,e=3,d=1,c=2, b=2,a=4
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 522;
								}
							}
						}
						// f..b = 12 and s[6] = 2, so a + s[7] = 3. a = 1 gives 525 and a = 2 gives
						// 528.
						if (b == 3) 
						{ // f=3,e=3,d=1,c=2, b=3
							a = *(s + 5);
							if (a == 1) 
							{ // f=3,e=3,d=1,c=2, b=3,a=1
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 525;
								}
							}
							if (a == 2) 
							{ // f=3,e=3,d=1,c=2, b=3,a=2
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 528;
								}
							}
						}
					}
		
					// c = 3: for b = 2, f..b = 12 and s[6] = 1, so a + s[7] = 4. a = 1..3 give
					// 578, 581 and 584.
					if (c == 3) 
					{ // f=3,e=3,d=1,c=3
						b = *(s + 4);
						if (b == 2) 
						{ // f=3,e=3,d=1,c=3, b=2
							a = *(s + 5);
							if (a == 1) 
							{ // f=3,e=3,d=1,c=3, b=2,a=1
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 578;
								}
							}
							if (a == 2) 
							{ // f=3,e=3,d=1,c=3, b=2,a=2
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 581;
								}
							}
							if (a == 3) 
							{ // f=3,e=3,d=1,c=3, b=2,a=3
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 584;
								}
							}
						}
						// 3,3,1,3,3,1,2,1 totals 17 and returns 589.
						if (b == 3 && *(s + 5) == 1 && *(s + 6) == 2 && *(s + 7) == 1)
						{
							return 589;
						}
					}
		
					// Only b = 2 continues. f..b = 13 and s[6] = 1, so a + s[7] = 3, giving 628
					// and 630.
					if (c == 4) 
					{ // f=3,e=3,d=1,c=4
						if (*(s + 4) == 2) 
						{ // f=3,e=3,d=1,c=4, b=2
							a = *(s + 5);
							if (a == 1) 
							{ // f=3,e=3,d=1,c=4, b=2,a=1
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 628;
								}
							}
							if (a == 2) 
							{ // f=3,e=3,d=1,c=4, b=2,a=2
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 630;
								}
							}
						}
					}
		
					// 3,3,1,5,2,1,1,1 totals 17 and returns 654.
					if (c == 5 && *(s + 4) == 2 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
					{
						return 654;
					}
				}
				// d = 2 under f = e = 3. For c = 1, only b = 3: f..b = 12 and s[6] = 1, so a +
				// s[7] = 4 (705, 707, 709).
				if (d == 2) 
				{ // f=3,e=3,d=2
					c = *(s + 3);
					if (c == 1) 
					{ // f=3,e=3,d=2,c=1
						if (*(s + 4) == 3) 
						{ // f=3,e=3,d=2,c=1, b=3
							a = *(s + 5);
							if (a == 1) 
							{ // f=3,e=3,d=2,c=1, b=3,a=1
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 705;
								}
							}
							if (a == 2) 
							{ // f=3,e=3,d=2,c=1, b=3,a=2
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 707;
								}
							}
							if (a == 3) 
							{ // f=3,e=3,d=2,c=1, b=3,a=3
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 709;
								}
							}
						}
					}
		
					// Only b = 3 continues. f..b = 13 and s[6] = 1, so a + s[7] = 3, giving 745
					// and 748.
					if (c == 2) 
					{ // f=3,e=3,d=2,c=2
						if (*(s + 4) == 3) 
						{ // f=3,e=3,d=2,c=2, b=3
							a = *(s + 5);
							if (a == 1) 
							{ // f=3,e=3,d=2,c=2, b=3,a=1
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 745;
								}
							}
							if (a == 2) 
							{ // f=3,e=3,d=2,c=2, b=3,a=2
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 748;
								}
							}
						}
					}
		
					if (c == 3) 
					{ // f=3,e=3,d=2,c=3
						// 3,3,2,3,3,1,1,1 totals 17 and returns 782.
						if (*(s + 4) == 3 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
						{
							return 782;
						}
					}
				}
				// 3,3,3,1,4,1,1,1 totals 17 and returns 846.
				if (d == 3 && *(s + 3) == 1 && *(s + 4) == 4 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
				{
					return 846;
				}
			}
		
			// e = 4 under f = 3.
			if (e == 4) 
			{ // f=3,e=4
				d = *(s + 2);
				if (d == 1) 
				{ // f=3,e=4,d=1
					c = *(s + 3);
					if (c == 1) 
					{ // f=3,e=4,d=1,c=1
						b = *(s + 4);
						// f..b = 11 and s[6] = 1, so a + s[7] = 5. a = 1..4 return 670, 672, 674
						// and 675.
						if (b == 2) 
						{ // f=3,e=4,d=1,c=1, b=2
							a = *(s + 5);
							if (a == 1) 
							{ // f=3,e=4,d=1,c=1, b=2,a=1
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 670;
								}
							}
							if (a == 2) 
							{ // f=3,e=4,d=1,c=1, b=2,a=2
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 672;
								}
							}
							if (a == 3) 
							{ // f=3,e=4,d=1,c=1, b=2,a=3
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 674;
								}
							}
							if (a == 4) 
							{ // f=3,e=4,d=1,c=1, b=2,a=4
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 675;
								}
							}
						}
						// f..b = 12 and s[6] = 2, so a + s[7] = 3. a = 1 gives 677 and a = 2 gives
						// 679.
						if (b == 3) 
						{ // f=3,e=4,d=1,c=1, b=3
							a = *(s + 5);
							if (a == 1) 
							{ // f=3,e=4,d=1,c=1, b=3,a=1
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 677;
								}
							}
							if (a == 2) 
							{ // f=3,e=4,d=1,c=1, b=3,a=2
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 679;
								}
							}
						}
					}
		
					// c = 2: for b = 2, f..b = 12 and s[6] = 1, so a + s[7] = 4. a = 1..3 give
					// 703, 706 and 708.
					if (c == 2) 
					{ // f=3,e=4,d=1,c=2
						b = *(s + 4);
						if (b == 2) 
						{ // f=3,e=4,d=1,c=2, b=2
							a = *(s + 5);
							if (a == 1) 
							{ // f=3,e=4,d=1,c=2, b=2,a=1
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 703;
								}
							}
							if (a == 2) 
							{ // f=3,e=4,d=1,c=2, b=2,a=2
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 706;
								}
							}
							if (a == 3) 
							{ // f=3,e=4,d=1,c=2, b=2,a=3
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 708;
								}
							}
						}
						// 3,4,1,2,3,1,2,1 totals 17 and returns 711.
						if (b == 3 && *(s + 5) == 1 && *(s + 6) == 2 && *(s + 7) == 1)
						{
							return 711;
						}
					}
		
					// Only b = 2 continues. f..b = 13 and s[6] = 1, so a + s[7] = 3, giving 744
					// and 746.
					if (c == 3) 
					{ // f=3,e=4,d=1,c=3
						if (*(s + 4) == 2) 
						{ // f=3,e=4,d=1,c=3, b=2
							a = *(s + 5);
							if (a == 1) 
							{ // f=3,e=4,d=1,c=3, b=2,a=1
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 744;
								}
							}
							if (a == 2) 
							{ // f=3,e=4,d=1,c=3, b=2,a=2
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 746;
								}
							}
						}
					}
		
					// 3,4,1,4,2,1,1,1 totals 17 and returns 781.
					if (c == 4 && *(s + 4) == 2 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
					{
						return 781;
					}
				}
				// d = 2. For c = 1, only b = 3: f..b = 13 and s[6] = 1, so a + s[7] = 3 (825,
				// 827).
				if (d == 2) 
				{ // f=3,e=4,d=2
					c = *(s + 3);
					if (c == 1) 
					{ // f=3,e=4,d=2,c=1
						if (*(s + 4) == 3) 
						{ // f=3,e=4,d=2,c=1, b=3
							a = *(s + 5);
							if (a == 1) 
							{ // f=3,e=4,d=2,c=1, b=3,a=1
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 825;
								}
							}
							if (a == 2) 
							{ // f=3,e=4,d=2,c=1, b=3,a=2
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 827;
								}
							}
						}
					}
		
					if (c == 2) 
					{ // f=3,e=4,d=2,c=2
						// 3,4,2,2,3,1,1,1 totals 17 and returns 845.
						if (*(s + 4) == 3 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
						{
							return 845;
						}
					}
				}
			}
		
			// e = 5 under f = 3.
			if (e == 5) 
			{ // f=3,e=5
				d = *(s + 2);
				if (d == 1) 
				{ // f=3,e=5,d=1
					c = *(s + 3);
					if (c == 1) 
					{ // f=3,e=5,d=1,c=1
						b = *(s + 4);
						// f..b = 12 and s[6] = 1, so a + s[7] = 4. a = 1..3 return 804, 806 and
						// 807.
						if (b == 2) 
						{ // f=3,e=5,d=1,c=1, b=2
							a = *(s + 5);
							if (a == 1) 
							{ // f=3,e=5,d=1,c=1, b=2,a=1
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 804;
								}
							}
							if (a == 2) 
							{ // f=3,e=5,d=1,c=1, b=2,a=2
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 806;
								}
							}
							if (a == 3) 
							{ // f=3,e=5,d=1,c=1, b=2,a=3
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 807;
								}
							}
						}
						// 3,5,1,1,3,1,2,1 totals 17 and returns 809.
						if (b == 3 && *(s + 5) == 1 && *(s + 6) == 2 && *(s + 7) == 1)
						{
							return 809;
						}
					}
		
					// Only b = 2 continues. f..b = 13 and s[6] = 1, so a + s[7] = 3, giving 824
					// and 826.
					if (c == 2) 
					{ // f=3,e=5,d=1,c=2
						if (*(s + 4) == 2) 
						{ // f=3,e=5,d=1,c=2, b=2
							a = *(s + 5);
							if (a == 1) 
							{ // f=3,e=5,d=1,c=2, b=2,a=1
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 824;
								}
							}
							if (a == 2) 
							{ // f=3,e=5,d=1,c=2, b=2,a=2
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 826;
								}
							}
						}
					}
		
					if (c == 3) 
					{ // f=3,e=5,d=1,c=3
						// 3,5,1,3,2,1,1,1 totals 17 and returns 844.
						if (*(s + 4) == 2 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
						{
							return 844;
						}
					}
				}
				// 3,5,2,1,3,1,1,1 totals 17 and returns 886.
				if (d == 2 && *(s + 3) == 1 && *(s + 4) == 3 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
				{
					return 886;
				}
			}
		
			// e = 6 under f = 3. For c = 1, b = 2: f..b = 13 and s[6] = 1, so a + s[7] = 3 (878,
			// 879).
			if (e == 6) 
			{ // f=3,e=6
				if (*(s + 2) == 1) 
				{ // f=3,e=6,d=1
					c = *(s + 3);
					if (c == 1) 
					{ // f=3,e=6,d=1,c=1
						if (*(s + 4) == 2) 
						{ // f=3,e=6,d=1,c=1, b=2
							a = *(s + 5);
							if (a == 1) 
							{ // f=3,e=6,d=1,c=1, b=2,a=1
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 878;
								}
							}
							if (a == 2) 
							{ // f=3,e=6,d=1,c=1, b=2,a=2
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 879;
								}
							}
						}
					}
					// 3,6,1,2,2,1,1,1 totals 17 and returns 885. This is the last pattern of the f
					// = 3 block.
					if (c == 2 && *(s + 4) == 2 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
					{
						return 885;
					}
				}
			}
		}
		// f = 4 block. In its d = 1 subtrees b starts at 1 and s[6] equals b, keeping f - d + b -
		// s[6] = 3.
		if (f == 4) 
		{ // f=4
			e = *(s + 1);
			if (e == 1) 
			{ // f=4, e=1
				d = *(s + 2);
				if (d == 1) 
				{ // f=4,d=1
					c = *(s + 3);
					if (c == 1) 
					{ // f=4,d=1,c=1
						b = *(s + 4);
						// f..b = 8 and s[6] = 1, so a + s[7] = 8. a = 2..6 return 2, 5, 8, 10 and
						// 12.
						if (b == 1) 
						{ // f=4,d=1,c=1, b=1
							a = *(s + 5);
							if (a == 2) 
							{ // f=4,d=1,c=1, b=1,a=2
								if (*(s + 6) == 1 && *(s + 7) == 6)
								{
									return 2;
								}
							}
							if (a == 3) 
							{ // f=4,d=1,c=1, b=1,a=3
								if (*(s + 6) == 1 && *(s + 7) == 5)
								{
									return 5;
								}
							}
							if (a == 4) 
							{ // f=4,d=1,c=1, b=1,a=4
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 8;
								}
							}
							if (a == 5) 
							{ // f=4,d=1,c=1, b=1,a=5
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 10;
								}
							}
							if (a == 6) 
							{ // f=4,d=1,c=1, b=1,a=6
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 12;
								}
							}
						}
						// f..b = 9 and s[6] = 2, so a + s[7] = 6. a = 1..5 return 13, 17, 20, 23
						// and 25.
						if (b == 2) 
						{ // f=4,d=1,c=1, b=2
							a = *(s + 5);
							if (a == 1) 
							{ // f=4,d=1,c=1, b=2,a=1
								if (*(s + 6) == 2 && *(s + 7) == 5)
								{
									return 13;
								}
							}
							if (a == 2) 
							{ // f=4,d=1,c=1, b=2,a=2
								if (*(s + 6) == 2 && *(s + 7) == 4)
								{
									return 17;
								}
							}
							if (a == 3) 
							{ // f=4,d=1,c=1, b=2,a=3
								if (*(s + 6) == 2 && *(s + 7) == 3)
								{
									return 20;
								}
							}
							if (a == 4) 
							{ // f=4,d=1,c=1, b=2,a=4
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 23;
								}
							}
							if (a == 5) 
							{ // f=4,d=1,c=1, b=2,a=5
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 25;
								}
							}
						}
						// f..b = 10 and s[6] = 3, so a + s[7] = 4. a = 1..3 give 28, 32 and 35.
						if (b == 3) 
						{ // f=4,d=1,c=1, b=3
							a = *(s + 5);
							if (a == 1) 
							{ // f=4,d=1,c=1, b=3,a=1
								if (*(s + 6) == 3 && *(s + 7) == 3)
								{
									return 28;
								}
							}
							if (a == 2) 
							{ // f=4,d=1,c=1, b=3,a=2
								if (*(s + 6) == 3 && *(s + 7) == 2)
								{
									return 32;
								}
							}
							if (a == 3) 
							{ // f=4,d=1,c=1, b=3,a=3
								if (*(s + 6) == 3 && *(s + 7) == 1)
								{
									return 35;
								}
							}
						}
						// 4,1,1,1,4,1,4,1 totals 17 and returns 43.
						if (b == 4 && *(s + 5) == 1 && *(s + 6) == 4 && *(s + 7) == 1)
						{
							return 43;
						}
					}
		
					// c = 2 uses b = 1, 2, 3. For b = 1, f..b = 9 and s[6] = 1, so a + s[7] = 7.
					if (c == 2) 
					{ // f=4,d=1,c=2
						b = *(s + 4);
						// a = 1..6 with s[7] = 6..1 return 66, 69, 72, 74, 76 and 77.
						if (b == 1) 
						{ // f=4,d=1,c=2, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // f=4,d=1,c=2, b=1,a=1
								if (*(s + 6) == 1 && *(s + 7) == 6)
								{
									return 66;
								}
							}
							if (a == 2) 
							{ // f=4,d=1,c=2, b=1,a=2
								if (*(s + 6) == 1 && *(s + 7) == 5)
								{
									return 69;
								}
							}
							if (a == 3) 
							{ // f=4,d=1,c=2, b=1,a=3
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 72;
								}
							}
							if (a == 4) 
							{ // f=4,d=1,c=2, b=1,a=4
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 74;
								}
							}
							if (a == 5) 
							{ // f=4,d=1,c=2, b=1,a=5
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 76;
								}
							}
							if (a == 6) 
							{ // f=4,d=1,c=2, b=1,a=6
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 77;
								}
							}
						}
						// f..b = 10 and s[6] = 2, so a + s[7] = 5. a = 1..4 give 79, 82, 85 and
						// 87.
						if (b == 2) 
						{ // f=4,d=1,c=2, b=2
							a = *(s + 5);
							if (a == 1) 
							{ // f=4,d=1,c=2, b=2,a=1
								if (*(s + 6) == 2 && *(s + 7) == 4)
								{
									return 79;
								}
							}
							if (a == 2) 
							{ // f=4,d=1,c=2, b=2,a=2
								if (*(s + 6) == 2 && *(s + 7) == 3)
								{
									return 82;
								}
							}
							if (a == 3) 
							{ // f=4,d=1,c=2, b=2,a=3
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 85;
								}
							}
							if (a == 4) 
							{ // f=4,d=1,c=2, b=2,a=4
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 87;
								}
							}
						}
						// f..b = 11 and s[6] = 3, so a + s[7] = 3. a = 1 gives 92 and a = 2 gives
						// 95.
						if (b == 3) 
						{ // f=4,d=1,c=2, b=3
							a = *(s + 5);
							if (a == 1) 
							{ // f=4,d=1,c=2, b=3,a=1
								if (*(s + 6) == 3 && *(s + 7) == 2)
								{
									return 92;
								}
							}
							if (a == 2) 
							{ // f=4,d=1,c=2, b=3,a=2
								if (*(s + 6) == 3 && *(s + 7) == 1)
								{
									return 95;
								}
							}
						}
					}
		
					// c = 3: for b = 1, f..b = 10 and s[6] = 1, so a + s[7] = 6. a = 1..5 return
					// 121 to 129.
					if (c == 3) 
					{ // f=4,d=1,c=3
						b = *(s + 4);
						if (b == 1) 
						{ // f=4,d=1,c=3, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // f=4,d=1,c=3, b=1,a=1
								if (*(s + 6) == 1 && *(s + 7) == 5)
								{
									return 121;
								}
							}
							if (a == 2) 
							{ // f=4,d=1,c=3, b=1,a=2
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 124;
								}
							}
							if (a == 3) 
							{ // f=4,d=1,c=3, b=1,a=3
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 126;
								}
							}
							if (a == 4) 
							{ // f=4,d=1,c=3, b=1,a=4
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 128;
								}
							}
							if (a == 5) 
							{ // f=4,d=1,c=3, b=1,a=5
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 129;
								}
							}
						}
						// f..b = 11 and s[6] = 2, so a + s[7] = 4. a = 1..3 give 131, 134 and 136.
						if (b == 2) 
						{ // f=4,d=1,c=3, b=2
							a = *(s + 5);
							if (a == 1) 
							{ // f=4,d=1,c=3, b=2,a=1
								if (*(s + 6) == 2 && *(s + 7) == 3)
								{
									return 131;
								}
							}
							if (a == 2) 
							{ // f=4,d=1,c=3, b=2,a=2
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 134;
								}
							}
							if (a == 3) 
							{ // f=4,d=1,c=3, b=2,a=3
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 136;
								}
							}
						}
						// 4,1,1,3,3,1,3,1 totals 17 and returns 141.
						if (b == 3 && *(s + 5) == 1 && *(s + 6) == 3 && *(s + 7) == 1)
						{
							return 141;
						}
					}
		
					// c = 4: for b = 1, f..b = 11 and s[6] = 1, so a + s[7] = 5. a = 1..4 return
					// 162, 164, 166 and 167.
					if (c == 4) 
					{ // f=4,d=1,c=4
						b = *(s + 4);
						if (b == 1) 
						{ // f=4,d=1,c=4, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // f=4,d=1,c=4, b=1,a=1
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 162;
								}
							}
							if (a == 2) 
							{ // f=4,d=1,c=4, b=1,a=2
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 164;
								}
							}
							if (a == 3) 
							{ // f=4,d=1,c=4, b=1,a=3
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 166;
								}
							}
							if (a == 4) 
							{ // f=4,d=1,c=4, b=1,a=4
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 167;
								}
							}
						}
						// f..b = 12 and s[6] = 2, so a + s[7] = 3. a = 1 gives 169 and a = 2 gives
						// 171.
						if (b == 2) 
						{ // f=4,d=1,c=4, b=2
							a = *(s + 5);
							if (a == 1) 
							{ // f=4,d=1,c=4, b=2,a=1
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 169;
								}
							}
							if (a == 2) 
							{ // f=4,d=1,c=4, b=2,a=2
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 171;
								}
							}
						}
					}
		
					// c = 5: for b = 1, f..b = 12 and s[6] = 1, so a + s[7] = 4. a = 1..3 give
					// 188, 190 and 191.
					if (c == 5) 
					{ // f=4,d=1,c=5
						b = *(s + 4);
						if (b == 1) 
						{ // f=4,d=1,c=5, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // f=4,d=1,c=5, b=1,a=1
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 188;
								}
							}
							if (a == 2) 
							{ // f=4,d=1,c=5, b=1,a=2
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 190;
								}
							}
							if (a == 3) 
							{ // f=4,d=1,c=5, b=1,a=3
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 191;
								}
							}
						}
						// 4,1,1,5,2,1,2,1 totals 17 and returns 193.
						if (b == 2 && *(s + 5) == 1 && *(s + 6) == 2 && *(s + 7) == 1)
						{
							return 193;
						}
					}
		
					// Only b = 1 continues. f..b = 13 and s[6] = 1, so a + s[7] = 3, giving 204
					// and 205.
					if (c == 6) 
					{ // f=4,d=1,c=6
						if (*(s + 4) == 1) 
						{ // f=4,d=1,c=6, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // f=4,d=1,c=6, b=1,a=1
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 204;
								}
							}
							if (a == 2) 
							{ // f=4,d=1,c=6, b=1,a=2
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 205;
								}
							}
						}
					}
				}
				// d = 2 under f = 4, e = 1.
				if (d == 2) 
				{ // f=4,d=2
					c = *(s + 3);
					if (c == 1) 
					{ // f=4,d=2,c=1
						b = *(s + 4);
						// f..b = 10 and s[6] = 1, so a + s[7] = 6. a = 1..5 return 279, 282, 285,
						// 287 and 289.
						if (b == 2) 
						{ // f=4,d=2,c=1, b=2
							a = *(s + 5);
							if (a == 1) 
							{ // f=4,d=2,c=1, b=2,a=1
								if (*(s + 6) == 1 && *(s + 7) == 5)
								{
									return 279;
								}
							}
							if (a == 2) 
							{ // f=4,d=2,c=1, b=2,a=2
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 282;
								}
							}
							if (a == 3) 
							{ // f=4,d=2,c=1, b=2,a=3
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 285;
								}
							}
							if (a == 4) 
							{ // f=4,d=2,c=1, b=2,a=4
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 287;
								}
							}
							if (a == 5) 
							{ // f=4,d=2,c=1, b=2,a=5
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 289;
								}
							}
						}
						// 4,1,2,1,3,2,2,2 totals 17 and returns 297.
						if (b == 3 && *(s + 5) == 2 && *(s + 6) == 2 && *(s + 7) == 2)
						{
							return 297;
						}
					}
		
					// c = 2: for b = 2, f..b = 11 and s[6] = 1, so a + s[7] = 5. a = 1..4 return
					// 350, 353, 355 and 357.
					if (c == 2) 
					{ // f=4,d=2,c=2
						b = *(s + 4);
						if (b == 2) 
						{ // f=4,d=2,c=2, b=2
							a = *(s + 5);
							if (a == 1) 
							{ // f=4,d=2,c=2, b=2,a=1
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 350;
								}
							}
							if (a == 2) 
							{ // f=4,d=2,c=2, b=2,a=2
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 353;
								}
							}
							if (a == 3) 
							{ // f=4,d=2,c=2, b=2,a=3
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 355;
								}
							}
							if (a == 4) 
							{ // f=4,d=2,c=2, b=2,a=4
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 357;
								}
							}
						}
						// 4,1,2,2,3,2,2,1 totals 17 and returns 364.
						if (b == 3 && *(s + 5) == 2 && *(s + 6) == 2 && *(s + 7) == 1)
						{
							return 364;
						}
					}
		
					// c = 3: for b = 2, f..b = 12 and s[6] = 1, so a + s[7] = 4. a = 1..3 give
					// 400, 402 and 404.
					if (c == 3) 
					{ // f=4,d=2,c=3
						b = *(s + 4);
						if (b == 2) 
						{ // f=4,d=2,c=3, b=2
							a = *(s + 5);
							if (a == 1) 
							{ // f=4,d=2,c=3, b=2,a=1
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 400;
								}
							}
							if (a == 2) 
							{ // f=4,d=2,c=3, b=2,a=2
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 402;
								}
							}
							if (a == 3) 
							{ // f=4,d=2,c=3, b=2,a=3
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 404;
								}
							}
						}
					}
		
					// c = 4 and b = 2 are tested together. f..b = 13 and s[6] = 1, so a + s[7] =
					// 3, giving 432 and 434.
					if (c == 4 && *(s + 4) == 2)
					{ // f=4,d=2,c=4, b=2
						a = *(s + 5);
						if (a == 1) 
						{ // f=4,d=2,c=4, b=2,a=1
							if (*(s + 6) == 1 && *(s + 7) == 2)
							{
								return 432;
							}
						}
						if (a == 2) 
						{ // f=4,d=2,c=4, b=2,a=2
							if (*(s + 6) == 1 && *(s + 7) == 1)
							{
								return 434;
							}
						}
					}
		
					// 4,1,2,5,2,1,1,1 totals 17 and returns 449.
					if (c == 5 && *(s + 4) == 2 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
					{
						return 449;
					}
				}
				// d = 3. For c = 1, b = 3: f..b = 12 and s[6] = 1, so a + s[7] = 4 (572, 575,
				// 577).
				if (d == 3) 
				{ // f=4,d=3
					c = *(s + 3);
					if (c == 1) 
					{ // f=4,d=3,c=1
						b = *(s + 4);
						if (b == 3) 
						{ // f=4,d=3,c=1, b=3
							a = *(s + 5);
							if (a == 1) 
							{ // f=4,d=3,c=1, b=3,a=1
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 572;
								}
							}
							if (a == 2) 
							{ // f=4,d=3,c=1, b=3,a=2
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 575;
								}
							}
							if (a == 3) 
							{ // f=4,d=3,c=1, b=3,a=3
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 577;
								}
							}
						}
					}
		
					// Only b = 3 continues. f..b = 13 and s[6] = 1, so a + s[7] = 3, giving 625
					// and 627.
					if (c == 2) 
					{ // f=4,d=3,c=2
						if (*(s + 4) == 3) 
						{ // f=4,d=3,c=2, b=3
							a = *(s + 5);
							if (a == 1) 
							{ // f=4,d=3,c=2, b=3,a=1
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 625;
								}
							}
							if (a == 2) 
							{ // f=4,d=3,c=2, b=3,a=2
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 627;
								}
							}
						}
					}
		
					if (c == 3) 
					{ // f=4,d=3,c=3
						// 4,1,3,3,3,1,1,1 totals 17 and returns 653.
						if (*(s + 4) == 3 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
						{
							return 653;
						}
					}
				}
				// 4,1,4,1,4,1,1,1 totals 17 and returns 780.
				if (d == 4 && *(s + 3) == 1 && *(s + 4) == 4 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
				{
					return 780;
				}
			}
		
			// e = 2 under f = 4. The d = 1 subtree uses b = 1, 2, 3 with s[6] = b.
			if (e == 2) 
			{ // f=4,e=2
				d = *(s + 2);
				if (d == 1) 
				{ // f=4,e=2,d=1
					c = *(s + 3);
					if (c == 1) 
					{ // f=4,e=2,d=1,c=1
						b = *(s + 4);
						// f..b = 9 and s[6] = 1, so a + s[7] = 7. a = 1..6 return 210, 213, 216,
						// 218, 220 and 221.
						if (b == 1) 
						{ // f=4,e=2,d=1,c=1, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // f=4,e=2,d=1,c=1, b=1,a=1
								if (*(s + 6) == 1 && *(s + 7) == 6)
								{
									return 210;
								}
							}
							if (a == 2) 
							{ // f=4,e=2,d=1,c=1, b=1,a=2
								if (*(s + 6) == 1 && *(s + 7) == 5)
								{
									return 213;
								}
							}
							if (a == 3) 
							{ // f=4,e=2,d=1,c=1, b=1,a=3
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 216;
								}
							}
							if (a == 4) 
							{ // f=4,e=2,d=1,c=1, b=1,a=4
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 218;
								}
							}
							if (a == 5) 
							{ // f=4,e=2,d=1,c=1, b=1,a=5
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 220;
								}
							}
							if (a == 6) 
							{ // f=4,e=2,d=1,c=1, b=1,a=6
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 221;
								}
							}
						}
						// f..b = 10 and s[6] = 2, so a + s[7] = 5. a = 1..4 give 223, 226, 229 and
						// 231.
						if (b == 2) 
						{ // f=4,e=2,d=1,c=1, b=2
							a = *(s + 5);
							if (a == 1) 
							{ // f=4,e=2,d=1,c=1, b=2,a=1
								if (*(s + 6) == 2 && *(s + 7) == 4)
								{
									return 223;
								}
							}
							if (a == 2) 
							{ // f=4,e=2,d=1,c=1, b=2,a=2
								if (*(s + 6) == 2 && *(s + 7) == 3)
								{
									return 226;
								}
							}
							if (a == 3) 
							{ // f=4,e=2,d=1,c=1, b=2,a=3
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 229;
								}
							}
							if (a == 4) 
							{ // f=4,e=2,d=1,c=1, b=2,a=4
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 231;
								}
							}
						}
						// f..b = 11 and s[6] = 3, so a + s[7] = 3. a = 1 gives 236 and a = 2 gives
						// 239.
						if (b == 3) 
						{ // f=4,e=2,d=1,c=1, b=3
							a = *(s + 5);
							if (a == 1) 
							{ // f=4,e=2,d=1,c=1, b=3,a=1
								if (*(s + 6) == 3 && *(s + 7) == 2)
								{
									return 236;
								}
							}
							if (a == 2) 
							{ // f=4,e=2,d=1,c=1, b=3,a=2
								if (*(s + 6) == 3 && *(s + 7) == 1)
								{
									return 239;
								}
							}
						}
					}

					// c = 2 uses b = 1, 2, 3.
					if (c == 2) 
					{ // f=4,e=2,d=1,c=2
						b = *(s + 4);
						// f..b = 10 and s[6] = 1, so a + s[7] = 6. The accepted a values are 1, 2,
						// 4 and 5 (276, 280, 286, 288).
						if (b == 1) 
						{ // f=4,e=2,d=1,c=2, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // f=4,e=2,d=1,c=2, b=1,a=1
								if (*(s + 6) == 1 && *(s + 7) == 5)
								{
									return 276;
								}
							}
							if (a == 2) 
							{ // f=4,e=2,d=1,c=2, b=1,a=2
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 280;
								}
							}
							if (a == 4) 
							{ // f=4,e=2,d=1,c=2, b=1,a=4
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 286;
								}
							}
							if (a == 5) 
							{ // f=4,e=2,d=1,c=2, b=1,a=5
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 288;
								}
							}
						}
						// f..b = 11 and s[6] = 2, so a + s[7] = 4. a = 1..3 return 291, 295 and
						// 298.
						if (b == 2) 
						{ // f=4,e=2,d=1,c=2, b=2
							a = *(s + 5);
							if (a == 1) 
							{ // f=4,e=2,d=1,c=2, b=2,a=1
								if (*(s + 6) == 2 && *(s + 7) == 3)
								{
									return 291;
								}
							}
							if (a == 2) 
							{ // f=4,e=2,d=1,c=2, b=2,a=2
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 295;
								}
							}
							if (a == 3) 
							{ // f=4,e=2,d=1,c=2, b=2,a=3
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 298;
								}
							}
						}
						// 4,2,1,2,3,1,3,1 totals 17 and returns 306.
						if (b == 3 && *(s + 5) == 1 && *(s + 6) == 3 && *(s + 7) == 1)
						{
							return 306;
						}
					}
		
					// c = 3: for b = 1, f..b = 11 and s[6] = 1, so a + s[7] = 5. The accepted a
					// values are 1, 2 and 4 (348, 351, 356).
					if (c == 3) 
					{ // f=4,e=2,d=1,c=3
						b = *(s + 4);
						if (b == 1) 
						{ // f=4,e=2,d=1,c=3, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // f=4,e=2,d=1,c=3, b=1,a=1
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 348;
								}
							}
							if (a == 2) 
							{ // f=4,e=2,d=1,c=3, b=1,a=2
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 351;
								}
							}
							if (a == 4) 
							{ // f=4,e=2,d=1,c=3, b=1,a=4
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 356;
								}
							}
						}
						// f..b = 12 and s[6] = 2, so a + s[7] = 3. a = 1 gives 359 and a = 2 gives
						// 362.
						if (b == 2) 
						{ // f=4,e=2,d=1,c=3, b=2
							a = *(s + 5);
							if (a == 1) 
							{ // f=4,e=2,d=1,c=3, b=2,a=1
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 359;
								}
							}
							if (a == 2) 
							{ // f=4,e=2,d=1,c=3, b=2,a=2
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 362;
								}
							}
						}
					}
		
					// c = 4: for b = 1, f..b = 12 and s[6] = 1, so a + s[7] = 4. Only a = 1 (398)
					// and a = 3 (403) are tested.
					if (c == 4) 
					{ // f=4,e=2,d=1,c=4
						b = *(s + 4);
						if (b == 1) 
						{ // f=4,e=2,d=1,c=4, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // f=4,e=2,d=1,c=4, b=1,a=1
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 398;
								}
							}
							if (a == 3) 
							{ // f=4,e=2,d=1,c=4, b=1,a=3
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 403;
								}
							}
						}
						// 4,2,1,4,2,1,2,1 totals 17 and returns 406.
						if (b == 2 && *(s + 5) == 1 && *(s + 6) == 2 && *(s + 7) == 1)
						{
							return 406;
						}
					}
		
					// Only b = 1 continues. f..b = 13 and s[6] = 1, so a + s[7] = 3, giving 431
					// and 433.
					if (c == 5) 
					{ // f=4,e=2,d=1,c=5
						if (*(s + 4) == 1) 
						{ // f=4,e=2,d=1,c=5, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // f=4,e=2,d=1,c=5, b=1,a=1
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 431;
								}
							}
							if (a == 2) 
							{ // f=4,e=2,d=1,c=5, b=1,a=2
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 433;
								}
							}
						}
					}
		
					// 4,2,1,6,1,1,1,1 totals 17 and returns 448.
					if (c == 6 && *(s + 4) == 1 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
					{
						return 448;
					}
				}
				// d = 2 under f = 4, e = 2. For c = 1, b = 2: f..b = 11 and s[6] = 1, so a + s[7]
				// = 5, giving 506, 509, 511 and 513.
				if (d == 2) 
				{ // f=4,e=2,d=2
					c = *(s + 3);
					if (c == 1) 
					{ // f=4,e=2,d=2,c=1
						b = *(s + 4);
						if (b == 2) 
						{ // f=4,e=2,d=2,c=1, b=2
							a = *(s + 5);
							if (a == 1) 
							{ // f=4,e=2,d=2,c=1, b=2,a=1
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 506;
								}
							}
							if (a == 2) 
							{ // f=4,e=2,d=2,c=1, b=2,a=2
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 509;
								}
							}
							if (a == 3) 
							{ // f=4,e=2,d=2,c=1, b=2,a=3
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 511;
								}
							}
							if (a == 4) 
							{ // f=4,e=2,d=2,c=1, b=2,a=4
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 513;
								}
							}
						}
						// 4,2,2,1,3,2,2,1 totals 17 and returns 520.
						if (b == 3 && *(s + 5) == 2 && *(s + 6) == 2 && *(s + 7) == 1)
						{
							return 520;
						}
					}
		
					// Only b = 2 continues. f..b = 12 and s[6] = 1, so a + s[7] = 4. Only a = 1
					// (570) and a = 3 (576) are tested.
					if (c == 2) 
					{ // f=4,e=2,d=2,c=2
						if (*(s + 4) == 2) 
						{ // f=4,e=2,d=2,c=2, b=2
							a = *(s + 5);
							if (a == 1) 
							{ // f=4,e=2,d=2,c=2, b=2,a=1
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 570;
								}
							}
							if (a == 3) 
							{ // f=4,e=2,d=2,c=2, b=2,a=3
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 576;
								}
							}
						}
					}
		
					// Only b = 2 continues. f..b = 13 and s[6] = 1, so a + s[7] = 3, giving 623
					// and 626.
					if (c == 3) 
					{ // f=4,e=2,d=2,c=3
						if (*(s + 4) == 2) 
						{ // f=4,e=2,d=2,c=3, b=2
							a = *(s + 5);
							if (a == 1) 
							{ // f=4,e=2,d=2,c=3, b=2,a=1
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 623;
								}
							}
							if (a == 2) 
							{ // f=4,e=2,d=2,c=3, b=2,a=2
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 626;
								}
							}
						}
					}
		
					// 4,2,2,4,2,1,1,1 totals 17 and returns 652.
					if (c == 4 && *(s + 4) == 2 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
					{
						return 652;
					}
				}
				// d = 3. For c = 1, only b = 3: f..b = 13 and s[6] = 1, so a + s[7] = 3 (741,
				// 743).
				if (d == 3) 
				{ // f=4,e=2,d=3
					c = *(s + 3);
					if (c == 1) 
					{ // f=4,e=2,d=3,c=1
						if (*(s + 4) == 3) 
						{ // f=4,e=2,d=3,c=1, b=3
							a = *(s + 5);
							if (a == 1) 
							{ // f=4,e=2,d=3,c=1, b=3,a=1
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 741;
								}
							}
							if (a == 2) 
							{ // f=4,e=2,d=3,c=1, b=3,a=2
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 743;
								}
							}
						}
					}
		
					if (c == 2) 
					{ // f=4,e=2,d=3,c=2
						// 4,2,3,2,3,1,1,1 totals 17 and returns 779.
						if (*(s + 4) == 3 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
						{
							return 779;
						}
					}
				}
			}
		
			// e = 3 under f = 4.
			if (e == 3) 
			{ // f=4,e=3
				d = *(s + 2);
				if (d == 1) 
				{ // f=4,e=3,d=1
					c = *(s + 3);
					if (c == 1) 
					{ // f=4,e=3,d=1,c=1
						b = *(s + 4);
						// f..b = 10 and s[6] = 1, so a + s[7] = 6. a = 1..5 return 454, 457, 459,
						// 461 and 462.
						if (b == 1) 
						{ // f=4,e=3,d=1,c=1, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // f=4,e=3,d=1,c=1, b=1,a=1
								if (*(s + 6) == 1 && *(s + 7) == 5)
								{
									return 454;
								}
							}
							if (a == 2) 
							{ // f=4,e=3,d=1,c=1, b=1,a=2
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 457;
								}
							}
							if (a == 3) 
							{ // f=4,e=3,d=1,c=1, b=1,a=3
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 459;
								}
							}
							if (a == 4) 
							{ // f=4,e=3,d=1,c=1, b=1,a=4
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 461;
								}
							}
							if (a == 5) 
							{ // f=4,e=3,d=1,c=1, b=1,a=5
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 462;
								}
							}
						}
						// f..b = 11 and s[6] = 2, so a + s[7] = 4. a = 1..3 give 464, 467 and 469.
						if (b == 2) 
						{ // f=4,e=3,d=1,c=1, b=2
							a = *(s + 5);
							if (a == 1) 
							{ // f=4,e=3,d=1,c=1, b=2,a=1
								if (*(s + 6) == 2 && *(s + 7) == 3)
								{
									return 464;
								}
							}
							if (a == 2) 
							{ // f=4,e=3,d=1,c=1, b=2,a=2
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 467;
								}
							}
							if (a == 3) 
							{ // f=4,e=3,d=1,c=1, b=2,a=3
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 469;
								}
							}
						}
						// 4,3,1,1,3,1,3,1 totals 17 and returns 474.
						if (b == 3 && *(s + 5) == 1 && *(s + 6) == 3 && *(s + 7) == 1)
						{
							return 474;
						}
					}
		
					// c = 2: for b = 1, f..b = 11 and s[6] = 1, so a + s[7] = 5. The accepted a
					// values are 1, 2 and 4 (504, 507, 512).
					if (c == 2) 
					{ // f=4,e=3,d=1,c=2
						b = *(s + 4);
						if (b == 1) 
						{ // f=4,e=3,d=1,c=2, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // f=4,e=3,d=1,c=2, b=1,a=1
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 504;
								}
							}
							if (a == 2) 
							{ // f=4,e=3,d=1,c=2, b=1,a=2
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 507;
								}
							}
							if (a == 4) 
							{ // f=4,e=3,d=1,c=2, b=1,a=4
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 512;
								}
							}
						}
						// f..b = 12 and s[6] = 2, so a + s[7] = 3. a = 1 gives 515 and a = 2 gives
						// 518.
						if (b == 2) 
						{ // f=4,e=3,d=1,c=2, b=2
							a = *(s + 5);
							if (a == 1) 
							{ // f=4,e=3,d=1,c=2, b=2,a=1
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 515;
								}
							}
							if (a == 2) 
							{ // f=4,e=3,d=1,c=2, b=2,a=2
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 518;
								}
							}
						}
					}
		
					// c = 3: for b = 1, f..b = 12 and s[6] = 1, so a + s[7] = 4. a = 1..3 give
					// 568, 571 and 574.
					if (c == 3) 
					{ // f=4,e=3,d=1,c=3
						b = *(s + 4);
						if (b == 1) 
						{ // f=4,e=3,d=1,c=3, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // f=4,e=3,d=1,c=3, b=1,a=1
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 568;
								}
							}
							if (a == 2) 
							{ // f=4,e=3,d=1,c=3, b=1,a=2
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 571;
								}
							}
							if (a == 3) 
							{ // f=4,e=3,d=1,c=3, b=1,a=3
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 574;
								}
							}
						}
						// 4,3,1,3,2,1,2,1 totals 17 and returns 579.
						if (b == 2 && *(s + 5) == 1 && *(s + 6) == 2 && *(s + 7) == 1)
						{
							return 579;
						}
					}
		
					// Only b = 1 continues. f..b = 13 and s[6] = 1, so a + s[7] = 3, giving 622
					// and 624.
					if (c == 4) 
					{ // f=4,e=3,d=1,c=4
						if (*(s + 4) == 1) 
						{ // f=4,e=3,d=1,c=4, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // f=4,e=3,d=1,c=4, b=1,a=1
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 622;
								}
							}
							if (a == 2) 
							{ // f=4,e=3,d=1,c=4, b=1,a=2
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 624;
								}
							}
						}
					}
		
					// 4,3,1,5,1,1,1,1 totals 17 and returns 651.
					if (c == 5 && *(s + 4) == 1 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
					{
						return 651;
					}
				}
				// d = 2 under f = 4, e = 3. For c = 1, only b = 2: f..b = 12 and s[6] = 1, so a +
				// s[7] = 4 (698, 700, 702).
				if (d == 2) 
				{ // f=4,e=3,d=2
					c = *(s + 3);
					if (c == 1) 
					{ // f=4,e=3,d=2,c=1
						if (*(s + 4) == 2) 
						{ // f=4,e=3,d=2,c=1, b=2
							a = *(s + 5);
							if (a == 1) 
							{ // f=4,e=3,d=2,c=1, b=2,a=1
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 698;
								}
							}
							if (a == 2) 
							{ // f=4,e=3,d=2,c=1, b=2,a=2
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 700;
								}
							}
							if (a == 3) 
							{ // f=4,e=3,d=2,c=1, b=2,a=3
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 702;
								}
							}
						}
					}
		
					// Only b = 2 continues. f..b = 13 and s[6] = 1, so a + s[7] = 3, giving 739
					// and 742.
					if (c == 2) 
					{ // f=4,e=3,d=2,c=2
						if (*(s + 4) == 2) 
						{ // f=4,e=3,d=2,c=2, b=2
							a = *(s + 5);
							if (a == 1) 
							{ // f=4,e=3,d=2,c=2, b=2,a=1
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 739;
								}
							}
							if (a == 2) 
							{ // f=4,e=3,d=2,c=2, b=2,a=2
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 742;
								}
							}
						}
					}
		
					if (c == 3) 
					{ // f=4,e=3,d=2,c=3
						// 4,3,2,3,2,1,1,1 totals 17 and returns 778.
						if (*(s + 4) == 2 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
						{
							return 778;
						}
					}
				}
				// 4,3,3,1,3,1,1,1 totals 17 and returns 843.
				if (d == 3 && *(s + 3) == 1 && *(s + 4) == 3 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
				{
					return 843;
				}
			}
		
			// e = 4 under f = 4.
			if (e == 4) 
			{ // f=4,e=4
				d = *(s + 2);
				if (d == 1) 
				{ // f=4,e=4,d=1
					c = *(s + 3);
					if (c == 1) 
					{ // f=4,e=4,d=1,c=1
						b = *(s + 4);
						// f..b = 11 and s[6] = 1, so a + s[7] = 5. a = 1..4 return 664, 666, 668
						// and 669.
						if (b == 1) 
						{ // f=4,e=4,d=1,c=1, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // f=4,e=4,d=1,c=1, b=1,a=1
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 664;
								}
							}
							if (a == 2) 
							{ // f=4,e=4,d=1,c=1, b=1,a=2
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 666;
								}
							}
							if (a == 3) 
							{ // f=4,e=4,d=1,c=1, b=1,a=3
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 668;
								}
							}
							if (a == 4) 
							{ // f=4,e=4,d=1,c=1, b=1,a=4
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 669;
								}
							}
						}
						// f..b = 12 and s[6] = 2, so a + s[7] = 3. a = 1 gives 671 and a = 2 gives
						// 673.
						if (b == 2) 
						{ // f=4,e=4,d=1,c=1, b=2
							a = *(s + 5);
							if (a == 1) 
							{ // f=4,e=4,d=1,c=1, b=2,a=1
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 671;
								}
							}
							if (a == 2) 
							{ // f=4,e=4,d=1,c=1, b=2,a=2
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 673;
								}
							}
						}
					}
		
					// c = 2: for b = 1, f..b = 12 and s[6] = 1, so a + s[7] = 4. a = 1..3 give
					// 696, 699 and 701.
					if (c == 2) 
					{ // f=4,e=4,d=1,c=2
						b = *(s + 4);
						if (b == 1) 
						{ // f=4,e=4,d=1,c=2, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // f=4,e=4,d=1,c=2, b=1,a=1
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 696;
								}
							}
							if (a == 2) 
							{ // f=4,e=4,d=1,c=2, b=1,a=2
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 699;
								}
							}
							if (a == 3) 
							{ // f=4,e=4,d=1,c=2, b=1,a=3
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 701;
								}
							}
						}
						// 4,4,1,2,2,1,2,1 totals 17 and returns 704.
						if (b == 2 && *(s + 5) == 1 && *(s + 6) == 2 && *(s + 7) == 1)
						{
							return 704;
						}
					}
		
					// Only b = 1 continues. f..b = 13 and s[6] = 1, so a + s[7] = 3, giving 738
					// and 740.
					if (c == 3) 
					{ // f=4,e=4,d=1,c=3
						if (*(s + 4) == 1) 
						{ // f=4,e=4,d=1,c=3, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // f=4,e=4,d=1,c=3, b=1,a=1
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 738;
								}
							}
							if (a == 2) 
							{ // f=4,e=4,d=1,c=3, b=1,a=2
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 740;
								}
							}
						}
					}
		
					if (c == 4) 
					{ // f=4,e=4,d=1,c=4
						// 4,4,1,4,1,1,1,1 totals 17 and returns 777.
						if (*(s + 4) == 1 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
						{
							return 777;
						}
					}
				}
				// d = 2. For c = 1, only b = 2: f..b = 13 and s[6] = 1, so a + s[7] = 3 (821,
				// 823).
				if (d == 2) 
				{ // f=4,e=4,d=2
					c = *(s + 3);
					if (c == 1) 
					{ // f=4,e=4,d=2,c=1
						if (*(s + 4) == 2) 
						{ // f=4,e=4,d=2,c=1, b=2
							a = *(s + 5);
							if (a == 1) 
							{ // f=4,e=4,d=2,c=1, b=2,a=1
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 821;
								}
							}
							if (a == 2) 
							{ // f=4,e=4,d=2,c=1, b=2,a=2
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 823;
								}
							}
						}
					}
		
					if (c == 2) 
					{ // f=4,e=4,d=2,c=2
						// 4,4,2,2,2,1,1,1 totals 17 and returns 842.
						if (*(s + 4) == 2 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
						{
							return 842;
						}
					}
				}
			}
		
			// e = 5 under f = 4. This is the last e tested in this block, so any e outside 1 to 5
			// here ends at -1.
			if (e == 5) 
			{ // f=4,e=5
				d = *(s + 2);
				if (d == 1) 
				{ // f=4,e=5,d=1
					c = *(s + 3);
					if (c == 1) 
					{ // f=4,e=5,d=1,c=1
						b = *(s + 4);
						// f..b = 12 and s[6] = 1, so a + s[7] = 4. a = 1..3 return 801, 802 and
						// 803.
						if (b == 1) 
						{ // f=4,e=5,d=1,c=1, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // f=4,e=5,d=1,c=1, b=1,a=1
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 801;
								}
							}
							if (a == 2) 
							{ // f=4,e=5,d=1,c=1, b=1,a=2
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 802;
								}
							}
							if (a == 3) 
							{ // f=4,e=5,d=1,c=1, b=1,a=3
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 803;
								}
							}
						}
						// 4,5,1,1,2,1,2,1 totals 17 and returns 805.
						if (b == 2 && *(s + 5) == 1 && *(s + 6) == 2 && *(s + 7) == 1)
						{
							return 805;
						}
					}
		
					// Only b = 1 continues. f..b = 13 and s[6] = 1, so a + s[7] = 3, giving 820
					// and 822.
					if (c == 2) 
					{ // f=4,e=5,d=1,c=2
						if (*(s + 4) == 1) 
						{ // f=4,e=5,d=1,c=2, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // f=4,e=5,d=1,c=2, b=1,a=1
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 820;
								}
							}
							if (a == 2) 
							{ // f=4,e=5,d=1,c=2, b=1,a=2
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 822;
								}
							}
						}
					}
		
					if (c == 3) 
					{ // f=4,e=5,d=1,c=3
						// 4,5,1,3,1,1,1,1 totals 17 and returns 841.
						if (*(s + 4) == 1 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
						{
							return 841;
						}
					}
				}
				// 4,5,2,1,2,1,1,1 totals 17 and returns 884.
				if (d == 2 && *(s + 3) == 1 && *(s + 4) == 2 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
				{
					return 884;
				}
			}
		}
		// f = 5 block. In the d = 1 subtrees s[6] = b + 1, because 5 - 1 + b - s[6] must stay 3.
		if (f == 5) 
		{ // f=5
			e = *(s + 1);
			if (e == 1) 
			{ // f=5, e=1
				d = *(s + 2);
				if (d == 1) 
				{ // f=5, e=1,d=1
					c = *(s + 3);
					if (c == 1) 
					{ // f=5,d=1,c=1
						b = *(s + 4);
						// f..b = 9 and s[6] = 2, so a + s[7] = 6. a = 1..5 return 0, 3, 6, 9 and
						// 11.
						if (b == 1) 
						{ // f=5,d=1,c=1, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // f=5,d=1,c=1, b=1,a=1
								// 5,1,1,1,1,1,2,5 yields 0, a valid result. Callers must test for
								// -1 rather than treating 0 as failure.
								if (*(s + 6) == 2 && *(s + 7) == 5)
								{
									return 0;
								}
							}
							if (a == 2) 
							{ // f=5,d=1,c=1, b=1,a=2
								if (*(s + 6) == 2 && *(s + 7) == 4)
								{
									return 3;
								}
							}
							if (a == 3) 
							{ // f=5,d=1,c=1, b=1,a=3
								if (*(s + 6) == 2 && *(s + 7) == 3)
								{
									return 6;
								}
							}
							if (a == 4) 
							{ // f=5,d=1,c=1, b=1,a=4
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 9;
								}
							}
							if (a == 5) 
							{ // f=5,d=1,c=1, b=1,a=5
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 11;
								}
							}
						}
						// f..b = 10 and s[6] = 3, so a + s[7] = 4. a = 1..3 give 14, 18 and 21.
						if (b == 2) 
						{ // f=5,d=1,c=1, b=2
							a = *(s + 5);
							if (a == 1) 
							{ // f=5,d=1,c=1, b=2,a=1
								if (*(s + 6) == 3 && *(s + 7) == 3)
								{
									return 14;
								}
							}
							if (a == 2) 
							{ // f=5,d=1,c=1, b=2,a=2
								if (*(s + 6) == 3 && *(s + 7) == 2)
								{
									return 18;
								}
							}
							if (a == 3) 
							{ // f=5,d=1,c=1, b=2,a=3
								if (*(s + 6) == 3 && *(s + 7) == 1)
								{
									return 21;
								}
							}
						}
						// 5,1,1,1,3,1,4,1 totals 17 and returns 29.
						if (b == 3 && *(s + 5) == 1 && *(s + 6) == 4 && *(s + 7) == 1)
						{
							return 29;
						}
					}
		
					// c = 2: for b = 1, f..b = 10 and s[6] = 2, so a + s[7] = 5. a = 1..4 return
					// 67, 70, 73 and 75.
					if (c == 2) 
					{ // f=5,d=1,c=2
						b = *(s + 4);
						if (b == 1) 
						{ // f=5,d=1,c=2, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // f=5,d=1,c=2, b=1,a=1
								if (*(s + 6) == 2 && *(s + 7) == 4)
								{
									return 67;
								}
							}
							if (a == 2) 
							{ // f=5,d=1,c=2, b=1,a=2
								if (*(s + 6) == 2 && *(s + 7) == 3)
								{
									return 70;
								}
							}
							if (a == 3) 
							{ // f=5,d=1,c=2, b=1,a=3
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 73;
								}
							}
							if (a == 4) 
							{ // f=5,d=1,c=2, b=1,a=4
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 75;
								}
							}
						}
						// f..b = 11 and s[6] = 3, so a + s[7] = 3. a = 1 gives 80 and a = 2 gives
						// 83.
						if (b == 2) 
						{ // f=5,d=1,c=2, b=2
							a = *(s + 5);
							if (a == 1) 
							{ // f=5,d=1,c=2, b=2,a=1
								if (*(s + 6) == 3 && *(s + 7) == 2)
								{
									return 80;
								}
							}
							if (a == 2) 
							{ // f=5,d=1,c=2, b=2,a=2
								if (*(s + 6) == 3 && *(s + 7) == 1)
								{
									return 83;
								}
							}
						}
					}
		
					// c = 3: for b = 1, f..b = 11 and s[6] = 2, so a + s[7] = 4. a = 1..3 give
					// 122, 125 and 127.
					if (c == 3) 
					{ // f=5,d=1,c=3
						b = *(s + 4);
						if (b == 1) 
						{ // f=5,d=1,c=3, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // f=5,d=1,c=3, b=1,a=1
								if (*(s + 6) == 2 && *(s + 7) == 3)
								{
									return 122;
								}
							}
							if (a == 2) 
							{ // f=5,d=1,c=3, b=1,a=2
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 125;
								}
							}
							if (a == 3) 
							{ // f=5,d=1,c=3, b=1,a=3
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 127;
								}
							}
						}
						// f..b = 12 and s[6] = 3 leave a + s[7] = 2, so only a = 1 with s[7] = 1
						// fits: 5,1,1,3,2,1,3,1 returns 132.
						if (b == 2) 
						{ // f=5,d=1,c=3, b=2
							a = *(s + 5);
							if (a == 1) 
							{ // f=5,d=1,c=3, b=2,a=1
								if (*(s + 6) == 3 && *(s + 7) == 1)
								{
									return 132;
								}
							}
						}
					}
		
					// c = 4: for b = 1, f..b = 12 and s[6] = 2, so a + s[7] = 3, giving 163 and
					// 165.
					if (c == 4) 
					{ // f=5,d=1,c=4
						b = *(s + 4);
						if (b == 1) 
						{ // f=5,d=1,c=4, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // f=5,d=1,c=4, b=1,a=1
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 163;
								}
							}
							if (a == 2) 
							{ // f=5,d=1,c=4, b=1,a=2
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 165;
								}
							}
						}
					}
		
					// 5,1,1,5,1,1,2,1 totals 17 and returns 189.
					if (c == 5 && *(s + 4) == 1 && *(s + 5) == 1 && *(s + 6) == 2 && *(s + 7) == 1)
					{
						return 189;
					}
				}
				// d = 2 under f = 5, e = 1. For b = 1, s[6] drops to 1.
				if (d == 2) 
				{ // f=5,d=2
					c = *(s + 3);
					if (c == 1) 
					{ // f=5,d=2,c=1
						b = *(s + 4);
						// f..b = 10 and s[6] = 1, so a + s[7] = 6. a = 1..5 return 265, 268, 271,
						// 274 and 275.
						if (b == 1) 
						{ // f=5,d=2,c=1, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // f=5,d=2,c=1, b=1,a=1
								if (*(s + 6) == 1 && *(s + 7) == 5)
								{
									return 265;
								}
							}
							if (a == 2) 
							{ // f=5,d=2,c=1, b=1,a=2
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 268;
								}
							}
							if (a == 3) 
							{ // f=5,d=2,c=1, b=1,a=3
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 271;
								}
							}
							if (a == 4) 
							{ // f=5,d=2,c=1, b=1,a=4
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 274;
								}
							}
							if (a == 5) 
							{ // f=5,d=2,c=1, b=1,a=5
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 275;
								}
							}
						}
						// 5,1,2,1,2,2,2,2 totals 17 and returns 283.
						if (b == 2 && *(s + 5) == 2 && *(s + 6) == 2 && *(s + 7) == 2)
						{
							return 283;
						}
					}
		
					// c = 2: for b = 1, f..b = 11 and s[6] = 1, so a + s[7] = 5. a = 1..4 return
					// 339, 342, 345 and 347.
					if (c == 2) 
					{ // f=5,d=2,c=2
						b = *(s + 4);
						if (b == 1) 
						{ // f=5,d=2,c=2, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // f=5,d=2,c=2, b=1,a=1
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 339;
								}
							}
							if (a == 2) 
							{ // f=5,d=2,c=2, b=1,a=2
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 342;
								}
							}
							if (a == 3) 
							{ // f=5,d=2,c=2, b=1,a=3
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 345;
								}
							}
							if (a == 4) 
							{ // f=5,d=2,c=2, b=1,a=4
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 347;
								}
							}
						}
						// 5,1,2,2,2,2,2,1 totals 17 and returns 354.
						if (b == 2 && *(s + 5) == 2 && *(s + 6) == 2 && *(s + 7) == 1)
						{
							return 354;
						}
					}
		
					// c = 3: for b = 1, f..b = 12 and s[6] = 1, so a + s[7] = 4. a = 1..3 give
					// 392, 395 and 397.
					if (c == 3) 
					{ // f=5,d=2,c=3
						b = *(s + 4);
						if (b == 1) 
						{ // f=5,d=2,c=3, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // f=5,d=2,c=3, b=1,a=1
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 392;
								}
							}
							if (a == 2) 
							{ // f=5,d=2,c=3, b=1,a=2
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 395;
								}
							}
							if (a == 3) 
							{ // f=5,d=2,c=3, b=1,a=3
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 397;
								}
							}
						}
						// 5,1,2,3,2,1,2,1 totals 17 and returns 401.
						if (b == 2 && *(s + 5) == 1 && *(s + 6) == 2 && *(s + 7) == 1)
						{
							return 401;
						}
					}
		
					// Only b = 1 continues. f..b = 13 and s[6] = 1, so a + s[7] = 3, giving 428
					// and 430.
					if (c == 4) 
					{ // f=5,d=2,c=4
						if (*(s + 4) == 1) 
						{ // f=5,d=2,c=4, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // f=5,d=2,c=4, b=1,a=1
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 428;
								}
							}
							if (a == 2) 
							{ // f=5,d=2,c=4, b=1,a=2
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 430;
								}
							}
						}
					}
		
					// 5,1,2,5,1,1,1,1 totals 17 and returns 447.
					if (c == 5 && *(s + 4) == 1 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
					{
						return 447;
					}
				}
				// d = 3 under f = 5, e = 1.
				if (d == 3) 
				{ // f=5,d=3
					c = *(s + 3);
					if (c == 1) 
					{ // f=5,d=3,c=1
						b = *(s + 4);
						// f..b = 12 and s[6] = 1, so a + s[7] = 4. a = 1..3 return 560, 564 and
						// 567.
						if (b == 2) 
						{ // f=5,d=3,c=1, b=2
							a = *(s + 5);
							if (a == 1) 
							{ // f=5,d=3,c=1, b=2,a=1
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 560;
								}
							}
							if (a == 2) 
							{ // f=5,d=3,c=1, b=2,a=2
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 564;
								}
							}
							if (a == 3) 
							{ // f=5,d=3,c=1, b=2,a=3
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 567;
								}
							}
						}
						// 5,1,3,1,3,1,2,1 totals 17 and returns 573.
						if (b == 3 && *(s + 5) == 1 && *(s + 6) == 2 && *(s + 7) == 1)
						{
							return 573;
						}
					}
		
					// Only b = 2 continues. f..b = 13 and s[6] = 1, so a + s[7] = 3, giving 618
					// and 621.
					if (c == 2) 
					{ // f=5,d=3,c=2
						if (*(s + 4) == 2) 
						{ // f=5,d=3,c=2, b=2
							a = *(s + 5);
							if (a == 1) 
							{ // f=5,d=3,c=2, b=2,a=1
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 618;
								}
							}
							if (a == 2) 
							{ // f=5,d=3,c=2, b=2,a=2
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 621;
								}
							}
						}
					}
		
					if (c == 3) 
					{ // f=5,d=3,c=3
						// 5,1,3,3,2,1,1,1 totals 17 and returns 650.
						if (*(s + 4) == 2 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
						{
							return 650;
						}
					}
				}
				// 5,1,4,1,3,1,1,1 totals 17 and returns 776.
				if (d == 4 && *(s + 3) == 1 && *(s + 4) == 3 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
				{
					return 776;
				}
			}
		
			// e = 2 under f = 5.
			if (e == 2) 
			{ // f=5,e=2
				d = *(s + 2);
				if (d == 1) 
				{ // f=5,e=2,d=1
					c = *(s + 3);
					if (c == 1) 
					{ // f=5,e=2,d=1,c=1
						b = *(s + 4);
						// f..b = 10 and s[6] = 2, so a + s[7] = 5. a = 1..4 return 211, 214, 217
						// and 219.
						if (b == 1) 
						{ // f=5,e=2,d=1,c=1, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // f=5,e=2,d=1,c=1, b=1,a=1
								if (*(s + 6) == 2 && *(s + 7) == 4)
								{
									return 211;
								}
							}
							if (a == 2) 
							{ // f=5,e=2,d=1,c=1, b=1,a=2
								if (*(s + 6) == 2 && *(s + 7) == 3)
								{
									return 214;
								}
							}
							if (a == 3) 
							{ // f=5,e=2,d=1,c=1, b=1,a=3
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 217;
								}
							}
							if (a == 4) 
							{ // f=5,e=2,d=1,c=1, b=1,a=4
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 219;
								}
							}
						}
						// f..b = 11 and s[6] = 3, so a + s[7] = 3. a = 1 gives 224 and a = 2 gives
						// 227.
						if (b == 2) 
						{ // f=5,e=2,d=1,c=1, b=2
							a = *(s + 5);
							if (a == 1) 
							{ // f=5,e=2,d=1,c=1, b=2,a=1
								if (*(s + 6) == 3 && *(s + 7) == 2)
								{
									return 224;
								}
							}
							if (a == 2) 
							{ // f=5,e=2,d=1,c=1, b=2,a=2
								if (*(s + 6) == 3 && *(s + 7) == 1)
								{
									return 227;
								}
							}
						}
					}
		
					// c = 2: for b = 1, f..b = 11 and s[6] = 2, so a + s[7] = 4. Only a = 1 (277)
					// and a = 3 (284) are tested.
					if (c == 2) 
					{ // f=5,e=2,d=1,c=2
						b = *(s + 4);
						if (b == 1) 
						{ // f=5,e=2,d=1,c=2, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // f=5,e=2,d=1,c=2, b=1,a=1
								if (*(s + 6) == 2 && *(s + 7) == 3)
								{
									return 277;
								}
							}
							if (a == 3) 
							{ // f=5,e=2,d=1,c=2, b=1,a=3
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 284;
								}
							}
						}
						// 5,2,1,2,2,1,3,1 totals 17 and returns 292.
						if (b == 2 && *(s + 5) == 1 && *(s + 6) == 3 && *(s + 7) == 1)
						{
							return 292;
						}
					}
		
					// Only b = 1 continues. f..b = 12 and s[6] = 2, so a + s[7] = 3, giving 349
					// and 352.
					if (c == 3) 
					{ // f=5,e=2,d=1,c=3
						if (*(s + 4) == 1) 
						{ // f=5,e=2,d=1,c=3, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // f=5,e=2,d=1,c=3, b=1,a=1
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 349;
								}
							}
							if (a == 2) 
							{ // f=5,e=2,d=1,c=3, b=1,a=2
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 352;
								}
							}
						}
					}
		
					// 5,2,1,4,1,1,2,1 totals 17 and returns 399.
					if (c == 4 && *(s + 4) == 1 && *(s + 5) == 1 && *(s + 6) == 2 && *(s + 7) == 1)
					{
						return 399;
					}
				}
				// d = 2 under f = 5, e = 2.
				if (d == 2) 
				{ // f=5,e=2,d=2
					c = *(s + 3);
					if (c == 1) 
					{ // f=5,e=2,d=2,c=1
						b = *(s + 4);
						// f..b = 11 and s[6] = 1, so a + s[7] = 5. a = 1..4 return 495, 498, 501
						// and 503.
						if (b == 1) 
						{ // f=5,e=2,d=2,c=1, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // f=5,e=2,d=2,c=1, b=1,a=1
								if (*(s + 6) == 1 && *(s + 7) == 4)
								{
									return 495;
								}
							}
							if (a == 2) 
							{ // f=5,e=2,d=2,c=1, b=1,a=2
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 498;
								}
							}
							if (a == 3) 
							{ // f=5,e=2,d=2,c=1, b=1,a=3
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 501;
								}
							}
							if (a == 4) 
							{ // f=5,e=2,d=2,c=1, b=1,a=4
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 503;
								}
							}
						}
						// 5,2,2,1,2,2,2,1 totals 17 and returns 510.
						if (b == 2 && *(s + 5) == 2 && *(s + 6) == 2 && *(s + 7) == 1)
						{
							return 510;
						}
					}
		
					// c = 2: for b = 1, f..b = 12 and s[6] = 1, so a + s[7] = 4. Only a = 1 (557)
					// and a = 3 (565) are tested.
					if (c == 2) 
					{ // f=5,e=2,d=2,c=2
						b = *(s + 4);
						if (b == 1) 
						{ // f=5,e=2,d=2,c=2, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // f=5,e=2,d=2,c=2, b=1,a=1
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 557;
								}
							}
							if (a == 3) 
							{ // f=5,e=2,d=2,c=2, b=1,a=3
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 565;
								}
							}
						}
					}
		
					// Only b = 1 continues. f..b = 13 and s[6] = 1, so a + s[7] = 3, giving 616
					// and 619.
					if (c == 3) 
					{ // f=5,e=2,d=2,c=3
						if (*(s + 4) == 1) 
						{ // f=5,e=2,d=2,c=3, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // f=5,e=2,d=2,c=3, b=1,a=1
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 616;
								}
							}
							if (a == 2) 
							{ // f=5,e=2,d=2,c=3, b=1,a=2
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 619;
								}
							}
						}
					}
		
					// 5,2,2,4,1,1,1,1 totals 17 and returns 649.
					if (c == 4 && *(s + 4) == 1 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
					{
						return 649;
					}
				}
				// d = 3. For c = 1, only b = 2: f..b = 13 and s[6] = 1, so a + s[7] = 3 (734,
				// 737).
				if (d == 3) 
				{ // f=5,e=2,d=3
					c = *(s + 3);
					if (c == 1) 
					{ // f=5,e=2,d=3,c=1
						if (*(s + 4) == 2) 
						{ // f=5,e=2,d=3,c=1, b=2
							a = *(s + 5);
							if (a == 1) 
							{ // f=5,e=2,d=3,c=1, b=2,a=1
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 734;
								}
							}
							if (a == 2) 
							{ // f=5,e=2,d=3,c=1, b=2,a=2
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 737;
								}
							}
						}
					}
					// 5,2,3,2,2,1,1,1 totals 17 and returns 775.
					if (c == 2 && *(s + 4) == 2 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
					{
						return 775;
					}
				}
			}
		
			// e = 3 under f = 5.
			if (e == 3) 
			{ // f=5,e=3
				d = *(s + 2);
				if (d == 1) 
				{ // f=5,e=3,d=1
					c = *(s + 3);
					if (c == 1) 
					{ // f=5,e=3,d=1,c=1
						b = *(s + 4);
						// f..b = 11 and s[6] = 2, so a + s[7] = 4. a = 1..3 return 455, 458 and
						// 460.
						if (b == 1) 
						{ // f=5,e=3,d=1,c=1, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // f=5,e=3,d=1,c=1, b=1,a=1
								if (*(s + 6) == 2 && *(s + 7) == 3)
								{
									return 455;
								}
							}
							if (a == 2) 
							{ // f=5,e=3,d=1,c=1, b=1,a=2
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 458;
								}
							}
							if (a == 3) 
							{ // f=5,e=3,d=1,c=1, b=1,a=3
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 460;
								}
							}
						}
						// 5,3,1,1,2,1,3,1 totals 17 and returns 465.
						if (b == 2 && *(s + 5) == 1 && *(s + 6) == 3 && *(s + 7) == 1)
						{
							return 465;
						}
					}
		
					// c = 2: for b = 1, f..b = 12 and s[6] = 2, so a + s[7] = 3, giving 505 and
					// 508.
					if (c == 2) 
					{ // f=5,e=3,d=1,c=2
						b = *(s + 4);
						if (b == 1) 
						{ // f=5,e=3,d=1,c=2, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // f=5,e=3,d=1,c=2, b=1,a=1
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 505;
								}
							}
							if (a == 2) 
							{ // f=5,e=3,d=1,c=2, b=1,a=2
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 508;
								}
							}
						}
					}
		
					if (c == 3) 
					{ // f=5,e=3,d=1,c=3
						// 5,3,1,3,1,1,2,1 totals 17 and returns 569.
						if (*(s + 4) == 1 && *(s + 5) == 1 && *(s + 6) == 2 && *(s + 7) == 1)
						{
							return 569;
						}
					}
				}
				// d = 2. For c = 1, only b = 1: f..b = 12 and s[6] = 1, so a + s[7] = 4 (690, 693,
				// 695).
				if (d == 2) 
				{ // f=5,e=3,d=2
					c = *(s + 3);
					if (c == 1) 
					{ // f=5,e=3,d=2,c=1
						if (*(s + 4) == 1) 
						{ // f=5,e=3,d=2,c=1, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // f=5,e=3,d=2,c=1, b=1,a=1
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 690;
								}
							}
							if (a == 2) 
							{ // f=5,e=3,d=2,c=1, b=1,a=2
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 693;
								}
							}
							if (a == 3) 
							{ // f=5,e=3,d=2,c=1, b=1,a=3
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 695;
								}
							}
						}
					}
		
					// Only b = 1 continues. f..b = 13 and s[6] = 1, so a + s[7] = 3, giving 732
					// and 735.
					if (c == 2) 
					{ // f=5,e=3,d=2,c=2
						if (*(s + 4) == 1) 
						{ // f=5,e=3,d=2,c=2, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // f=5,e=3,d=2,c=2, b=1,a=1
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 732;
								}
							}
							if (a == 2) 
							{ // f=5,e=3,d=2,c=2, b=1,a=2
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 735;
								}
							}
						}
					}
		
					if (c == 3) 
					{ // f=5,e=3,d=2,c=3
						// 5,3,2,3,1,1,1,1 totals 17 and returns 774.
						if (*(s + 4) == 1 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
						{
							return 774;
						}
					}
				}
				// 5,3,3,1,2,1,1,1 totals 17 and returns 840.
				if (d == 3 && *(s + 3) == 1 && *(s + 4) == 2 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
				{
					return 840;
				}
			}
		
			// e = 4 under f = 5. For c = 1, b = 1: f..b = 12 and s[6] = 2, so a + s[7] = 3 (665,
			// 667).
			if (e == 4) 
			{ // f=5,e=4
				d = *(s + 2);
				if (d == 1) 
				{ // f=5,e=4,d=1
					c = *(s + 3);
					if (c == 1) 
					{ // f=5,e=4,d=1,c=1
						if (*(s + 4) == 1) 
						{ // f=5,e=4,d=1,c=1, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // f=5,e=4,d=1,c=1, b=1,a=1
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 665;
								}
							}
							if (a == 2) 
							{ // f=5,e=4,d=1,c=1, b=1,a=2
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 667;
								}
							}
						}
					}
					// 5,4,1,2,1,1,2,1 totals 17 and returns 697.
					if (c == 2 && *(s + 4) == 1 && *(s + 5) == 1 && *(s + 6) == 2 && *(s + 7) == 1)
					{
						return 697;
					}
				}
		
				// d = 2. For c = 1, b = 1: f..b = 13 and s[6] = 1, so a + s[7] = 3 (817, 819).
				if (d == 2) 
				{ // f=5, e=4, d=2,
					c = *(s + 3);
					if (c == 1) 
					{ // f=5,e=4,d=2,c=1
						b = *(s + 4);
						if (b == 1) 
						{ // f=5,e=4,d=2,c=1, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // f=5,e=4,d=2,c=1, b=1,a=1
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 817;
								}
							}
							if (a == 2) 
							{ // f=5,e=4,d=2,c=1, b=1,a=2
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 819;
								}
							}
						}
					}
		
					if (c == 2) 
					{ // f=5,e=4,d=2,c=2
						// 5,4,2,2,1,1,1,1 totals 17 and returns 839. This is the last pattern of
						// the f = 5 block.
						if (*(s + 4) == 1 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
						{
							return 839;
						}
					}
				}
			}
		}
		// f = 6 block. Only 11 units remain for seven widths, so each subtree holds few patterns.
		// In the d = 1 subtree s[6] = b + 2.
		if (f == 6) 
		{ // f=6
			e = *(s + 1);
			if (e == 1) 
			{ // f=6 e=1
				d = *(s + 2);
				if (d == 1) 
				{ // f=6,e=1,d=1
					c = *(s + 3);
					if (c == 1) 
					{ // f=6,e=1,d=1,c=1
						b = *(s + 4);
						// f..b = 10 and s[6] = 3, so a + s[7] = 4. a = 1..3 return 1, 4 and 7.
						if (b == 1) 
						{ // f=6,e=1,d=1,c=1, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // f=6,e=1,d=1,c=1, b=1,a=1
								if (*(s + 6) == 3 && *(s + 7) == 3)
								{
									return 1;
								}
							}
							if (a == 2) 
							{ // f=6,e=1,d=1,c=1, b=1,a=2
								if (*(s + 6) == 3 && *(s + 7) == 2)
								{
									return 4;
								}
							}
							if (a == 3) 
							{ // f=6,e=1,d=1,c=1, b=1,a=3
								if (*(s + 6) == 3 && *(s + 7) == 1)
								{
									return 7;
								}
							}
						}
						// 6,1,1,1,2,1,4,1 totals 17 and returns 15.
						if (b == 2 && *(s + 5) == 1 && *(s + 6) == 4 && *(s + 7) == 1)
						{
							return 15;
						}
					}
		
					// Only b = 1 continues. f..b = 11 and s[6] = 3, so a + s[7] = 3, giving 68 and
					// 71.
					if (c == 2) 
					{ // f=6,e=1,d=1,c=2
						if (*(s + 4) == 1) 
						{ // f=6,e=1,d=1,c=2, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // f=6,e=1,d=1,c=2, b=1,a=1
								if (*(s + 6) == 3 && *(s + 7) == 2)
								{
									return 68;
								}
							}
							if (a == 2) 
							{ // f=6,e=1,d=1,c=2, b=1,a=2
								if (*(s + 6) == 3 && *(s + 7) == 1)
								{
									return 71;
								}
							}
						}
					}
		
					if (c == 3) 
					{ // f=6,e=1,d=1,c=3
						// 6,1,1,3,1,1,3,1 totals 17 and returns 123.
						if (*(s + 4) == 1 && *(s + 5) == 1 && *(s + 6) == 3 && *(s + 7) == 1)
						{
							return 123;
						}
					}
				}
				// d = 2 under f = 6, e = 1. For b = 1, s[6] = 2.
				if (d == 2) 
				{ // f=6,e=1,d=2
					c = *(s + 3);
					if (c == 1) 
					{ // f=6,e=1,d=2,c=1
						b = *(s + 4);
						// f..b = 11 and s[6] = 2, so a + s[7] = 4. a = 1..3 return 266, 269 and
						// 272.
						if (b == 1) 
						{ // f=6,e=1,d=2,c=1, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // f=6,e=1,d=2,c=1, b=1,a=1
								if (*(s + 6) == 2 && *(s + 7) == 3)
								{
									return 266;
								}
							}
							if (a == 2) 
							{ // f=6,e=1,d=2,c=1, b=1,a=2
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 269;
								}
							}
							if (a == 3) 
							{ // f=6,e=1,d=2,c=1, b=1,a=3
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 272;
								}
							}
						}
						// 6,1,2,1,2,1,3,1 totals 17 and returns 281.
						if (b == 2 && *(s + 5) == 1 && *(s + 6) == 3 && *(s + 7) == 1)
						{
							return 281;
						}
					}
		
					// Only b = 1 continues. f..b = 12 and s[6] = 2, so a + s[7] = 3, giving 340
					// and 343.
					if (c == 2) 
					{ // f=6,e=1,d=2,c=2
						if (*(s + 4) == 1) 
						{ // f=6,e=1,d=2,c=2, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // f=6,e=1,d=2,c=2, b=1,a=1
								if (*(s + 6) == 2 && *(s + 7) == 2)
								{
									return 340;
								}
							}
							if (a == 2) 
							{ // f=6,e=1,d=2,c=2, b=1,a=2
								if (*(s + 6) == 2 && *(s + 7) == 1)
								{
									return 343;
								}
							}
						}
					}
		
					// 6,1,2,3,1,1,2,1 totals 17 and returns 393.
					if (c == 3 && *(s + 4) == 1 && *(s + 5) == 1 && *(s + 6) == 2 && *(s + 7) == 1)
					{
						return 393;
					}
				}
				// d = 3. For c = 1, b = 1: f..b = 12 and s[6] = 1, so a + s[7] = 4 (548, 551,
				// 554).
				if (d == 3) 
				{ // f=6,e=1,d=3
					c = *(s + 3);
					if (c == 1) 
					{ // f=6,e=1,d=3,c=1
						b = *(s + 4);
						if (b == 1) 
						{ // f=6,e=1,d=3,c=1, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // f=6,e=1,d=3,c=1, b=1,a=1
								if (*(s + 6) == 1 && *(s + 7) == 3)
								{
									return 548;
								}
							}
							if (a == 2) 
							{ // f=6,e=1,d=3,c=1, b=1,a=2
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 551;
								}
							}
							if (a == 3) 
							{ // f=6,e=1,d=3,c=1, b=1,a=3
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 554;
								}
							}
						}
						// 6,1,3,1,2,1,2,1 totals 17 and returns 561.
						if (b == 2 && *(s + 5) == 1 && *(s + 6) == 2 && *(s + 7) == 1)
						{
							return 561;
						}
					}
		
					// Only b = 1 continues. f..b = 13 and s[6] = 1, so a + s[7] = 3, giving 610
					// and 613.
					if (c == 2) 
					{ // f=6,e=1,d=3,c=2
						if (*(s + 4) == 1) 
						{ // f=6,e=1,d=3,c=2, b=1
							a = *(s + 5);
							if (a == 1) 
							{ // f=6,e=1,d=3,c=2, b=1,a=1
								if (*(s + 6) == 1 && *(s + 7) == 2)
								{
									return 610;
								}
							}
							if (a == 2) 
							{ // f=6,e=1,d=3,c=2, b=1,a=2
								if (*(s + 6) == 1 && *(s + 7) == 1)
								{
									return 613;
								}
							}
						}
					}
		
					if (c == 3) 
					{ // f=6,e=1,d=3,c=3
						// 6,1,3,3,1,1,1,1 totals 17 and returns 646.
						if (*(s + 4) == 1 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
						{
							return 646;
						}
					}
				}
				// 6,1,4,1,2,1,1,1 totals 17 and returns 770.
				if (d == 4 && *(s + 3) == 1 && *(s + 4) == 2 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
				{
					return 770;
				}
			}
		
			// e = 2 under f = 6. Here every c = 1 branch requires b = 1, so c and b are tested in
			// one condition.
			if (e == 2) 
			{ // f=6,e=2
				d = *(s + 2);
				if (d == 1) 
				{ // f=6,e=2,d=1
					c = *(s + 3);
					// f..b = 11 and s[6] = 3, so a + s[7] = 3. a = 1 gives 212 and a = 2 gives
					// 215.
					if (c == 1 && *(s + 4) == 1) 
					{ // f=6,e=2,d=1,c=1, b=1
						a = *(s + 5);
						if (a == 1) 
						{ // f=6,e=2,d=1,c=1, b=1,a=1
							if (*(s + 6) == 3 && *(s + 7) == 2)
							{
								return 212;
							}
						}
						if (a == 2) 
						{ // f=6,e=2,d=1,c=1, b=1,a=2
							if (*(s + 6) == 3 && *(s + 7) == 1)
							{
								return 215;
							}
						}
					}
					// 6,2,1,2,1,1,3,1 totals 17 and returns 278.
					if (c == 2 && *(s + 4) == 1 && *(s + 5) == 1 && *(s + 6) == 3 && *(s + 7) == 1)
					{
						return 278;
					}
				}
				if (d == 2) 
				{ // f=6,e=2,d=2
					c = *(s + 3);
					// f..b = 12 and s[6] = 2, so a + s[7] = 3, giving 496 and 499.
					if (c == 1 && *(s + 4) == 1) 
					{ // f=6,e=2,d=2,c=1, b=1
						a = *(s + 5);
						if (a == 1) 
						{ // f=6,e=2,d=2,c=1, b=1,a=1
							if (*(s + 6) == 2 && *(s + 7) == 2)
							{
								return 496;
							}
						}
						if (a == 2) 
						{ // f=6,e=2,d=2,c=1, b=1,a=2
							if (*(s + 6) == 2 && *(s + 7) == 1)
							{
								return 499;
							}
						}
					}
					// This reads *(s + 3) again instead of using c; the value is the same, so the
					// test equals c == 2. 6,2,2,2,1,1,2,1 returns 558.
					if (*(s + 3) == 2 && *(s + 4) == 1 && *(s + 5) == 1 && *(s + 6) == 2 && *(s + 7) == 1)
					{
						return 558;
					}
				}
				if (d == 3) 
				{ // f=6,e=2,d=3
					c = *(s + 3);
					// f..b = 13 and s[6] = 1, so a + s[7] = 3, giving 726 and 729.
					if (c == 1 && *(s + 4) == 1) 
					{ // f=6,e=2,d=3,c=1, b=1
						a = *(s + 5);
						if (a == 1) 
						{ // f=6,e=2,d=3,c=1, b=1,a=1
							if (*(s + 6) == 1 && *(s + 7) == 2)
							{
								return 726;
							}
						}
						if (a == 2) 
						{ // f=6,e=2,d=3,c=1, b=1,a=2
							if (*(s + 6) == 1 && *(s + 7) == 1)
							{
								return 729;
							}
						}
					}
					// 6,2,3,2,1,1,1,1 totals 17 and returns 768.
					if (*(s + 3) == 2 && *(s + 4) == 1 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
					{
						return 768;
					}
				}
			}
		
			// e = 3 under f = 6 has three single patterns. In each one, the last five widths are
			// fixed by d.
			if (e == 3) 
			{ // f=6,e=3
				d = *(s + 2);
				// 6,3,1,1,1,1,3,1 totals 17 and returns 456.
				if (d == 1 && *(s + 3) == 1 && *(s + 4) == 1 && *(s + 5) == 1 && *(s + 6) == 3 && *(s + 7) == 1)
				{
					return 456;
				}
				// 6,3,2,1,1,1,2,1 totals 17 and returns 691.
				if (d == 2 && *(s + 3) == 1 && *(s + 4) == 1 && *(s + 5) == 1 && *(s + 6) == 2 && *(s + 7) == 1)
				{
					return 691;
				}
				// 6,3,3,1,1,1,1,1 totals 17 and returns 836.
				if (d == 3 && *(s + 3) == 1 && *(s + 4) == 1 && *(s + 5) == 1 && *(s + 6) == 1 && *(s + 7) == 1)
				{
					return 836;
				}
			}
		}
		// Reached when no branch returned, whether because a width was out of range, the total was
		// not 17, or the combination is simply absent from the tree. It is the only failure
		// signal; no exception is thrown.
		return -1;
	}
}
