internal partial class Module1
{
    /// <summary>
    /// Walks a hand-unrolled decision tree over the eight widths at s[0] to s[7]. s[0] picks the
    /// outer branch, then s[1], s[2], s[3] and s[4] narrow it, and the last test on each path
    /// compares s[5], s[6] and s[7] together. Every accepted pattern has widths from 1 to 6 that
    /// sum to 17. So 2,1,1,1,1,1,5,5 yields 0, while 2,1,1,1,1,1,5,4 (sum 16) falls through to -1.
    /// The pointer is only read, never written.
    /// </summary>
    internal static unsafe int dxz(int* s)
    {
        // n caches s[5], n2 caches s[4], n3 s[3], n4 s[2] and n5 s[1]. Each is assigned inside the
        // branch that first tests it. Paths that test an element inline, such as s[4] == 1 under
        // s[3] == 6, leave the matching local unassigned, and nothing reads it afterwards.
        int n;
        int n2;
        int n3;
        int n4;
        int n5;
        // -1 marks no match, and at most one assignment can replace it, because every level is a
        // mutually exclusive if/else chain. Callers must test for a negative value rather than for
        // zero: 0 is a real result here, reached by 2,1,1,1,1,1,5,5.
        int result = -1;
        // Reads only s[0] up front. A value outside 1 to 6 (including 0 or a negative) matches
        // none of the six outer branches, so the method returns -1 after reading one element.
        // Every accepted pattern also keeps s[0] - s[2] + s[4] - s[6] equal to 6 or -3, that is 6
        // modulo 9. For 1,1,1,1,1,2,4,6 it is 1 - 1 + 1 - 4 = -3; for 4,4,1,1,4,1,1,1 it is 4 - 1
        // + 4 - 1 = 6.
        int n6 = s[0];
        // With s[0] = 1 the modulo-9 rule gives s[6] = s[4] - s[2] - 5 modulo 9, so s[2] and s[4]
        // leave exactly one legal s[6]. The sum rule then fixes s[5] + s[7]. That is why, inside
        // each innermost group below, s[5] alone selects the entry and the s[6] and s[7]
        // comparisons only confirm the widths.
        if (n6 == 1)
        {
            // s[1] is read only after s[0] has matched. Under s[0] = 1 all six values of s[1] have
            // a branch; s[0] = 6 only has branches for 1 to 3.
            n5 = s[1];
            if (n5 == 1)
            {
                // s[2] does not change how much room is left for s[5] and s[7] alone: it also
                // lowers the forced s[6]. With s[4] = 1, s[2] = 1 forces s[6] = 4 (1 - 1 + 1 - 6 =
                // -5, which is 4 modulo 9), while s[2] = 4 forces s[6] = 1.
                n4 = s[2];
                if (n4 == 1)
                {
                    // s[3] does not enter the modulo-9 rule, so raising it by one only removes one
                    // unit from s[5] + s[7] in every group beneath it.
                    n3 = s[3];
                    if (n3 == 1)
                    {
                        // s[4] enters the modulo-9 rule with a plus sign. Each step up in s[4]
                        // raises the forced s[6] by one as well, so s[5] + s[7] loses two units
                        // per step.
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,1,1,1,1 the forced s[6] is 4, and s[7] = 17 - 5 - 4 - s[5] = 8
                            // - s[5]. s[5] therefore starts at 2, because s[5] = 1 would need s[7]
                            // = 7, wider than any width in the table. The pairs run 2 with 6, 3
                            // with 5, 4 with 4 and 5 with 3.
                            n = s[5];
                            if (n == 2 && s[6] == 4 && s[7] == 6)
                            {
                                // Trace: 1,1,1,1,1,2,4,6 passes five tests of 1, then s[5] = 2,
                                // s[6] = 4, s[7] = 6, and the widths sum to 17, giving 2.
                                result = 2;
                            }
                            else if (n == 3 && s[6] == 4 && s[7] == 5)
                            {
                                result = 5;
                            }
                            else if (n == 4 && s[6] == 4 && s[7] == 4)
                            {
                                result = 8;
                            }
                            else if (n == 5 && s[6] == 4 && s[7] == 3)
                            {
                                result = 10;
                            }
                        }
                        else if (n2 == 2)
                        {
                            // For 1,1,1,1,2 the forced s[6] is 5 (1 - 1 + 2 - 6 = -4), so s[7] = 6
                            // - s[5]. s[5] = 1 to 4 give 12, 15, 18 and 21.
                            n = s[5];
                            if (n == 1 && s[6] == 5 && s[7] == 5)
                            {
                                result = 12;
                            }
                            else if (n == 2 && s[6] == 5 && s[7] == 4)
                            {
                                result = 15;
                            }
                            else if (n == 3 && s[6] == 5 && s[7] == 3)
                            {
                                result = 18;
                            }
                            else if (n == 4 && s[6] == 5 && s[7] == 2)
                            {
                                result = 21;
                            }
                        }
                        else if (n2 == 3)
                        {
                            // For 1,1,1,1,3 the forced s[6] is 6 and s[7] = 4 - s[5], so at most
                            // three entries fit: 24, 27 and 29.
                            n = s[5];
                            if (n == 1 && s[6] == 6 && s[7] == 3)
                            {
                                result = 24;
                            }
                            else if (n == 2 && s[6] == 6 && s[7] == 2)
                            {
                                result = 27;
                            }
                            else if (n == 3 && s[6] == 6 && s[7] == 1)
                            {
                                result = 29;
                            }
                        }
                    }
                    else if (n3 == 2)
                    {
                        // With s[3] = 2 one unit moves out of s[5] + s[7], yet each group here
                        // starts at s[5] = 1 rather than 2 because s[7] stays at most 6.
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,1,1,2,1, s[6] is 4 and s[7] = 7 - s[5]. s[5] = 1 now fits with
                            // s[7] = 6, and s[5] = 1 to 5 map to 48, 51, 54, 56 and 58.
                            n = s[5];
                            if (n == 1 && s[6] == 4 && s[7] == 6)
                            {
                                result = 48;
                            }
                            else if (n == 2 && s[6] == 4 && s[7] == 5)
                            {
                                result = 51;
                            }
                            else if (n == 3 && s[6] == 4 && s[7] == 4)
                            {
                                result = 54;
                            }
                            else if (n == 4 && s[6] == 4 && s[7] == 3)
                            {
                                result = 56;
                            }
                            else if (n == 5 && s[6] == 4 && s[7] == 2)
                            {
                                result = 58;
                            }
                        }
                        else if (n2 == 2)
                        {
                            // For 1,1,1,2,2, s[6] is 5 and s[7] = 5 - s[5], giving 60, 63, 66 and
                            // 67 for s[5] = 1 to 4.
                            n = s[5];
                            if (n == 1 && s[6] == 5 && s[7] == 4)
                            {
                                result = 60;
                            }
                            else if (n == 2 && s[6] == 5 && s[7] == 3)
                            {
                                result = 63;
                            }
                            else if (n == 3 && s[6] == 5 && s[7] == 2)
                            {
                                result = 66;
                            }
                            else if (n == 4 && s[6] == 5 && s[7] == 1)
                            {
                                result = 67;
                            }
                        }
                        else if (n2 == 3)
                        {
                            // For 1,1,1,2,3, s[6] is 6 and s[7] = 3 - s[5], so only s[5] = 1
                            // (giving 70) and s[5] = 2 (giving 72) can fit.
                            n = s[5];
                            if (n == 1 && s[6] == 6 && s[7] == 2)
                            {
                                result = 70;
                            }
                            else if (n == 2 && s[6] == 6 && s[7] == 1)
                            {
                                result = 72;
                            }
                        }
                    }
                    else if (n3 == 3)
                    {
                        // Under 1,1,1,3 the groups shrink from five entries (s[4] = 1) to three
                        // (s[4] = 2) to one (s[4] = 3), because each step in s[4] costs one unit
                        // directly and one more through the higher s[6].
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,1,1,3,1, s[6] is 4 and s[7] = 6 - s[5], so s[5] = 1 to 5 give
                            // 86, 89, 91, 93 and 94.
                            n = s[5];
                            if (n == 1 && s[6] == 4 && s[7] == 5)
                            {
                                result = 86;
                            }
                            else if (n == 2 && s[6] == 4 && s[7] == 4)
                            {
                                result = 89;
                            }
                            else if (n == 3 && s[6] == 4 && s[7] == 3)
                            {
                                result = 91;
                            }
                            else if (n == 4 && s[6] == 4 && s[7] == 2)
                            {
                                result = 93;
                            }
                            else if (n == 5 && s[6] == 4 && s[7] == 1)
                            {
                                result = 94;
                            }
                        }
                        else if (n2 == 2)
                        {
                            // For 1,1,1,3,2, s[6] is 5 and s[7] = 4 - s[5], mapping s[5] = 1, 2, 3
                            // to 96, 99, 100.
                            n = s[5];
                            if (n == 1 && s[6] == 5 && s[7] == 3)
                            {
                                result = 96;
                            }
                            else if (n == 2 && s[6] == 5 && s[7] == 2)
                            {
                                result = 99;
                            }
                            else if (n == 3 && s[6] == 5 && s[7] == 1)
                            {
                                result = 100;
                            }
                        }
                        else if (n2 == 3 && s[5] == 1 && s[6] == 6 && s[7] == 1)
                        {
                            // With s[4] = 3 the forced s[6] is 6, leaving s[5] + s[7] = 2. The
                            // only fit is 1,1,1,3,3,1,6,1, so the group collapses into one
                            // condition giving 102.
                            result = 102;
                        }
                    }
                    else if (n3 == 4)
                    {
                        // Under 1,1,1,4 only s[4] = 1 and 2 have groups. s[4] = 3 would force s[6]
                        // = 6 and leave s[5] + s[7] = 1, too little for two widths of at least 1.
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,1,1,4,1, s[6] is 4 and s[7] = 5 - s[5], so s[5] = 1 to 4 give
                            // 110, 112, 114, 115.
                            n = s[5];
                            if (n == 1 && s[6] == 4 && s[7] == 4)
                            {
                                result = 110;
                            }
                            else if (n == 2 && s[6] == 4 && s[7] == 3)
                            {
                                result = 112;
                            }
                            else if (n == 3 && s[6] == 4 && s[7] == 2)
                            {
                                result = 114;
                            }
                            else if (n == 4 && s[6] == 4 && s[7] == 1)
                            {
                                result = 115;
                            }
                        }
                        else if (n2 == 2)
                        {
                            // For 1,1,1,4,2, s[6] is 5 and s[7] = 3 - s[5], giving 117 and 118.
                            n = s[5];
                            if (n == 1 && s[6] == 5 && s[7] == 2)
                            {
                                result = 117;
                            }
                            else if (n == 2 && s[6] == 5 && s[7] == 1)
                            {
                                result = 118;
                            }
                        }
                    }
                    else if (n3 == 5)
                    {
                        // Under 1,1,1,5 only s[4] = 1 and s[4] = 2 can leave room for s[5] and
                        // s[7].
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,1,1,5,1, s[6] is 4 and s[7] = 4 - s[5], so s[5] = 1, 2, 3 give
                            // 122, 124, 125.
                            n = s[5];
                            if (n == 1 && s[6] == 4 && s[7] == 3)
                            {
                                result = 122;
                            }
                            else if (n == 2 && s[6] == 4 && s[7] == 2)
                            {
                                result = 124;
                            }
                            else if (n == 3 && s[6] == 4 && s[7] == 1)
                            {
                                result = 125;
                            }
                        }
                        else if (n2 == 2 && s[5] == 1 && s[6] == 5 && s[7] == 1)
                        {
                            // For 1,1,1,5,2 the forced s[6] is 5 and s[5] + s[7] = 2, so
                            // 1,1,1,5,2,1,5,1 is the only entry, giving 126.
                            result = 126;
                        }
                    }
                    else if (n3 == 6 && s[4] == 1)
                    {
                        // s[4] is compared inline with 1 here: s[4] = 2 would force s[6] = 5 and
                        // leave s[5] + s[7] = 1. n2 is left unassigned on this path because
                        // nothing reads it.
                        n = s[5];
                        if (n == 1 && s[6] == 4 && s[7] == 2)
                        {
                            // Trace: 1,1,1,6,1,1,4,2 sums to 17 and has 1 - 1 + 1 - 4 = -3, giving
                            // 127; s[5] = 2 with s[7] = 1 gives 128.
                            result = 127;
                        }
                        else if (n == 2 && s[6] == 4 && s[7] == 1)
                        {
                            result = 128;
                        }
                    }
                }
                else if (n4 == 2)
                {
                    // Moving a unit into s[2] lowers the forced s[6] by one: with s[4] = 1 it is
                    // now 3 (1 - 2 + 1 - 6 = -6, which is 3 modulo 9).
                    n3 = s[3];
                    if (n3 == 1)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,1,2,1,1, s[6] is 3 and s[7] = 8 - s[5]. s[5] runs 2 to 6, and
                            // s[7] falls from 6 to 2, giving 170, 173, 176, 178 and 180.
                            n = s[5];
                            if (n == 2 && s[6] == 3 && s[7] == 6)
                            {
                                result = 170;
                            }
                            else if (n == 3 && s[6] == 3 && s[7] == 5)
                            {
                                result = 173;
                            }
                            else if (n == 4 && s[6] == 3 && s[7] == 4)
                            {
                                result = 176;
                            }
                            else if (n == 5 && s[6] == 3 && s[7] == 3)
                            {
                                result = 178;
                            }
                            else if (n == 6 && s[6] == 3 && s[7] == 2)
                            {
                                result = 180;
                            }
                        }
                        else if (n2 == 2)
                        {
                            // For 1,1,2,1,2, s[6] is 4 and s[7] = 6 - s[5], so s[5] = 1 to 5 give
                            // 184 through 194.
                            n = s[5];
                            if (n == 1 && s[6] == 4 && s[7] == 5)
                            {
                                result = 184;
                            }
                            else if (n == 2 && s[6] == 4 && s[7] == 4)
                            {
                                result = 187;
                            }
                            else if (n == 3 && s[6] == 4 && s[7] == 3)
                            {
                                result = 190;
                            }
                            else if (n == 4 && s[6] == 4 && s[7] == 2)
                            {
                                result = 192;
                            }
                            else if (n == 5 && s[6] == 4 && s[7] == 1)
                            {
                                result = 194;
                            }
                        }
                        else if (n2 == 3)
                        {
                            // For 1,1,2,1,3, s[6] is 5 and s[7] = 4 - s[5], so s[5] = 1, 2, 3 give
                            // 200, 203, 205.
                            n = s[5];
                            if (n == 1 && s[6] == 5 && s[7] == 3)
                            {
                                result = 200;
                            }
                            else if (n == 2 && s[6] == 5 && s[7] == 2)
                            {
                                result = 203;
                            }
                            else if (n == 3 && s[6] == 5 && s[7] == 1)
                            {
                                result = 205;
                            }
                        }
                        else if (n2 == 4 && s[5] == 1 && s[6] == 6 && s[7] == 1)
                        {
                            // With s[4] = 4 the forced s[6] is 6 and only s[5] = s[7] = 1 fits the
                            // sum, so 1,1,2,1,4,1,6,1 is the lone entry, giving 210.
                            result = 210;
                        }
                    }
                    else if (n3 == 2)
                    {
                        // Under 1,1,2,2 the s[4] = 1 group is the largest in this subtree, with
                        // six entries.
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,1,2,2,1, s[6] is 3 and s[7] = 7 - s[5]. All six s[5] values
                            // fit, with s[7] from 6 down to 1, giving 222, 225, 228, 230, 232 and
                            // 233.
                            n = s[5];
                            if (n == 1 && s[6] == 3 && s[7] == 6)
                            {
                                result = 222;
                            }
                            else if (n == 2 && s[6] == 3 && s[7] == 5)
                            {
                                result = 225;
                            }
                            else if (n == 3 && s[6] == 3 && s[7] == 4)
                            {
                                result = 228;
                            }
                            else if (n == 4 && s[6] == 3 && s[7] == 3)
                            {
                                result = 230;
                            }
                            else if (n == 5 && s[6] == 3 && s[7] == 2)
                            {
                                result = 232;
                            }
                            else if (n == 6 && s[6] == 3 && s[7] == 1)
                            {
                                result = 233;
                            }
                        }
                        else if (n2 == 2)
                        {
                            // For 1,1,2,2,2, s[6] is 4 and s[7] = 5 - s[5], so s[5] = 1 to 4 give
                            // 236, 239, 241, 243.
                            n = s[5];
                            if (n == 1 && s[6] == 4 && s[7] == 4)
                            {
                                result = 236;
                            }
                            else if (n == 2 && s[6] == 4 && s[7] == 3)
                            {
                                result = 239;
                            }
                            else if (n == 3 && s[6] == 4 && s[7] == 2)
                            {
                                result = 241;
                            }
                            else if (n == 4 && s[6] == 4 && s[7] == 1)
                            {
                                result = 243;
                            }
                        }
                        else if (n2 == 3)
                        {
                            // For 1,1,2,2,3, s[6] is 5 and s[7] = 3 - s[5], giving 247 and 249.
                            n = s[5];
                            if (n == 1 && s[6] == 5 && s[7] == 2)
                            {
                                result = 247;
                            }
                            else if (n == 2 && s[6] == 5 && s[7] == 1)
                            {
                                result = 249;
                            }
                        }
                    }
                    else if (n3 == 3)
                    {
                        // Under 1,1,2,3 the pattern of 1,1,1,3 repeats with s[6] one lower: groups
                        // of five, three and one entries for s[4] = 1, 2, 3.
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,1,2,3,1, s[6] is 3 and s[7] = 6 - s[5], so s[5] = 1 to 5 give
                            // 257 through 265.
                            n = s[5];
                            if (n == 1 && s[6] == 3 && s[7] == 5)
                            {
                                result = 257;
                            }
                            else if (n == 2 && s[6] == 3 && s[7] == 4)
                            {
                                result = 260;
                            }
                            else if (n == 3 && s[6] == 3 && s[7] == 3)
                            {
                                result = 262;
                            }
                            else if (n == 4 && s[6] == 3 && s[7] == 2)
                            {
                                result = 264;
                            }
                            else if (n == 5 && s[6] == 3 && s[7] == 1)
                            {
                                result = 265;
                            }
                        }
                        else if (n2 == 2)
                        {
                            // For 1,1,2,3,2, s[6] is 4 and s[7] = 4 - s[5], giving 268, 270, 272.
                            n = s[5];
                            if (n == 1 && s[6] == 4 && s[7] == 3)
                            {
                                result = 268;
                            }
                            else if (n == 2 && s[6] == 4 && s[7] == 2)
                            {
                                result = 270;
                            }
                            else if (n == 3 && s[6] == 4 && s[7] == 1)
                            {
                                result = 272;
                            }
                        }
                        else if (n2 == 3 && s[5] == 1 && s[6] == 5 && s[7] == 1)
                        {
                            // s[4] = 3 forces s[6] = 5 and leaves s[5] + s[7] = 2, so only
                            // 1,1,2,3,3,1,5,1 fits, giving 274.
                            result = 274;
                        }
                    }
                    else if (n3 == 4)
                    {
                        // Under 1,1,2,4, s[4] = 3 would leave s[5] + s[7] = 1, so only s[4] = 1
                        // and 2 have groups.
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,1,2,4,1, s[6] is 3 and s[7] = 5 - s[5], so s[5] = 1 to 4 give
                            // 275, 277, 279, 280.
                            n = s[5];
                            if (n == 1 && s[6] == 3 && s[7] == 4)
                            {
                                result = 275;
                            }
                            else if (n == 2 && s[6] == 3 && s[7] == 3)
                            {
                                result = 277;
                            }
                            else if (n == 3 && s[6] == 3 && s[7] == 2)
                            {
                                result = 279;
                            }
                            else if (n == 4 && s[6] == 3 && s[7] == 1)
                            {
                                result = 280;
                            }
                        }
                        else if (n2 == 2)
                        {
                            // For 1,1,2,4,2, s[6] is 4 and s[7] = 3 - s[5], giving 282 and 284.
                            n = s[5];
                            if (n == 1 && s[6] == 4 && s[7] == 2)
                            {
                                result = 282;
                            }
                            else if (n == 2 && s[6] == 4 && s[7] == 1)
                            {
                                result = 284;
                            }
                        }
                    }
                    else if (n3 == 5)
                    {
                        // Under 1,1,2,5 the sum leaves room only for s[4] = 1 (three entries) and
                        // s[4] = 2 (one entry).
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,1,2,5,1, s[6] is 3 and s[7] = 4 - s[5], so s[5] = 1, 2, 3 give
                            // 285, 287, 288.
                            n = s[5];
                            if (n == 1 && s[6] == 3 && s[7] == 3)
                            {
                                result = 285;
                            }
                            else if (n == 2 && s[6] == 3 && s[7] == 2)
                            {
                                result = 287;
                            }
                            else if (n == 3 && s[6] == 3 && s[7] == 1)
                            {
                                result = 288;
                            }
                        }
                        else if (n2 == 2 && s[5] == 1 && s[6] == 4 && s[7] == 1)
                        {
                            // For 1,1,2,5,2, s[6] is 4 and s[5] + s[7] = 2, so 1,1,2,5,2,1,4,1
                            // alone fits, giving 290.
                            result = 290;
                        }
                    }
                    else if (n3 == 6 && s[4] == 1)
                    {
                        // With s[3] = 6 only s[4] = 1 fits. Then s[6] is 3 and s[7] = 3 - s[5], so
                        // s[5] = 1 gives 291 and s[5] = 2 gives 292.
                        n = s[5];
                        if (n == 1 && s[6] == 3 && s[7] == 2)
                        {
                            result = 291;
                        }
                        else if (n == 2 && s[6] == 3 && s[7] == 1)
                        {
                            result = 292;
                        }
                    }
                }
                else if (n4 == 3)
                {
                    // With s[2] = 3 and s[4] = 1 the forced s[6] drops to 2 (1 - 3 + 1 - 6 = -7,
                    // which is 2 modulo 9).
                    n3 = s[3];
                    if (n3 == 1)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,1,3,1,1, s[6] is 2 and s[7] = 8 - s[5], so s[5] runs 2 to 6
                            // and gives 355, 358, 361, 363, 365.
                            n = s[5];
                            if (n == 2 && s[6] == 2 && s[7] == 6)
                            {
                                result = 355;
                            }
                            else if (n == 3 && s[6] == 2 && s[7] == 5)
                            {
                                result = 358;
                            }
                            else if (n == 4 && s[6] == 2 && s[7] == 4)
                            {
                                result = 361;
                            }
                            else if (n == 5 && s[6] == 2 && s[7] == 3)
                            {
                                result = 363;
                            }
                            else if (n == 6 && s[6] == 2 && s[7] == 2)
                            {
                                result = 365;
                            }
                        }
                        else if (n2 == 2)
                        {
                            // For 1,1,3,1,2, s[6] is 3 and s[7] = 6 - s[5], so s[5] = 1 to 5 give
                            // 369 through 379.
                            n = s[5];
                            if (n == 1 && s[6] == 3 && s[7] == 5)
                            {
                                result = 369;
                            }
                            else if (n == 2 && s[6] == 3 && s[7] == 4)
                            {
                                result = 372;
                            }
                            else if (n == 3 && s[6] == 3 && s[7] == 3)
                            {
                                result = 375;
                            }
                            else if (n == 4 && s[6] == 3 && s[7] == 2)
                            {
                                result = 377;
                            }
                            else if (n == 5 && s[6] == 3 && s[7] == 1)
                            {
                                result = 379;
                            }
                        }
                        else if (n2 == 3)
                        {
                            // For 1,1,3,1,3, s[6] is 4 and s[7] = 4 - s[5], giving 384, 387, 389.
                            n = s[5];
                            if (n == 1 && s[6] == 4 && s[7] == 3)
                            {
                                result = 384;
                            }
                            else if (n == 2 && s[6] == 4 && s[7] == 2)
                            {
                                result = 387;
                            }
                            else if (n == 3 && s[6] == 4 && s[7] == 1)
                            {
                                result = 389;
                            }
                        }
                        else if (n2 == 4 && s[5] == 1 && s[6] == 5 && s[7] == 1)
                        {
                            // s[4] = 4 forces s[6] = 5 and leaves s[5] + s[7] = 2, so
                            // 1,1,3,1,4,1,5,1 is the lone entry, giving 392.
                            result = 392;
                        }
                    }
                    else if (n3 == 2)
                    {
                        // Under 1,1,3,2 the s[4] = 1 group again holds all six s[5] values.
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,1,3,2,1, s[6] is 2 and s[7] = 7 - s[5], so s[5] = 1 to 6 give
                            // 393, 396, 399, 401, 403, 404.
                            n = s[5];
                            if (n == 1 && s[6] == 2 && s[7] == 6)
                            {
                                result = 393;
                            }
                            else if (n == 2 && s[6] == 2 && s[7] == 5)
                            {
                                result = 396;
                            }
                            else if (n == 3 && s[6] == 2 && s[7] == 4)
                            {
                                result = 399;
                            }
                            else if (n == 4 && s[6] == 2 && s[7] == 3)
                            {
                                result = 401;
                            }
                            else if (n == 5 && s[6] == 2 && s[7] == 2)
                            {
                                result = 403;
                            }
                            else if (n == 6 && s[6] == 2 && s[7] == 1)
                            {
                                result = 404;
                            }
                        }
                        else if (n2 == 2)
                        {
                            // For 1,1,3,2,2, s[6] is 3 and s[7] = 5 - s[5], giving 407, 410, 412,
                            // 414.
                            n = s[5];
                            if (n == 1 && s[6] == 3 && s[7] == 4)
                            {
                                result = 407;
                            }
                            else if (n == 2 && s[6] == 3 && s[7] == 3)
                            {
                                result = 410;
                            }
                            else if (n == 3 && s[6] == 3 && s[7] == 2)
                            {
                                result = 412;
                            }
                            else if (n == 4 && s[6] == 3 && s[7] == 1)
                            {
                                result = 414;
                            }
                        }
                        else if (n2 == 3)
                        {
                            // For 1,1,3,2,3, s[6] is 4 and s[7] = 3 - s[5], giving 418 and 420.
                            n = s[5];
                            if (n == 1 && s[6] == 4 && s[7] == 2)
                            {
                                result = 418;
                            }
                            else if (n == 2 && s[6] == 4 && s[7] == 1)
                            {
                                result = 420;
                            }
                        }
                    }
                    else if (n3 == 3)
                    {
                        // Under 1,1,3,3 the groups for s[4] = 1, 2, 3 hold five, three and one
                        // entries.
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,1,3,3,1, s[6] is 2 and s[7] = 6 - s[5], so s[5] = 1 to 5 give
                            // 421 through 429.
                            n = s[5];
                            if (n == 1 && s[6] == 2 && s[7] == 5)
                            {
                                result = 421;
                            }
                            else if (n == 2 && s[6] == 2 && s[7] == 4)
                            {
                                result = 424;
                            }
                            else if (n == 3 && s[6] == 2 && s[7] == 3)
                            {
                                result = 426;
                            }
                            else if (n == 4 && s[6] == 2 && s[7] == 2)
                            {
                                result = 428;
                            }
                            else if (n == 5 && s[6] == 2 && s[7] == 1)
                            {
                                result = 429;
                            }
                        }
                        else if (n2 == 2)
                        {
                            // For 1,1,3,3,2, s[6] is 3 and s[7] = 4 - s[5], giving 432, 434, 436.
                            n = s[5];
                            if (n == 1 && s[6] == 3 && s[7] == 3)
                            {
                                result = 432;
                            }
                            else if (n == 2 && s[6] == 3 && s[7] == 2)
                            {
                                result = 434;
                            }
                            else if (n == 3 && s[6] == 3 && s[7] == 1)
                            {
                                result = 436;
                            }
                        }
                        else if (n2 == 3 && s[5] == 1 && s[6] == 4 && s[7] == 1)
                        {
                            // s[4] = 3 forces s[6] = 4 and leaves s[5] + s[7] = 2, so only
                            // 1,1,3,3,3,1,4,1 fits, giving 439.
                            result = 439;
                        }
                    }
                    else if (n3 == 4)
                    {
                        // Under 1,1,3,4 the room left admits only s[4] = 1 and s[4] = 2.
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,1,3,4,1, s[6] is 2 and s[7] = 5 - s[5], so s[5] = 1 to 4 give
                            // 440, 442, 444, 445.
                            n = s[5];
                            if (n == 1 && s[6] == 2 && s[7] == 4)
                            {
                                result = 440;
                            }
                            else if (n == 2 && s[6] == 2 && s[7] == 3)
                            {
                                result = 442;
                            }
                            else if (n == 3 && s[6] == 2 && s[7] == 2)
                            {
                                result = 444;
                            }
                            else if (n == 4 && s[6] == 2 && s[7] == 1)
                            {
                                result = 445;
                            }
                        }
                        else if (n2 == 2)
                        {
                            // For 1,1,3,4,2, s[6] is 3 and s[7] = 3 - s[5], giving 447 and 449.
                            n = s[5];
                            if (n == 1 && s[6] == 3 && s[7] == 2)
                            {
                                result = 447;
                            }
                            else if (n == 2 && s[6] == 3 && s[7] == 1)
                            {
                                result = 449;
                            }
                        }
                    }
                    else if (n3 == 5)
                    {
                        // Under 1,1,3,5, s[4] = 1 leaves three s[5] choices and s[4] = 2 leaves
                        // one.
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,1,3,5,1, s[6] is 2 and s[7] = 4 - s[5], giving 450, 452, 453.
                            n = s[5];
                            if (n == 1 && s[6] == 2 && s[7] == 3)
                            {
                                result = 450;
                            }
                            else if (n == 2 && s[6] == 2 && s[7] == 2)
                            {
                                result = 452;
                            }
                            else if (n == 3 && s[6] == 2 && s[7] == 1)
                            {
                                result = 453;
                            }
                        }
                        else if (n2 == 2 && s[5] == 1 && s[6] == 3 && s[7] == 1)
                        {
                            // For 1,1,3,5,2, s[6] is 3 and s[5] + s[7] = 2, so 1,1,3,5,2,1,3,1
                            // alone fits, giving 455.
                            result = 455;
                        }
                    }
                    else if (n3 == 6 && s[4] == 1)
                    {
                        // Under 1,1,3,6,1, s[6] is 2 and s[7] = 3 - s[5], so s[5] = 1 gives 456
                        // and s[5] = 2 gives 457.
                        n = s[5];
                        if (n == 1 && s[6] == 2 && s[7] == 2)
                        {
                            result = 456;
                        }
                        else if (n == 2 && s[6] == 2 && s[7] == 1)
                        {
                            result = 457;
                        }
                    }
                }
                else if (n4 == 4)
                {
                    // With s[2] = 4 and s[4] = 1 the forced s[6] reaches its minimum of 1 (1 - 4 +
                    // 1 - 6 = -8, which is 1 modulo 9).
                    n3 = s[3];
                    if (n3 == 1)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,1,4,1,1, s[6] is 1 and s[7] = 8 - s[5], so s[5] = 2 to 6 give
                            // 519, 522, 525, 527, 529.
                            n = s[5];
                            if (n == 2 && s[6] == 1 && s[7] == 6)
                            {
                                result = 519;
                            }
                            else if (n == 3 && s[6] == 1 && s[7] == 5)
                            {
                                result = 522;
                            }
                            else if (n == 4 && s[6] == 1 && s[7] == 4)
                            {
                                result = 525;
                            }
                            else if (n == 5 && s[6] == 1 && s[7] == 3)
                            {
                                result = 527;
                            }
                            else if (n == 6 && s[6] == 1 && s[7] == 2)
                            {
                                result = 529;
                            }
                        }
                        else if (n2 == 2)
                        {
                            // For 1,1,4,1,2, s[6] is 2 and s[7] = 6 - s[5], so s[5] = 1 to 5 give
                            // 533 through 543.
                            n = s[5];
                            if (n == 1 && s[6] == 2 && s[7] == 5)
                            {
                                result = 533;
                            }
                            else if (n == 2 && s[6] == 2 && s[7] == 4)
                            {
                                result = 536;
                            }
                            else if (n == 3 && s[6] == 2 && s[7] == 3)
                            {
                                result = 539;
                            }
                            else if (n == 4 && s[6] == 2 && s[7] == 2)
                            {
                                result = 541;
                            }
                            else if (n == 5 && s[6] == 2 && s[7] == 1)
                            {
                                result = 543;
                            }
                        }
                        else if (n2 == 3)
                        {
                            // For 1,1,4,1,3, s[6] is 3 and s[7] = 4 - s[5], giving 548, 551, 553.
                            n = s[5];
                            if (n == 1 && s[6] == 3 && s[7] == 3)
                            {
                                result = 548;
                            }
                            else if (n == 2 && s[6] == 3 && s[7] == 2)
                            {
                                result = 551;
                            }
                            else if (n == 3 && s[6] == 3 && s[7] == 1)
                            {
                                result = 553;
                            }
                        }
                        else if (n2 == 4 && s[5] == 1 && s[6] == 4 && s[7] == 1)
                        {
                            // s[4] = 4 forces s[6] = 4 and leaves s[5] + s[7] = 2, so only
                            // 1,1,4,1,4,1,4,1 fits, giving 557.
                            result = 557;
                        }
                    }
                    else if (n3 == 2)
                    {
                        // Under 1,1,4,2 the s[4] = 1 group holds six entries, since s[6] = 1
                        // leaves s[5] + s[7] = 7.
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,1,4,2,1, s[7] = 7 - s[5] with s[6] = 1, so s[5] = 1 to 6 give
                            // 558, 561, 564, 566, 568, 569.
                            n = s[5];
                            if (n == 1 && s[6] == 1 && s[7] == 6)
                            {
                                result = 558;
                            }
                            else if (n == 2 && s[6] == 1 && s[7] == 5)
                            {
                                result = 561;
                            }
                            else if (n == 3 && s[6] == 1 && s[7] == 4)
                            {
                                result = 564;
                            }
                            else if (n == 4 && s[6] == 1 && s[7] == 3)
                            {
                                result = 566;
                            }
                            else if (n == 5 && s[6] == 1 && s[7] == 2)
                            {
                                result = 568;
                            }
                            else if (n == 6 && s[6] == 1 && s[7] == 1)
                            {
                                result = 569;
                            }
                        }
                        else if (n2 == 2)
                        {
                            // For 1,1,4,2,2, s[6] is 2 and s[7] = 5 - s[5], giving 572, 575, 577,
                            // 579.
                            n = s[5];
                            if (n == 1 && s[6] == 2 && s[7] == 4)
                            {
                                result = 572;
                            }
                            else if (n == 2 && s[6] == 2 && s[7] == 3)
                            {
                                result = 575;
                            }
                            else if (n == 3 && s[6] == 2 && s[7] == 2)
                            {
                                result = 577;
                            }
                            else if (n == 4 && s[6] == 2 && s[7] == 1)
                            {
                                result = 579;
                            }
                        }
                        else if (n2 == 3)
                        {
                            // For 1,1,4,2,3, s[6] is 3 and s[7] = 3 - s[5], giving 583 and 585.
                            n = s[5];
                            if (n == 1 && s[6] == 3 && s[7] == 2)
                            {
                                result = 583;
                            }
                            else if (n == 2 && s[6] == 3 && s[7] == 1)
                            {
                                result = 585;
                            }
                        }
                    }
                    else if (n3 == 3)
                    {
                        // Under 1,1,4,3 the groups for s[4] = 1, 2, 3 hold five, three and one
                        // entries.
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,1,4,3,1, s[6] is 1 and s[7] = 6 - s[5], so s[5] = 1 to 5 give
                            // 586 through 594.
                            n = s[5];
                            if (n == 1 && s[6] == 1 && s[7] == 5)
                            {
                                result = 586;
                            }
                            else if (n == 2 && s[6] == 1 && s[7] == 4)
                            {
                                result = 589;
                            }
                            else if (n == 3 && s[6] == 1 && s[7] == 3)
                            {
                                result = 591;
                            }
                            else if (n == 4 && s[6] == 1 && s[7] == 2)
                            {
                                result = 593;
                            }
                            else if (n == 5 && s[6] == 1 && s[7] == 1)
                            {
                                result = 594;
                            }
                        }
                        else if (n2 == 2)
                        {
                            // For 1,1,4,3,2, s[6] is 2 and s[7] = 4 - s[5], giving 597, 599, 601.
                            n = s[5];
                            if (n == 1 && s[6] == 2 && s[7] == 3)
                            {
                                result = 597;
                            }
                            else if (n == 2 && s[6] == 2 && s[7] == 2)
                            {
                                result = 599;
                            }
                            else if (n == 3 && s[6] == 2 && s[7] == 1)
                            {
                                result = 601;
                            }
                        }
                        else if (n2 == 3 && s[5] == 1 && s[6] == 3 && s[7] == 1)
                        {
                            // s[4] = 3 forces s[6] = 3 and leaves s[5] + s[7] = 2, so
                            // 1,1,4,3,3,1,3,1 is the lone entry, giving 604.
                            result = 604;
                        }
                    }
                    else if (n3 == 4)
                    {
                        // Under 1,1,4,4 only s[4] = 1 and 2 leave room for s[5] and s[7].
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,1,4,4,1, s[6] is 1 and s[7] = 5 - s[5], giving 605, 607, 609,
                            // 610.
                            n = s[5];
                            if (n == 1 && s[6] == 1 && s[7] == 4)
                            {
                                result = 605;
                            }
                            else if (n == 2 && s[6] == 1 && s[7] == 3)
                            {
                                result = 607;
                            }
                            else if (n == 3 && s[6] == 1 && s[7] == 2)
                            {
                                result = 609;
                            }
                            else if (n == 4 && s[6] == 1 && s[7] == 1)
                            {
                                result = 610;
                            }
                        }
                        else if (n2 == 2)
                        {
                            // For 1,1,4,4,2, s[6] is 2 and s[7] = 3 - s[5], giving 612 and 614.
                            n = s[5];
                            if (n == 1 && s[6] == 2 && s[7] == 2)
                            {
                                result = 612;
                            }
                            else if (n == 2 && s[6] == 2 && s[7] == 1)
                            {
                                result = 614;
                            }
                        }
                    }
                    else if (n3 == 5)
                    {
                        // Under 1,1,4,5, s[4] = 1 leaves three entries and s[4] = 2 one.
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,1,4,5,1, s[6] is 1 and s[7] = 4 - s[5], giving 615, 617, 618.
                            n = s[5];
                            if (n == 1 && s[6] == 1 && s[7] == 3)
                            {
                                result = 615;
                            }
                            else if (n == 2 && s[6] == 1 && s[7] == 2)
                            {
                                result = 617;
                            }
                            else if (n == 3 && s[6] == 1 && s[7] == 1)
                            {
                                result = 618;
                            }
                        }
                        else if (n2 == 2 && s[5] == 1 && s[6] == 2 && s[7] == 1)
                        {
                            // For 1,1,4,5,2, s[6] is 2 and s[5] + s[7] = 2, so only
                            // 1,1,4,5,2,1,2,1 fits, giving 620.
                            result = 620;
                        }
                    }
                }
                else if (n4 == 5)
                {
                    // With s[2] = 5 no group has s[4] = 1: 1 - 5 + 1 - 6 = -9 is 0 modulo 9, and
                    // no width from 1 to 6 matches that. Every branch below therefore compares n2
                    // with 2 or more, where s[6] starts at 1.
                    n3 = s[3];
                    if (n3 == 1)
                    {
                        n2 = s[4];
                        if (n2 == 2)
                        {
                            // For 1,1,5,1,2, s[6] is 1 and s[7] = 6 - s[5], so s[5] = 1 to 5 give
                            // 695, 698, 701, 703, 705.
                            n = s[5];
                            if (n == 1 && s[6] == 1 && s[7] == 5)
                            {
                                result = 695;
                            }
                            else if (n == 2 && s[6] == 1 && s[7] == 4)
                            {
                                result = 698;
                            }
                            else if (n == 3 && s[6] == 1 && s[7] == 3)
                            {
                                result = 701;
                            }
                            else if (n == 4 && s[6] == 1 && s[7] == 2)
                            {
                                result = 703;
                            }
                            else if (n == 5 && s[6] == 1 && s[7] == 1)
                            {
                                result = 705;
                            }
                        }
                        else if (n2 == 3)
                        {
                            // For 1,1,5,1,3, s[6] is 2 and s[7] = 4 - s[5], giving 710, 713, 715.
                            n = s[5];
                            if (n == 1 && s[6] == 2 && s[7] == 3)
                            {
                                result = 710;
                            }
                            else if (n == 2 && s[6] == 2 && s[7] == 2)
                            {
                                result = 713;
                            }
                            else if (n == 3 && s[6] == 2 && s[7] == 1)
                            {
                                result = 715;
                            }
                        }
                        else if (n2 == 4 && s[5] == 1 && s[6] == 3 && s[7] == 1)
                        {
                            // s[4] = 4 forces s[6] = 3 and leaves s[5] + s[7] = 2, so
                            // 1,1,5,1,4,1,3,1 alone fits, giving 719.
                            result = 719;
                        }
                    }
                    else if (n3 == 2)
                    {
                        // Under 1,1,5,2 the first group is again s[4] = 2, for the same modulo-9
                        // reason as its parent branch.
                        n2 = s[4];
                        if (n2 == 2)
                        {
                            // For 1,1,5,2,2, s[6] is 1 and s[7] = 5 - s[5], giving 728, 731, 733,
                            // 735.
                            n = s[5];
                            if (n == 1 && s[6] == 1 && s[7] == 4)
                            {
                                result = 728;
                            }
                            else if (n == 2 && s[6] == 1 && s[7] == 3)
                            {
                                result = 731;
                            }
                            else if (n == 3 && s[6] == 1 && s[7] == 2)
                            {
                                result = 733;
                            }
                            else if (n == 4 && s[6] == 1 && s[7] == 1)
                            {
                                result = 735;
                            }
                        }
                        else if (n2 == 3)
                        {
                            // For 1,1,5,2,3, s[6] is 2 and s[7] = 3 - s[5], giving 739 and 741.
                            n = s[5];
                            if (n == 1 && s[6] == 2 && s[7] == 2)
                            {
                                result = 739;
                            }
                            else if (n == 2 && s[6] == 2 && s[7] == 1)
                            {
                                result = 741;
                            }
                        }
                    }
                    else if (n3 == 3)
                    {
                        // Under 1,1,5,3, s[4] = 2 leaves three entries and s[4] = 3 one.
                        n2 = s[4];
                        if (n2 == 2)
                        {
                            // For 1,1,5,3,2, s[6] is 1 and s[7] = 4 - s[5], giving 748, 750, 752.
                            n = s[5];
                            if (n == 1 && s[6] == 1 && s[7] == 3)
                            {
                                result = 748;
                            }
                            else if (n == 2 && s[6] == 1 && s[7] == 2)
                            {
                                result = 750;
                            }
                            else if (n == 3 && s[6] == 1 && s[7] == 1)
                            {
                                result = 752;
                            }
                        }
                        else if (n2 == 3 && s[5] == 1 && s[6] == 2 && s[7] == 1)
                        {
                            // For 1,1,5,3,3, s[6] is 2 and s[5] + s[7] = 2, so 1,1,5,3,3,1,2,1 is
                            // the only entry, giving 755.
                            result = 755;
                        }
                    }
                    else if (n3 == 4 && s[4] == 2)
                    {
                        // Under 1,1,5,4 only s[4] = 2 fits. There s[6] is 1 and s[7] = 3 - s[5],
                        // so s[5] = 1 gives 759 and s[5] = 2 gives 761.
                        n = s[5];
                        if (n == 1 && s[6] == 1 && s[7] == 2)
                        {
                            result = 759;
                        }
                        else if (n == 2 && s[6] == 1 && s[7] == 1)
                        {
                            result = 761;
                        }
                    }
                }
                else if (n4 == 6)
                {
                    // With s[2] = 6, s[4] = 1 gives -10 (8 modulo 9) and s[4] = 2 gives 0, neither
                    // a legal width, so only s[4] = 3 or more appears, and s[4] = 3 forces s[6] =
                    // 1.
                    n3 = s[3];
                    if (n3 == 1)
                    {
                        n2 = s[4];
                        if (n2 == 3)
                        {
                            // For 1,1,6,1,3, s[6] is 1 and s[7] = 4 - s[5], giving 836, 839, 841.
                            n = s[5];
                            if (n == 1 && s[6] == 1 && s[7] == 3)
                            {
                                result = 836;
                            }
                            else if (n == 2 && s[6] == 1 && s[7] == 2)
                            {
                                result = 839;
                            }
                            else if (n == 3 && s[6] == 1 && s[7] == 1)
                            {
                                result = 841;
                            }
                        }
                        else if (n2 == 4 && s[5] == 1 && s[6] == 2 && s[7] == 1)
                        {
                            // s[4] = 4 forces s[6] = 2 and leaves s[5] + s[7] = 2, so
                            // 1,1,6,1,4,1,2,1 alone fits, giving 845.
                            result = 845;
                        }
                    }
                    else if (n3 == 2 && s[4] == 3)
                    {
                        // Under 1,1,6,2 only s[4] = 3 fits, with s[6] = 1 and s[7] = 3 - s[5],
                        // giving 855 and 857.
                        n = s[5];
                        if (n == 1 && s[6] == 1 && s[7] == 2)
                        {
                            result = 855;
                        }
                        else if (n == 2 && s[6] == 1 && s[7] == 1)
                        {
                            result = 857;
                        }
                    }
                    else if (n3 == 3 && s[4] == 3 && s[5] == 1 && s[6] == 1 && s[7] == 1)
                    {
                        // 1,1,6,3,3,1,1,1 sums to 17 and has 1 - 6 + 3 - 1 = -3, and no other
                        // widths remain under this prefix, giving 863.
                        result = 863;
                    }
                }
            }
            else if (n5 == 2)
            {
                // Compared with s[1] = 1, the same s[2] to s[4] force the same s[6], because s[1]
                // is not in the modulo-9 rule. Each group simply has one unit less for s[5] +
                // s[7].
                n4 = s[2];
                if (n4 == 1)
                {
                    // With s[1] = 2 and s[2] = 1 the groups start at s[5] = 1, because the extra
                    // unit in s[1] keeps s[7] at 6 or less.
                    n3 = s[3];
                    if (n3 == 1)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,2,1,1,1, s[6] is 4 and s[7] = 7 - s[5], so s[5] = 1 to 5 give
                            // 129, 132, 135, 137, 139.
                            n = s[5];
                            if (n == 1 && s[6] == 4 && s[7] == 6)
                            {
                                result = 129;
                            }
                            else if (n == 2 && s[6] == 4 && s[7] == 5)
                            {
                                result = 132;
                            }
                            else if (n == 3 && s[6] == 4 && s[7] == 4)
                            {
                                result = 135;
                            }
                            else if (n == 4 && s[6] == 4 && s[7] == 3)
                            {
                                result = 137;
                            }
                            else if (n == 5 && s[6] == 4 && s[7] == 2)
                            {
                                result = 139;
                            }
                        }
                        else if (n2 == 2)
                        {
                            // For 1,2,1,1,2, s[6] is 5 and s[7] = 5 - s[5], giving 141, 144, 147,
                            // 148.
                            n = s[5];
                            if (n == 1 && s[6] == 5 && s[7] == 4)
                            {
                                result = 141;
                            }
                            else if (n == 2 && s[6] == 5 && s[7] == 3)
                            {
                                result = 144;
                            }
                            else if (n == 3 && s[6] == 5 && s[7] == 2)
                            {
                                result = 147;
                            }
                            else if (n == 4 && s[6] == 5 && s[7] == 1)
                            {
                                result = 148;
                            }
                        }
                        else if (n2 == 3)
                        {
                            // For 1,2,1,1,3, s[6] is 6 and s[7] = 3 - s[5], giving 151 and 153.
                            n = s[5];
                            if (n == 1 && s[6] == 6 && s[7] == 2)
                            {
                                result = 151;
                            }
                            else if (n == 2 && s[6] == 6 && s[7] == 1)
                            {
                                result = 153;
                            }
                        }
                    }
                    else if (n3 == 2)
                    {
                        // Under 1,2,1,2 the groups for s[4] = 1, 2, 3 follow the same shrinking
                        // pattern as under 1,1,1,3.
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,2,1,2,1, s[6] is 4 and s[7] = 6 - s[5]. The tests cover s[5] =
                            // 1, 2, 4 and 5, giving 181, 185, 191 and 193.
                            n = s[5];
                            if (n == 1 && s[6] == 4 && s[7] == 5)
                            {
                                result = 181;
                            }
                            else if (n == 2 && s[6] == 4 && s[7] == 4)
                            {
                                result = 185;
                            }
                            else if (n == 4 && s[6] == 4 && s[7] == 2)
                            {
                                result = 191;
                            }
                            else if (n == 5 && s[6] == 4 && s[7] == 1)
                            {
                                result = 193;
                            }
                        }
                        else if (n2 == 2)
                        {
                            // For 1,2,1,2,2, s[6] is 5 and s[7] = 4 - s[5], giving 196, 201, 204.
                            n = s[5];
                            if (n == 1 && s[6] == 5 && s[7] == 3)
                            {
                                result = 196;
                            }
                            else if (n == 2 && s[6] == 5 && s[7] == 2)
                            {
                                result = 201;
                            }
                            else if (n == 3 && s[6] == 5 && s[7] == 1)
                            {
                                result = 204;
                            }
                        }
                        else if (n2 == 3 && s[5] == 1 && s[6] == 6 && s[7] == 1)
                        {
                            // s[4] = 3 forces s[6] = 6 and leaves s[5] + s[7] = 2, so
                            // 1,2,1,2,3,1,6,1 is the lone entry, giving 207.
                            result = 207;
                        }
                    }
                    else if (n3 == 3)
                    {
                        // Under 1,2,1,3, s[4] = 1 and s[4] = 2 are the only groups the sum allows.
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,2,1,3,1, s[6] is 4 and s[7] = 5 - s[5]. The tests cover s[5] =
                            // 1, 2 and 4, giving 234, 237 and 242.
                            n = s[5];
                            if (n == 1 && s[6] == 4 && s[7] == 4)
                            {
                                result = 234;
                            }
                            else if (n == 2 && s[6] == 4 && s[7] == 3)
                            {
                                result = 237;
                            }
                            else if (n == 4 && s[6] == 4 && s[7] == 1)
                            {
                                result = 242;
                            }
                        }
                        else if (n2 == 2)
                        {
                            // For 1,2,1,3,2, s[6] is 5 and s[7] = 3 - s[5], giving 245 and 248.
                            n = s[5];
                            if (n == 1 && s[6] == 5 && s[7] == 2)
                            {
                                result = 245;
                            }
                            else if (n == 2 && s[6] == 5 && s[7] == 1)
                            {
                                result = 248;
                            }
                        }
                    }
                    else if (n3 == 4)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,2,1,4,1, s[6] is 4 and s[7] = 4 - s[5], giving 266, 269, 271.
                            n = s[5];
                            if (n == 1 && s[6] == 4 && s[7] == 3)
                            {
                                result = 266;
                            }
                            else if (n == 2 && s[6] == 4 && s[7] == 2)
                            {
                                result = 269;
                            }
                            else if (n == 3 && s[6] == 4 && s[7] == 1)
                            {
                                result = 271;
                            }
                        }
                        else if (n2 == 2 && s[5] == 1 && s[6] == 5 && s[7] == 1)
                        {
                            // For 1,2,1,4,2, s[6] is 5 and s[5] + s[7] = 2, so 1,2,1,4,2,1,5,1
                            // alone fits, giving 273.
                            result = 273;
                        }
                    }
                    else if (n3 == 5 && s[4] == 1)
                    {
                        // Under 1,2,1,5 only s[4] = 1 fits. There s[6] is 4 and s[7] = 3 - s[5],
                        // giving 281 and 283.
                        n = s[5];
                        if (n == 1 && s[6] == 4 && s[7] == 2)
                        {
                            result = 281;
                        }
                        else if (n == 2 && s[6] == 4 && s[7] == 1)
                        {
                            result = 283;
                        }
                    }
                    else if (n3 == 6 && s[4] == 1 && s[5] == 1 && s[6] == 4 && s[7] == 1)
                    {
                        // 1,2,1,6,1,1,4,1 uses the last free unit, since 1 + 2 + 1 + 6 + 1 + 1 + 4
                        // + 1 = 17, giving 289.
                        result = 289;
                    }
                }
                else if (n4 == 2)
                {
                    // With s[2] = 2 under 1,2 the forced s[6] for s[4] = 1 is 3, one lower than
                    // under s[2] = 1.
                    n3 = s[3];
                    if (n3 == 1)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,2,2,1,1, s[6] is 3 and s[7] = 7 - s[5], so all six s[5] values
                            // fit, giving 317, 320, 323, 325, 327, 328.
                            n = s[5];
                            if (n == 1 && s[6] == 3 && s[7] == 6)
                            {
                                result = 317;
                            }
                            else if (n == 2 && s[6] == 3 && s[7] == 5)
                            {
                                result = 320;
                            }
                            else if (n == 3 && s[6] == 3 && s[7] == 4)
                            {
                                result = 323;
                            }
                            else if (n == 4 && s[6] == 3 && s[7] == 3)
                            {
                                result = 325;
                            }
                            else if (n == 5 && s[6] == 3 && s[7] == 2)
                            {
                                result = 327;
                            }
                            else if (n == 6 && s[6] == 3 && s[7] == 1)
                            {
                                result = 328;
                            }
                        }
                        else if (n2 == 2)
                        {
                            // For 1,2,2,1,2, s[6] is 4 and s[7] = 5 - s[5], giving 331, 334, 336,
                            // 338.
                            n = s[5];
                            if (n == 1 && s[6] == 4 && s[7] == 4)
                            {
                                result = 331;
                            }
                            else if (n == 2 && s[6] == 4 && s[7] == 3)
                            {
                                result = 334;
                            }
                            else if (n == 3 && s[6] == 4 && s[7] == 2)
                            {
                                result = 336;
                            }
                            else if (n == 4 && s[6] == 4 && s[7] == 1)
                            {
                                result = 338;
                            }
                        }
                        else if (n2 == 3)
                        {
                            // For 1,2,2,1,3, s[6] is 5 and s[7] = 3 - s[5], giving 342 and 344.
                            n = s[5];
                            if (n == 1 && s[6] == 5 && s[7] == 2)
                            {
                                result = 342;
                            }
                            else if (n == 2 && s[6] == 5 && s[7] == 1)
                            {
                                result = 344;
                            }
                        }
                    }
                    else if (n3 == 2)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,2,2,2,1, s[6] is 3 and s[7] = 6 - s[5]. The tests cover s[5] =
                            // 1, 2, 4 and 5, giving 366, 370, 376 and 378.
                            n = s[5];
                            if (n == 1 && s[6] == 3 && s[7] == 5)
                            {
                                result = 366;
                            }
                            else if (n == 2 && s[6] == 3 && s[7] == 4)
                            {
                                result = 370;
                            }
                            else if (n == 4 && s[6] == 3 && s[7] == 2)
                            {
                                result = 376;
                            }
                            else if (n == 5 && s[6] == 3 && s[7] == 1)
                            {
                                result = 378;
                            }
                        }
                        else if (n2 == 2)
                        {
                            // For 1,2,2,2,2, s[6] is 4 and s[7] = 4 - s[5], giving 382, 385, 388.
                            n = s[5];
                            if (n == 1 && s[6] == 4 && s[7] == 3)
                            {
                                result = 382;
                            }
                            else if (n == 2 && s[6] == 4 && s[7] == 2)
                            {
                                result = 385;
                            }
                            else if (n == 3 && s[6] == 4 && s[7] == 1)
                            {
                                result = 388;
                            }
                        }
                        else if (n2 == 3 && s[5] == 1 && s[6] == 5 && s[7] == 1)
                        {
                            // s[4] = 3 forces s[6] = 5 and leaves s[5] + s[7] = 2, so
                            // 1,2,2,2,3,1,5,1 is the only entry, giving 391.
                            result = 391;
                        }
                    }
                    else if (n3 == 3)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,2,2,3,1, s[6] is 3 and s[7] = 5 - s[5]. The tests cover s[5] =
                            // 1, 2 and 4, giving 405, 408 and 413.
                            n = s[5];
                            if (n == 1 && s[6] == 3 && s[7] == 4)
                            {
                                result = 405;
                            }
                            else if (n == 2 && s[6] == 3 && s[7] == 3)
                            {
                                result = 408;
                            }
                            else if (n == 4 && s[6] == 3 && s[7] == 1)
                            {
                                result = 413;
                            }
                        }
                        else if (n2 == 2)
                        {
                            // For 1,2,2,3,2, s[6] is 4 and s[7] = 3 - s[5], giving 416 and 419.
                            n = s[5];
                            if (n == 1 && s[6] == 4 && s[7] == 2)
                            {
                                result = 416;
                            }
                            else if (n == 2 && s[6] == 4 && s[7] == 1)
                            {
                                result = 419;
                            }
                        }
                    }
                    else if (n3 == 4)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,2,2,4,1, s[6] is 3 and s[7] = 4 - s[5], giving 430, 433, 435.
                            n = s[5];
                            if (n == 1 && s[6] == 3 && s[7] == 3)
                            {
                                result = 430;
                            }
                            else if (n == 2 && s[6] == 3 && s[7] == 2)
                            {
                                result = 433;
                            }
                            else if (n == 3 && s[6] == 3 && s[7] == 1)
                            {
                                result = 435;
                            }
                        }
                        else if (n2 == 2 && s[5] == 1 && s[6] == 4 && s[7] == 1)
                        {
                            // For 1,2,2,4,2, s[6] is 4 and s[5] + s[7] = 2, so 1,2,2,4,2,1,4,1
                            // alone fits, giving 438.
                            result = 438;
                        }
                    }
                    else if (n3 == 5 && s[4] == 1)
                    {
                        // Under 1,2,2,5 only s[4] = 1 fits. There s[6] is 3 and s[7] = 3 - s[5],
                        // giving 446 and 448.
                        n = s[5];
                        if (n == 1 && s[6] == 3 && s[7] == 2)
                        {
                            result = 446;
                        }
                        else if (n == 2 && s[6] == 3 && s[7] == 1)
                        {
                            result = 448;
                        }
                    }
                    else if (n3 == 6 && s[4] == 1 && s[5] == 1 && s[6] == 3 && s[7] == 1)
                    {
                        // 1,2,2,6,1,1,3,1 sums to 17 with 1 - 2 + 1 - 3 = -3, giving 454.
                        result = 454;
                    }
                }
                else if (n4 == 3)
                {
                    // With s[2] = 3 under 1,2 the forced s[6] at s[4] = 1 is 2.
                    n3 = s[3];
                    if (n3 == 1)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,2,3,1,1, s[6] is 2 and s[7] = 7 - s[5], so s[5] = 1 to 6 give
                            // 488, 491, 494, 496, 498, 499.
                            n = s[5];
                            if (n == 1 && s[6] == 2 && s[7] == 6)
                            {
                                result = 488;
                            }
                            else if (n == 2 && s[6] == 2 && s[7] == 5)
                            {
                                result = 491;
                            }
                            else if (n == 3 && s[6] == 2 && s[7] == 4)
                            {
                                result = 494;
                            }
                            else if (n == 4 && s[6] == 2 && s[7] == 3)
                            {
                                result = 496;
                            }
                            else if (n == 5 && s[6] == 2 && s[7] == 2)
                            {
                                result = 498;
                            }
                            else if (n == 6 && s[6] == 2 && s[7] == 1)
                            {
                                result = 499;
                            }
                        }
                        else if (n2 == 2)
                        {
                            // For 1,2,3,1,2, s[6] is 3 and s[7] = 5 - s[5], giving 502, 505, 507,
                            // 509.
                            n = s[5];
                            if (n == 1 && s[6] == 3 && s[7] == 4)
                            {
                                result = 502;
                            }
                            else if (n == 2 && s[6] == 3 && s[7] == 3)
                            {
                                result = 505;
                            }
                            else if (n == 3 && s[6] == 3 && s[7] == 2)
                            {
                                result = 507;
                            }
                            else if (n == 4 && s[6] == 3 && s[7] == 1)
                            {
                                result = 509;
                            }
                        }
                        else if (n2 == 3)
                        {
                            // For 1,2,3,1,3, s[6] is 4 and s[7] = 3 - s[5], giving 513 and 515.
                            n = s[5];
                            if (n == 1 && s[6] == 4 && s[7] == 2)
                            {
                                result = 513;
                            }
                            else if (n == 2 && s[6] == 4 && s[7] == 1)
                            {
                                result = 515;
                            }
                        }
                    }
                    else if (n3 == 2)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,2,3,2,1, s[6] is 2 and s[7] = 6 - s[5]. The tests cover s[5] =
                            // 1, 2, 4 and 5, giving 530, 534, 540 and 542.
                            n = s[5];
                            if (n == 1 && s[6] == 2 && s[7] == 5)
                            {
                                result = 530;
                            }
                            else if (n == 2 && s[6] == 2 && s[7] == 4)
                            {
                                result = 534;
                            }
                            else if (n == 4 && s[6] == 2 && s[7] == 2)
                            {
                                result = 540;
                            }
                            else if (n == 5 && s[6] == 2 && s[7] == 1)
                            {
                                result = 542;
                            }
                        }
                        else if (n2 == 2)
                        {
                            // For 1,2,3,2,2, s[6] is 3 and s[7] = 4 - s[5], giving 546, 549, 552.
                            n = s[5];
                            if (n == 1 && s[6] == 3 && s[7] == 3)
                            {
                                result = 546;
                            }
                            else if (n == 2 && s[6] == 3 && s[7] == 2)
                            {
                                result = 549;
                            }
                            else if (n == 3 && s[6] == 3 && s[7] == 1)
                            {
                                result = 552;
                            }
                        }
                        else if (n2 == 3 && s[5] == 1 && s[6] == 4 && s[7] == 1)
                        {
                            // s[4] = 3 forces s[6] = 4 and leaves s[5] + s[7] = 2, so only
                            // 1,2,3,2,3,1,4,1 fits, giving 556.
                            result = 556;
                        }
                    }
                    else if (n3 == 3)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,2,3,3,1, s[6] is 2 and s[7] = 5 - s[5]. The tests cover s[5] =
                            // 1, 2 and 4, giving 570, 573 and 578.
                            n = s[5];
                            if (n == 1 && s[6] == 2 && s[7] == 4)
                            {
                                result = 570;
                            }
                            else if (n == 2 && s[6] == 2 && s[7] == 3)
                            {
                                result = 573;
                            }
                            else if (n == 4 && s[6] == 2 && s[7] == 1)
                            {
                                result = 578;
                            }
                        }
                        else if (n2 == 2)
                        {
                            // For 1,2,3,3,2, s[6] is 3 and s[7] = 3 - s[5], giving 581 and 584.
                            n = s[5];
                            if (n == 1 && s[6] == 3 && s[7] == 2)
                            {
                                result = 581;
                            }
                            else if (n == 2 && s[6] == 3 && s[7] == 1)
                            {
                                result = 584;
                            }
                        }
                    }
                    else if (n3 == 4)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,2,3,4,1, s[6] is 2 and s[7] = 4 - s[5], giving 595, 598, 600.
                            n = s[5];
                            if (n == 1 && s[6] == 2 && s[7] == 3)
                            {
                                result = 595;
                            }
                            else if (n == 2 && s[6] == 2 && s[7] == 2)
                            {
                                result = 598;
                            }
                            else if (n == 3 && s[6] == 2 && s[7] == 1)
                            {
                                result = 600;
                            }
                        }
                        else if (n2 == 2 && s[5] == 1 && s[6] == 3 && s[7] == 1)
                        {
                            // For 1,2,3,4,2, s[6] is 3 and s[5] + s[7] = 2, so 1,2,3,4,2,1,3,1
                            // alone fits, giving 603.
                            result = 603;
                        }
                    }
                    else if (n3 == 5 && s[4] == 1)
                    {
                        // Under 1,2,3,5 only s[4] = 1 fits. There s[6] is 2 and s[7] = 3 - s[5],
                        // giving 611 and 613.
                        n = s[5];
                        if (n == 1 && s[6] == 2 && s[7] == 2)
                        {
                            result = 611;
                        }
                        else if (n == 2 && s[6] == 2 && s[7] == 1)
                        {
                            result = 613;
                        }
                    }
                    else if (n3 == 6 && s[4] == 1 && s[5] == 1 && s[6] == 2 && s[7] == 1)
                    {
                        // 1,2,3,6,1,1,2,1 fills the 17 units exactly, giving 619.
                        result = 619;
                    }
                }
                else if (n4 == 4)
                {
                    // With s[2] = 4 under 1,2 the forced s[6] at s[4] = 1 is 1, so s[4] = 2 and 3
                    // give s[6] = 2 and 3.
                    n3 = s[3];
                    if (n3 == 1)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,2,4,1,1, s[6] is 1 and s[7] = 7 - s[5], so s[5] = 1 to 6 give
                            // 655, 658, 661, 663, 665, 666.
                            n = s[5];
                            if (n == 1 && s[6] == 1 && s[7] == 6)
                            {
                                result = 655;
                            }
                            else if (n == 2 && s[6] == 1 && s[7] == 5)
                            {
                                result = 658;
                            }
                            else if (n == 3 && s[6] == 1 && s[7] == 4)
                            {
                                result = 661;
                            }
                            else if (n == 4 && s[6] == 1 && s[7] == 3)
                            {
                                result = 663;
                            }
                            else if (n == 5 && s[6] == 1 && s[7] == 2)
                            {
                                result = 665;
                            }
                            else if (n == 6 && s[6] == 1 && s[7] == 1)
                            {
                                result = 666;
                            }
                        }
                        else if (n2 == 2)
                        {
                            // For 1,2,4,1,2, s[6] is 2 and s[7] = 5 - s[5], giving 669, 672, 674,
                            // 676.
                            n = s[5];
                            if (n == 1 && s[6] == 2 && s[7] == 4)
                            {
                                result = 669;
                            }
                            else if (n == 2 && s[6] == 2 && s[7] == 3)
                            {
                                result = 672;
                            }
                            else if (n == 3 && s[6] == 2 && s[7] == 2)
                            {
                                result = 674;
                            }
                            else if (n == 4 && s[6] == 2 && s[7] == 1)
                            {
                                result = 676;
                            }
                        }
                        else if (n2 == 3)
                        {
                            // For 1,2,4,1,3, s[6] is 3 and s[7] = 3 - s[5], giving 680 and 682.
                            n = s[5];
                            if (n == 1 && s[6] == 3 && s[7] == 2)
                            {
                                result = 680;
                            }
                            else if (n == 2 && s[6] == 3 && s[7] == 1)
                            {
                                result = 682;
                            }
                        }
                    }
                    else if (n3 == 2)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,2,4,2,1, s[6] is 1 and s[7] = 6 - s[5]. The tests cover s[5] =
                            // 1, 2, 4 and 5, giving 692, 696, 702 and 704.
                            n = s[5];
                            if (n == 1 && s[6] == 1 && s[7] == 5)
                            {
                                result = 692;
                            }
                            else if (n == 2 && s[6] == 1 && s[7] == 4)
                            {
                                result = 696;
                            }
                            else if (n == 4 && s[6] == 1 && s[7] == 2)
                            {
                                result = 702;
                            }
                            else if (n == 5 && s[6] == 1 && s[7] == 1)
                            {
                                result = 704;
                            }
                        }
                        else if (n2 == 2)
                        {
                            // For 1,2,4,2,2, s[6] is 2 and s[7] = 4 - s[5], giving 708, 711, 714.
                            n = s[5];
                            if (n == 1 && s[6] == 2 && s[7] == 3)
                            {
                                result = 708;
                            }
                            else if (n == 2 && s[6] == 2 && s[7] == 2)
                            {
                                result = 711;
                            }
                            else if (n == 3 && s[6] == 2 && s[7] == 1)
                            {
                                result = 714;
                            }
                        }
                        else if (n2 == 3 && s[5] == 1 && s[6] == 3 && s[7] == 1)
                        {
                            // s[4] = 3 forces s[6] = 3 and leaves s[5] + s[7] = 2, so only
                            // 1,2,4,2,3,1,3,1 fits, giving 718.
                            result = 718;
                        }
                    }
                    else if (n3 == 3)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,2,4,3,1, s[6] is 1 and s[7] = 5 - s[5]. The tests cover s[5] =
                            // 1, 2 and 4, giving 726, 729 and 734.
                            n = s[5];
                            if (n == 1 && s[6] == 1 && s[7] == 4)
                            {
                                result = 726;
                            }
                            else if (n == 2 && s[6] == 1 && s[7] == 3)
                            {
                                result = 729;
                            }
                            else if (n == 4 && s[6] == 1 && s[7] == 1)
                            {
                                result = 734;
                            }
                        }
                        else if (n2 == 2)
                        {
                            // For 1,2,4,3,2, s[6] is 2 and s[7] = 3 - s[5], giving 737 and 740.
                            n = s[5];
                            if (n == 1 && s[6] == 2 && s[7] == 2)
                            {
                                result = 737;
                            }
                            else if (n == 2 && s[6] == 2 && s[7] == 1)
                            {
                                result = 740;
                            }
                        }
                    }
                    else if (n3 == 4)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,2,4,4,1, s[6] is 1 and s[7] = 4 - s[5], giving 746, 749, 751.
                            n = s[5];
                            if (n == 1 && s[6] == 1 && s[7] == 3)
                            {
                                result = 746;
                            }
                            else if (n == 2 && s[6] == 1 && s[7] == 2)
                            {
                                result = 749;
                            }
                            else if (n == 3 && s[6] == 1 && s[7] == 1)
                            {
                                result = 751;
                            }
                        }
                        else if (n2 == 2 && s[5] == 1 && s[6] == 2 && s[7] == 1)
                        {
                            // For 1,2,4,4,2, s[6] is 2 and s[5] + s[7] = 2, so 1,2,4,4,2,1,2,1
                            // alone fits, giving 754.
                            result = 754;
                        }
                    }
                    else if (n3 == 5 && s[4] == 1)
                    {
                        // Under 1,2,4,5 only s[4] = 1 fits. There s[6] is 1 and s[7] = 3 - s[5],
                        // giving 758 and 760.
                        n = s[5];
                        if (n == 1 && s[6] == 1 && s[7] == 2)
                        {
                            result = 758;
                        }
                        else if (n == 2 && s[6] == 1 && s[7] == 1)
                        {
                            result = 760;
                        }
                    }
                }
                else if (n4 == 5)
                {
                    // As under 1,1,5, s[2] = 5 rules out s[4] = 1 (the rule gives 0 modulo 9), so
                    // the groups start at s[4] = 2, where s[6] is 1.
                    n3 = s[3];
                    if (n3 == 1)
                    {
                        n2 = s[4];
                        if (n2 == 2)
                        {
                            // For 1,2,5,1,2, s[6] is 1 and s[7] = 5 - s[5], giving 807, 810, 812,
                            // 814.
                            n = s[5];
                            if (n == 1 && s[6] == 1 && s[7] == 4)
                            {
                                result = 807;
                            }
                            else if (n == 2 && s[6] == 1 && s[7] == 3)
                            {
                                result = 810;
                            }
                            else if (n == 3 && s[6] == 1 && s[7] == 2)
                            {
                                result = 812;
                            }
                            else if (n == 4 && s[6] == 1 && s[7] == 1)
                            {
                                result = 814;
                            }
                        }
                        else if (n2 == 3)
                        {
                            // For 1,2,5,1,3, s[6] is 2 and s[7] = 3 - s[5], giving 818 and 820.
                            n = s[5];
                            if (n == 1 && s[6] == 2 && s[7] == 2)
                            {
                                result = 818;
                            }
                            else if (n == 2 && s[6] == 2 && s[7] == 1)
                            {
                                result = 820;
                            }
                        }
                    }
                    else if (n3 == 2)
                    {
                        n2 = s[4];
                        if (n2 == 2)
                        {
                            // For 1,2,5,2,2, s[6] is 1 and s[7] = 4 - s[5], giving 834, 837, 840.
                            n = s[5];
                            if (n == 1 && s[6] == 1 && s[7] == 3)
                            {
                                result = 834;
                            }
                            else if (n == 2 && s[6] == 1 && s[7] == 2)
                            {
                                result = 837;
                            }
                            else if (n == 3 && s[6] == 1 && s[7] == 1)
                            {
                                result = 840;
                            }
                        }
                        else if (n2 == 3 && s[5] == 1 && s[6] == 2 && s[7] == 1)
                        {
                            // s[4] = 3 forces s[6] = 2 and leaves s[5] + s[7] = 2, so
                            // 1,2,5,2,3,1,2,1 alone fits, giving 844.
                            result = 844;
                        }
                    }
                    else if (n3 == 3 && s[4] == 2)
                    {
                        // Under 1,2,5,3 only s[4] = 2 fits. There s[6] is 1 and s[7] = 3 - s[5],
                        // giving 853 and 856.
                        n = s[5];
                        if (n == 1 && s[6] == 1 && s[7] == 2)
                        {
                            result = 853;
                        }
                        else if (n == 2 && s[6] == 1 && s[7] == 1)
                        {
                            result = 856;
                        }
                    }
                    else if (n3 == 4 && s[4] == 2 && s[5] == 1 && s[6] == 1 && s[7] == 1)
                    {
                        // 1,2,5,4,2,1,1,1 sums to 17 with 1 - 5 + 2 - 1 = -3, giving 862.
                        result = 862;
                    }
                }
                else if (n4 == 6)
                {
                    // With s[2] = 6 the rule forbids s[4] = 1 and 2, so s[4] is tested inline
                    // against 3, where s[6] is 1.
                    n3 = s[3];
                    if (n3 == 1 && s[4] == 3)
                    {
                        // For 1,2,6,1,3, s[7] = 3 - s[5] with s[6] = 1, so s[5] = 1 gives 905 and
                        // s[5] = 2 gives 907.
                        n = s[5];
                        if (n == 1 && s[6] == 1 && s[7] == 2)
                        {
                            result = 905;
                        }
                        else if (n == 2 && s[6] == 1 && s[7] == 1)
                        {
                            result = 907;
                        }
                    }
                    else if (n3 == 2 && s[4] == 3 && s[5] == 1 && s[6] == 1 && s[7] == 1)
                    {
                        // 1,2,6,2,3,1,1,1 is the only fit once s[3] = 2, giving 913.
                        result = 913;
                    }
                }
            }
            else if (n5 == 3)
            {
                // With s[1] = 3 every group under s[0] = 1 loses two units against s[1] = 1, so no
                // group here reaches six entries.
                n4 = s[2];
                if (n4 == 1)
                {
                    n3 = s[3];
                    if (n3 == 1)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,3,1,1,1, s[6] is 4 and s[7] = 6 - s[5], so s[5] = 1 to 5 give
                            // 293, 296, 298, 300, 301.
                            n = s[5];
                            if (n == 1 && s[6] == 4 && s[7] == 5)
                            {
                                result = 293;
                            }
                            else if (n == 2 && s[6] == 4 && s[7] == 4)
                            {
                                result = 296;
                            }
                            else if (n == 3 && s[6] == 4 && s[7] == 3)
                            {
                                result = 298;
                            }
                            else if (n == 4 && s[6] == 4 && s[7] == 2)
                            {
                                result = 300;
                            }
                            else if (n == 5 && s[6] == 4 && s[7] == 1)
                            {
                                result = 301;
                            }
                        }
                        else if (n2 == 2)
                        {
                            // For 1,3,1,1,2, s[6] is 5 and s[7] = 4 - s[5], giving 303, 306, 307.
                            n = s[5];
                            if (n == 1 && s[6] == 5 && s[7] == 3)
                            {
                                result = 303;
                            }
                            else if (n == 2 && s[6] == 5 && s[7] == 2)
                            {
                                result = 306;
                            }
                            else if (n == 3 && s[6] == 5 && s[7] == 1)
                            {
                                result = 307;
                            }
                        }
                        else if (n2 == 3 && s[5] == 1 && s[6] == 6 && s[7] == 1)
                        {
                            // s[4] = 3 forces s[6] = 6 and leaves s[5] + s[7] = 2, so only
                            // 1,3,1,1,3,1,6,1 fits, giving 309.
                            result = 309;
                        }
                    }
                    else if (n3 == 2)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,3,1,2,1, s[6] is 4 and s[7] = 5 - s[5]. The tests cover s[5] =
                            // 1, 2 and 4, giving 329, 332 and 337.
                            n = s[5];
                            if (n == 1 && s[6] == 4 && s[7] == 4)
                            {
                                result = 329;
                            }
                            else if (n == 2 && s[6] == 4 && s[7] == 3)
                            {
                                result = 332;
                            }
                            else if (n == 4 && s[6] == 4 && s[7] == 1)
                            {
                                result = 337;
                            }
                        }
                        else if (n2 == 2)
                        {
                            // For 1,3,1,2,2, s[6] is 5 and s[7] = 3 - s[5], giving 340 and 343.
                            n = s[5];
                            if (n == 1 && s[6] == 5 && s[7] == 2)
                            {
                                result = 340;
                            }
                            else if (n == 2 && s[6] == 5 && s[7] == 1)
                            {
                                result = 343;
                            }
                        }
                    }
                    else if (n3 == 3)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,3,1,3,1, s[6] is 4 and s[7] = 4 - s[5], giving 380, 383, 386.
                            n = s[5];
                            if (n == 1 && s[6] == 4 && s[7] == 3)
                            {
                                result = 380;
                            }
                            else if (n == 2 && s[6] == 4 && s[7] == 2)
                            {
                                result = 383;
                            }
                            else if (n == 3 && s[6] == 4 && s[7] == 1)
                            {
                                result = 386;
                            }
                        }
                        else if (n2 == 2 && s[5] == 1 && s[6] == 5 && s[7] == 1)
                        {
                            // For 1,3,1,3,2, s[6] is 5 and s[5] + s[7] = 2, so 1,3,1,3,2,1,5,1
                            // alone fits, giving 390.
                            result = 390;
                        }
                    }
                    else if (n3 == 4 && s[4] == 1)
                    {
                        // Under 1,3,1,4 only s[4] = 1 fits, with s[6] = 4 and s[7] = 3 - s[5],
                        // giving 415 and 417.
                        n = s[5];
                        if (n == 1 && s[6] == 4 && s[7] == 2)
                        {
                            result = 415;
                        }
                        else if (n == 2 && s[6] == 4 && s[7] == 1)
                        {
                            result = 417;
                        }
                    }
                    else if (n3 == 5 && s[4] == 1 && s[5] == 1 && s[6] == 4 && s[7] == 1)
                    {
                        // 1,3,1,5,1,1,4,1 uses the remaining units exactly, giving 437.
                        result = 437;
                    }
                }
                else if (n4 == 2)
                {
                    // With s[2] = 2 under 1,3 the forced s[6] for s[4] = 1 is 3.
                    n3 = s[3];
                    if (n3 == 1)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,3,2,1,1, s[6] is 3 and s[7] = 6 - s[5], so s[5] = 1 to 5 give
                            // 470, 473, 475, 477, 478.
                            n = s[5];
                            if (n == 1 && s[6] == 3 && s[7] == 5)
                            {
                                result = 470;
                            }
                            else if (n == 2 && s[6] == 3 && s[7] == 4)
                            {
                                result = 473;
                            }
                            else if (n == 3 && s[6] == 3 && s[7] == 3)
                            {
                                result = 475;
                            }
                            else if (n == 4 && s[6] == 3 && s[7] == 2)
                            {
                                result = 477;
                            }
                            else if (n == 5 && s[6] == 3 && s[7] == 1)
                            {
                                result = 478;
                            }
                        }
                        else if (n2 == 2)
                        {
                            // For 1,3,2,1,2, s[6] is 4 and s[7] = 4 - s[5], giving 481, 483, 485.
                            n = s[5];
                            if (n == 1 && s[6] == 4 && s[7] == 3)
                            {
                                result = 481;
                            }
                            else if (n == 2 && s[6] == 4 && s[7] == 2)
                            {
                                result = 483;
                            }
                            else if (n == 3 && s[6] == 4 && s[7] == 1)
                            {
                                result = 485;
                            }
                        }
                        else if (n2 == 3 && s[5] == 1 && s[6] == 5 && s[7] == 1)
                        {
                            // s[4] = 3 forces s[6] = 5 and leaves s[5] + s[7] = 2, so
                            // 1,3,2,1,3,1,5,1 alone fits, giving 487.
                            result = 487;
                        }
                    }
                    else if (n3 == 2)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,3,2,2,1, s[6] is 3 and s[7] = 5 - s[5], giving 500, 503, 506,
                            // 508.
                            n = s[5];
                            if (n == 1 && s[6] == 3 && s[7] == 4)
                            {
                                result = 500;
                            }
                            else if (n == 2 && s[6] == 3 && s[7] == 3)
                            {
                                result = 503;
                            }
                            else if (n == 3 && s[6] == 3 && s[7] == 2)
                            {
                                result = 506;
                            }
                            else if (n == 4 && s[6] == 3 && s[7] == 1)
                            {
                                result = 508;
                            }
                        }
                        else if (n2 == 2)
                        {
                            // For 1,3,2,2,2, s[6] is 4 and s[7] = 3 - s[5], giving 511 and 514.
                            n = s[5];
                            if (n == 1 && s[6] == 4 && s[7] == 2)
                            {
                                result = 511;
                            }
                            else if (n == 2 && s[6] == 4 && s[7] == 1)
                            {
                                result = 514;
                            }
                        }
                    }
                    else if (n3 == 3)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,3,2,3,1, s[6] is 3 and s[7] = 4 - s[5], giving 544, 547, 550.
                            n = s[5];
                            if (n == 1 && s[6] == 3 && s[7] == 3)
                            {
                                result = 544;
                            }
                            else if (n == 2 && s[6] == 3 && s[7] == 2)
                            {
                                result = 547;
                            }
                            else if (n == 3 && s[6] == 3 && s[7] == 1)
                            {
                                result = 550;
                            }
                        }
                        else if (n2 == 2 && s[5] == 1 && s[6] == 4 && s[7] == 1)
                        {
                            // For 1,3,2,3,2, s[6] is 4 and s[5] + s[7] = 2, so 1,3,2,3,2,1,4,1 is
                            // the only entry, giving 555.
                            result = 555;
                        }
                    }
                    else if (n3 == 4 && s[4] == 1)
                    {
                        // Under 1,3,2,4 only s[4] = 1 fits, with s[6] = 3 and s[7] = 3 - s[5],
                        // giving 580 and 582.
                        n = s[5];
                        if (n == 1 && s[6] == 3 && s[7] == 2)
                        {
                            result = 580;
                        }
                        else if (n == 2 && s[6] == 3 && s[7] == 1)
                        {
                            result = 582;
                        }
                    }
                    else if (n3 == 5 && s[4] == 1 && s[5] == 1 && s[6] == 3 && s[7] == 1)
                    {
                        // 1,3,2,5,1,1,3,1 sums to 17, giving 602.
                        result = 602;
                    }
                }
                else if (n4 == 3)
                {
                    // With s[2] = 3 under 1,3 the forced s[6] at s[4] = 1 is 2.
                    n3 = s[3];
                    if (n3 == 1)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,3,3,1,1, s[6] is 2 and s[7] = 6 - s[5], so s[5] = 1 to 5 give
                            // 636, 639, 641, 643, 644.
                            n = s[5];
                            if (n == 1 && s[6] == 2 && s[7] == 5)
                            {
                                result = 636;
                            }
                            else if (n == 2 && s[6] == 2 && s[7] == 4)
                            {
                                result = 639;
                            }
                            else if (n == 3 && s[6] == 2 && s[7] == 3)
                            {
                                result = 641;
                            }
                            else if (n == 4 && s[6] == 2 && s[7] == 2)
                            {
                                result = 643;
                            }
                            else if (n == 5 && s[6] == 2 && s[7] == 1)
                            {
                                result = 644;
                            }
                        }
                        else if (n2 == 2)
                        {
                            // For 1,3,3,1,2, s[6] is 3 and s[7] = 4 - s[5], giving 647, 649, 651.
                            n = s[5];
                            if (n == 1 && s[6] == 3 && s[7] == 3)
                            {
                                result = 647;
                            }
                            else if (n == 2 && s[6] == 3 && s[7] == 2)
                            {
                                result = 649;
                            }
                            else if (n == 3 && s[6] == 3 && s[7] == 1)
                            {
                                result = 651;
                            }
                        }
                        else if (n2 == 3 && s[5] == 1 && s[6] == 4 && s[7] == 1)
                        {
                            // s[4] = 3 forces s[6] = 4 and leaves s[5] + s[7] = 2, so only
                            // 1,3,3,1,3,1,4,1 fits, giving 654.
                            result = 654;
                        }
                    }
                    else if (n3 == 2)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,3,3,2,1, s[6] is 2 and s[7] = 5 - s[5]. The tests cover s[5] =
                            // 1, 2 and 4, giving 667, 670 and 675.
                            n = s[5];
                            if (n == 1 && s[6] == 2 && s[7] == 4)
                            {
                                result = 667;
                            }
                            else if (n == 2 && s[6] == 2 && s[7] == 3)
                            {
                                result = 670;
                            }
                            else if (n == 4 && s[6] == 2 && s[7] == 1)
                            {
                                result = 675;
                            }
                        }
                        else if (n2 == 2)
                        {
                            // For 1,3,3,2,2, s[6] is 3 and s[7] = 3 - s[5], giving 678 and 681.
                            n = s[5];
                            if (n == 1 && s[6] == 3 && s[7] == 2)
                            {
                                result = 678;
                            }
                            else if (n == 2 && s[6] == 3 && s[7] == 1)
                            {
                                result = 681;
                            }
                        }
                    }
                    else if (n3 == 3)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,3,3,3,1, s[6] is 2 and s[7] = 4 - s[5], giving 706, 709, 712.
                            n = s[5];
                            if (n == 1 && s[6] == 2 && s[7] == 3)
                            {
                                result = 706;
                            }
                            else if (n == 2 && s[6] == 2 && s[7] == 2)
                            {
                                result = 709;
                            }
                            else if (n == 3 && s[6] == 2 && s[7] == 1)
                            {
                                result = 712;
                            }
                        }
                        else if (n2 == 2 && s[5] == 1 && s[6] == 3 && s[7] == 1)
                        {
                            // For 1,3,3,3,2, s[6] is 3 and s[5] + s[7] = 2, so 1,3,3,3,2,1,3,1
                            // alone fits, giving 717.
                            result = 717;
                        }
                    }
                    else if (n3 == 4 && s[4] == 1)
                    {
                        // Under 1,3,3,4 only s[4] = 1 fits, with s[6] = 2 and s[7] = 3 - s[5],
                        // giving 736 and 738.
                        n = s[5];
                        if (n == 1 && s[6] == 2 && s[7] == 2)
                        {
                            result = 736;
                        }
                        else if (n == 2 && s[6] == 2 && s[7] == 1)
                        {
                            result = 738;
                        }
                    }
                    else if (n3 == 5 && s[4] == 1 && s[5] == 1 && s[6] == 2 && s[7] == 1)
                    {
                        // 1,3,3,5,1,1,2,1 is the lone fit, giving 753.
                        result = 753;
                    }
                }
                else if (n4 == 4)
                {
                    // With s[2] = 4 under 1,3 the forced s[6] at s[4] = 1 is 1.
                    n3 = s[3];
                    if (n3 == 1)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,3,4,1,1, s[6] is 1 and s[7] = 6 - s[5], so s[5] = 1 to 5 give
                            // 780, 783, 785, 787, 788.
                            n = s[5];
                            if (n == 1 && s[6] == 1 && s[7] == 5)
                            {
                                result = 780;
                            }
                            else if (n == 2 && s[6] == 1 && s[7] == 4)
                            {
                                result = 783;
                            }
                            else if (n == 3 && s[6] == 1 && s[7] == 3)
                            {
                                result = 785;
                            }
                            else if (n == 4 && s[6] == 1 && s[7] == 2)
                            {
                                result = 787;
                            }
                            else if (n == 5 && s[6] == 1 && s[7] == 1)
                            {
                                result = 788;
                            }
                        }
                        else if (n2 == 2)
                        {
                            // For 1,3,4,1,2, s[6] is 2 and s[7] = 4 - s[5], giving 791, 793, 795.
                            n = s[5];
                            if (n == 1 && s[6] == 2 && s[7] == 3)
                            {
                                result = 791;
                            }
                            else if (n == 2 && s[6] == 2 && s[7] == 2)
                            {
                                result = 793;
                            }
                            else if (n == 3 && s[6] == 2 && s[7] == 1)
                            {
                                result = 795;
                            }
                        }
                        else if (n2 == 3 && s[5] == 1 && s[6] == 3 && s[7] == 1)
                        {
                            // s[4] = 3 forces s[6] = 3 and leaves s[5] + s[7] = 2, so only
                            // 1,3,4,1,3,1,3,1 fits, giving 798.
                            result = 798;
                        }
                    }
                    else if (n3 == 2)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,3,4,2,1, s[6] is 1 and s[7] = 5 - s[5]. The tests cover s[5] =
                            // 1, 3 and 4, giving 805, 811 and 813.
                            n = s[5];
                            if (n == 1 && s[6] == 1 && s[7] == 4)
                            {
                                result = 805;
                            }
                            else if (n == 3 && s[6] == 1 && s[7] == 2)
                            {
                                result = 811;
                            }
                            else if (n == 4 && s[6] == 1 && s[7] == 1)
                            {
                                result = 813;
                            }
                        }
                        else if (n2 == 2)
                        {
                            // For 1,3,4,2,2, s[6] is 2 and s[7] = 3 - s[5], giving 816 and 819.
                            n = s[5];
                            if (n == 1 && s[6] == 2 && s[7] == 2)
                            {
                                result = 816;
                            }
                            else if (n == 2 && s[6] == 2 && s[7] == 1)
                            {
                                result = 819;
                            }
                        }
                    }
                    else if (n3 == 3)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,3,4,3,1, s[6] is 1 and s[7] = 4 - s[5], giving 832, 835, 838.
                            n = s[5];
                            if (n == 1 && s[6] == 1 && s[7] == 3)
                            {
                                result = 832;
                            }
                            else if (n == 2 && s[6] == 1 && s[7] == 2)
                            {
                                result = 835;
                            }
                            else if (n == 3 && s[6] == 1 && s[7] == 1)
                            {
                                result = 838;
                            }
                        }
                        else if (n2 == 2 && s[5] == 1 && s[6] == 2 && s[7] == 1)
                        {
                            // For 1,3,4,3,2, s[6] is 2 and s[5] + s[7] = 2, so 1,3,4,3,2,1,2,1
                            // alone fits, giving 843.
                            result = 843;
                        }
                    }
                    else if (n3 == 4 && s[4] == 1)
                    {
                        // Under 1,3,4,4 only s[4] = 1 fits, with s[6] = 1 and s[7] = 3 - s[5],
                        // giving 852 and 854.
                        n = s[5];
                        if (n == 1 && s[6] == 1 && s[7] == 2)
                        {
                            result = 852;
                        }
                        else if (n == 2 && s[6] == 1 && s[7] == 1)
                        {
                            result = 854;
                        }
                    }
                    else if (n3 == 5 && s[4] == 1 && s[5] == 1 && s[6] == 1 && s[7] == 1)
                    {
                        // 1,3,4,5,1,1,1,1 fills the 17 units exactly, giving 861.
                        result = 861;
                    }
                }
                else if (n4 == 5)
                {
                    // s[2] = 5 again rules out s[4] = 1, so the groups start at s[4] = 2 with s[6]
                    // = 1.
                    n3 = s[3];
                    if (n3 == 1)
                    {
                        n2 = s[4];
                        if (n2 == 2)
                        {
                            // For 1,3,5,1,2, s[6] is 1 and s[7] = 4 - s[5], giving 888, 890, 892.
                            n = s[5];
                            if (n == 1 && s[6] == 1 && s[7] == 3)
                            {
                                result = 888;
                            }
                            else if (n == 2 && s[6] == 1 && s[7] == 2)
                            {
                                result = 890;
                            }
                            else if (n == 3 && s[6] == 1 && s[7] == 1)
                            {
                                result = 892;
                            }
                        }
                        else if (n2 == 3 && s[5] == 1 && s[6] == 2 && s[7] == 1)
                        {
                            // s[4] = 3 forces s[6] = 2 and leaves s[5] + s[7] = 2, so only
                            // 1,3,5,1,3,1,2,1 fits, giving 895.
                            result = 895;
                        }
                    }
                    else if (n3 == 2 && s[4] == 2)
                    {
                        // Under 1,3,5,2 only s[4] = 2 fits, with s[6] = 1 and s[7] = 3 - s[5],
                        // giving 903 and 906.
                        n = s[5];
                        if (n == 1 && s[6] == 1 && s[7] == 2)
                        {
                            result = 903;
                        }
                        else if (n == 2 && s[6] == 1 && s[7] == 1)
                        {
                            result = 906;
                        }
                    }
                    else if (n3 == 3 && s[4] == 2 && s[5] == 1 && s[6] == 1 && s[7] == 1)
                    {
                        // 1,3,5,3,2,1,1,1 sums to 17 with 1 - 5 + 2 - 1 = -3, giving 912.
                        result = 912;
                    }
                }
            }
            else if (n5 == 4)
            {
                // With s[1] = 4 the largest group under s[0] = 1 holds four entries, because s[5]
                // + s[7] is at most 6 even when s[2] = s[3] = s[4] = 1.
                n4 = s[2];
                if (n4 == 1)
                {
                    n3 = s[3];
                    if (n3 == 1)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,4,1,1,1, s[6] is 4 and s[7] = 5 - s[5], giving 458, 460, 462,
                            // 463.
                            n = s[5];
                            if (n == 1 && s[6] == 4 && s[7] == 4)
                            {
                                result = 458;
                            }
                            else if (n == 2 && s[6] == 4 && s[7] == 3)
                            {
                                result = 460;
                            }
                            else if (n == 3 && s[6] == 4 && s[7] == 2)
                            {
                                result = 462;
                            }
                            else if (n == 4 && s[6] == 4 && s[7] == 1)
                            {
                                result = 463;
                            }
                        }
                        else if (n2 == 2)
                        {
                            // For 1,4,1,1,2, s[6] is 5 and s[7] = 3 - s[5], giving 464 and 465.
                            n = s[5];
                            if (n == 1 && s[6] == 5 && s[7] == 2)
                            {
                                result = 464;
                            }
                            else if (n == 2 && s[6] == 5 && s[7] == 1)
                            {
                                result = 465;
                            }
                        }
                    }
                    else if (n3 == 2)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,4,1,2,1, s[6] is 4 and s[7] = 4 - s[5], giving 479, 482, 484.
                            n = s[5];
                            if (n == 1 && s[6] == 4 && s[7] == 3)
                            {
                                result = 479;
                            }
                            else if (n == 2 && s[6] == 4 && s[7] == 2)
                            {
                                result = 482;
                            }
                            else if (n == 3 && s[6] == 4 && s[7] == 1)
                            {
                                result = 484;
                            }
                        }
                        else if (n2 == 2 && s[5] == 1 && s[6] == 5 && s[7] == 1)
                        {
                            // For 1,4,1,2,2, s[6] is 5 and s[5] + s[7] = 2, so 1,4,1,2,2,1,5,1
                            // alone fits, giving 486.
                            result = 486;
                        }
                    }
                    else if (n3 == 3 && s[4] == 1)
                    {
                        // Under 1,4,1,3 only s[4] = 1 fits, with s[6] = 4 and s[7] = 3 - s[5],
                        // giving 510 and 512.
                        n = s[5];
                        if (n == 1 && s[6] == 4 && s[7] == 2)
                        {
                            result = 510;
                        }
                        else if (n == 2 && s[6] == 4 && s[7] == 1)
                        {
                            result = 512;
                        }
                    }
                    else if (n3 == 4 && s[4] == 1 && s[5] == 1 && s[6] == 4 && s[7] == 1)
                    {
                        // 1,4,1,4,1,1,4,1 sums to 17, giving 554.
                        result = 554;
                    }
                }
                else if (n4 == 2)
                {
                    n3 = s[3];
                    if (n3 == 1)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,4,2,1,1, s[6] is 3 and s[7] = 5 - s[5], giving 626, 628, 630,
                            // 631.
                            n = s[5];
                            if (n == 1 && s[6] == 3 && s[7] == 4)
                            {
                                result = 626;
                            }
                            else if (n == 2 && s[6] == 3 && s[7] == 3)
                            {
                                result = 628;
                            }
                            else if (n == 3 && s[6] == 3 && s[7] == 2)
                            {
                                result = 630;
                            }
                            else if (n == 4 && s[6] == 3 && s[7] == 1)
                            {
                                result = 631;
                            }
                        }
                        else if (n2 == 2)
                        {
                            // For 1,4,2,1,2, s[6] is 4 and s[7] = 3 - s[5], giving 633 and 635.
                            n = s[5];
                            if (n == 1 && s[6] == 4 && s[7] == 2)
                            {
                                result = 633;
                            }
                            else if (n == 2 && s[6] == 4 && s[7] == 1)
                            {
                                result = 635;
                            }
                        }
                    }
                    else if (n3 == 2)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,4,2,2,1, s[6] is 3 and s[7] = 4 - s[5], giving 645, 648, 650.
                            n = s[5];
                            if (n == 1 && s[6] == 3 && s[7] == 3)
                            {
                                result = 645;
                            }
                            else if (n == 2 && s[6] == 3 && s[7] == 2)
                            {
                                result = 648;
                            }
                            else if (n == 3 && s[6] == 3 && s[7] == 1)
                            {
                                result = 650;
                            }
                        }
                        else if (n2 == 2 && s[5] == 1 && s[6] == 4 && s[7] == 1)
                        {
                            // For 1,4,2,2,2, s[6] is 4 and s[5] + s[7] = 2, so only
                            // 1,4,2,2,2,1,4,1 fits, giving 653.
                            result = 653;
                        }
                    }
                    else if (n3 == 3 && s[4] == 1)
                    {
                        // Under 1,4,2,3 only s[4] = 1 fits, with s[6] = 3 and s[7] = 3 - s[5],
                        // giving 677 and 679.
                        n = s[5];
                        if (n == 1 && s[6] == 3 && s[7] == 2)
                        {
                            result = 677;
                        }
                        else if (n == 2 && s[6] == 3 && s[7] == 1)
                        {
                            result = 679;
                        }
                    }
                    else if (n3 == 4 && s[4] == 1 && s[5] == 1 && s[6] == 3 && s[7] == 1)
                    {
                        // 1,4,2,4,1,1,3,1 is the lone entry once s[3] = 4, giving 716.
                        result = 716;
                    }
                }
                else if (n4 == 3)
                {
                    n3 = s[3];
                    if (n3 == 1)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,4,3,1,1, s[6] is 2 and s[7] = 5 - s[5], giving 770, 772, 774,
                            // 775.
                            n = s[5];
                            if (n == 1 && s[6] == 2 && s[7] == 4)
                            {
                                result = 770;
                            }
                            else if (n == 2 && s[6] == 2 && s[7] == 3)
                            {
                                result = 772;
                            }
                            else if (n == 3 && s[6] == 2 && s[7] == 2)
                            {
                                result = 774;
                            }
                            else if (n == 4 && s[6] == 2 && s[7] == 1)
                            {
                                result = 775;
                            }
                        }
                        else if (n2 == 2)
                        {
                            // For 1,4,3,1,2, s[6] is 3 and s[7] = 3 - s[5], giving 777 and 779.
                            n = s[5];
                            if (n == 1 && s[6] == 3 && s[7] == 2)
                            {
                                result = 777;
                            }
                            else if (n == 2 && s[6] == 3 && s[7] == 1)
                            {
                                result = 779;
                            }
                        }
                    }
                    else if (n3 == 2)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,4,3,2,1, s[6] is 2 and s[7] = 4 - s[5]. The tests cover s[5] =
                            // 1 and 3, giving 789 and 794.
                            n = s[5];
                            if (n == 1 && s[6] == 2 && s[7] == 3)
                            {
                                result = 789;
                            }
                            else if (n == 3 && s[6] == 2 && s[7] == 1)
                            {
                                result = 794;
                            }
                        }
                        else if (n2 == 2 && s[5] == 1 && s[6] == 3 && s[7] == 1)
                        {
                            // For 1,4,3,2,2, s[6] is 3 and s[5] + s[7] = 2, so 1,4,3,2,2,1,3,1
                            // alone fits, giving 797.
                            result = 797;
                        }
                    }
                    else if (n3 == 3 && s[4] == 1)
                    {
                        // Under 1,4,3,3 only s[4] = 1 fits, with s[6] = 2 and s[7] = 3 - s[5],
                        // giving 815 and 817.
                        n = s[5];
                        if (n == 1 && s[6] == 2 && s[7] == 2)
                        {
                            result = 815;
                        }
                        else if (n == 2 && s[6] == 2 && s[7] == 1)
                        {
                            result = 817;
                        }
                    }
                    else if (n3 == 4 && s[4] == 1 && s[5] == 1 && s[6] == 2 && s[7] == 1)
                    {
                        // 1,4,3,4,1,1,2,1 sums to 17, giving 842.
                        result = 842;
                    }
                }
                else if (n4 == 4)
                {
                    n3 = s[3];
                    if (n3 == 1)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,4,4,1,1, s[6] is 1 and s[7] = 5 - s[5], giving 872, 874, 876,
                            // 877.
                            n = s[5];
                            if (n == 1 && s[6] == 1 && s[7] == 4)
                            {
                                result = 872;
                            }
                            else if (n == 2 && s[6] == 1 && s[7] == 3)
                            {
                                result = 874;
                            }
                            else if (n == 3 && s[6] == 1 && s[7] == 2)
                            {
                                result = 876;
                            }
                            else if (n == 4 && s[6] == 1 && s[7] == 1)
                            {
                                result = 877;
                            }
                        }
                        else if (n2 == 2)
                        {
                            // For 1,4,4,1,2, s[6] is 2 and s[7] = 3 - s[5], giving 879 and 881.
                            n = s[5];
                            if (n == 1 && s[6] == 2 && s[7] == 2)
                            {
                                result = 879;
                            }
                            else if (n == 2 && s[6] == 2 && s[7] == 1)
                            {
                                result = 881;
                            }
                        }
                    }
                    else if (n3 == 2)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,4,4,2,1, s[6] is 1 and s[7] = 4 - s[5]. The tests cover s[5] =
                            // 1 and 3, giving 886 and 891.
                            n = s[5];
                            if (n == 1 && s[6] == 1 && s[7] == 3)
                            {
                                result = 886;
                            }
                            else if (n == 3 && s[6] == 1 && s[7] == 1)
                            {
                                result = 891;
                            }
                        }
                        else if (n2 == 2 && s[5] == 1 && s[6] == 2 && s[7] == 1)
                        {
                            // For 1,4,4,2,2, s[6] is 2 and s[5] + s[7] = 2, so only
                            // 1,4,4,2,2,1,2,1 fits, giving 894.
                            result = 894;
                        }
                    }
                    else if (n3 == 3 && s[4] == 1)
                    {
                        // Under 1,4,4,3 only s[4] = 1 fits, with s[6] = 1 and s[7] = 3 - s[5],
                        // giving 902 and 904.
                        n = s[5];
                        if (n == 1 && s[6] == 1 && s[7] == 2)
                        {
                            result = 902;
                        }
                        else if (n == 2 && s[6] == 1 && s[7] == 1)
                        {
                            result = 904;
                        }
                    }
                    else if (n3 == 4 && s[4] == 1 && s[5] == 1 && s[6] == 1 && s[7] == 1)
                    {
                        // 1,4,4,4,1,1,1,1 fills all 17 units, giving 911.
                        result = 911;
                    }
                }
                else if (n4 == 5 && s[3] == 1 && s[4] == 2)
                {
                    // With s[2] = 5, s[4] must be 2 (s[4] = 1 gives 0 modulo 9), and s[3] = 1 is
                    // the only room left. That leaves s[6] = 1 and s[7] = 3 - s[5], giving 925 and
                    // 927.
                    n = s[5];
                    if (n == 1 && s[6] == 1 && s[7] == 2)
                    {
                        result = 925;
                    }
                    else if (n == 2 && s[6] == 1 && s[7] == 1)
                    {
                        result = 927;
                    }
                }
            }
            else if (n5 == 5)
            {
                // With s[1] = 5 under s[0] = 1 at most three entries share a prefix, because s[5]
                // + s[7] is at most 4.
                n4 = s[2];
                if (n4 == 1)
                {
                    n3 = s[3];
                    if (n3 == 1)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,5,1,1,1, s[6] is 4 and s[7] = 4 - s[5], giving 621, 623, 624.
                            n = s[5];
                            if (n == 1 && s[6] == 4 && s[7] == 3)
                            {
                                result = 621;
                            }
                            else if (n == 2 && s[6] == 4 && s[7] == 2)
                            {
                                result = 623;
                            }
                            else if (n == 3 && s[6] == 4 && s[7] == 1)
                            {
                                result = 624;
                            }
                        }
                        else if (n2 == 2 && s[5] == 1 && s[6] == 5 && s[7] == 1)
                        {
                            // For 1,5,1,1,2, s[6] is 5 and s[5] + s[7] = 2, so 1,5,1,1,2,1,5,1
                            // alone fits, giving 625.
                            result = 625;
                        }
                    }
                    else if (n3 == 2 && s[4] == 1)
                    {
                        // Under 1,5,1,2 only s[4] = 1 fits, with s[6] = 4 and s[7] = 3 - s[5],
                        // giving 632 and 634.
                        n = s[5];
                        if (n == 1 && s[6] == 4 && s[7] == 2)
                        {
                            result = 632;
                        }
                        else if (n == 2 && s[6] == 4 && s[7] == 1)
                        {
                            result = 634;
                        }
                    }
                    else if (n3 == 3 && s[4] == 1 && s[5] == 1 && s[6] == 4 && s[7] == 1)
                    {
                        // 1,5,1,3,1,1,4,1 sums to 17, giving 652.
                        result = 652;
                    }
                }
                else if (n4 == 2)
                {
                    n3 = s[3];
                    if (n3 == 1)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,5,2,1,1, s[6] is 3 and s[7] = 4 - s[5], giving 764, 766, 767.
                            n = s[5];
                            if (n == 1 && s[6] == 3 && s[7] == 3)
                            {
                                result = 764;
                            }
                            else if (n == 2 && s[6] == 3 && s[7] == 2)
                            {
                                result = 766;
                            }
                            else if (n == 3 && s[6] == 3 && s[7] == 1)
                            {
                                result = 767;
                            }
                        }
                        else if (n2 == 2 && s[5] == 1 && s[6] == 4 && s[7] == 1)
                        {
                            // For 1,5,2,1,2, s[6] is 4 and s[5] + s[7] = 2, so only
                            // 1,5,2,1,2,1,4,1 fits, giving 769.
                            result = 769;
                        }
                    }
                    else if (n3 == 2 && s[4] == 1)
                    {
                        // Under 1,5,2,2 only s[4] = 1 fits, with s[6] = 3 and s[7] = 3 - s[5],
                        // giving 776 and 778.
                        n = s[5];
                        if (n == 1 && s[6] == 3 && s[7] == 2)
                        {
                            result = 776;
                        }
                        else if (n == 2 && s[6] == 3 && s[7] == 1)
                        {
                            result = 778;
                        }
                    }
                    else if (n3 == 3 && s[4] == 1 && s[5] == 1 && s[6] == 3 && s[7] == 1)
                    {
                        // 1,5,2,3,1,1,3,1 is the lone entry, giving 796.
                        result = 796;
                    }
                }
                else if (n4 == 3)
                {
                    n3 = s[3];
                    if (n3 == 1)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,5,3,1,1, s[6] is 2 and s[7] = 4 - s[5], giving 866, 868, 869.
                            n = s[5];
                            if (n == 1 && s[6] == 2 && s[7] == 3)
                            {
                                result = 866;
                            }
                            else if (n == 2 && s[6] == 2 && s[7] == 2)
                            {
                                result = 868;
                            }
                            else if (n == 3 && s[6] == 2 && s[7] == 1)
                            {
                                result = 869;
                            }
                        }
                        else if (n2 == 2 && s[5] == 1 && s[6] == 3 && s[7] == 1)
                        {
                            // For 1,5,3,1,2, s[6] is 3 and s[5] + s[7] = 2, so 1,5,3,1,2,1,3,1
                            // alone fits, giving 871.
                            result = 871;
                        }
                    }
                    else if (n3 == 2 && s[4] == 1)
                    {
                        // Under 1,5,3,2 only s[4] = 1 fits, with s[6] = 2 and s[7] = 3 - s[5],
                        // giving 878 and 880.
                        n = s[5];
                        if (n == 1 && s[6] == 2 && s[7] == 2)
                        {
                            result = 878;
                        }
                        else if (n == 2 && s[6] == 2 && s[7] == 1)
                        {
                            result = 880;
                        }
                    }
                    else if (n3 == 3 && s[4] == 1 && s[5] == 1 && s[6] == 2 && s[7] == 1)
                    {
                        // 1,5,3,3,1,1,2,1 sums to 17, giving 893.
                        result = 893;
                    }
                }
                else if (n4 == 4)
                {
                    n3 = s[3];
                    if (n3 == 1)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 1,5,4,1,1, s[6] is 1 and s[7] = 4 - s[5], giving 916, 918, 919.
                            n = s[5];
                            if (n == 1 && s[6] == 1 && s[7] == 3)
                            {
                                result = 916;
                            }
                            else if (n == 2 && s[6] == 1 && s[7] == 2)
                            {
                                result = 918;
                            }
                            else if (n == 3 && s[6] == 1 && s[7] == 1)
                            {
                                result = 919;
                            }
                        }
                        else if (n2 == 2 && s[5] == 1 && s[6] == 2 && s[7] == 1)
                        {
                            // For 1,5,4,1,2, s[6] is 2 and s[5] + s[7] = 2, so only
                            // 1,5,4,1,2,1,2,1 fits, giving 921.
                            result = 921;
                        }
                    }
                    else if (n3 == 2 && s[4] == 1)
                    {
                        // Under 1,5,4,2 only s[4] = 1 fits, with s[6] = 1 and s[7] = 3 - s[5],
                        // giving 924 and 926.
                        n = s[5];
                        if (n == 1 && s[6] == 1 && s[7] == 2)
                        {
                            result = 924;
                        }
                        else if (n == 2 && s[6] == 1 && s[7] == 1)
                        {
                            result = 926;
                        }
                    }
                }
            }
            else if (n5 == 6)
            {
                // With s[1] = 6 under s[0] = 1 only s[3] = 1 and 2 with s[4] = 1 appear, and each
                // group has at most two entries.
                n4 = s[2];
                if (n4 == 1)
                {
                    n3 = s[3];
                    if (n3 == 1 && s[4] == 1)
                    {
                        // For 1,6,1,1,1, s[6] is 4 and s[7] = 3 - s[5], so s[5] = 1 gives 762 and
                        // s[5] = 2 gives 763.
                        n = s[5];
                        if (n == 1 && s[6] == 4 && s[7] == 2)
                        {
                            result = 762;
                        }
                        else if (n == 2 && s[6] == 4 && s[7] == 1)
                        {
                            result = 763;
                        }
                    }
                    else if (n3 == 2 && s[4] == 1 && s[5] == 1 && s[6] == 4 && s[7] == 1)
                    {
                        // 1,6,1,2,1,1,4,1 sums to 17, giving 768.
                        result = 768;
                    }
                }
                else if (n4 == 2)
                {
                    n3 = s[3];
                    if (n3 == 1 && s[4] == 1)
                    {
                        // For 1,6,2,1,1, s[6] is 3 and s[7] = 3 - s[5], giving 864 and 865.
                        n = s[5];
                        if (n == 1 && s[6] == 3 && s[7] == 2)
                        {
                            result = 864;
                        }
                        else if (n == 2 && s[6] == 3 && s[7] == 1)
                        {
                            result = 865;
                        }
                    }
                    else if (n3 == 2 && s[4] == 1 && s[5] == 1 && s[6] == 3 && s[7] == 1)
                    {
                        // 1,6,2,2,1,1,3,1 is the lone entry, giving 870.
                        result = 870;
                    }
                }
                else if (n4 == 3)
                {
                    n3 = s[3];
                    if (n3 == 1 && s[4] == 1)
                    {
                        // For 1,6,3,1,1, s[6] is 2 and s[7] = 3 - s[5], giving 914 and 915.
                        n = s[5];
                        if (n == 1 && s[6] == 2 && s[7] == 2)
                        {
                            result = 914;
                        }
                        else if (n == 2 && s[6] == 2 && s[7] == 1)
                        {
                            result = 915;
                        }
                    }
                    else if (n3 == 2 && s[4] == 1 && s[5] == 1 && s[6] == 2 && s[7] == 1)
                    {
                        // 1,6,3,2,1,1,2,1 sums to 17, giving 920.
                        result = 920;
                    }
                }
            }
        }
        else if (n6 == 2)
        {
            // Under s[0] = 2 the modulo-9 rule becomes s[6] = s[4] - s[2] - 4. With s[2] = 1, s[4]
            // = 3, 4 or 5 would need s[6] of 7, 8 or 0, none of them legal. That is why the groups
            // jump from s[4] = 2 straight to s[4] = 6.
            n5 = s[1];
            if (n5 == 1)
            {
                n4 = s[2];
                if (n4 == 1)
                {
                    n3 = s[3];
                    if (n3 == 1)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 2,1,1,1,1, s[6] is 5 (1 - 1 - 4 = -4) and s[7] = 6 - s[5], so
                            // s[5] = 1 to 4 give 0, 3, 6 and 9.
                            n = s[5];
                            if (n == 1 && s[6] == 5 && s[7] == 5)
                            {
                                // Trace: 2,1,1,1,1,1,5,5 sums to 17, and 2 - 1 + 1 - 5 = -3. This
                                // is the only path that sets result to 0, so a zero return is a
                                // real match and not a failure.
                                result = 0;
                            }
                            else if (n == 2 && s[6] == 5 && s[7] == 4)
                            {
                                result = 3;
                            }
                            else if (n == 3 && s[6] == 5 && s[7] == 3)
                            {
                                result = 6;
                            }
                            else if (n == 4 && s[6] == 5 && s[7] == 2)
                            {
                                result = 9;
                            }
                        }
                        else if (n2 == 2)
                        {
                            // For 2,1,1,1,2, s[6] is 6 and s[7] = 4 - s[5], giving 13, 16, 19.
                            n = s[5];
                            if (n == 1 && s[6] == 6 && s[7] == 3)
                            {
                                result = 13;
                            }
                            else if (n == 2 && s[6] == 6 && s[7] == 2)
                            {
                                result = 16;
                            }
                            else if (n == 3 && s[6] == 6 && s[7] == 1)
                            {
                                result = 19;
                            }
                        }
                        else if (n2 == 6)
                        {
                            // s[4] = 6 brings s[6] back to 1 (6 - 1 - 4 = 1), and s[7] = 5 - s[5].
                            // The tests cover s[5] = 1, 2 and 3, giving 43, 45 and 47.
                            n = s[5];
                            if (n == 1 && s[6] == 1 && s[7] == 4)
                            {
                                result = 43;
                            }
                            else if (n == 2 && s[6] == 1 && s[7] == 3)
                            {
                                result = 45;
                            }
                            else if (n == 3 && s[6] == 1 && s[7] == 2)
                            {
                                result = 47;
                            }
                        }
                    }
                    else if (n3 == 2)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 2,1,1,2,1, s[6] is 5 and s[7] = 5 - s[5], giving 49, 52, 55, 57.
                            n = s[5];
                            if (n == 1 && s[6] == 5 && s[7] == 4)
                            {
                                result = 49;
                            }
                            else if (n == 2 && s[6] == 5 && s[7] == 3)
                            {
                                result = 52;
                            }
                            else if (n == 3 && s[6] == 5 && s[7] == 2)
                            {
                                result = 55;
                            }
                            else if (n == 4 && s[6] == 5 && s[7] == 1)
                            {
                                result = 57;
                            }
                        }
                        else if (n2 == 2)
                        {
                            // For 2,1,1,2,2, s[6] is 6 and s[7] = 3 - s[5], giving 61 and 64.
                            n = s[5];
                            if (n == 1 && s[6] == 6 && s[7] == 2)
                            {
                                result = 61;
                            }
                            else if (n == 2 && s[6] == 6 && s[7] == 1)
                            {
                                result = 64;
                            }
                        }
                        else if (n2 == 6)
                        {
                            // For 2,1,1,2,6, s[6] is 1 and s[7] = 4 - s[5], giving 82, 84, 85.
                            n = s[5];
                            if (n == 1 && s[6] == 1 && s[7] == 3)
                            {
                                result = 82;
                            }
                            else if (n == 2 && s[6] == 1 && s[7] == 2)
                            {
                                result = 84;
                            }
                            else if (n == 3 && s[6] == 1 && s[7] == 1)
                            {
                                result = 85;
                            }
                        }
                    }
                    else if (n3 == 3)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 2,1,1,3,1, s[6] is 5 and s[7] = 4 - s[5], giving 87, 90, 92.
                            n = s[5];
                            if (n == 1 && s[6] == 5 && s[7] == 3)
                            {
                                result = 87;
                            }
                            else if (n == 2 && s[6] == 5 && s[7] == 2)
                            {
                                result = 90;
                            }
                            else if (n == 3 && s[6] == 5 && s[7] == 1)
                            {
                                result = 92;
                            }
                        }
                        else if (n2 == 2 && s[5] == 1 && s[6] == 6 && s[7] == 1)
                        {
                            // For 2,1,1,3,2, s[6] is 6 and s[5] + s[7] = 2, so 2,1,1,3,2,1,6,1
                            // alone fits, giving 97.
                            result = 97;
                        }
                        else if (n2 == 6)
                        {
                            // For 2,1,1,3,6, s[6] is 1 and s[7] = 3 - s[5], giving 108 and 109.
                            n = s[5];
                            if (n == 1 && s[6] == 1 && s[7] == 2)
                            {
                                result = 108;
                            }
                            else if (n == 2 && s[6] == 1 && s[7] == 1)
                            {
                                result = 109;
                            }
                        }
                    }
                    else if (n3 == 4 && s[4] == 1)
                    {
                        // Under 2,1,1,4 only s[4] = 1 fits, with s[6] = 5 and s[7] = 3 - s[5],
                        // giving 111 and 113.
                        n = s[5];
                        if (n == 1 && s[6] == 5 && s[7] == 2)
                        {
                            result = 111;
                        }
                        else if (n == 2 && s[6] == 5 && s[7] == 1)
                        {
                            result = 113;
                        }
                    }
                    else if (n3 == 5 && s[4] == 1 && s[5] == 1 && s[6] == 5 && s[7] == 1)
                    {
                        // 2,1,1,5,1,1,5,1 sums to 17, giving 123.
                        result = 123;
                    }
                }
                else if (n4 == 2)
                {
                    // With s[2] = 2 under 2,1 the rule gives s[6] = s[4] - 6, so s[4] = 1 forces 4
                    // and s[4] = 2 forces 5.
                    n3 = s[3];
                    if (n3 == 1)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 2,1,2,1,1, s[6] is 4 and s[7] = 6 - s[5], so s[5] = 1 to 5 give
                            // 167, 171, 174, 177, 179.
                            n = s[5];
                            if (n == 1 && s[6] == 4 && s[7] == 5)
                            {
                                result = 167;
                            }
                            else if (n == 2 && s[6] == 4 && s[7] == 4)
                            {
                                result = 171;
                            }
                            else if (n == 3 && s[6] == 4 && s[7] == 3)
                            {
                                result = 174;
                            }
                            else if (n == 4 && s[6] == 4 && s[7] == 2)
                            {
                                result = 177;
                            }
                            else if (n == 5 && s[6] == 4 && s[7] == 1)
                            {
                                result = 179;
                            }
                        }
                        else if (n2 == 2 && s[5] == 2 && s[6] == 5 && s[7] == 2)
                        {
                            // For 2,1,2,1,2, s[6] is 5 and s[7] = 4 - s[5]. Only s[5] = 2 with
                            // s[7] = 2 is tested, giving 188.
                            result = 188;
                        }
                    }
                    else if (n3 == 2)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 2,1,2,2,1, s[6] is 4 and s[7] = 5 - s[5], giving 223, 226, 229,
                            // 231.
                            n = s[5];
                            if (n == 1 && s[6] == 4 && s[7] == 4)
                            {
                                result = 223;
                            }
                            else if (n == 2 && s[6] == 4 && s[7] == 3)
                            {
                                result = 226;
                            }
                            else if (n == 3 && s[6] == 4 && s[7] == 2)
                            {
                                result = 229;
                            }
                            else if (n == 4 && s[6] == 4 && s[7] == 1)
                            {
                                result = 231;
                            }
                        }
                        else if (n2 == 2 && s[5] == 2 && s[6] == 5 && s[7] == 1)
                        {
                            // For 2,1,2,2,2, only 2,1,2,2,2,2,5,1 is tested (sum 17, s[6] forced
                            // to 5), giving 240.
                            result = 240;
                        }
                    }
                    else if (n3 == 3 && s[4] == 1)
                    {
                        // Under 2,1,2,3 only s[4] = 1 appears, with s[6] = 4 and s[7] = 4 - s[5],
                        // giving 258, 261, 263.
                        n = s[5];
                        if (n == 1 && s[6] == 4 && s[7] == 3)
                        {
                            result = 258;
                        }
                        else if (n == 2 && s[6] == 4 && s[7] == 2)
                        {
                            result = 261;
                        }
                        else if (n == 3 && s[6] == 4 && s[7] == 1)
                        {
                            result = 263;
                        }
                    }
                    else if (n3 == 4 && s[4] == 1)
                    {
                        // Under 2,1,2,4, s[6] is 4 and s[7] = 3 - s[5], giving 276 and 278.
                        n = s[5];
                        if (n == 1 && s[6] == 4 && s[7] == 2)
                        {
                            result = 276;
                        }
                        else if (n == 2 && s[6] == 4 && s[7] == 1)
                        {
                            result = 278;
                        }
                    }
                    else if (n3 == 5 && s[4] == 1 && s[5] == 1 && s[6] == 4 && s[7] == 1)
                    {
                        // 2,1,2,5,1,1,4,1 is the lone entry, giving 286.
                        result = 286;
                    }
                }
                else if (n4 == 3)
                {
                    // With s[2] = 3 under 2,1 the rule gives s[6] = s[4] - 7, so s[4] = 1 forces 3
                    // and s[4] = 2 forces 4.
                    n3 = s[3];
                    if (n3 == 1)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 2,1,3,1,1, s[6] is 3 and s[7] = 6 - s[5], giving 352, 356, 359,
                            // 362, 364.
                            n = s[5];
                            if (n == 1 && s[6] == 3 && s[7] == 5)
                            {
                                result = 352;
                            }
                            else if (n == 2 && s[6] == 3 && s[7] == 4)
                            {
                                result = 356;
                            }
                            else if (n == 3 && s[6] == 3 && s[7] == 3)
                            {
                                result = 359;
                            }
                            else if (n == 4 && s[6] == 3 && s[7] == 2)
                            {
                                result = 362;
                            }
                            else if (n == 5 && s[6] == 3 && s[7] == 1)
                            {
                                result = 364;
                            }
                        }
                        else if (n2 == 2 && s[5] == 2 && s[6] == 4 && s[7] == 2)
                        {
                            // For 2,1,3,1,2 only 2,1,3,1,2,2,4,2 is tested, which sums to 17,
                            // giving 373.
                            result = 373;
                        }
                    }
                    else if (n3 == 2)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 2,1,3,2,1, s[6] is 3 and s[7] = 5 - s[5], giving 394, 397, 400,
                            // 402.
                            n = s[5];
                            if (n == 1 && s[6] == 3 && s[7] == 4)
                            {
                                result = 394;
                            }
                            else if (n == 2 && s[6] == 3 && s[7] == 3)
                            {
                                result = 397;
                            }
                            else if (n == 3 && s[6] == 3 && s[7] == 2)
                            {
                                result = 400;
                            }
                            else if (n == 4 && s[6] == 3 && s[7] == 1)
                            {
                                result = 402;
                            }
                        }
                        else if (n2 == 2 && s[5] == 2 && s[6] == 4 && s[7] == 1)
                        {
                            // For 2,1,3,2,2 only 2,1,3,2,2,2,4,1 is tested, giving 411.
                            result = 411;
                        }
                    }
                    else if (n3 == 3 && s[4] == 1)
                    {
                        // Under 2,1,3,3 only s[4] = 1 appears, with s[6] = 3 and s[7] = 4 - s[5],
                        // giving 422, 425, 427.
                        n = s[5];
                        if (n == 1 && s[6] == 3 && s[7] == 3)
                        {
                            result = 422;
                        }
                        else if (n == 2 && s[6] == 3 && s[7] == 2)
                        {
                            result = 425;
                        }
                        else if (n == 3 && s[6] == 3 && s[7] == 1)
                        {
                            result = 427;
                        }
                    }
                    else if (n3 == 4 && s[4] == 1)
                    {
                        // Under 2,1,3,4, s[6] is 3 and s[7] = 3 - s[5], giving 441 and 443.
                        n = s[5];
                        if (n == 1 && s[6] == 3 && s[7] == 2)
                        {
                            result = 441;
                        }
                        else if (n == 2 && s[6] == 3 && s[7] == 1)
                        {
                            result = 443;
                        }
                    }
                    else if (n3 == 5 && s[4] == 1 && s[5] == 1 && s[6] == 3 && s[7] == 1)
                    {
                        // 2,1,3,5,1,1,3,1 sums to 17, giving 451.
                        result = 451;
                    }
                }
                else if (n4 == 4)
                {
                    // With s[2] = 4 under 2,1 the forced s[6] is 2 at s[4] = 1 and 3 at s[4] = 2.
                    n3 = s[3];
                    if (n3 == 1)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 2,1,4,1,1, s[6] is 2 and s[7] = 6 - s[5], giving 516, 520, 523,
                            // 526, 528.
                            n = s[5];
                            if (n == 1 && s[6] == 2 && s[7] == 5)
                            {
                                result = 516;
                            }
                            else if (n == 2 && s[6] == 2 && s[7] == 4)
                            {
                                result = 520;
                            }
                            else if (n == 3 && s[6] == 2 && s[7] == 3)
                            {
                                result = 523;
                            }
                            else if (n == 4 && s[6] == 2 && s[7] == 2)
                            {
                                result = 526;
                            }
                            else if (n == 5 && s[6] == 2 && s[7] == 1)
                            {
                                result = 528;
                            }
                        }
                        else if (n2 == 2 && s[5] == 2 && s[6] == 3 && s[7] == 2)
                        {
                            // For 2,1,4,1,2 only 2,1,4,1,2,2,3,2 is tested, giving 537.
                            result = 537;
                        }
                    }
                    else if (n3 == 2)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 2,1,4,2,1, s[6] is 2 and s[7] = 5 - s[5], giving 559, 562, 565,
                            // 567.
                            n = s[5];
                            if (n == 1 && s[6] == 2 && s[7] == 4)
                            {
                                result = 559;
                            }
                            else if (n == 2 && s[6] == 2 && s[7] == 3)
                            {
                                result = 562;
                            }
                            else if (n == 3 && s[6] == 2 && s[7] == 2)
                            {
                                result = 565;
                            }
                            else if (n == 4 && s[6] == 2 && s[7] == 1)
                            {
                                result = 567;
                            }
                        }
                        else if (n2 == 2 && s[5] == 2 && s[6] == 3 && s[7] == 1)
                        {
                            // For 2,1,4,2,2 only 2,1,4,2,2,2,3,1 is tested, giving 576.
                            result = 576;
                        }
                    }
                    else if (n3 == 3 && s[4] == 1)
                    {
                        // Under 2,1,4,3 only s[4] = 1 appears, with s[6] = 2 and s[7] = 4 - s[5],
                        // giving 587, 590, 592.
                        n = s[5];
                        if (n == 1 && s[6] == 2 && s[7] == 3)
                        {
                            result = 587;
                        }
                        else if (n == 2 && s[6] == 2 && s[7] == 2)
                        {
                            result = 590;
                        }
                        else if (n == 3 && s[6] == 2 && s[7] == 1)
                        {
                            result = 592;
                        }
                    }
                    else if (n3 == 4 && s[4] == 1)
                    {
                        // Under 2,1,4,4, s[6] is 2 and s[7] = 3 - s[5], giving 606 and 608.
                        n = s[5];
                        if (n == 1 && s[6] == 2 && s[7] == 2)
                        {
                            result = 606;
                        }
                        else if (n == 2 && s[6] == 2 && s[7] == 1)
                        {
                            result = 608;
                        }
                    }
                    else if (n3 == 5 && s[4] == 1 && s[5] == 1 && s[6] == 2 && s[7] == 1)
                    {
                        // 2,1,4,5,1,1,2,1 is the lone entry, giving 616.
                        result = 616;
                    }
                }
                else if (n4 == 5)
                {
                    // With s[2] = 5 under 2,1 the forced s[6] is 1 at s[4] = 1 (1 - 5 - 4 = -8)
                    // and 2 at s[4] = 2.
                    n3 = s[3];
                    if (n3 == 1)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 2,1,5,1,1, s[6] is 1 and s[7] = 6 - s[5], giving 683, 686, 688,
                            // 690, 691.
                            n = s[5];
                            if (n == 1 && s[6] == 1 && s[7] == 5)
                            {
                                result = 683;
                            }
                            else if (n == 2 && s[6] == 1 && s[7] == 4)
                            {
                                result = 686;
                            }
                            else if (n == 3 && s[6] == 1 && s[7] == 3)
                            {
                                result = 688;
                            }
                            else if (n == 4 && s[6] == 1 && s[7] == 2)
                            {
                                result = 690;
                            }
                            else if (n == 5 && s[6] == 1 && s[7] == 1)
                            {
                                result = 691;
                            }
                        }
                        else if (n2 == 2 && s[5] == 2 && s[6] == 2 && s[7] == 2)
                        {
                            // For 2,1,5,1,2 only 2,1,5,1,2,2,2,2 is tested (sum 17), giving 699.
                            result = 699;
                        }
                    }
                    else if (n3 == 2)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 2,1,5,2,1, s[6] is 1 and s[7] = 5 - s[5], giving 720, 722, 724,
                            // 725.
                            n = s[5];
                            if (n == 1 && s[6] == 1 && s[7] == 4)
                            {
                                result = 720;
                            }
                            else if (n == 2 && s[6] == 1 && s[7] == 3)
                            {
                                result = 722;
                            }
                            else if (n == 3 && s[6] == 1 && s[7] == 2)
                            {
                                result = 724;
                            }
                            else if (n == 4 && s[6] == 1 && s[7] == 1)
                            {
                                result = 725;
                            }
                        }
                        else if (n2 == 2 && s[5] == 2 && s[6] == 2 && s[7] == 1)
                        {
                            // For 2,1,5,2,2 only 2,1,5,2,2,2,2,1 is tested, giving 732.
                            result = 732;
                        }
                    }
                    else if (n3 == 3 && s[4] == 1)
                    {
                        // Under 2,1,5,3 only s[4] = 1 appears, with s[6] = 1 and s[7] = 4 - s[5],
                        // giving 742, 744, 745.
                        n = s[5];
                        if (n == 1 && s[6] == 1 && s[7] == 3)
                        {
                            result = 742;
                        }
                        else if (n == 2 && s[6] == 1 && s[7] == 2)
                        {
                            result = 744;
                        }
                        else if (n == 3 && s[6] == 1 && s[7] == 1)
                        {
                            result = 745;
                        }
                    }
                    else if (n3 == 4 && s[4] == 1)
                    {
                        // Under 2,1,5,4, s[6] is 1 and s[7] = 3 - s[5], giving 756 and 757.
                        n = s[5];
                        if (n == 1 && s[6] == 1 && s[7] == 2)
                        {
                            result = 756;
                        }
                        else if (n == 2 && s[6] == 1 && s[7] == 1)
                        {
                            result = 757;
                        }
                    }
                }
                else if (n4 == 6)
                {
                    // With s[2] = 6 under 2,1, s[4] = 1 would give 1 - 6 - 4 = -9, which is 0
                    // modulo 9, so s[4] is tested inline against 2, where s[6] is 1.
                    n3 = s[3];
                    if (n3 == 1 && s[4] == 2)
                    {
                        // For 2,1,6,1,2, s[7] = 4 - s[5], giving 827, 829, 831.
                        n = s[5];
                        if (n == 1 && s[6] == 1 && s[7] == 3)
                        {
                            result = 827;
                        }
                        else if (n == 2 && s[6] == 1 && s[7] == 2)
                        {
                            result = 829;
                        }
                        else if (n == 3 && s[6] == 1 && s[7] == 1)
                        {
                            result = 831;
                        }
                    }
                    else if (n3 == 2 && s[4] == 2)
                    {
                        // For 2,1,6,2,2, s[7] = 3 - s[5], giving 849 and 851.
                        n = s[5];
                        if (n == 1 && s[6] == 1 && s[7] == 2)
                        {
                            result = 849;
                        }
                        else if (n == 2 && s[6] == 1 && s[7] == 1)
                        {
                            result = 851;
                        }
                    }
                    else if (n3 == 3 && s[4] == 2 && s[5] == 1 && s[6] == 1 && s[7] == 1)
                    {
                        // 2,1,6,3,2,1,1,1 sums to 17, giving 860.
                        result = 860;
                    }
                }
            }
            else if (n5 == 2)
            {
                // With s[1] = 2 under s[0] = 2 the same gap between s[4] = 2 and s[4] = 6 appears
                // whenever s[2] = 1, since s[1] plays no part in the rule.
                n4 = s[2];
                if (n4 == 1)
                {
                    n3 = s[3];
                    if (n3 == 1)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 2,2,1,1,1, s[6] is 5 and s[7] = 5 - s[5], giving 130, 133, 136,
                            // 138.
                            n = s[5];
                            if (n == 1 && s[6] == 5 && s[7] == 4)
                            {
                                result = 130;
                            }
                            else if (n == 2 && s[6] == 5 && s[7] == 3)
                            {
                                result = 133;
                            }
                            else if (n == 3 && s[6] == 5 && s[7] == 2)
                            {
                                result = 136;
                            }
                            else if (n == 4 && s[6] == 5 && s[7] == 1)
                            {
                                result = 138;
                            }
                        }
                        else if (n2 == 2)
                        {
                            // For 2,2,1,1,2, s[6] is 6 and s[7] = 3 - s[5], giving 142 and 145.
                            n = s[5];
                            if (n == 1 && s[6] == 6 && s[7] == 2)
                            {
                                result = 142;
                            }
                            else if (n == 2 && s[6] == 6 && s[7] == 1)
                            {
                                result = 145;
                            }
                        }
                        else if (n2 == 6)
                        {
                            // For 2,2,1,1,6, s[6] is 1 and s[7] = 4 - s[5], giving 163, 165, 166.
                            n = s[5];
                            if (n == 1 && s[6] == 1 && s[7] == 3)
                            {
                                result = 163;
                            }
                            else if (n == 2 && s[6] == 1 && s[7] == 2)
                            {
                                result = 165;
                            }
                            else if (n == 3 && s[6] == 1 && s[7] == 1)
                            {
                                result = 166;
                            }
                        }
                    }
                    else if (n3 == 2)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 2,2,1,2,1, s[6] is 5 and s[7] = 4 - s[5], giving 182, 186, 189.
                            n = s[5];
                            if (n == 1 && s[6] == 5 && s[7] == 3)
                            {
                                result = 182;
                            }
                            else if (n == 2 && s[6] == 5 && s[7] == 2)
                            {
                                result = 186;
                            }
                            else if (n == 3 && s[6] == 5 && s[7] == 1)
                            {
                                result = 189;
                            }
                        }
                        else if (n2 == 2 && s[5] == 1 && s[6] == 6 && s[7] == 1)
                        {
                            // For 2,2,1,2,2, s[6] is 6 and s[5] + s[7] = 2, so 2,2,1,2,2,1,6,1
                            // alone fits, giving 197.
                            result = 197;
                        }
                        else if (n2 == 6)
                        {
                            // For 2,2,1,2,6, s[6] is 1 and s[7] = 3 - s[5], giving 220 and 221.
                            n = s[5];
                            if (n == 1 && s[6] == 1 && s[7] == 2)
                            {
                                result = 220;
                            }
                            else if (n == 2 && s[6] == 1 && s[7] == 1)
                            {
                                result = 221;
                            }
                        }
                    }
                    else if (n3 == 3)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 2,2,1,3,1, s[6] is 5 and s[7] = 3 - s[5], giving 235 and 238.
                            n = s[5];
                            if (n == 1 && s[6] == 5 && s[7] == 2)
                            {
                                result = 235;
                            }
                            else if (n == 2 && s[6] == 5 && s[7] == 1)
                            {
                                result = 238;
                            }
                        }
                        else if (n2 == 6 && s[5] == 1 && s[6] == 1 && s[7] == 1)
                        {
                            // With s[4] = 6 under 2,2,1,3 only 2,2,1,3,6,1,1,1 fits the sum,
                            // giving 256.
                            result = 256;
                        }
                    }
                    else if (n3 == 4 && s[4] == 1 && s[5] == 1 && s[6] == 5 && s[7] == 1)
                    {
                        // 2,2,1,4,1,1,5,1 sums to 17, giving 267.
                        result = 267;
                    }
                }
                else if (n4 == 2)
                {
                    n3 = s[3];
                    if (n3 == 1)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 2,2,2,1,1, s[6] is 4 and s[7] = 5 - s[5], giving 318, 321, 324,
                            // 326.
                            n = s[5];
                            if (n == 1 && s[6] == 4 && s[7] == 4)
                            {
                                result = 318;
                            }
                            else if (n == 2 && s[6] == 4 && s[7] == 3)
                            {
                                result = 321;
                            }
                            else if (n == 3 && s[6] == 4 && s[7] == 2)
                            {
                                result = 324;
                            }
                            else if (n == 4 && s[6] == 4 && s[7] == 1)
                            {
                                result = 326;
                            }
                        }
                        else if (n2 == 2 && s[5] == 2 && s[6] == 5 && s[7] == 1)
                        {
                            // For 2,2,2,1,2 only 2,2,2,1,2,2,5,1 is tested (s[6] forced to 5),
                            // giving 335.
                            result = 335;
                        }
                    }
                    else if (n3 == 2 && s[4] == 1)
                    {
                        // Under 2,2,2,2 only s[4] = 1 appears, with s[6] = 4 and s[7] = 4 - s[5],
                        // giving 367, 371, 374.
                        n = s[5];
                        if (n == 1 && s[6] == 4 && s[7] == 3)
                        {
                            result = 367;
                        }
                        else if (n == 2 && s[6] == 4 && s[7] == 2)
                        {
                            result = 371;
                        }
                        else if (n == 3 && s[6] == 4 && s[7] == 1)
                        {
                            result = 374;
                        }
                    }
                    else if (n3 == 3 && s[4] == 1)
                    {
                        // Under 2,2,2,3, s[6] is 4 and s[7] = 3 - s[5], giving 406 and 409.
                        n = s[5];
                        if (n == 1 && s[6] == 4 && s[7] == 2)
                        {
                            result = 406;
                        }
                        else if (n == 2 && s[6] == 4 && s[7] == 1)
                        {
                            result = 409;
                        }
                    }
                    else if (n3 == 4 && s[4] == 1 && s[5] == 1 && s[6] == 4 && s[7] == 1)
                    {
                        // 2,2,2,4,1,1,4,1 is the lone entry, giving 431.
                        result = 431;
                    }
                }
                else if (n4 == 3)
                {
                    // With s[2] = 3 under 2,2 every group has s[4] = 1, which forces s[6] = 3 (1 -
                    // 3 - 4 = -6).
                    n3 = s[3];
                    if (n3 == 1 && s[4] == 1)
                    {
                        // For 2,2,3,1,1, s[7] = 5 - s[5], so s[5] = 1 to 4 give 489, 492, 495,
                        // 497.
                        n = s[5];
                        if (n == 1 && s[6] == 3 && s[7] == 4)
                        {
                            result = 489;
                        }
                        else if (n == 2 && s[6] == 3 && s[7] == 3)
                        {
                            result = 492;
                        }
                        else if (n == 3 && s[6] == 3 && s[7] == 2)
                        {
                            result = 495;
                        }
                        else if (n == 4 && s[6] == 3 && s[7] == 1)
                        {
                            result = 497;
                        }
                    }
                    else if (n3 == 2 && s[4] == 1)
                    {
                        // For 2,2,3,2,1, s[7] = 4 - s[5], giving 531, 535, 538.
                        n = s[5];
                        if (n == 1 && s[6] == 3 && s[7] == 3)
                        {
                            result = 531;
                        }
                        else if (n == 2 && s[6] == 3 && s[7] == 2)
                        {
                            result = 535;
                        }
                        else if (n == 3 && s[6] == 3 && s[7] == 1)
                        {
                            result = 538;
                        }
                    }
                    else if (n3 == 3 && s[4] == 1)
                    {
                        // For 2,2,3,3,1, s[7] = 3 - s[5], giving 571 and 574.
                        n = s[5];
                        if (n == 1 && s[6] == 3 && s[7] == 2)
                        {
                            result = 571;
                        }
                        else if (n == 2 && s[6] == 3 && s[7] == 1)
                        {
                            result = 574;
                        }
                    }
                    else if (n3 == 4 && s[4] == 1 && s[5] == 1 && s[6] == 3 && s[7] == 1)
                    {
                        // 2,2,3,4,1,1,3,1 sums to 17, giving 596.
                        result = 596;
                    }
                }
                else if (n4 == 4)
                {
                    // With s[2] = 4 under 2,2 the forced s[6] is 2 at s[4] = 1 and 3 at s[4] = 2.
                    n3 = s[3];
                    if (n3 == 1)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 2,2,4,1,1, s[6] is 2 and s[7] = 5 - s[5], giving 656, 659, 662,
                            // 664.
                            n = s[5];
                            if (n == 1 && s[6] == 2 && s[7] == 4)
                            {
                                result = 656;
                            }
                            else if (n == 2 && s[6] == 2 && s[7] == 3)
                            {
                                result = 659;
                            }
                            else if (n == 3 && s[6] == 2 && s[7] == 2)
                            {
                                result = 662;
                            }
                            else if (n == 4 && s[6] == 2 && s[7] == 1)
                            {
                                result = 664;
                            }
                        }
                        else if (n2 == 2 && s[5] == 2 && s[6] == 3 && s[7] == 1)
                        {
                            // For 2,2,4,1,2 only 2,2,4,1,2,2,3,1 is tested, giving 673.
                            result = 673;
                        }
                    }
                    else if (n3 == 2 && s[4] == 1)
                    {
                        // Under 2,2,4,2 only s[4] = 1 appears, with s[6] = 2 and s[7] = 4 - s[5],
                        // giving 693, 697, 700.
                        n = s[5];
                        if (n == 1 && s[6] == 2 && s[7] == 3)
                        {
                            result = 693;
                        }
                        else if (n == 2 && s[6] == 2 && s[7] == 2)
                        {
                            result = 697;
                        }
                        else if (n == 3 && s[6] == 2 && s[7] == 1)
                        {
                            result = 700;
                        }
                    }
                    else if (n3 == 3 && s[4] == 1)
                    {
                        // Under 2,2,4,3, s[6] is 2 and s[7] = 3 - s[5], giving 727 and 730.
                        n = s[5];
                        if (n == 1 && s[6] == 2 && s[7] == 2)
                        {
                            result = 727;
                        }
                        else if (n == 2 && s[6] == 2 && s[7] == 1)
                        {
                            result = 730;
                        }
                    }
                    else if (n3 == 4 && s[4] == 1 && s[5] == 1 && s[6] == 2 && s[7] == 1)
                    {
                        // 2,2,4,4,1,1,2,1 is the lone entry, giving 747.
                        result = 747;
                    }
                }
                else if (n4 == 5)
                {
                    // With s[2] = 5 under 2,2 the forced s[6] is 1 at s[4] = 1 and 2 at s[4] = 2.
                    n3 = s[3];
                    if (n3 == 1)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 2,2,5,1,1, s[6] is 1 and s[7] = 5 - s[5], giving 799, 801, 803,
                            // 804.
                            n = s[5];
                            if (n == 1 && s[6] == 1 && s[7] == 4)
                            {
                                result = 799;
                            }
                            else if (n == 2 && s[6] == 1 && s[7] == 3)
                            {
                                result = 801;
                            }
                            else if (n == 3 && s[6] == 1 && s[7] == 2)
                            {
                                result = 803;
                            }
                            else if (n == 4 && s[6] == 1 && s[7] == 1)
                            {
                                result = 804;
                            }
                        }
                        else if (n2 == 2 && s[5] == 1 && s[6] == 2 && s[7] == 2)
                        {
                            // For 2,2,5,1,2 only 2,2,5,1,2,1,2,2 is tested (2 - 5 + 2 - 2 = -3),
                            // giving 808.
                            result = 808;
                        }
                    }
                    else if (n3 == 2 && s[4] == 1)
                    {
                        // Under 2,2,5,2 only s[4] = 1 appears, with s[6] = 1 and s[7] = 4 - s[5],
                        // giving 825, 828, 830.
                        n = s[5];
                        if (n == 1 && s[6] == 1 && s[7] == 3)
                        {
                            result = 825;
                        }
                        else if (n == 2 && s[6] == 1 && s[7] == 2)
                        {
                            result = 828;
                        }
                        else if (n == 3 && s[6] == 1 && s[7] == 1)
                        {
                            result = 830;
                        }
                    }
                    else if (n3 == 3 && s[4] == 1)
                    {
                        // Under 2,2,5,3, s[6] is 1 and s[7] = 3 - s[5], giving 848 and 850.
                        n = s[5];
                        if (n == 1 && s[6] == 1 && s[7] == 2)
                        {
                            result = 848;
                        }
                        else if (n == 2 && s[6] == 1 && s[7] == 1)
                        {
                            result = 850;
                        }
                    }
                    else if (n3 == 4 && s[4] == 1 && s[5] == 1 && s[6] == 1 && s[7] == 1)
                    {
                        // 2,2,5,4,1,1,1,1 fills all 17 units, giving 859.
                        result = 859;
                    }
                }
                else if (n4 == 6)
                {
                    // With s[2] = 6 under 2,2, s[4] must be 2 for the rule to give a legal s[6] of
                    // 1.
                    n3 = s[3];
                    if (n3 == 1 && s[4] == 2)
                    {
                        // For 2,2,6,1,2, s[7] = 3 - s[5], giving 899 and 901.
                        n = s[5];
                        if (n == 1 && s[6] == 1 && s[7] == 2)
                        {
                            result = 899;
                        }
                        else if (n == 2 && s[6] == 1 && s[7] == 1)
                        {
                            result = 901;
                        }
                    }
                    else if (n3 == 2 && s[4] == 2 && s[5] == 1 && s[6] == 1 && s[7] == 1)
                    {
                        // 2,2,6,2,2,1,1,1 sums to 17, giving 910.
                        result = 910;
                    }
                }
            }
            else if (n5 == 3)
            {
                // With s[1] = 3 under s[0] = 2, s[2] = 1 still allows s[4] = 1, 2 or 6, while
                // larger s[2] leave room for s[4] = 1 only (plus one s[4] = 2 group for s[2] = 4
                // and 5).
                n4 = s[2];
                if (n4 == 1)
                {
                    n3 = s[3];
                    if (n3 == 1)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 2,3,1,1,1, s[6] is 5 and s[7] = 4 - s[5], giving 294, 297, 299.
                            n = s[5];
                            if (n == 1 && s[6] == 5 && s[7] == 3)
                            {
                                result = 294;
                            }
                            else if (n == 2 && s[6] == 5 && s[7] == 2)
                            {
                                result = 297;
                            }
                            else if (n == 3 && s[6] == 5 && s[7] == 1)
                            {
                                result = 299;
                            }
                        }
                        else if (n2 == 2 && s[5] == 1 && s[6] == 6 && s[7] == 1)
                        {
                            // For 2,3,1,1,2, s[6] is 6 and s[5] + s[7] = 2, so only
                            // 2,3,1,1,2,1,6,1 fits, giving 304.
                            result = 304;
                        }
                        else if (n2 == 6)
                        {
                            // For 2,3,1,1,6, s[6] is 1 and s[7] = 3 - s[5], giving 315 and 316.
                            n = s[5];
                            if (n == 1 && s[6] == 1 && s[7] == 2)
                            {
                                result = 315;
                            }
                            else if (n == 2 && s[6] == 1 && s[7] == 1)
                            {
                                result = 316;
                            }
                        }
                    }
                    else if (n3 == 2)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 2,3,1,2,1, s[6] is 5 and s[7] = 3 - s[5], giving 330 and 333.
                            n = s[5];
                            if (n == 1 && s[6] == 5 && s[7] == 2)
                            {
                                result = 330;
                            }
                            else if (n == 2 && s[6] == 5 && s[7] == 1)
                            {
                                result = 333;
                            }
                        }
                        else if (n2 == 6 && s[5] == 1 && s[6] == 1 && s[7] == 1)
                        {
                            // 2,3,1,2,6,1,1,1 is the lone s[4] = 6 entry, giving 351.
                            result = 351;
                        }
                    }
                    else if (n3 == 3 && s[4] == 1 && s[5] == 1 && s[6] == 5 && s[7] == 1)
                    {
                        // 2,3,1,3,1,1,5,1 sums to 17, giving 381.
                        result = 381;
                    }
                }
                else if (n4 == 2)
                {
                    n3 = s[3];
                    if (n3 == 1 && s[4] == 1)
                    {
                        // For 2,3,2,1,1, s[6] is 4 and s[7] = 4 - s[5], giving 471, 474, 476.
                        n = s[5];
                        if (n == 1 && s[6] == 4 && s[7] == 3)
                        {
                            result = 471;
                        }
                        else if (n == 2 && s[6] == 4 && s[7] == 2)
                        {
                            result = 474;
                        }
                        else if (n == 3 && s[6] == 4 && s[7] == 1)
                        {
                            result = 476;
                        }
                    }
                    else if (n3 == 2 && s[4] == 1)
                    {
                        // For 2,3,2,2,1, s[6] is 4 and s[7] = 3 - s[5], giving 501 and 504.
                        n = s[5];
                        if (n == 1 && s[6] == 4 && s[7] == 2)
                        {
                            result = 501;
                        }
                        else if (n == 2 && s[6] == 4 && s[7] == 1)
                        {
                            result = 504;
                        }
                    }
                    else if (n3 == 3 && s[4] == 1 && s[5] == 1 && s[6] == 4 && s[7] == 1)
                    {
                        // 2,3,2,3,1,1,4,1 is the lone entry, giving 545.
                        result = 545;
                    }
                }
                else if (n4 == 3)
                {
                    n3 = s[3];
                    if (n3 == 1 && s[4] == 1)
                    {
                        // For 2,3,3,1,1, s[6] is 3 and s[7] = 4 - s[5], giving 637, 640, 642.
                        n = s[5];
                        if (n == 1 && s[6] == 3 && s[7] == 3)
                        {
                            result = 637;
                        }
                        else if (n == 2 && s[6] == 3 && s[7] == 2)
                        {
                            result = 640;
                        }
                        else if (n == 3 && s[6] == 3 && s[7] == 1)
                        {
                            result = 642;
                        }
                    }
                    else if (n3 == 2 && s[4] == 1)
                    {
                        // For 2,3,3,2,1, s[6] is 3 and s[7] = 3 - s[5], giving 668 and 671.
                        n = s[5];
                        if (n == 1 && s[6] == 3 && s[7] == 2)
                        {
                            result = 668;
                        }
                        else if (n == 2 && s[6] == 3 && s[7] == 1)
                        {
                            result = 671;
                        }
                    }
                    else if (n3 == 3 && s[4] == 1 && s[5] == 1 && s[6] == 3 && s[7] == 1)
                    {
                        // 2,3,3,3,1,1,3,1 sums to 17, giving 707.
                        result = 707;
                    }
                }
                else if (n4 == 4)
                {
                    n3 = s[3];
                    if (n3 == 1)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 2,3,4,1,1, s[6] is 2 and s[7] = 4 - s[5], giving 781, 784, 786.
                            n = s[5];
                            if (n == 1 && s[6] == 2 && s[7] == 3)
                            {
                                result = 781;
                            }
                            else if (n == 2 && s[6] == 2 && s[7] == 2)
                            {
                                result = 784;
                            }
                            else if (n == 3 && s[6] == 2 && s[7] == 1)
                            {
                                result = 786;
                            }
                        }
                        else if (n2 == 2 && s[5] == 1 && s[6] == 3 && s[7] == 1)
                        {
                            // For 2,3,4,1,2, s[6] is 3 and s[5] + s[7] = 2, so only
                            // 2,3,4,1,2,1,3,1 fits, giving 792.
                            result = 792;
                        }
                    }
                    else if (n3 == 2 && s[4] == 1)
                    {
                        // Under 2,3,4,2 only s[4] = 1 appears, with s[6] = 2 and s[7] = 3 - s[5],
                        // giving 806 and 809.
                        n = s[5];
                        if (n == 1 && s[6] == 2 && s[7] == 2)
                        {
                            result = 806;
                        }
                        else if (n == 2 && s[6] == 2 && s[7] == 1)
                        {
                            result = 809;
                        }
                    }
                    else if (n3 == 3 && s[4] == 1 && s[5] == 1 && s[6] == 2 && s[7] == 1)
                    {
                        // 2,3,4,3,1,1,2,1 is the lone entry, giving 833.
                        result = 833;
                    }
                }
                else if (n4 == 5)
                {
                    n3 = s[3];
                    if (n3 == 1)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 2,3,5,1,1, s[6] is 1 and s[7] = 4 - s[5], giving 882, 884, 885.
                            n = s[5];
                            if (n == 1 && s[6] == 1 && s[7] == 3)
                            {
                                result = 882;
                            }
                            else if (n == 2 && s[6] == 1 && s[7] == 2)
                            {
                                result = 884;
                            }
                            else if (n == 3 && s[6] == 1 && s[7] == 1)
                            {
                                result = 885;
                            }
                        }
                        else if (n2 == 2 && s[5] == 1 && s[6] == 2 && s[7] == 1)
                        {
                            // For 2,3,5,1,2, s[6] is 2 and s[5] + s[7] = 2, so 2,3,5,1,2,1,2,1
                            // alone fits, giving 889.
                            result = 889;
                        }
                    }
                    else if (n3 == 2 && s[4] == 1)
                    {
                        // Under 2,3,5,2 only s[4] = 1 appears, with s[6] = 1 and s[7] = 3 - s[5],
                        // giving 898 and 900.
                        n = s[5];
                        if (n == 1 && s[6] == 1 && s[7] == 2)
                        {
                            result = 898;
                        }
                        else if (n == 2 && s[6] == 1 && s[7] == 1)
                        {
                            result = 900;
                        }
                    }
                    else if (n3 == 3 && s[4] == 1 && s[5] == 1 && s[6] == 1 && s[7] == 1)
                    {
                        // 2,3,5,3,1,1,1,1 fills the 17 units, giving 909.
                        result = 909;
                    }
                }
            }
            else if (n5 == 4)
            {
                // With s[1] = 4 under s[0] = 2 at most two entries share a prefix, since s[5] +
                // s[7] never exceeds 4.
                n4 = s[2];
                if (n4 == 1)
                {
                    n3 = s[3];
                    if (n3 == 1)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 2,4,1,1,1, s[6] is 5 and s[7] = 3 - s[5], giving 459 and 461.
                            n = s[5];
                            if (n == 1 && s[6] == 5 && s[7] == 2)
                            {
                                result = 459;
                            }
                            else if (n == 2 && s[6] == 5 && s[7] == 1)
                            {
                                result = 461;
                            }
                        }
                        else if (n2 == 6 && s[5] == 1 && s[6] == 1 && s[7] == 1)
                        {
                            // 2,4,1,1,6,1,1,1 is the lone s[4] = 6 entry (6 - 1 - 4 = 1 for s[6]),
                            // giving 469.
                            result = 469;
                        }
                    }
                    else if (n3 == 2 && s[4] == 1 && s[5] == 1 && s[6] == 5 && s[7] == 1)
                    {
                        // 2,4,1,2,1,1,5,1 sums to 17, giving 480.
                        result = 480;
                    }
                }
                else if (n4 == 2)
                {
                    n3 = s[3];
                    if (n3 == 1 && s[4] == 1)
                    {
                        // For 2,4,2,1,1, s[6] is 4 and s[7] = 3 - s[5], giving 627 and 629.
                        n = s[5];
                        if (n == 1 && s[6] == 4 && s[7] == 2)
                        {
                            result = 627;
                        }
                        else if (n == 2 && s[6] == 4 && s[7] == 1)
                        {
                            result = 629;
                        }
                    }
                    else if (n3 == 2 && s[4] == 1 && s[5] == 1 && s[6] == 4 && s[7] == 1)
                    {
                        // 2,4,2,2,1,1,4,1 is the lone entry, giving 646.
                        result = 646;
                    }
                }
                else if (n4 == 3)
                {
                    n3 = s[3];
                    if (n3 == 1 && s[4] == 1)
                    {
                        // For 2,4,3,1,1, s[6] is 3 and s[7] = 3 - s[5], giving 771 and 773.
                        n = s[5];
                        if (n == 1 && s[6] == 3 && s[7] == 2)
                        {
                            result = 771;
                        }
                        else if (n == 2 && s[6] == 3 && s[7] == 1)
                        {
                            result = 773;
                        }
                    }
                    else if (n3 == 2 && s[4] == 1 && s[5] == 1 && s[6] == 3 && s[7] == 1)
                    {
                        // 2,4,3,2,1,1,3,1 sums to 17, giving 790.
                        result = 790;
                    }
                }
                else if (n4 == 4)
                {
                    n3 = s[3];
                    if (n3 == 1 && s[4] == 1)
                    {
                        // For 2,4,4,1,1, s[6] is 2 and s[7] = 3 - s[5], giving 873 and 875.
                        n = s[5];
                        if (n == 1 && s[6] == 2 && s[7] == 2)
                        {
                            result = 873;
                        }
                        else if (n == 2 && s[6] == 2 && s[7] == 1)
                        {
                            result = 875;
                        }
                    }
                    else if (n3 == 2 && s[4] == 1 && s[5] == 1 && s[6] == 2 && s[7] == 1)
                    {
                        // 2,4,4,2,1,1,2,1 is the lone entry, giving 887.
                        result = 887;
                    }
                }
                else if (n4 == 5 && s[3] == 1 && s[4] == 1)
                {
                    // For 2,4,5,1,1, s[6] is 1 and s[7] = 3 - s[5], so s[5] = 1 gives 922 and s[5]
                    // = 2 gives 923.
                    n = s[5];
                    if (n == 1 && s[6] == 1 && s[7] == 2)
                    {
                        result = 922;
                    }
                    else if (n == 2 && s[6] == 1 && s[7] == 1)
                    {
                        result = 923;
                    }
                }
            }
            else if (n5 == 5)
            {
                // With s[1] = 5 under s[0] = 2 each s[2] from 1 to 4 admits exactly one pattern,
                // 2,5,s[2],1,1,1,6 - s[2],1. The rule gives s[6] = 1 - s[2] - 4, which is 6 - s[2]
                // modulo 9, and the widths sum to 17.
                n4 = s[2];
                if (n4 == 1 && s[3] == 1 && s[4] == 1 && s[5] == 1 && s[6] == 5 && s[7] == 1)
                {
                    // s[2] = 1 needs s[6] = 5, giving 622; each later test raises s[2] by one and
                    // lowers s[6] by one.
                    result = 622;
                }
                else if (n4 == 2 && s[3] == 1 && s[4] == 1 && s[5] == 1 && s[6] == 4 && s[7] == 1)
                {
                    result = 765;
                }
                else if (n4 == 3 && s[3] == 1 && s[4] == 1 && s[5] == 1 && s[6] == 3 && s[7] == 1)
                {
                    result = 867;
                }
                else if (n4 == 4 && s[3] == 1 && s[4] == 1 && s[5] == 1 && s[6] == 2 && s[7] == 1)
                {
                    // s[2] = 4 with s[6] = 2 is the last fit; s[2] = 5 would need s[6] = 1, and
                    // that pattern has no branch here, so it returns -1.
                    result = 917;
                }
            }
        }
        else if (n6 == 3)
        {
            // Under s[0] = 3 the rule becomes s[6] = s[4] - s[2] - 3. With s[2] = 1, s[4] = 2, 3
            // and 4 give 7, 8 and 0, none legal, so the groups jump from s[4] = 1 to s[4] = 5.
            n5 = s[1];
            if (n5 == 1)
            {
                n4 = s[2];
                if (n4 == 1)
                {
                    n3 = s[3];
                    if (n3 == 1)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 3,1,1,1,1, s[6] is 6 (1 - 1 - 3 = -3) and s[7] = 4 - s[5],
                            // giving 1, 4, 7.
                            n = s[5];
                            if (n == 1 && s[6] == 6 && s[7] == 3)
                            {
                                // Trace: 3,1,1,1,1,1,6,3 sums to 17, and 3 - 1 + 1 - 6 = -3,
                                // giving 1.
                                result = 1;
                            }
                            else if (n == 2 && s[6] == 6 && s[7] == 2)
                            {
                                result = 4;
                            }
                            else if (n == 3 && s[6] == 6 && s[7] == 1)
                            {
                                result = 7;
                            }
                        }
                        else if (n2 == 5)
                        {
                            // For 3,1,1,1,5, s[6] is 1 (5 - 1 - 3) and s[7] = 5 - s[5], so s[5] =
                            // 1 to 4 give 37, 39, 41, 42.
                            n = s[5];
                            if (n == 1 && s[6] == 1 && s[7] == 4)
                            {
                                result = 37;
                            }
                            else if (n == 2 && s[6] == 1 && s[7] == 3)
                            {
                                result = 39;
                            }
                            else if (n == 3 && s[6] == 1 && s[7] == 2)
                            {
                                result = 41;
                            }
                            else if (n == 4 && s[6] == 1 && s[7] == 1)
                            {
                                result = 42;
                            }
                        }
                        else if (n2 == 6)
                        {
                            // For 3,1,1,1,6, s[6] is 2 and s[7] = 3 - s[5], giving 44 and 46.
                            n = s[5];
                            if (n == 1 && s[6] == 2 && s[7] == 2)
                            {
                                result = 44;
                            }
                            else if (n == 2 && s[6] == 2 && s[7] == 1)
                            {
                                result = 46;
                            }
                        }
                    }
                    else if (n3 == 2)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 3,1,1,2,1, s[6] is 6 and s[7] = 3 - s[5], giving 50 and 53.
                            n = s[5];
                            if (n == 1 && s[6] == 6 && s[7] == 2)
                            {
                                result = 50;
                            }
                            else if (n == 2 && s[6] == 6 && s[7] == 1)
                            {
                                result = 53;
                            }
                        }
                        else if (n2 == 5)
                        {
                            // For 3,1,1,2,5, s[6] is 1 and s[7] = 4 - s[5], giving 78, 80, 81.
                            n = s[5];
                            if (n == 1 && s[6] == 1 && s[7] == 3)
                            {
                                result = 78;
                            }
                            else if (n == 2 && s[6] == 1 && s[7] == 2)
                            {
                                result = 80;
                            }
                            else if (n == 3 && s[6] == 1 && s[7] == 1)
                            {
                                result = 81;
                            }
                        }
                        else if (n2 == 6 && s[5] == 1 && s[6] == 2 && s[7] == 1)
                        {
                            // For 3,1,1,2,6, s[6] is 2 and s[5] + s[7] = 2, so only
                            // 3,1,1,2,6,1,2,1 fits, giving 83.
                            result = 83;
                        }
                    }
                    else if (n3 == 3)
                    {
                        n2 = s[4];
                        if (n2 == 1 && s[5] == 1 && s[6] == 6 && s[7] == 1)
                        {
                            // With s[3] = 3 and s[4] = 1, s[6] is 6 and s[5] + s[7] = 2, so
                            // 3,1,1,3,1,1,6,1 is checked in one condition, giving 88.
                            result = 88;
                        }
                        else if (n2 == 5)
                        {
                            // For 3,1,1,3,5, s[6] is 1 and s[7] = 3 - s[5], giving 106 and 107.
                            n = s[5];
                            if (n == 1 && s[6] == 1 && s[7] == 2)
                            {
                                result = 106;
                            }
                            else if (n == 2 && s[6] == 1 && s[7] == 1)
                            {
                                result = 107;
                            }
                        }
                    }
                    else if (n3 == 4 && s[4] == 5 && s[5] == 1 && s[6] == 1 && s[7] == 1)
                    {
                        // 3,1,1,4,5,1,1,1 sums to 17, giving 121.
                        result = 121;
                    }
                }
                else if (n4 == 2)
                {
                    // With s[2] = 2 under 3,1 the rule gives s[6] = s[4] - 5, so s[4] = 1 forces 5
                    // and s[4] = 6 forces 1, and s[4] = 2 to 5 would give 6, 7, 8, 0.
                    n3 = s[3];
                    if (n3 == 1)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 3,1,2,1,1, s[6] is 5 and s[7] = 4 - s[5], giving 168, 172, 175.
                            n = s[5];
                            if (n == 1 && s[6] == 5 && s[7] == 3)
                            {
                                result = 168;
                            }
                            else if (n == 2 && s[6] == 5 && s[7] == 2)
                            {
                                result = 172;
                            }
                            else if (n == 3 && s[6] == 5 && s[7] == 1)
                            {
                                result = 175;
                            }
                        }
                        else if (n2 == 6)
                        {
                            // For 3,1,2,1,6, s[6] is 1 and s[7] = 3 - s[5], giving 217 and 219.
                            n = s[5];
                            if (n == 1 && s[6] == 1 && s[7] == 2)
                            {
                                result = 217;
                            }
                            else if (n == 2 && s[6] == 1 && s[7] == 1)
                            {
                                result = 219;
                            }
                        }
                    }
                    else if (n3 == 2)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 3,1,2,2,1, s[6] is 5 and s[7] = 3 - s[5], giving 224 and 227.
                            n = s[5];
                            if (n == 1 && s[6] == 5 && s[7] == 2)
                            {
                                result = 224;
                            }
                            else if (n == 2 && s[6] == 5 && s[7] == 1)
                            {
                                result = 227;
                            }
                        }
                        else if (n2 == 6 && s[5] == 1 && s[6] == 1 && s[7] == 1)
                        {
                            // 3,1,2,2,6,1,1,1 is the lone s[4] = 6 entry, giving 255.
                            result = 255;
                        }
                    }
                    else if (n3 == 3 && s[4] == 1 && s[5] == 1 && s[6] == 5 && s[7] == 1)
                    {
                        // 3,1,2,3,1,1,5,1 sums to 17, giving 259.
                        result = 259;
                    }
                }
                else if (n4 == 3)
                {
                    // From s[2] = 3 upward under 3,1 only s[4] = 1 appears, and the forced s[6] is
                    // 7 - s[2]: 4, 3, 2, 1 for s[2] = 3 to 6.
                    n3 = s[3];
                    if (n3 == 1 && s[4] == 1)
                    {
                        // For 3,1,3,1,1, s[6] is 4 and s[7] = 4 - s[5], giving 353, 357, 360.
                        n = s[5];
                        if (n == 1 && s[6] == 4 && s[7] == 3)
                        {
                            result = 353;
                        }
                        else if (n == 2 && s[6] == 4 && s[7] == 2)
                        {
                            result = 357;
                        }
                        else if (n == 3 && s[6] == 4 && s[7] == 1)
                        {
                            result = 360;
                        }
                    }
                    else if (n3 == 2 && s[4] == 1)
                    {
                        // For 3,1,3,2,1, s[7] = 3 - s[5], giving 395 and 398.
                        n = s[5];
                        if (n == 1 && s[6] == 4 && s[7] == 2)
                        {
                            result = 395;
                        }
                        else if (n == 2 && s[6] == 4 && s[7] == 1)
                        {
                            result = 398;
                        }
                    }
                    else if (n3 == 3 && s[4] == 1 && s[5] == 1 && s[6] == 4 && s[7] == 1)
                    {
                        // 3,1,3,3,1,1,4,1 is the lone entry, giving 423.
                        result = 423;
                    }
                }
                else if (n4 == 4)
                {
                    n3 = s[3];
                    if (n3 == 1 && s[4] == 1)
                    {
                        // For 3,1,4,1,1, s[6] is 3 and s[7] = 4 - s[5], giving 517, 521, 524.
                        n = s[5];
                        if (n == 1 && s[6] == 3 && s[7] == 3)
                        {
                            result = 517;
                        }
                        else if (n == 2 && s[6] == 3 && s[7] == 2)
                        {
                            result = 521;
                        }
                        else if (n == 3 && s[6] == 3 && s[7] == 1)
                        {
                            result = 524;
                        }
                    }
                    else if (n3 == 2 && s[4] == 1)
                    {
                        // For 3,1,4,2,1, s[7] = 3 - s[5], giving 560 and 563.
                        n = s[5];
                        if (n == 1 && s[6] == 3 && s[7] == 2)
                        {
                            result = 560;
                        }
                        else if (n == 2 && s[6] == 3 && s[7] == 1)
                        {
                            result = 563;
                        }
                    }
                    else if (n3 == 3 && s[4] == 1 && s[5] == 1 && s[6] == 3 && s[7] == 1)
                    {
                        // 3,1,4,3,1,1,3,1 sums to 17, giving 588.
                        result = 588;
                    }
                }
                else if (n4 == 5)
                {
                    n3 = s[3];
                    if (n3 == 1 && s[4] == 1)
                    {
                        // For 3,1,5,1,1, s[6] is 2 and s[7] = 4 - s[5], giving 684, 687, 689.
                        n = s[5];
                        if (n == 1 && s[6] == 2 && s[7] == 3)
                        {
                            result = 684;
                        }
                        else if (n == 2 && s[6] == 2 && s[7] == 2)
                        {
                            result = 687;
                        }
                        else if (n == 3 && s[6] == 2 && s[7] == 1)
                        {
                            result = 689;
                        }
                    }
                    else if (n3 == 2 && s[4] == 1)
                    {
                        // For 3,1,5,2,1, s[7] = 3 - s[5], giving 721 and 723.
                        n = s[5];
                        if (n == 1 && s[6] == 2 && s[7] == 2)
                        {
                            result = 721;
                        }
                        else if (n == 2 && s[6] == 2 && s[7] == 1)
                        {
                            result = 723;
                        }
                    }
                    else if (n3 == 3 && s[4] == 1 && s[5] == 1 && s[6] == 2 && s[7] == 1)
                    {
                        // 3,1,5,3,1,1,2,1 is the lone entry, giving 743.
                        result = 743;
                    }
                }
                else if (n4 == 6)
                {
                    n3 = s[3];
                    if (n3 == 1 && s[4] == 1)
                    {
                        // For 3,1,6,1,1, s[6] is 1 and s[7] = 4 - s[5], giving 821, 823, 824.
                        n = s[5];
                        if (n == 1 && s[6] == 1 && s[7] == 3)
                        {
                            result = 821;
                        }
                        else if (n == 2 && s[6] == 1 && s[7] == 2)
                        {
                            result = 823;
                        }
                        else if (n == 3 && s[6] == 1 && s[7] == 1)
                        {
                            result = 824;
                        }
                    }
                    else if (n3 == 2 && s[4] == 1)
                    {
                        // For 3,1,6,2,1, s[7] = 3 - s[5], giving 846 and 847.
                        n = s[5];
                        if (n == 1 && s[6] == 1 && s[7] == 2)
                        {
                            result = 846;
                        }
                        else if (n == 2 && s[6] == 1 && s[7] == 1)
                        {
                            result = 847;
                        }
                    }
                    else if (n3 == 3 && s[4] == 1 && s[5] == 1 && s[6] == 1 && s[7] == 1)
                    {
                        // 3,1,6,3,1,1,1,1 fills the 17 units, giving 858.
                        result = 858;
                    }
                }
            }
            else if (n5 == 2)
            {
                // With s[1] = 2 under s[0] = 3 the same legal s[4] values (1, 5, 6 when s[2] = 1)
                // recur, each group one unit shorter than under s[1] = 1.
                n4 = s[2];
                if (n4 == 1)
                {
                    n3 = s[3];
                    if (n3 == 1)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 3,2,1,1,1, s[6] is 6 and s[7] = 3 - s[5], giving 131 and 134.
                            n = s[5];
                            if (n == 1 && s[6] == 6 && s[7] == 2)
                            {
                                result = 131;
                            }
                            else if (n == 2 && s[6] == 6 && s[7] == 1)
                            {
                                result = 134;
                            }
                        }
                        else if (n2 == 5)
                        {
                            // For 3,2,1,1,5, s[6] is 1 and s[7] = 4 - s[5], giving 159, 161, 162.
                            n = s[5];
                            if (n == 1 && s[6] == 1 && s[7] == 3)
                            {
                                result = 159;
                            }
                            else if (n == 2 && s[6] == 1 && s[7] == 2)
                            {
                                result = 161;
                            }
                            else if (n == 3 && s[6] == 1 && s[7] == 1)
                            {
                                result = 162;
                            }
                        }
                        else if (n2 == 6 && s[5] == 1 && s[6] == 2 && s[7] == 1)
                        {
                            // For 3,2,1,1,6, s[6] is 2 and s[5] + s[7] = 2, so only
                            // 3,2,1,1,6,1,2,1 fits, giving 164.
                            result = 164;
                        }
                    }
                    else if (n3 == 2)
                    {
                        n2 = s[4];
                        if (n2 == 1 && s[5] == 1 && s[6] == 6 && s[7] == 1)
                        {
                            // 3,2,1,2,1,1,6,1 is the lone s[4] = 1 entry under 3,2,1,2, giving
                            // 183.
                            result = 183;
                        }
                        else if (n2 == 5)
                        {
                            // For 3,2,1,2,5, s[6] is 1 and s[7] = 3 - s[5], giving 216 and 218.
                            n = s[5];
                            if (n == 1 && s[6] == 1 && s[7] == 2)
                            {
                                result = 216;
                            }
                            else if (n == 2 && s[6] == 1 && s[7] == 1)
                            {
                                result = 218;
                            }
                        }
                    }
                    else if (n3 == 3 && s[4] == 5 && s[5] == 1 && s[6] == 1 && s[7] == 1)
                    {
                        // 3,2,1,3,5,1,1,1 sums to 17, giving 254.
                        result = 254;
                    }
                }
                else if (n4 == 2)
                {
                    n3 = s[3];
                    if (n3 == 1)
                    {
                        n2 = s[4];
                        if (n2 == 1)
                        {
                            // For 3,2,2,1,1, s[6] is 5 and s[7] = 3 - s[5], giving 319 and 322.
                            n = s[5];
                            if (n == 1 && s[6] == 5 && s[7] == 2)
                            {
                                result = 319;
                            }
                            else if (n == 2 && s[6] == 5 && s[7] == 1)
                            {
                                result = 322;
                            }
                        }
                        else if (n2 == 6 && s[5] == 1 && s[6] == 1 && s[7] == 1)
                        {
                            // 3,2,2,1,6,1,1,1 is the lone s[4] = 6 entry, giving 350.
                            result = 350;
                        }
                    }
                    else if (n3 == 2 && s[4] == 1 && s[5] == 1 && s[6] == 5 && s[7] == 1)
                    {
                        // 3,2,2,2,1,1,5,1 sums to 17, giving 368.
                        result = 368;
                    }
                }
                else if (n4 == 3)
                {
                    n3 = s[3];
                    if (n3 == 1 && s[4] == 1)
                    {
                        // For 3,2,3,1,1, s[6] is 4 and s[7] = 3 - s[5], giving 490 and 493.
                        n = s[5];
                        if (n == 1 && s[6] == 4 && s[7] == 2)
                        {
                            result = 490;
                        }
                        else if (n == 2 && s[6] == 4 && s[7] == 1)
                        {
                            result = 493;
                        }
                    }
                    else if (n3 == 2 && s[4] == 1 && s[5] == 1 && s[6] == 4 && s[7] == 1)
                    {
                        // 3,2,3,2,1,1,4,1 is the lone entry, giving 532.
                        result = 532;
                    }
                }
                else if (n4 == 4)
                {
                    n3 = s[3];
                    if (n3 == 1 && s[4] == 1)
                    {
                        // For 3,2,4,1,1, s[6] is 3 and s[7] = 3 - s[5], giving 657 and 660.
                        n = s[5];
                        if (n == 1 && s[6] == 3 && s[7] == 2)
                        {
                            result = 657;
                        }
                        else if (n == 2 && s[6] == 3 && s[7] == 1)
                        {
                            result = 660;
                        }
                    }
                    else if (n3 == 2 && s[4] == 1 && s[5] == 1 && s[6] == 3 && s[7] == 1)
                    {
                        // 3,2,4,2,1,1,3,1 sums to 17, giving 694.
                        result = 694;
                    }
                }
                else if (n4 == 5)
                {
                    n3 = s[3];
                    if (n3 == 1 && s[4] == 1)
                    {
                        // For 3,2,5,1,1, s[6] is 2 and s[7] = 3 - s[5], giving 800 and 802.
                        n = s[5];
                        if (n == 1 && s[6] == 2 && s[7] == 2)
                        {
                            result = 800;
                        }
                        else if (n == 2 && s[6] == 2 && s[7] == 1)
                        {
                            result = 802;
                        }
                    }
                    else if (n3 == 2 && s[4] == 1 && s[5] == 1 && s[6] == 2 && s[7] == 1)
                    {
                        // 3,2,5,2,1,1,2,1 is the lone entry, giving 826.
                        result = 826;
                    }
                }
                else if (n4 == 6)
                {
                    n3 = s[3];
                    if (n3 == 1 && s[4] == 1)
                    {
                        // For 3,2,6,1,1, s[6] is 1 and s[7] = 3 - s[5], giving 896 and 897.
                        n = s[5];
                        if (n == 1 && s[6] == 1 && s[7] == 2)
                        {
                            result = 896;
                        }
                        else if (n == 2 && s[6] == 1 && s[7] == 1)
                        {
                            result = 897;
                        }
                    }
                    else if (n3 == 2 && s[4] == 1 && s[5] == 1 && s[6] == 1 && s[7] == 1)
                    {
                        // 3,2,6,2,1,1,1,1 fills the 17 units, giving 908.
                        result = 908;
                    }
                }
            }
            else if (n5 == 3)
            {
                // With s[1] = 3 under s[0] = 3 nearly every prefix admits one pattern, because
                // only 11 units remain for s[2] to s[7].
                n4 = s[2];
                if (n4 == 1)
                {
                    n3 = s[3];
                    if (n3 == 1)
                    {
                        n2 = s[4];
                        if (n2 == 1 && s[5] == 1 && s[6] == 6 && s[7] == 1)
                        {
                            // 3,3,1,1,1,1,6,1 sums to 17 with 3 - 1 + 1 - 6 = -3, giving 295.
                            result = 295;
                        }
                        else if (n2 == 5)
                        {
                            // For 3,3,1,1,5, s[6] is 1 and s[7] = 3 - s[5], giving 313 and 314.
                            n = s[5];
                            if (n == 1 && s[6] == 1 && s[7] == 2)
                            {
                                result = 313;
                            }
                            else if (n == 2 && s[6] == 1 && s[7] == 1)
                            {
                                result = 314;
                            }
                        }
                    }
                    else if (n3 == 2 && s[4] == 5 && s[5] == 1 && s[6] == 1 && s[7] == 1)
                    {
                        // 3,3,1,2,5,1,1,1 is the lone entry, giving 349.
                        result = 349;
                    }
                }
                else if (n4 == 2 && s[3] == 1 && s[4] == 1 && s[5] == 1 && s[6] == 5 && s[7] == 1)
                {
                    // For s[2] from 2 to 6 the pattern is 3,3,s[2],1,1,1,7 - s[2],1, where the
                    // rule gives s[6] = 1 - s[2] - 3, which is 7 - s[2] modulo 9. s[2] = 2 needs
                    // s[6] = 5, giving 472.
                    result = 472;
                }
                else if (n4 == 3 && s[3] == 1 && s[4] == 1 && s[5] == 1 && s[6] == 4 && s[7] == 1)
                {
                    result = 638;
                }
                else if (n4 == 4 && s[3] == 1 && s[4] == 1 && s[5] == 1 && s[6] == 3 && s[7] == 1)
                {
                    result = 782;
                }
                else if (n4 == 5 && s[3] == 1 && s[4] == 1 && s[5] == 1 && s[6] == 2 && s[7] == 1)
                {
                    result = 883;
                }
                else if (n4 == 6 && s[3] == 1 && s[4] == 1 && s[5] == 1 && s[6] == 1 && s[7] == 1)
                {
                    // s[2] = 6 with s[6] = 1 is the widest first three of this chain,
                    // 3,3,6,1,1,1,1,1, and gives 928, the largest value in the table.
                    result = 928;
                }
            }
            else if (n5 == 4 && s[2] == 1 && s[3] == 1 && s[4] == 5 && s[5] == 1 && s[6] == 1 && s[7] == 1)
            {
                // 3,4,1,1,5,1,1,1 sums to 17 with 3 - 1 + 5 - 1 = 6, giving 468.
                result = 468;
            }
        }
        else if (n6 == 4)
        {
            // Under s[0] = 4 the rule becomes s[6] = s[4] - s[2] - 2. With s[2] = 1, s[4] = 1, 2
            // and 3 give 7, 8 and 0, so the groups for 4,1,1 start at s[4] = 4.
            n5 = s[1];
            if (n5 == 1)
            {
                n4 = s[2];
                if (n4 == 1)
                {
                    n3 = s[3];
                    if (n3 == 1)
                    {
                        n2 = s[4];
                        if (n2 == 4)
                        {
                            // For 4,1,1,1,4, s[6] is 1 and s[7] = 5 - s[5], giving 31, 33, 35, 36.
                            n = s[5];
                            if (n == 1 && s[6] == 1 && s[7] == 4)
                            {
                                result = 31;
                            }
                            else if (n == 2 && s[6] == 1 && s[7] == 3)
                            {
                                result = 33;
                            }
                            else if (n == 3 && s[6] == 1 && s[7] == 2)
                            {
                                result = 35;
                            }
                            else if (n == 4 && s[6] == 1 && s[7] == 1)
                            {
                                result = 36;
                            }
                        }
                        else if (n2 == 5)
                        {
                            // For 4,1,1,1,5, s[6] is 2 and s[7] = 3 - s[5], giving 38 and 40.
                            n = s[5];
                            if (n == 1 && s[6] == 2 && s[7] == 2)
                            {
                                result = 38;
                            }
                            else if (n == 2 && s[6] == 2 && s[7] == 1)
                            {
                                result = 40;
                            }
                        }
                    }
                    else if (n3 == 2)
                    {
                        n2 = s[4];
                        if (n2 == 4)
                        {
                            // For 4,1,1,2,4, s[6] is 1 and s[7] = 4 - s[5], giving 74, 76, 77.
                            n = s[5];
                            if (n == 1 && s[6] == 1 && s[7] == 3)
                            {
                                result = 74;
                            }
                            else if (n == 2 && s[6] == 1 && s[7] == 2)
                            {
                                result = 76;
                            }
                            else if (n == 3 && s[6] == 1 && s[7] == 1)
                            {
                                result = 77;
                            }
                        }
                        else if (n2 == 5 && s[5] == 1 && s[6] == 2 && s[7] == 1)
                        {
                            // For 4,1,1,2,5, s[6] is 2 and s[5] + s[7] = 2, so only
                            // 4,1,1,2,5,1,2,1 fits, giving 79.
                            result = 79;
                        }
                    }
                    else if (n3 == 3 && s[4] == 4)
                    {
                        // Under 4,1,1,3 only s[4] = 4 appears, with s[6] = 1 and s[7] = 3 - s[5],
                        // giving 104 and 105.
                        n = s[5];
                        if (n == 1 && s[6] == 1 && s[7] == 2)
                        {
                            result = 104;
                        }
                        else if (n == 2 && s[6] == 1 && s[7] == 1)
                        {
                            result = 105;
                        }
                    }
                    else if (n3 == 4 && s[4] == 4 && s[5] == 1 && s[6] == 1 && s[7] == 1)
                    {
                        // 4,1,1,4,4,1,1,1 sums to 17, giving 120.
                        result = 120;
                    }
                }
                else if (n4 == 2)
                {
                    // With s[2] = 2 under 4,1 the rule gives s[6] = s[4] - 4, so s[4] = 1 forces 6
                    // and s[4] = 5 forces 1.
                    n3 = s[3];
                    if (n3 == 1)
                    {
                        n2 = s[4];
                        if (n2 == 1 && s[5] == 1 && s[6] == 6 && s[7] == 1)
                        {
                            // 4,1,2,1,1,1,6,1 is the lone s[4] = 1 entry, since s[6] = 6 leaves
                            // s[5] + s[7] = 2, giving 169.
                            result = 169;
                        }
                        else if (n2 == 5)
                        {
                            // For 4,1,2,1,5, s[6] is 1 and s[7] = 3 - s[5], giving 213 and 215.
                            n = s[5];
                            if (n == 1 && s[6] == 1 && s[7] == 2)
                            {
                                result = 213;
                            }
                            else if (n == 2 && s[6] == 1 && s[7] == 1)
                            {
                                result = 215;
                            }
                        }
                    }
                    else if (n3 == 2 && s[4] == 5 && s[5] == 1 && s[6] == 1 && s[7] == 1)
                    {
                        // 4,1,2,2,5,1,1,1 sums to 17, giving 253.
                        result = 253;
                    }
                }
                else if (n4 == 3 && s[3] == 1 && s[4] == 1 && s[5] == 1 && s[6] == 5 && s[7] == 1)
                {
                    // For s[2] from 3 to 6 the pattern is 4,1,s[2],1,1,1,8 - s[2],1, since 1 -
                    // s[2] - 2 is 8 - s[2] modulo 9. s[2] = 3 needs s[6] = 5, giving 354.
                    result = 354;
                }
                else if (n4 == 4 && s[3] == 1 && s[4] == 1 && s[5] == 1 && s[6] == 4 && s[7] == 1)
                {
                    result = 518;
                }
                else if (n4 == 5 && s[3] == 1 && s[4] == 1 && s[5] == 1 && s[6] == 3 && s[7] == 1)
                {
                    result = 685;
                }
                else if (n4 == 6 && s[3] == 1 && s[4] == 1 && s[5] == 1 && s[6] == 2 && s[7] == 1)
                {
                    // s[2] = 6 pairs with s[6] = 2 to keep the total at 17, giving 822.
                    result = 822;
                }
            }
            else if (n5 == 2)
            {
                // With s[1] = 2 under s[0] = 4 the s[4] = 4 and 5 groups for s[2] = 1 recur with
                // one unit less for s[5] + s[7].
                n4 = s[2];
                if (n4 == 1)
                {
                    n3 = s[3];
                    if (n3 == 1)
                    {
                        n2 = s[4];
                        if (n2 == 4)
                        {
                            // For 4,2,1,1,4, s[6] is 1 and s[7] = 4 - s[5], giving 155, 157, 158.
                            n = s[5];
                            if (n == 1 && s[6] == 1 && s[7] == 3)
                            {
                                result = 155;
                            }
                            else if (n == 2 && s[6] == 1 && s[7] == 2)
                            {
                                result = 157;
                            }
                            else if (n == 3 && s[6] == 1 && s[7] == 1)
                            {
                                result = 158;
                            }
                        }
                        else if (n2 == 5 && s[5] == 1 && s[6] == 2 && s[7] == 1)
                        {
                            // For 4,2,1,1,5, s[6] is 2 and s[5] + s[7] = 2, so only
                            // 4,2,1,1,5,1,2,1 fits, giving 160.
                            result = 160;
                        }
                    }
                    else if (n3 == 2 && s[4] == 4)
                    {
                        // Under 4,2,1,2 only s[4] = 4 appears, with s[6] = 1 and s[7] = 3 - s[5],
                        // giving 212 and 214.
                        n = s[5];
                        if (n == 1 && s[6] == 1 && s[7] == 2)
                        {
                            result = 212;
                        }
                        else if (n == 2 && s[6] == 1 && s[7] == 1)
                        {
                            result = 214;
                        }
                    }
                    else if (n3 == 3 && s[4] == 4 && s[5] == 1 && s[6] == 1 && s[7] == 1)
                    {
                        // 4,2,1,3,4,1,1,1 sums to 17, giving 252.
                        result = 252;
                    }
                }
                else if (n4 == 2 && s[3] == 1 && s[4] == 5 && s[5] == 1 && s[6] == 1 && s[7] == 1)
                {
                    // 4,2,2,1,5,1,1,1 has 4 - 2 + 5 - 1 = 6 and fills the total, giving 348.
                    result = 348;
                }
            }
            else if (n5 == 3 && s[2] == 1)
            {
                // Under 4,3 only s[2] = 1 appears; s[2] is compared inline, so n4 is never
                // assigned on this path.
                n3 = s[3];
                if (n3 == 1 && s[4] == 4)
                {
                    // For 4,3,1,1,4, s[6] is 1 and s[7] = 3 - s[5], so s[5] = 1 gives 311 and s[5]
                    // = 2 gives 312.
                    n = s[5];
                    if (n == 1 && s[6] == 1 && s[7] == 2)
                    {
                        result = 311;
                    }
                    else if (n == 2 && s[6] == 1 && s[7] == 1)
                    {
                        result = 312;
                    }
                }
                else if (n3 == 2 && s[4] == 4 && s[5] == 1 && s[6] == 1 && s[7] == 1)
                {
                    // 4,3,1,2,4,1,1,1 is the lone entry, giving 347.
                    result = 347;
                }
            }
            else if (n5 == 4 && s[2] == 1 && s[3] == 1 && s[4] == 4 && s[5] == 1 && s[6] == 1 && s[7] == 1)
            {
                // 4,4,1,1,4,1,1,1 sums to 17, giving 467.
                result = 467;
            }
        }
        else if (n6 == 5)
        {
            // Under s[0] = 5 the rule becomes s[6] = s[4] - s[2] - 1. With s[2] = 1, s[4] = 1 and
            // 2 give 8 and 0, so the 5,1,1 groups start at s[4] = 3.
            n5 = s[1];
            if (n5 == 1)
            {
                n4 = s[2];
                if (n4 == 1)
                {
                    n3 = s[3];
                    if (n3 == 1)
                    {
                        n2 = s[4];
                        if (n2 == 3)
                        {
                            // For 5,1,1,1,3, s[6] is 1 and s[7] = 5 - s[5], giving 22, 25, 28, 30.
                            n = s[5];
                            if (n == 1 && s[6] == 1 && s[7] == 4)
                            {
                                result = 22;
                            }
                            else if (n == 2 && s[6] == 1 && s[7] == 3)
                            {
                                result = 25;
                            }
                            else if (n == 3 && s[6] == 1 && s[7] == 2)
                            {
                                result = 28;
                            }
                            else if (n == 4 && s[6] == 1 && s[7] == 1)
                            {
                                result = 30;
                            }
                        }
                        else if (n2 == 4)
                        {
                            // For 5,1,1,1,4, s[6] is 2 and s[7] = 3 - s[5], giving 32 and 34.
                            n = s[5];
                            if (n == 1 && s[6] == 2 && s[7] == 2)
                            {
                                result = 32;
                            }
                            else if (n == 2 && s[6] == 2 && s[7] == 1)
                            {
                                result = 34;
                            }
                        }
                    }
                    else if (n3 == 2)
                    {
                        n2 = s[4];
                        if (n2 == 3)
                        {
                            // For 5,1,1,2,3, s[6] is 1 and s[7] = 4 - s[5], giving 68, 71, 73.
                            n = s[5];
                            if (n == 1 && s[6] == 1 && s[7] == 3)
                            {
                                result = 68;
                            }
                            else if (n == 2 && s[6] == 1 && s[7] == 2)
                            {
                                result = 71;
                            }
                            else if (n == 3 && s[6] == 1 && s[7] == 1)
                            {
                                result = 73;
                            }
                        }
                        else if (n2 == 4 && s[5] == 1 && s[6] == 2 && s[7] == 1)
                        {
                            // For 5,1,1,2,4, s[6] is 2 and s[5] + s[7] = 2, so only
                            // 5,1,1,2,4,1,2,1 fits, giving 75.
                            result = 75;
                        }
                    }
                    else if (n3 == 3 && s[4] == 3)
                    {
                        // Under 5,1,1,3 only s[4] = 3 appears, with s[6] = 1 and s[7] = 3 - s[5],
                        // giving 101 and 103.
                        n = s[5];
                        if (n == 1 && s[6] == 1 && s[7] == 2)
                        {
                            result = 101;
                        }
                        else if (n == 2 && s[6] == 1 && s[7] == 1)
                        {
                            result = 103;
                        }
                    }
                    else if (n3 == 4 && s[4] == 3 && s[5] == 1 && s[6] == 1 && s[7] == 1)
                    {
                        // 5,1,1,4,3,1,1,1 sums to 17, giving 119.
                        result = 119;
                    }
                }
                else if (n4 == 2)
                {
                    // With s[2] = 2 under 5,1 the lowest legal s[4] is 4, which forces s[6] = 1.
                    n3 = s[3];
                    if (n3 == 1 && s[4] == 4)
                    {
                        // For 5,1,2,1,4, s[7] = 3 - s[5], giving 208 and 211.
                        n = s[5];
                        if (n == 1 && s[6] == 1 && s[7] == 2)
                        {
                            result = 208;
                        }
                        else if (n == 2 && s[6] == 1 && s[7] == 1)
                        {
                            result = 211;
                        }
                    }
                    else if (n3 == 2 && s[4] == 4 && s[5] == 1 && s[6] == 1 && s[7] == 1)
                    {
                        // 5,1,2,2,4,1,1,1 is the lone entry, giving 251.
                        result = 251;
                    }
                }
            }
            else if (n5 == 2)
            {
                // With s[1] = 2 under s[0] = 5 the s[4] = 3 and 4 groups for s[2] = 1 recur, one
                // unit shorter.
                n4 = s[2];
                if (n4 == 1)
                {
                    n3 = s[3];
                    if (n3 == 1)
                    {
                        n2 = s[4];
                        if (n2 == 3)
                        {
                            // For 5,2,1,1,3, s[6] is 1 and s[7] = 4 - s[5], giving 149, 152, 154.
                            n = s[5];
                            if (n == 1 && s[6] == 1 && s[7] == 3)
                            {
                                result = 149;
                            }
                            else if (n == 2 && s[6] == 1 && s[7] == 2)
                            {
                                result = 152;
                            }
                            else if (n == 3 && s[6] == 1 && s[7] == 1)
                            {
                                result = 154;
                            }
                        }
                        else if (n2 == 4 && s[5] == 1 && s[6] == 2 && s[7] == 1)
                        {
                            // For 5,2,1,1,4, s[6] is 2 and s[5] + s[7] = 2, so only
                            // 5,2,1,1,4,1,2,1 fits, giving 156.
                            result = 156;
                        }
                    }
                    else if (n3 == 2 && s[4] == 3)
                    {
                        // Under 5,2,1,2 only s[4] = 3 appears, with s[6] = 1 and s[7] = 3 - s[5],
                        // giving 206 and 209.
                        n = s[5];
                        if (n == 1 && s[6] == 1 && s[7] == 2)
                        {
                            result = 206;
                        }
                        else if (n == 2 && s[6] == 1 && s[7] == 1)
                        {
                            result = 209;
                        }
                    }
                    else if (n3 == 3 && s[4] == 3 && s[5] == 1 && s[6] == 1 && s[7] == 1)
                    {
                        // 5,2,1,3,3,1,1,1 sums to 17, giving 250.
                        result = 250;
                    }
                }
                else if (n4 == 2 && s[3] == 1 && s[4] == 4 && s[5] == 1 && s[6] == 1 && s[7] == 1)
                {
                    // 5,2,2,1,4,1,1,1 has 5 - 2 + 4 - 1 = 6 and fills the total, giving 346.
                    result = 346;
                }
            }
            else if (n5 == 3 && s[2] == 1)
            {
                // Under 5,3 only s[2] = 1 appears, compared inline, so n4 stays unassigned here.
                n3 = s[3];
                if (n3 == 1 && s[4] == 3)
                {
                    // For 5,3,1,1,3, s[6] is 1 and s[7] = 3 - s[5], giving 308 and 310.
                    n = s[5];
                    if (n == 1 && s[6] == 1 && s[7] == 2)
                    {
                        result = 308;
                    }
                    else if (n == 2 && s[6] == 1 && s[7] == 1)
                    {
                        result = 310;
                    }
                }
                else if (n3 == 2 && s[4] == 3 && s[5] == 1 && s[6] == 1 && s[7] == 1)
                {
                    // 5,3,1,2,3,1,1,1 is the lone entry, giving 345.
                    result = 345;
                }
            }
            else if (n5 == 4 && s[2] == 1 && s[3] == 1 && s[4] == 3 && s[5] == 1 && s[6] == 1 && s[7] == 1)
            {
                // 5,4,1,1,3,1,1,1 sums to 17, giving 466.
                result = 466;
            }
        }
        else if (n6 == 6)
        {
            // Under s[0] = 6 the rule reduces to s[6] = s[4] - s[2] modulo 9. With s[2] = 1, s[4]
            // = 1 would give 0, so the 6,1,1 groups start at s[4] = 2.
            n5 = s[1];
            if (n5 == 1)
            {
                n4 = s[2];
                if (n4 == 1)
                {
                    n3 = s[3];
                    if (n3 == 1)
                    {
                        n2 = s[4];
                        if (n2 == 2)
                        {
                            // For 6,1,1,1,2, s[6] is 1 and s[7] = 5 - s[5], giving 11, 14, 17, 20.
                            n = s[5];
                            if (n == 1 && s[6] == 1 && s[7] == 4)
                            {
                                result = 11;
                            }
                            else if (n == 2 && s[6] == 1 && s[7] == 3)
                            {
                                result = 14;
                            }
                            else if (n == 3 && s[6] == 1 && s[7] == 2)
                            {
                                result = 17;
                            }
                            else if (n == 4 && s[6] == 1 && s[7] == 1)
                            {
                                result = 20;
                            }
                        }
                        else if (n2 == 3)
                        {
                            // For 6,1,1,1,3, s[6] is 2 and s[7] = 3 - s[5], giving 23 and 26.
                            n = s[5];
                            if (n == 1 && s[6] == 2 && s[7] == 2)
                            {
                                result = 23;
                            }
                            else if (n == 2 && s[6] == 2 && s[7] == 1)
                            {
                                result = 26;
                            }
                        }
                    }
                    else if (n3 == 2)
                    {
                        n2 = s[4];
                        if (n2 == 2)
                        {
                            // For 6,1,1,2,2, s[6] is 1 and s[7] = 4 - s[5], giving 59, 62, 65.
                            n = s[5];
                            if (n == 1 && s[6] == 1 && s[7] == 3)
                            {
                                result = 59;
                            }
                            else if (n == 2 && s[6] == 1 && s[7] == 2)
                            {
                                result = 62;
                            }
                            else if (n == 3 && s[6] == 1 && s[7] == 1)
                            {
                                result = 65;
                            }
                        }
                        else if (n2 == 3 && s[5] == 1 && s[6] == 2 && s[7] == 1)
                        {
                            // For 6,1,1,2,3, s[6] is 2 and s[5] + s[7] = 2, so only
                            // 6,1,1,2,3,1,2,1 fits, giving 69.
                            result = 69;
                        }
                    }
                    else if (n3 == 3 && s[4] == 2)
                    {
                        // Under 6,1,1,3 only s[4] = 2 appears, with s[6] = 1 and s[7] = 3 - s[5],
                        // giving 95 and 98.
                        n = s[5];
                        if (n == 1 && s[6] == 1 && s[7] == 2)
                        {
                            result = 95;
                        }
                        else if (n == 2 && s[6] == 1 && s[7] == 1)
                        {
                            result = 98;
                        }
                    }
                    else if (n3 == 4 && s[4] == 2 && s[5] == 1 && s[6] == 1 && s[7] == 1)
                    {
                        // 6,1,1,4,2,1,1,1 sums to 17, giving 116.
                        result = 116;
                    }
                }
                else if (n4 == 2)
                {
                    // With s[2] = 2 under 6,1 the lowest legal s[4] is 3, which forces s[6] = 1.
                    n3 = s[3];
                    if (n3 == 1 && s[4] == 3)
                    {
                        // For 6,1,2,1,3, s[7] = 3 - s[5], giving 198 and 202.
                        n = s[5];
                        if (n == 1 && s[6] == 1 && s[7] == 2)
                        {
                            result = 198;
                        }
                        else if (n == 2 && s[6] == 1 && s[7] == 1)
                        {
                            result = 202;
                        }
                    }
                    else if (n3 == 2 && s[4] == 3 && s[5] == 1 && s[6] == 1 && s[7] == 1)
                    {
                        // 6,1,2,2,3,1,1,1 is the lone entry, giving 246.
                        result = 246;
                    }
                }
            }
            else if (n5 == 2)
            {
                // With s[1] = 2 under s[0] = 6 the s[4] = 2 and 3 groups recur, one unit shorter
                // than under s[1] = 1.
                n4 = s[2];
                if (n4 == 1)
                {
                    n3 = s[3];
                    if (n3 == 1)
                    {
                        n2 = s[4];
                        if (n2 == 2)
                        {
                            // For 6,2,1,1,2, s[6] is 1 and s[7] = 4 - s[5], giving 140, 143, 146.
                            n = s[5];
                            if (n == 1 && s[6] == 1 && s[7] == 3)
                            {
                                result = 140;
                            }
                            else if (n == 2 && s[6] == 1 && s[7] == 2)
                            {
                                result = 143;
                            }
                            else if (n == 3 && s[6] == 1 && s[7] == 1)
                            {
                                result = 146;
                            }
                        }
                        else if (n2 == 3 && s[5] == 1 && s[6] == 2 && s[7] == 1)
                        {
                            // For 6,2,1,1,3, s[6] is 2 and s[5] + s[7] = 2, so only
                            // 6,2,1,1,3,1,2,1 fits, giving 150.
                            result = 150;
                        }
                    }
                    else if (n3 == 2 && s[4] == 2)
                    {
                        // Under 6,2,1,2 only s[4] = 2 appears, with s[6] = 1 and s[7] = 3 - s[5],
                        // giving 195 and 199.
                        n = s[5];
                        if (n == 1 && s[6] == 1 && s[7] == 2)
                        {
                            result = 195;
                        }
                        else if (n == 2 && s[6] == 1 && s[7] == 1)
                        {
                            result = 199;
                        }
                    }
                    else if (n3 == 3 && s[4] == 2 && s[5] == 1 && s[6] == 1 && s[7] == 1)
                    {
                        // 6,2,1,3,2,1,1,1 sums to 17, giving 244.
                        result = 244;
                    }
                }
                else if (n4 == 2 && s[3] == 1 && s[4] == 3 && s[5] == 1 && s[6] == 1 && s[7] == 1)
                {
                    // 6,2,2,1,3,1,1,1 has 6 - 2 + 3 - 1 = 6 and fills the total, giving 341.
                    result = 341;
                }
            }
            else if (n5 == 3 && s[2] == 1)
            {
                // Under 6,3 only s[2] = 1 appears, compared inline, and the sum leaves s[3] only 1
                // or 2.
                n3 = s[3];
                if (n3 == 1 && s[4] == 2)
                {
                    // For 6,3,1,1,2, s[6] is 1 and s[7] = 3 - s[5], giving 302 and 305.
                    n = s[5];
                    if (n == 1 && s[6] == 1 && s[7] == 2)
                    {
                        result = 302;
                    }
                    else if (n == 2 && s[6] == 1 && s[7] == 1)
                    {
                        result = 305;
                    }
                }
                else if (n3 == 2 && s[4] == 2 && s[5] == 1 && s[6] == 1 && s[7] == 1)
                {
                    // 6,3,1,2,2,1,1,1 is the lone entry, giving 339.
                    result = 339;
                }
            }
        }
        // Single exit. The value is -1 unless exactly one leaf matched, in which case it is that
        // leaf's codeword from 0 to 928.
        return result;
    }
}
