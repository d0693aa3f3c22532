namespace FeaAnalysis
{
    /// <summary>
    /// Globals shared by the element routines, the progress window and the solver. Node
    /// coordinates are in the wall plane: X is horizontal and Y is vertical.
    /// Arrays are 1-based, as the element code indexes them.
    /// </summary>
    internal static class AnalysisState
    {
        internal struct NodeRecord
        {
            public double X;
            public double Y;
        }

        /// <summary>
        /// A 4-node plate: Nodes[1..4] are the corner nodes counter-clockwise from bottom left.
        /// </summary>
        internal struct ElementRecord
        {
            public int[] Nodes;
            public double PoissonRatio;
            public double Thickness;
            public double ElasticModulus;
            public double UnitWeight;
            public double CrackInPlaneService;
            public double CrackOutOfPlaneService;
            public double CrackInPlaneUltimate;
            public double CrackOutOfPlaneUltimate;
            public double Cover1;
            public double Cover2;
            public double ConcreteStrength;
            public double ModulusMultiplier;
            public double ModulusExponent;
            public double YieldStrength;
        }

        /// <summary>
        /// A 2-node stiffener: Nodes[1..2]. Inertia bends in the wall plane, WeakAxisInertia out of
        /// it; each property has its cracking factor.
        /// </summary>
        internal struct StiffenerRecord
        {
            public int[] Nodes;
            public byte SectionType;
            public double WebHeight;
            public double WebWidth;
            public double ElasticModulus;
            public double PoissonRatio;
            public double UnitWeight;
            public double Area;
            public double AreaFactor;
            public double Inertia;
            public double InertiaFactor;
            public double WeakAxisInertia;
            public double WeakAxisInertiaFactor;
            public double TorsionConstant;
            public double TorsionFactor;
        }

        public static NodeRecord[] Links = new NodeRecord[1];
        public static short LoadCombinationCount;

        public static string ProjectPath = "";
        public static string LastMessage = "";
        public static string ReportTitle = "";
        public static string ModelTitle = "";

        /// <summary>
        /// 0 idle, 1 solving, 2 suspended, 3 cancelling, 4 exited, 5 failed, 6 finished.
        /// </summary>
        public static short StatusFlags;
        public static short ProgressStage;
        public static short LogLevel;

        public static string GetStatus()
        {
            switch (StatusFlags)
            {
                case 1: return "Solving";
                case 2: return "Suspended";
                case 3: return "Cancelling";
                case 4: return "Exited";
                case 5: return "Analysis failed";
                case 6: return "Analysis complete";
                default: return "Ready";
            }
        }

        public static void ResetModel()
        {
            Links = new NodeRecord[1];
            LoadCombinationCount = 0;
            ProgressStage = 0;
            ModelTitle = "";
        }
    }
}
