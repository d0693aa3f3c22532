/*
 * Maps a design code and a combination level to a list of named load combinations. Each
 * combination has a name, one LoadFactor for each of five load case types (Dead, Live, Snow, Wind,
 * EQ) and a trailing array of load case types. The single public method switches on the design
 * code, then makes a two-way choice on the level, and calls one of nine private builders. Several
 * codes share a builder, and the three CSA codes share one service list. Every builder allocates a
 * new List and fills it with literal entries in a fixed order, so nothing is cached or shared
 * between calls. Design codes the switch does not list raise ArgumentOutOfRangeException.
 */
namespace LoadCombinationParsing
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    using MeldaZa.CoreAssets.AppManager.Wall.Services.LoadCombination;
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;

    #endregion

    /// <summary>
    /// Load combination factor set source following the specific code requirements.
    /// </summary>
    internal sealed class LoadCombinationCatalog
    {
        /// <summary>
        /// Gets the load combinations for the specified design code and combination level.
        /// </summary>
        /// <param name="designCode">The design code.</param>
        /// <param name="loadCombinationLevel">The load combination level.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentOutOfRangeException">designCode - null</exception>
        public static IList<LoadCombinationFactors> GetLoadCombinations(DesignCode designCode, LoadCombinationLevel loadCombinationLevel)
        {
            // The switch looks only at the design code. Inside each arm, a ternary compares the
            // level against Ultimate and nothing else. Ultimate selects the ultimate builder, and
            // every other member of LoadCombinationLevel selects that code's service builder. No
            // level value is rejected here, so a new level member would silently receive service
            // factors. Each arm returns directly, so at most one builder runs per call, and the
            // caller owns the List it gets back.
            switch (designCode)
            {
                // ACI02 shares its ultimate list with ACI05 and ACI08 but has its own service
                // list. Any edit to GetStrengthLoadCombinationFactors therefore changes ultimate
                // results for all three codes, while the ACI02 service entries stay independent.
                case DesignCode.ACI02:
                    // For example, (ACI02, Ultimate) yields the 13 entries U1 to U13, whose Wind
                    // rows use ±0.8 and ±1.6. (ACI02, any other level) yields the 15 entries S1 to
                    // S15 from GetServiceLoadCombinationFactorsACI02. Those rows keep Live and
                    // Snow at 1.0 even when Wind or EQ is also non-zero.
                    return loadCombinationLevel == LoadCombinationLevel.Ultimate ?
                        GetStrengthLoadCombinationFactors() :
                        GetServiceLoadCombinationFactorsACI02();
                // CSA94 is the only code routed to GetCSALoadCombinationFactors. That list has 23
                // entries, and its first row factors Dead by 1.25 rather than the 1.4 used in U1
                // of the CSA04 and CSA14 lists.
                case DesignCode.CSA94:
                    // The non-Ultimate branch of CSA94 calls GetSLSLoadCombinationFactors, the
                    // same builder used by CSA04 and CSA14. A change to that builder therefore
                    // alters service results for all three CSA codes at once.
                    return loadCombinationLevel == LoadCombinationLevel.Ultimate ?
                       GetCSALoadCombinationFactors() :
                       GetSLSLoadCombinationFactors();
                // CSA04 and CSA14 reach separate ultimate builders, but those builders differ in
                // only four factors. Snow in U2 and U3 is 0.5 in the 2004 list and 1 in the 2014
                // list. Live in U8 and U9 is 0.5 in the 2004 list and 1 in the 2014 list.
                case DesignCode.CSA04:
                    // For example, (CSA04, Ultimate) gives 23 entries beginning with U1, where
                    // only Dead is non-zero at 1.4. (CSA04, any non-Ultimate level) gives S1 to
                    // S15 from the shared CSA service list.
                    return loadCombinationLevel == LoadCombinationLevel.Ultimate ?
                       GetCSALoadCombinationFactors2004() :
                       GetSLSLoadCombinationFactors();
                // ACI05 and ACI08 share one return statement, so the two codes always receive
                // lists with identical contents. Giving one of them different factors would need
                // its own case label and builder.
                case DesignCode.ACI05:
                // ACI08 has no return of its own. Its empty label falls through to the same return
                // as ACI05.
                case DesignCode.ACI08:
                    // Ultimate yields the 13-entry list from GetStrengthLoadCombinationFactors,
                    // which ACI02 also uses. Any other level yields the 20-entry list from
                    // GetServiceLoadCombinationFactors, which no other code reaches.
                    return loadCombinationLevel == LoadCombinationLevel.Ultimate ?
                        GetStrengthLoadCombinationFactors() :
                        GetServiceLoadCombinationFactors();
                // CSA14 uses the 23-entry 2014 ultimate list. Its rows U1, U4 to U7 and U10 to U23
                // match the 2004 list factor for factor, so only U2, U3, U8 and U9 distinguish
                // CSA14 ultimate results from CSA04.
                case DesignCode.CSA14:
                    // Non-Ultimate CSA14 requests go to the same CSA service builder as CSA94 and
                    // CSA04. Each call still constructs its own new List, so one caller's changes
                    // to the returned list never reach another caller.
                    return loadCombinationLevel == LoadCombinationLevel.Ultimate ?
                        GetCSALoadCombinationFactors2014() :
                        GetSLSLoadCombinationFactors();
                // ACI11 falls through to the ACI14 return, so both codes receive identical lists
                // from the two ACI14 builders.
                case DesignCode.ACI11:
                case DesignCode.ACI14:
                    // Compared with the ACI05/ACI08 lists, these differ only in Wind factors. In
                    // the ultimate list, U4/U5 use ±0.5 instead of ±0.8, and U6/U7 and U10/U11 use
                    // ±1.0 instead of ±1.6. In the service list, S5/S6 and S17/S18 use ±0.6
                    // instead of ±1.0, and S9 to S12 use ±0.45 instead of ±0.75. Dead, Live, Snow
                    // and EQ factors, names and trailing arrays are the same in both pairs of
                    // builders.
                    return loadCombinationLevel == LoadCombinationLevel.Ultimate ?
                        GetStrengthLoadCombinationFactorsACI14() :
                        GetServiceLoadCombinationFactorsACI14();
                // Any DesignCode value without a case label ends here, including an integer cast
                // to the enum that matches no member. No list is produced for such a value, and
                // the level argument is never examined.
                default:
                    // The exception records the rejected code through the parameter name and the
                    // actual value passed in. The message argument is null, so the exception gets
                    // no custom text.
                    throw new ArgumentOutOfRangeException(nameof(designCode), designCode, null);
            }
        }

        /// <summary>
        /// Builds the 23 ultimate combinations for CSA94. Each entry passes a name, then one
        /// LoadFactor per load case type in the fixed order Dead, Live, Snow, Wind, EQ, then an
        /// array of load case types. Every entry in all nine builders keeps that argument order.
        /// Unused load cases are always given an explicit factor of 0 rather than left out, so each
        /// entry always carries five factors.
        /// </summary>
        private static IList<LoadCombinationFactors> GetCSALoadCombinationFactors()
        {
            // The list is local to this call and returned as IList. Entries are added in name
            // order U1 to U23. U1 ends with new LoadCaseType[1], a one-element array holding the
            // enum's default value, the member whose underlying value is zero. The first entry of
            // every builder is built this way, and no other entry is. The rows U8 to U13 repeat
            // the factors of U2 to U7 one for one, with Snow replacing Live in the trailing array.
            // U22/U23 likewise repeat U20/U21 with Snow in place of Live.
            var loadCombinationFactors = new List<LoadCombinationFactors>();

            // U1 : 1.25*DL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U1",
                        new LoadFactor(LoadCaseType.Dead, 1.25),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new LoadCaseType[1]
                    )
                );

            // U2 : 1.25*DL + 1.5*[LL] + 1.5*SN
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U2",
                        new LoadFactor(LoadCaseType.Dead, 1.25),
                        new LoadFactor(LoadCaseType.Live, 1.5),
                        new LoadFactor(LoadCaseType.Snow, 1.5),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Live }
                    )
                );

            // U3 : 0.85*DL + 1.5*[LL] + 1.5*SN
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U3",
                        new LoadFactor(LoadCaseType.Dead, 0.85),
                        new LoadFactor(LoadCaseType.Live, 1.5),
                        new LoadFactor(LoadCaseType.Snow, 1.5),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Live }
                    )
                );

            // U4 : 1.25*DL + 1.05*[LLur] + 1.05*SN + 1.05*WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U4",
                        new LoadFactor(LoadCaseType.Dead, 1.25),
                        new LoadFactor(LoadCaseType.Live, 1.05),
                        new LoadFactor(LoadCaseType.Snow, 1.05),
                        new LoadFactor(LoadCaseType.Wind, 1.05),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Live, LoadCaseType.Wind }
                    )
                );

            // U5 : 1.25*DL + 1.05*[LLur] + 1.05*SN - 1.05*WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U5",
                        new LoadFactor(LoadCaseType.Dead, 1.25),
                        new LoadFactor(LoadCaseType.Live, 1.05),
                        new LoadFactor(LoadCaseType.Snow, 1.05),
                        new LoadFactor(LoadCaseType.Wind, -1.05),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Live, LoadCaseType.Wind }
                    )
                );

            // U6 : 0.85*DL + 1.05*[LLur] + 1.05*SN + 1.05*WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U6",
                        new LoadFactor(LoadCaseType.Dead, 0.85),
                        new LoadFactor(LoadCaseType.Live, 1.05),
                        new LoadFactor(LoadCaseType.Snow, 1.05),
                        new LoadFactor(LoadCaseType.Wind, 1.05),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Live, LoadCaseType.Wind }
                    )
                );

            // U7 : 0.85*DL + 1.05*[LLur] + 1.05*SN - 1.05*WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U7",
                        new LoadFactor(LoadCaseType.Dead, 0.85),
                        new LoadFactor(LoadCaseType.Live, 1.05),
                        new LoadFactor(LoadCaseType.Snow, 1.05),
                        new LoadFactor(LoadCaseType.Wind, -1.05),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Live, LoadCaseType.Wind }
                    )
                );

            // U8 : 1.25*DL + 1.5*[LL] + 1.5*SN
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U8",
                        new LoadFactor(LoadCaseType.Dead, 1.25),
                        new LoadFactor(LoadCaseType.Live, 1.5),
                        new LoadFactor(LoadCaseType.Snow, 1.5),
                        new LoadFactor(LoadCaseType.Wind, 0.0),
                        new LoadFactor(LoadCaseType.EQ, 0.0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Snow }
                    )
                );

            // U9 : 0.85*DL + 1.5*[LL] + 1.5*SN
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U9",
                        new LoadFactor(LoadCaseType.Dead, 0.85),
                        new LoadFactor(LoadCaseType.Live, 1.5),
                        new LoadFactor(LoadCaseType.Snow, 1.5),
                        new LoadFactor(LoadCaseType.Wind, 0.0),
                        new LoadFactor(LoadCaseType.EQ, 0.0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Snow }
                    )
                );

            // U10 : 1.25*DL + 1.05*[LLur] + 1.05*SN + 1.05*WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U10",
                        new LoadFactor(LoadCaseType.Dead, 1.25),
                        new LoadFactor(LoadCaseType.Live, 1.05),
                        new LoadFactor(LoadCaseType.Snow, 1.05),
                        new LoadFactor(LoadCaseType.Wind, 1.05),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Snow, LoadCaseType.Wind }
                    )
                );

            // U11 : 1.25*DL + 1.05*[LLur] + 1.05*SN - 1.05*WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U11",
                        new LoadFactor(LoadCaseType.Dead, 1.25),
                        new LoadFactor(LoadCaseType.Live, 1.05),
                        new LoadFactor(LoadCaseType.Snow, 1.05),
                        new LoadFactor(LoadCaseType.Wind, -1.05),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Snow, LoadCaseType.Wind }
                    )
                );

            // U12 : 0.85*DL + 1.05*[LLur] + 1.05*SN + 1.05*WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U12",
                        new LoadFactor(LoadCaseType.Dead, 0.85),
                        new LoadFactor(LoadCaseType.Live, 1.05),
                        new LoadFactor(LoadCaseType.Snow, 1.05),
                        new LoadFactor(LoadCaseType.Wind, 1.05),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Snow, LoadCaseType.Wind }
                    )
                );

            // U13 : 0.85*DL + 1.05*[LLur] + 1.05*SN - 1.05*WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U13",
                        new LoadFactor(LoadCaseType.Dead, 0.85),
                        new LoadFactor(LoadCaseType.Live, 1.05),
                        new LoadFactor(LoadCaseType.Snow, 1.05),
                        new LoadFactor(LoadCaseType.Wind, -1.05),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Snow, LoadCaseType.Wind }
                    )
                );

            // U14 : 1.25*DL + 1.5*WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U14",
                        new LoadFactor(LoadCaseType.Dead, 1.25),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, 1.5),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Wind }
                    )
                );

            // U15 : 1.25*DL - 1.5*WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U15",
                        new LoadFactor(LoadCaseType.Dead, 1.25),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, -1.5),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Wind }
                    )
                );

            // U16 : 0.85*DL + 1.5*WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U16",
                        new LoadFactor(LoadCaseType.Dead, 0.85),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, 1.5),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Wind }
                    )
                );

            // U17 : 0.85*DL - 1.5*WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U17",
                        new LoadFactor(LoadCaseType.Dead, 0.85),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, -1.5),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Wind }
                    )
                );

            // U18 : DL + 1.0*EL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U18",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 1.0),
                        new[] { LoadCaseType.Dead, LoadCaseType.EQ }
                    )
                );

            // U19 : DL - 1.0*EL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U19",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, -1.0),
                        new[] { LoadCaseType.Dead, LoadCaseType.EQ }
                    )
                );

            // U20 : DL + 0.5*[LLur] + 0.5*SN + EL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U20",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 0.5),
                        new LoadFactor(LoadCaseType.Snow, 0.5),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 1.0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Live, LoadCaseType.EQ }
                    )
                );

            // U21 : DL + 0.5*[LLur] + 0.5*SN - EL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U21",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 0.5),
                        new LoadFactor(LoadCaseType.Snow, 0.5),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, -1.0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Live, LoadCaseType.EQ }
                    )
                );

            // U22 : DL + 0.5*[LLur] + 0.5*SN + EL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U22",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 0.5),
                        new LoadFactor(LoadCaseType.Snow, 0.5),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 1.0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Snow, LoadCaseType.EQ }
                    )
                );

            // U23 : DL + 0.5*[LLur] + 0.5*SN - EL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U23",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 0.5),
                        new LoadFactor(LoadCaseType.Snow, 0.5),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, -1.0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Snow, LoadCaseType.EQ }
                    )
                );

            // Returns all 23 entries. In this list, Live and Snow carry equal factors in every
            // row: 0, 0.5, 1.05 or 1.5. Across U2 to U17, each row with Dead 1.25 has a twin with
            // Dead 0.85 whose other factors match, for example U4 and U6 or U14 and U16. U18 to
            // U23 hold Dead at 1.0 with EQ at ±1.0.
            return loadCombinationFactors;
        }

        /// <summary>
        /// Gets the strength load combination factors.
        /// </summary>
        /// <returns>load combinations for the specified loading case.</returns>
        private static IList<LoadCombinationFactors> GetStrengthLoadCombinationFactors()
        {
            // Builds the 13 ultimate combinations returned for ACI02, ACI05 and ACI08. Unlike the
            // CSA94 list, Live and Snow vary independently here. U2 pairs 1.6 Live with 0.5 Snow,
            // and U3 reverses that with 1.0 Live and 1.6 Snow. U8 and U9 pair 1.0 Live with 0.2
            // Snow and ±1.0 EQ. U10 to U13 drop Dead to 0.9 and keep only Wind or EQ alongside it.
            var loadCombinationFactors = new List<LoadCombinationFactors>();

            //U1 = 1.4DL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U1",
                        new LoadFactor(LoadCaseType.Dead, 1.4),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new LoadCaseType[1]
                    )
                );

            //U2 = 1.2DL + 1.6LL + 0.5SN
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U2",
                        new LoadFactor(LoadCaseType.Dead, 1.2),
                        new LoadFactor(LoadCaseType.Live, 1.6),
                        new LoadFactor(LoadCaseType.Snow, 0.5),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Live }
                    )
                );

            //U3 = 1.2DL + LL + 1.6SN
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U3",
                        new LoadFactor(LoadCaseType.Dead, 1.2),
                        new LoadFactor(LoadCaseType.Live, 1.0),
                        new LoadFactor(LoadCaseType.Snow, 1.6),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Snow }
                    )
                );

            //U4 = 1.2DL + 1.6SN + 0.8WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U4",
                        new LoadFactor(LoadCaseType.Dead, 1.2),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 1.6),
                        new LoadFactor(LoadCaseType.Wind, 0.8),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Snow }
                    )
                );

            //U5 = 1.2DL + 1.6SN - 0.8WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U5",
                        new LoadFactor(LoadCaseType.Dead, 1.2),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 1.6),
                        new LoadFactor(LoadCaseType.Wind, -0.8),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Snow }
                    )
                );

            //U6 = 1.2DL + LL + 0.5SN + 1.6WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U6",
                        new LoadFactor(LoadCaseType.Dead, 1.2),
                        new LoadFactor(LoadCaseType.Live, 1.0),
                        new LoadFactor(LoadCaseType.Snow, 0.5),
                        new LoadFactor(LoadCaseType.Wind, 1.6),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Wind }
                    )
                );

            //U7 = 1.2DL + LL + 0.5SN - 1.6WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U7",
                        new LoadFactor(LoadCaseType.Dead, 1.2),
                        new LoadFactor(LoadCaseType.Live, 1.0),
                        new LoadFactor(LoadCaseType.Snow, 0.5),
                        new LoadFactor(LoadCaseType.Wind, -1.6),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Wind }
                    )
                );

            //U8 = 1.2DL + LL + 0.2SN + EL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U8",
                        new LoadFactor(LoadCaseType.Dead, 1.2),
                        new LoadFactor(LoadCaseType.Live, 1.0),
                        new LoadFactor(LoadCaseType.Snow, 0.2),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 1.0),
                        new[] { LoadCaseType.Dead, LoadCaseType.EQ }
                    )
                );

            //U9 = 1.2DL + LL + 0.2SN - EL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U9",
                        new LoadFactor(LoadCaseType.Dead, 1.2),
                        new LoadFactor(LoadCaseType.Live, 1.0),
                        new LoadFactor(LoadCaseType.Snow, 0.2),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, -1.0),
                        new[] { LoadCaseType.Dead, LoadCaseType.EQ }
                    )
                );

            //U10 = 0.9DL + 1.6WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U10",
                        new LoadFactor(LoadCaseType.Dead, 0.9),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, 1.6),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Wind }
                    )
                );

            //U11 = 0.9DL - 1.6WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U11",
                        new LoadFactor(LoadCaseType.Dead, 0.9),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, -1.6),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Wind }
                    )
                );

            //U12 = 0.9DL + EL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U12",
                        new LoadFactor(LoadCaseType.Dead, 0.9),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 1.0),
                        new[] { LoadCaseType.Dead, LoadCaseType.EQ }
                    )
                );

            //U13 = 0.9DL - EL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U13",
                        new LoadFactor(LoadCaseType.Dead, 0.9),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, -1.0),
                        new[] { LoadCaseType.Dead, LoadCaseType.EQ }
                    )
                );

            // Returns the 13 entries. After U1, every trailing array has exactly two members, Dead
            // followed by one other type. U4 and U5 list Dead and Snow while their Wind factor is
            // ±0.8, so the arrays are set entry by entry and are not implied by which factors are
            // non-zero. An edit to a factor does not update the array.
            return loadCombinationFactors;
        }

        /// <summary>
        /// Gets the service load combination factors.
        /// </summary>
        /// <returns></returns>
        private static IList<LoadCombinationFactors> GetServiceLoadCombinationFactors()
        {
            // Builds the 20 service combinations for ACI05 and ACI08. S1 to S16 keep Dead at 1.0,
            // while S17 to S20 lower it to 0.6 with Wind ±1.0 or EQ ±0.7. When Live and Snow
            // appear together with a non-zero Wind or EQ, both take 0.75. In those rows EQ is
            // ±0.525, which is 0.75 times the 0.7 used in S7 and S8.
            var loadCombinationFactors = new List<LoadCombinationFactors>();

            //S1  = DL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S1",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new LoadCaseType[1]
                    )
                );

            //S2  = DL + LL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S2",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 1.0),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Live }
                    )
                );

            //S3  = DL + SN
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S3",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 1.0),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Snow }
                    )
                );

            //S4  = DL + 0.75LL + 0.75SN
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S4",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 0.75),
                        new LoadFactor(LoadCaseType.Snow, 0.75),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Live, LoadCaseType.Snow }
                    )
                );

            //S5  = DL + WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S5",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, 1.0),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Wind }
                    )
                );

            //S6  = DL - WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S6",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, -1.0),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Wind }
                    )
                );

            //S7  = DL + 0.7EL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S7",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 0.7),
                        new[] { LoadCaseType.Dead, LoadCaseType.EQ }
                    )
                );

            //S8  = DL - 0.7EL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S8",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, -0.7),
                        new[] { LoadCaseType.Dead, LoadCaseType.EQ }
                    )
                );

            //S9  = DL + 0.75LL + 0.75SN + 0.75WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S9",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 0.75),
                        new LoadFactor(LoadCaseType.Snow, 0.75),
                        new LoadFactor(LoadCaseType.Wind, 0.75),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Live, LoadCaseType.Wind }
                    )
                );

            //S10 = DL + 0.75LL + 0.75SN - 0.75WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S10",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 0.75),
                        new LoadFactor(LoadCaseType.Snow, 0.75),
                        new LoadFactor(LoadCaseType.Wind, -0.75),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Live, LoadCaseType.Wind }
                    )
                );

            //S11 = DL + 0.75LL + 0.75SN + 0.75WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S11",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 0.75),
                        new LoadFactor(LoadCaseType.Snow, 0.75),
                        new LoadFactor(LoadCaseType.Wind, 0.75),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Snow, LoadCaseType.Wind }
                    )
                );

            //S12 = DL + 0.75LL + 0.75SN - 0.75WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S12",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 0.75),
                        new LoadFactor(LoadCaseType.Snow, 0.75),
                        new LoadFactor(LoadCaseType.Wind, -0.75),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Snow, LoadCaseType.Wind }
                    )
                );

            //S13 = DL + 0.75LL + 0.75SN + 0.525EL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S13",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 0.75),
                        new LoadFactor(LoadCaseType.Snow, 0.75),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 0.525),
                        new[] { LoadCaseType.Dead, LoadCaseType.Live, LoadCaseType.EQ }
                    )
                );

            //S14 = DL + 0.75LL + 0.75SN - 0.525EL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S14",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 0.75),
                        new LoadFactor(LoadCaseType.Snow, 0.75),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, -0.525),
                        new[] { LoadCaseType.Dead, LoadCaseType.Live, LoadCaseType.EQ }
                    )
                );

            //S15 = DL + 0.75LL + 0.75SN + 0.525EL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S15",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 0.75),
                        new LoadFactor(LoadCaseType.Snow, 0.75),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 0.525),
                        new[] { LoadCaseType.Dead, LoadCaseType.Snow, LoadCaseType.EQ }
                    )
                );

            //S16 = DL + 0.75LL + 0.75SN - 0.525EL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S16",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 0.75),
                        new LoadFactor(LoadCaseType.Snow, 0.75),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, -0.525),
                        new[] { LoadCaseType.Dead, LoadCaseType.Snow, LoadCaseType.EQ }
                    )
                );

            //S17 = 0.6DL + WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S17",
                        new LoadFactor(LoadCaseType.Dead, 0.6),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, 1.0),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Wind }
                    )
                );

            //S18 = 0.6DL - WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S18",
                        new LoadFactor(LoadCaseType.Dead, 0.6),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, -1.0),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Wind }
                    )
                );

            //S19 = 0.6DL + 0.7EL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S19",
                        new LoadFactor(LoadCaseType.Dead, 0.6),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 0.7),
                        new[] { LoadCaseType.Dead, LoadCaseType.EQ }
                    )
                );

            //S20 = 0.6DL - 0.7EL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S20",
                        new LoadFactor(LoadCaseType.Dead, 0.6),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, -0.7),
                        new[] { LoadCaseType.Dead, LoadCaseType.EQ }
                    )
                );

            // Returns the 20 entries. S9/S10 have the same factors as S11/S12 and differ only in
            // whether Live or Snow follows Dead in the trailing array. The same holds for S13/S14
            // against S15/S16. Removing rows with matching factors would therefore drop distinct
            // entries and renumber nothing.
            return loadCombinationFactors;
        }

        /// <summary>
        /// Gets the CSA 2004 load combination factors.
        /// </summary>
        /// <returns></returns>
        private static IList<LoadCombinationFactors> GetCSALoadCombinationFactors2004()
        {
            // Builds the 23 ultimate combinations for CSA04. The rows are grouped by the type that
            // follows Dead in the trailing array: U2 to U7 list Live, U8 to U13 Snow, U14 to U21
            // Wind, and U22/U23 EQ. Dead is 1.4 in U1 and 1.0 in U22/U23. Elsewhere each 1.25 row
            // has a 0.9 twin. Wind is ±0.4 in the Live and Snow groups and ±1.4 in the Wind group.
            // For example, U4 carries Live 1.5 with Wind 0.4, while U14 carries Wind 1.4 with Live
            // cut to 0.5.
            var loadCombinationFactors = new List<LoadCombinationFactors>();
            //U1 = 1.4DL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U1",
                        new LoadFactor(LoadCaseType.Dead, 1.4),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new LoadCaseType[1]
                    )
                );

            //U2 = 1.25DL + 1.5LL + 0.5SN
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U2",
                        new LoadFactor(LoadCaseType.Dead, 1.25),
                        new LoadFactor(LoadCaseType.Live, 1.5),
                        new LoadFactor(LoadCaseType.Snow, 0.5),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Live }
                    )
                );

            //U3 = 0.9DL + 1.5LL + 0.5SN
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U3",
                        new LoadFactor(LoadCaseType.Dead, 0.9),
                        new LoadFactor(LoadCaseType.Live, 1.5),
                        new LoadFactor(LoadCaseType.Snow, 0.5),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Live }
                    )
                );

            //U4 = 1.25DL + 1.5LL + 0.4WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U4",
                        new LoadFactor(LoadCaseType.Dead, 1.25),
                        new LoadFactor(LoadCaseType.Live, 1.5),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, 0.4),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Live }
                    )
                );

            //U5 = 1.25DL + 1.5LL - 0.4WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U5",
                        new LoadFactor(LoadCaseType.Dead, 1.25),
                        new LoadFactor(LoadCaseType.Live, 1.5),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, -0.4),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Live }
                    )
                );


            //U6 = 0.9DL + 1.5LL + 0.4WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U6",
                        new LoadFactor(LoadCaseType.Dead, 0.9),
                        new LoadFactor(LoadCaseType.Live, 1.5),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, 0.4),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Live }
                    )
                );

            //U7 = 0.9DL + 1.5LL - 0.4WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U7",
                        new LoadFactor(LoadCaseType.Dead, 0.9),
                        new LoadFactor(LoadCaseType.Live, 1.5),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, -0.4),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Live }
                    )
                );

            //U8 = 1.25DL + 0.5LL + 1.5SN 
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U8",
                        new LoadFactor(LoadCaseType.Dead, 1.25),
                        new LoadFactor(LoadCaseType.Live, 0.5),
                        new LoadFactor(LoadCaseType.Snow, 1.5),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Snow }
                    )
                );

            //U9 = 0.9DL + 0.5LL + 1.5SN
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U9",
                        new LoadFactor(LoadCaseType.Dead, 0.9),
                        new LoadFactor(LoadCaseType.Live, 0.5),
                        new LoadFactor(LoadCaseType.Snow, 1.5),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Snow }
                    )
                );

            //U10 = 1.25DL + 1.5SN + 0.4WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U10",
                        new LoadFactor(LoadCaseType.Dead, 1.25),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 1.5),
                        new LoadFactor(LoadCaseType.Wind, 0.4),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Snow }
                    )
                );

            //U11 = 1.25DL + 1.5SN - 0.4WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U11",
                        new LoadFactor(LoadCaseType.Dead, 1.25),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 1.5),
                        new LoadFactor(LoadCaseType.Wind, -0.4),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Snow }
                    )
                );

            //U12 = 0.9DL + 1.5SN + 0.4WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U12",
                        new LoadFactor(LoadCaseType.Dead, 0.9),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 1.5),
                        new LoadFactor(LoadCaseType.Wind, 0.4),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Snow }
                    )
                );

            //U13 = 0.9DL + 1.5SN - 0.4WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U13",
                        new LoadFactor(LoadCaseType.Dead, 0.9),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 1.5),
                        new LoadFactor(LoadCaseType.Wind, -0.4),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Snow }
                    )
                );

            //U14 = 1.25DL + 0.5LL + 1.4WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U14",
                        new LoadFactor(LoadCaseType.Dead, 1.25),
                        new LoadFactor(LoadCaseType.Live, 0.5),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, 1.4),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Wind }
                    )
                );

            //U15 = 1.25DL + 0.5LL - 1.4WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U15",
                        new LoadFactor(LoadCaseType.Dead, 1.25),
                        new LoadFactor(LoadCaseType.Live, 0.5),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, -1.4),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Wind }
                    )
                );

            //U16 = 1.25DL + 0.5SN + 1.4WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U16",
                        new LoadFactor(LoadCaseType.Dead, 1.25),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0.5),
                        new LoadFactor(LoadCaseType.Wind, 1.4),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Wind }
                    )
                );

            //U17 = 1.25DL + 0.5SN - 1.4WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U17",
                        new LoadFactor(LoadCaseType.Dead, 1.25),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0.5),
                        new LoadFactor(LoadCaseType.Wind, -1.4),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Wind }
                    )
                );

            //U18 = 0.9DL + 0.5LL + 1.4WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U18",
                        new LoadFactor(LoadCaseType.Dead, 0.9),
                        new LoadFactor(LoadCaseType.Live, 0.5),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, 1.4),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Wind }
                    )
                );

            //U19 = 0.9DL + 0.5LL - 1.4WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U19",
                        new LoadFactor(LoadCaseType.Dead, 0.9),
                        new LoadFactor(LoadCaseType.Live, 0.5),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, -1.4),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Wind }
                    )
                );

            //U20 = 0.9DL + 0.5SN + 1.4WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U20",
                        new LoadFactor(LoadCaseType.Dead, 0.9),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0.5),
                        new LoadFactor(LoadCaseType.Wind, 1.4),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Wind }
                    )
                );

            //U21 = 0.9DL + 0.5SN - 1.4WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U21",
                        new LoadFactor(LoadCaseType.Dead, 0.9),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0.5),
                        new LoadFactor(LoadCaseType.Wind, -1.4),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Wind }
                    )
                );

            //U22 = DL + 0.5LL + 0.25SN + 1.0EL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U22",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 0.5),
                        new LoadFactor(LoadCaseType.Snow, 0.25),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 1.0),
                        new[] { LoadCaseType.Dead, LoadCaseType.EQ }
                    )
                );

            //U23 = DL + 0.5LL + 0.25SN - 1.0EL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U23",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 0.5),
                        new LoadFactor(LoadCaseType.Snow, 0.25),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, -1.0),
                        new[] { LoadCaseType.Dead, LoadCaseType.EQ }
                    )
                );

            // Returns all 23 entries. Live and Snow never both reach 1.5 in one row: when one is
            // 1.5, the other is 0.5 or 0. U22/U23 use 0.5 Live and 0.25 Snow with EQ at ±1.0 and
            // no Wind.
            return loadCombinationFactors;
        }

        /// <summary>
        /// Gets the CSA 2014 load combination factors.
        /// </summary>
        /// <returns></returns>
        private static IList<LoadCombinationFactors> GetCSALoadCombinationFactors2014()
        {
            // Builds the 23 ultimate combinations for CSA14. It uses the same names, grouping,
            // trailing arrays and Dead factors as the CSA04 builder. The only factor changes are
            // Snow raised from 0.5 to 1 in U2 and U3, and Live raised from 0.5 to 1 in U8 and U9.
            // A change meant for both CSA codes has to be made in both builders, because they
            // share no code.
            var loadCombinationFactors = new List<LoadCombinationFactors>();
            //U1 = 1.4DL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U1",
                        new LoadFactor(LoadCaseType.Dead, 1.4),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new LoadCaseType[1]
                    )
                );

            //U2 = 1.25DL + 1.5LL + SN
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U2",
                        new LoadFactor(LoadCaseType.Dead, 1.25),
                        new LoadFactor(LoadCaseType.Live, 1.5),
                        new LoadFactor(LoadCaseType.Snow, 1),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Live }
                    )
                );

            //U3 = 0.9DL + 1.5LL + SN
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U3",
                        new LoadFactor(LoadCaseType.Dead, 0.9),
                        new LoadFactor(LoadCaseType.Live, 1.5),
                        new LoadFactor(LoadCaseType.Snow, 1),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Live }
                    )
                );

            //U4 = 1.25DL + 1.5LL + 0.4WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U4",
                        new LoadFactor(LoadCaseType.Dead, 1.25),
                        new LoadFactor(LoadCaseType.Live, 1.5),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, 0.4),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Live }
                    )
                );

            //U5 = 1.25DL + 1.5LL - 0.4WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U5",
                        new LoadFactor(LoadCaseType.Dead, 1.25),
                        new LoadFactor(LoadCaseType.Live, 1.5),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, -0.4),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Live }
                    )
                );

            //U6 = 0.9DL + 1.5LL + 0.4WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U6",
                        new LoadFactor(LoadCaseType.Dead, 0.9),
                        new LoadFactor(LoadCaseType.Live, 1.5),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, 0.4),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Live }
                    )
                );

            //U7 = 0.9DL + 1.5LL - 0.4WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U7",
                        new LoadFactor(LoadCaseType.Dead, 0.9),
                        new LoadFactor(LoadCaseType.Live, 1.5),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, -0.4),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Live }
                    )
                );

            //U8 = 1.25DL + LL + 1.5SN
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U8",
                        new LoadFactor(LoadCaseType.Dead, 1.25),
                        new LoadFactor(LoadCaseType.Live, 1),
                        new LoadFactor(LoadCaseType.Snow, 1.5),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Snow }
                    )
                );

            //U9 = 0.9DL + LL + 1.5SN
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U9",
                        new LoadFactor(LoadCaseType.Dead, 0.9),
                        new LoadFactor(LoadCaseType.Live, 1),
                        new LoadFactor(LoadCaseType.Snow, 1.5),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Snow }
                    )
                );

            //U10 = 1.25DL + 1.5SN + 0.4WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U10",
                        new LoadFactor(LoadCaseType.Dead, 1.25),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 1.5),
                        new LoadFactor(LoadCaseType.Wind, 0.4),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Snow }
                    )
                );

            //U11 = 1.25DL + 1.5SN - 0.4WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U11",
                        new LoadFactor(LoadCaseType.Dead, 1.25),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 1.5),
                        new LoadFactor(LoadCaseType.Wind, -0.4),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Snow }
                    )
                );

            //U12 = 0.9DL + 1.5SN + 0.4WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U12",
                        new LoadFactor(LoadCaseType.Dead, 0.9),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 1.5),
                        new LoadFactor(LoadCaseType.Wind, 0.4),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Snow }
                    )
                );

            //U13 = 0.9DL + 1.5SN - 0.4WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U13",
                        new LoadFactor(LoadCaseType.Dead, 0.9),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 1.5),
                        new LoadFactor(LoadCaseType.Wind, -0.4),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Snow }
                    )
                );

            //U14 = 1.25DL + 0.5LL + 1.4WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U14",
                        new LoadFactor(LoadCaseType.Dead, 1.25),
                        new LoadFactor(LoadCaseType.Live, 0.5),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, 1.4),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Wind }
                    )
                );

            //U15 = 1.25DL + 0.5LL - 1.4WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U15",
                        new LoadFactor(LoadCaseType.Dead, 1.25),
                        new LoadFactor(LoadCaseType.Live, 0.5),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, -1.4),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Wind }
                    )
                );

            //U16 = 1.25DL + 0.5SN + 1.4WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U16",
                        new LoadFactor(LoadCaseType.Dead, 1.25),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0.5),
                        new LoadFactor(LoadCaseType.Wind, 1.4),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Wind }
                    )
                );

            //U17 = 1.25DL + 0.5SN - 1.4WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U17",
                        new LoadFactor(LoadCaseType.Dead, 1.25),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0.5),
                        new LoadFactor(LoadCaseType.Wind, -1.4),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Wind }
                    )
                );

            //U18 = 0.9DL + 0.5LL + 1.4WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U18",
                        new LoadFactor(LoadCaseType.Dead, 0.9),
                        new LoadFactor(LoadCaseType.Live, 0.5),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, 1.4),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Wind }
                    )
                );

            //U19 = 0.9DL + 0.5LL - 1.4WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U19",
                        new LoadFactor(LoadCaseType.Dead, 0.9),
                        new LoadFactor(LoadCaseType.Live, 0.5),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, -1.4),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Wind }
                    )
                );

            //U20 = 0.9DL + 0.5SN + 1.4WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U20",
                        new LoadFactor(LoadCaseType.Dead, 0.9),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0.5),
                        new LoadFactor(LoadCaseType.Wind, 1.4),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Wind }
                    )
                );

            //U21 = 0.9DL + 0.5SN - 1.4WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U21",
                        new LoadFactor(LoadCaseType.Dead, 0.9),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0.5),
                        new LoadFactor(LoadCaseType.Wind, -1.4),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Wind }
                    )
                );

            //U22 = DL + 0.5LL + 0.25SN + 1.0EL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U22",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 0.5),
                        new LoadFactor(LoadCaseType.Snow, 0.25),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 1.0),
                        new[] { LoadCaseType.Dead, LoadCaseType.EQ }
                    )
                );

            //U23 = DL + 0.5LL + 0.25SN - 1.0EL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U23",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 0.5),
                        new LoadFactor(LoadCaseType.Snow, 0.25),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, -1.0),
                        new[] { LoadCaseType.Dead, LoadCaseType.EQ }
                    )
                );

            // Returns all 23 entries. For example, U8 here reads Dead 1.25, Live 1, Snow 1.5,
            // while U8 in the 2004 list reads Dead 1.25, Live 0.5, Snow 1.5. U10 to U23 are
            // unchanged between the two lists.
            return loadCombinationFactors;
        }

        /// <summary>
        /// Gets the service load combination factors for ACI 2011 and 2014.
        /// </summary>
        /// <returns></returns>
        private static IList<LoadCombinationFactors> GetServiceLoadCombinationFactorsACI14()
        {
            // Builds the 20 service combinations for ACI11 and ACI14. The rows line up one for one
            // with the ACI05/ACI08 service list, with the same names and trailing arrays. Only the
            // Wind factors differ: ±0.6 in S5, S6, S17 and S18, and ±0.45 in S9 to S12. Here 0.45
            // is 0.75 times 0.6, just as the 0.525 EQ factor is 0.75 times 0.7.
            var loadCombinationFactors = new List<LoadCombinationFactors>();
            //S1 = DL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S1",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new LoadCaseType[1]
                    )
                );

            //S2 = DL + LL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S2",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 1.0),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Live }
                    )
                );

            //S3 = DL + SN
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S3",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 1.0),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Snow }
                    )
                );

            //S4 = DL + 0.75LL + 0.75SN
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S4",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 0.75),
                        new LoadFactor(LoadCaseType.Snow, 0.75),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Live, LoadCaseType.Snow }
                    )
                );

            //S5 = DL + 0.6WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S5",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, 0.6),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Wind }
                    )
                );

            //S6 = DL - 0.6WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S6",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, -0.6),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Wind }
                    )
                );

            //S7 = DL + 0.7EL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S7",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 0.7),
                        new[] { LoadCaseType.Dead, LoadCaseType.EQ }
                    )
                );

            //S8 = DL - 0.7EL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S8",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, -0.7),
                        new[] { LoadCaseType.Dead, LoadCaseType.EQ }
                    )
                );

            //S9 = DL + 0.75LL + 0.75SN + 0.45WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S9",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 0.75),
                        new LoadFactor(LoadCaseType.Snow, 0.75),
                        new LoadFactor(LoadCaseType.Wind, 0.45),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Live, LoadCaseType.Wind }
                    )
                );

            //S10 = DL + 0.75LL + 0.75SN - 0.45WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S10",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 0.75),
                        new LoadFactor(LoadCaseType.Snow, 0.75),
                        new LoadFactor(LoadCaseType.Wind, -0.45),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Live, LoadCaseType.Wind }
                    )
                );

            //S11 = DL + 0.75LL + 0.75SN + 0.45WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S11",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 0.75),
                        new LoadFactor(LoadCaseType.Snow, 0.75),
                        new LoadFactor(LoadCaseType.Wind, 0.45),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Snow, LoadCaseType.Wind }
                    )
                );

            //S12 = DL + 0.75LL + 0.75SN - 0.45WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S12",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 0.75),
                        new LoadFactor(LoadCaseType.Snow, 0.75),
                        new LoadFactor(LoadCaseType.Wind, -0.45),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Snow, LoadCaseType.Wind }
                    )
                );

            //S13 = DL + 0.75LL + 0.75SN + 0.525EL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S13",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 0.75),
                        new LoadFactor(LoadCaseType.Snow, 0.75),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 0.525),
                        new[] { LoadCaseType.Dead, LoadCaseType.Live, LoadCaseType.EQ }
                    )
                );

            //S14 = DL + 0.75LL + 0.75SN - 0.525EL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S14",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 0.75),
                        new LoadFactor(LoadCaseType.Snow, 0.75),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, -0.525),
                        new[] { LoadCaseType.Dead, LoadCaseType.Live, LoadCaseType.EQ }
                    )
                );

            //S15 = DL + 0.75LL + 0.75SN + 0.525EL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S15",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 0.75),
                        new LoadFactor(LoadCaseType.Snow, 0.75),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 0.525),
                        new[] { LoadCaseType.Dead, LoadCaseType.Snow, LoadCaseType.EQ }
                    )
                );

            //S16 = DL + 0.75LL + 0.75SN - 0.525EL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S16",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 0.75),
                        new LoadFactor(LoadCaseType.Snow, 0.75),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, -0.525),
                        new[] { LoadCaseType.Dead, LoadCaseType.Snow, LoadCaseType.EQ }
                    )
                );

            //S17 = 0.6DL + 0.6WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S17",
                        new LoadFactor(LoadCaseType.Dead, 0.6),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, 0.6),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Wind }
                    )
                );

            //S18 = 0.6DL - 0.6WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S18",
                        new LoadFactor(LoadCaseType.Dead, 0.6),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, -0.6),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Wind }
                    )
                );

            //S19 = 0.6DL + 0.7EL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S19",
                        new LoadFactor(LoadCaseType.Dead, 0.6),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 0.7),
                        new[] { LoadCaseType.Dead, LoadCaseType.EQ }
                    )
                );

            //S20 = 0.6DL - 0.7EL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S20",
                        new LoadFactor(LoadCaseType.Dead, 0.6),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, -0.7),
                        new[] { LoadCaseType.Dead, LoadCaseType.EQ }
                    )
                );

            // Returns the 20 entries. S17 and S18 pair Dead 0.6 with Wind ±0.6, so the Dead and
            // Wind factors have equal magnitude in those rows. S19/S20 keep Dead 0.6 with EQ ±0.7,
            // as in the ACI05/ACI08 service list.
            return loadCombinationFactors;
        }

        /// <summary>
        /// Gets the CSA SLS load combination factors.
        /// </summary>
        /// <returns></returns>
        private static IList<LoadCombinationFactors> GetSLSLoadCombinationFactors()
        {
            // Builds the 15 service combinations shared by CSA94, CSA04 and CSA14. S4 to S11 scale
            // Dead, Live and Snow together by 0.75. This differs from both ACI05/ACI08 service
            // lists, where Dead is only ever 1.0 or 0.6. In those CSA rows, Wind is ±0.75 and EQ
            // is ±0.5, and each positive row is followed by its negated twin.
            var loadCombinationFactors = new List<LoadCombinationFactors>();

            //S1  = DL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S1",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new LoadCaseType[1]
                    )
                );

            //S2  = DL + LL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S2",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 1.0),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Live }
                    )
                );

            //S3  = DL + LL + SN
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S3",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 1.0),
                        new LoadFactor(LoadCaseType.Snow, 1.0),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Snow }
                    )
                );

            //S4  = 0.75DL + 0.75LL + 0.75SN + 0.75WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S4",
                        new LoadFactor(LoadCaseType.Dead, 0.75),
                        new LoadFactor(LoadCaseType.Live, 0.75),
                        new LoadFactor(LoadCaseType.Snow, 0.75),
                        new LoadFactor(LoadCaseType.Wind, 0.75),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Live, LoadCaseType.Wind }
                    )
                );

            //S5  = 0.75DL + 0.75LL + 0.75SN - 0.75WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S5",
                        new LoadFactor(LoadCaseType.Dead, 0.75),
                        new LoadFactor(LoadCaseType.Live, 0.75),
                        new LoadFactor(LoadCaseType.Snow, 0.75),
                        new LoadFactor(LoadCaseType.Wind, -0.75),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Live, LoadCaseType.Wind }
                    )
                );

            //S6  = 0.75DL + 0.75LL + 0.75SN + 0.75WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S6",
                        new LoadFactor(LoadCaseType.Dead, 0.75),
                        new LoadFactor(LoadCaseType.Live, 0.75),
                        new LoadFactor(LoadCaseType.Snow, 0.75),
                        new LoadFactor(LoadCaseType.Wind, 0.75),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Snow, LoadCaseType.Wind }
                    )
                );

            //S7  = 0.75DL + 0.75LL + 0.75SN - 0.75WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S7",
                        new LoadFactor(LoadCaseType.Dead, 0.75),
                        new LoadFactor(LoadCaseType.Live, 0.75),
                        new LoadFactor(LoadCaseType.Snow, 0.75),
                        new LoadFactor(LoadCaseType.Wind, -0.75),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Snow, LoadCaseType.Wind }
                    )
                );

            //S8  = 0.75DL + 0.75LL + 0.75SN + 0.5EL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S8",
                        new LoadFactor(LoadCaseType.Dead, 0.75),
                        new LoadFactor(LoadCaseType.Live, 0.75),
                        new LoadFactor(LoadCaseType.Snow, 0.75),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 0.5),
                        new[] { LoadCaseType.Dead, LoadCaseType.Live, LoadCaseType.EQ }
                    )
                );

            //S9  = 0.75DL + 0.75LL + 0.75SN - 0.5EL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S9",
                        new LoadFactor(LoadCaseType.Dead, 0.75),
                        new LoadFactor(LoadCaseType.Live, 0.75),
                        new LoadFactor(LoadCaseType.Snow, 0.75),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, -0.5),
                        new[] { LoadCaseType.Dead, LoadCaseType.Live, LoadCaseType.EQ }
                    )
                );

            //S10 = 0.75DL + 0.75LL + 0.75SN + 0.5EL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S10",
                        new LoadFactor(LoadCaseType.Dead, 0.75),
                        new LoadFactor(LoadCaseType.Live, 0.75),
                        new LoadFactor(LoadCaseType.Snow, 0.75),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 0.5),
                        new[] { LoadCaseType.Dead, LoadCaseType.Snow, LoadCaseType.EQ }
                    )
                );

            //S11 = 0.75DL + 0.75LL + 0.75SN - 0.5EL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S11",
                        new LoadFactor(LoadCaseType.Dead, 0.75),
                        new LoadFactor(LoadCaseType.Live, 0.75),
                        new LoadFactor(LoadCaseType.Snow, 0.75),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, -0.5),
                        new[] { LoadCaseType.Dead, LoadCaseType.Snow, LoadCaseType.EQ }
                    )
                );

            //S12 = DL + WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S12",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, 1.0),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Wind }
                    )
                );

            //S13 = DL - WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S13",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, -1.0),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Wind }
                    )
                );

            //S14 = DL + 0.667EL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S14",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 0.667),
                        new[] { LoadCaseType.Dead, LoadCaseType.EQ }
                    )
                );

            //S15 = DL - 0.667EL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S15",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, -0.667),
                        new[] { LoadCaseType.Dead, LoadCaseType.EQ }
                    )
                );

            // Returns the 15 entries. S12 to S15 return to Dead 1.0 with Wind ±1.0 or EQ ±0.667,
            // and have no Live or Snow. S3 is the only row with Dead, Live and Snow all at 1.0,
            // and its trailing array lists Dead and Snow.
            return loadCombinationFactors;
        }

        /// <summary>
        /// Gets the strength load combination factors for ACI 2011 and 2014.
        /// </summary>
        /// <returns></returns>
        private static IList<LoadCombinationFactors> GetStrengthLoadCombinationFactorsACI14()
        {
            // Builds the 13 ultimate combinations for ACI11 and ACI14. Names, trailing arrays and
            // the Dead, Live, Snow and EQ factors match the ACI05/ACI08 strength builder row for
            // row. Wind is the only difference: ±0.5 in U4/U5 and ±1.0 in U6/U7 and U10/U11.
            var loadCombinationFactors = new List<LoadCombinationFactors>();

            //U1 = 1.4DL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U1",
                        new LoadFactor(LoadCaseType.Dead, 1.4),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new LoadCaseType[1]
                    )
                );

            //U2 = 1.2DL + 1.6LL + 0.5SN
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U2",
                        new LoadFactor(LoadCaseType.Dead, 1.2),
                        new LoadFactor(LoadCaseType.Live, 1.6),
                        new LoadFactor(LoadCaseType.Snow, 0.5),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Live }
                    )
                );

            //U3 = 1.2DL + LL + 1.6SN
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U3",
                        new LoadFactor(LoadCaseType.Dead, 1.2),
                        new LoadFactor(LoadCaseType.Live, 1.0),
                        new LoadFactor(LoadCaseType.Snow, 1.6),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Snow }
                    )
                );

            //U4 = 1.2DL + 1.6SN + 0.5WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U4",
                        new LoadFactor(LoadCaseType.Dead, 1.2),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 1.6),
                        new LoadFactor(LoadCaseType.Wind, 0.5),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Snow }
                    )
                );

            //U5 = 1.2DL + 1.6SN - 0.5WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U5",
                        new LoadFactor(LoadCaseType.Dead, 1.2),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 1.6),
                        new LoadFactor(LoadCaseType.Wind, -0.5),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Snow }
                    )
                );

            //U6 = 1.2DL + LL + 0.5SN + WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U6",
                        new LoadFactor(LoadCaseType.Dead, 1.2),
                        new LoadFactor(LoadCaseType.Live, 1.0),
                        new LoadFactor(LoadCaseType.Snow, 0.5),
                        new LoadFactor(LoadCaseType.Wind, 1.0),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Wind }
                    )
                );

            //U7 = 1.2DL + LL + 0.5SN - WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U7",
                        new LoadFactor(LoadCaseType.Dead, 1.2),
                        new LoadFactor(LoadCaseType.Live, 1.0),
                        new LoadFactor(LoadCaseType.Snow, 0.5),
                        new LoadFactor(LoadCaseType.Wind, -1.0),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Wind }
                    )
                );

            //U8 = 1.2DL + LL + 0.2SN + EL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U8",
                        new LoadFactor(LoadCaseType.Dead, 1.2),
                        new LoadFactor(LoadCaseType.Live, 1.0),
                        new LoadFactor(LoadCaseType.Snow, 0.2),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 1.0),
                        new[] { LoadCaseType.Dead, LoadCaseType.EQ }
                    )
                );

            //U9 = 1.2DL + LL + 0.2SN - EL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U9",
                        new LoadFactor(LoadCaseType.Dead, 1.2),
                        new LoadFactor(LoadCaseType.Live, 1.0),
                        new LoadFactor(LoadCaseType.Snow, 0.2),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, -1.0),
                        new[] { LoadCaseType.Dead, LoadCaseType.EQ }
                    )
                );

            //U10 = 0.9DL + WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U10",
                        new LoadFactor(LoadCaseType.Dead, 0.9),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, 1.0),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Wind }
                    )
                );

            //U11 = 0.9DL - WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U11",
                        new LoadFactor(LoadCaseType.Dead, 0.9),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, -1.0),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Wind }
                    )
                );

            //U12 = 0.9DL + EL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U12",
                        new LoadFactor(LoadCaseType.Dead, 0.9),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 1.0),
                        new[] { LoadCaseType.Dead, LoadCaseType.EQ }
                    )
                );

            //U13 = 0.9DL - EL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "U13",
                        new LoadFactor(LoadCaseType.Dead, 0.9),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, -1.0),
                        new[] { LoadCaseType.Dead, LoadCaseType.EQ }
                    )
                );

            // Returns the 13 entries. For example, U10 here is Dead 0.9 with Wind 1.0, against
            // Dead 0.9 with Wind 1.6 in the ACI05/ACI08 strength list. U8, U9, U12 and U13, the EQ
            // rows, are unchanged between the two lists.
            return loadCombinationFactors;
        }

        /// <summary>
        /// Gets the service load combination factors for ACI 2002.
        /// </summary>
        /// <returns></returns>
        private static IList<LoadCombinationFactors> GetServiceLoadCombinationFactorsACI02()
        {
            // Builds the 15 service combinations used only for ACI02 at non-Ultimate levels. Apart
            // from S12 to S15, which lower Dead to 0.6, every row keeps Dead, Live and Snow at 1.0
            // whenever they are present. No 0.75 reduction is applied. Wind enters at ±1.0 and EQ
            // at ±0.7.
            var loadCombinationFactors = new List<LoadCombinationFactors>();

            //S1 = DL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S1",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new LoadCaseType[1]
                    )
                );

            //S2 = DL + LL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S2",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 1.0),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Live }
                    )
                );

            //S3 = DL + LL + SN
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S3",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 1.0),
                        new LoadFactor(LoadCaseType.Snow, 1.0),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Snow }
                    )
                );

            //S4 = DL + LL + SN + WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S4",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 1.0),
                        new LoadFactor(LoadCaseType.Snow, 1.0),
                        new LoadFactor(LoadCaseType.Wind, 1.0),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Live, LoadCaseType.Wind }
                    )
                );

            //S5 = DL + LL + SN - WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S5",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 1.0),
                        new LoadFactor(LoadCaseType.Snow, 1.0),
                        new LoadFactor(LoadCaseType.Wind, -1.0),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Live, LoadCaseType.Wind }
                    )
                );

            //S6 = DL + LL + SN + WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S6",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 1.0),
                        new LoadFactor(LoadCaseType.Snow, 1.0),
                        new LoadFactor(LoadCaseType.Wind, 1.0),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Snow, LoadCaseType.Wind }
                    )
                );

            //S7 = DL + LL + SN - WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S7",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 1.0),
                        new LoadFactor(LoadCaseType.Snow, 1.0),
                        new LoadFactor(LoadCaseType.Wind, -1.0),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Snow, LoadCaseType.Wind }
                    )
                );

            //S8 = DL + LL + SN + 0.7EL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S8",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 1.0),
                        new LoadFactor(LoadCaseType.Snow, 1.0),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 0.7),
                        new[] { LoadCaseType.Dead, LoadCaseType.Live, LoadCaseType.EQ }
                    )
                );

            //S9 = DL + LL + SN - 0.7EL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S9",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 1.0),
                        new LoadFactor(LoadCaseType.Snow, 1.0),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, -0.7),
                        new[] { LoadCaseType.Dead, LoadCaseType.Live, LoadCaseType.EQ }
                    )
                );

            //S10 = DL + LL + SN + 0.7EL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S10",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 1.0),
                        new LoadFactor(LoadCaseType.Snow, 1.0),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 0.7),
                        new[] { LoadCaseType.Dead, LoadCaseType.Snow, LoadCaseType.EQ }
                    )
                );

            //S11 = DL + LL + SN - 0.7EL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S11",
                        new LoadFactor(LoadCaseType.Dead, 1.0),
                        new LoadFactor(LoadCaseType.Live, 1.0),
                        new LoadFactor(LoadCaseType.Snow, 1.0),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, -0.7),
                        new[] { LoadCaseType.Dead, LoadCaseType.Snow, LoadCaseType.EQ }
                    )
                );

            //S12 = 0.6DL + WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S12",
                        new LoadFactor(LoadCaseType.Dead, 0.6),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, 1.0),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Wind }
                    )
                );

            //S13 = 0.6DL - WL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S13",
                        new LoadFactor(LoadCaseType.Dead, 0.6),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, -1.0),
                        new LoadFactor(LoadCaseType.EQ, 0),
                        new[] { LoadCaseType.Dead, LoadCaseType.Wind }
                    )
                );

            //S14 = 0.6DL + 0.7EL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S14",
                        new LoadFactor(LoadCaseType.Dead, 0.6),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, 0.7),
                        new[] { LoadCaseType.Dead, LoadCaseType.EQ }
                    )
                );

            //S15 = 0.6DL - 0.7EL
            loadCombinationFactors.Add
                (
                    new LoadCombinationFactors
                    (
                        "S15",
                        new LoadFactor(LoadCaseType.Dead, 0.6),
                        new LoadFactor(LoadCaseType.Live, 0),
                        new LoadFactor(LoadCaseType.Snow, 0),
                        new LoadFactor(LoadCaseType.Wind, 0),
                        new LoadFactor(LoadCaseType.EQ, -0.7),
                        new[] { LoadCaseType.Dead, LoadCaseType.EQ }
                    )
                );

            // Returns the 15 entries. Names and trailing arrays line up with the CSA service list
            // for S1 to S15, but the factors differ from S4 on. For instance, S4 here is 1.0 on
            // Dead, Live, Snow and Wind, against 0.75 on each in the CSA list. S12 to S15 use Dead
            // 0.6 where the CSA list uses 1.0.
            return loadCombinationFactors;
        }
    }
}
