namespace BrataRex.Common
{
    //globala konstanter som är personberoende 
    //här anges ett ex/förslag för att designa nytt globalt projekt med konstanter
    public class Constant
    {
        /// <summary>
        /// File name only; no folder is part of it.
        /// </summary>
        public const string DefaultPlantXML = "defaultPlant.xml";

        public class Timeschedule
        {
            public const int MAX_NUMBER_OF_DAYTYPES = 14; // 2 veckor i snitt
            public const int MAX_NUMBER_OF_TIMES_IN_DAY = 4; //finns EE-prg som är jobbiga
            /// <summary>
            /// 24 * 60 = 1440, the upper end of a time axis that starts at XSCALE_MIN.
            /// </summary>
            public const int XSCALE_MAX = 24 * 60;
            public const int XSCALE_MIN = 0;
        }

        //Constants för styrprogrammet
        public class TrendGroups
        {
            //Numerset can only use 8
            public const int MAX_NUMBER_OF_TRENDS = 8;

        }

        public class Condition
        {
            public const int MAX_NUMBER_OF_INPUTS = 8;
        }

    }


}
