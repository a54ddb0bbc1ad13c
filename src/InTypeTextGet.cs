/*
 * Keeps two fixed lookup tables that map integer codes to display text: patient status and patient
 * condition. Each table is created and filled on the first read of its property. Both getters
 * share one lock, so filling happens once even if the first reads are concurrent. After that,
 * every caller receives the same dictionary instance.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Collections;

namespace JALVOLOR
{
    public static class InTypeTextGet
    {
        private static IDictionary<int,string> patStatus;
        private static IDictionary<int,string> patCondition;
        private static readonly object fillLock = new object();

        public static IDictionary<int,string> PatStatus
        {
            get 
            {
                lock (fillLock)
                {
                    if (patStatus == null)
                    {
                        // The dictionary is assigned before it is filled. The lock keeps other
                        // readers from seeing it half-filled.
                        patStatus = new Dictionary<int, string>();
                        SetPatStatus();
                    }
                }
                return patStatus; 
            }
        }

        public static IDictionary<int,string> PatCondition
        {
            get
            {
                lock (fillLock)
                {
                    if (patCondition == null)
                    {
                        patCondition = new Dictionary<int, string>();
                        SetPatCondation();
                    }
                }
                return InTypeTextGet.patCondition;

            }
            
        }

        /// <summary>
        /// 初始化patStatus
        /// </summary>
        private static void SetPatStatus()
        {
            // The codes are not contiguous: 3 and 4 are absent, so reading them through the
            // indexer throws KeyNotFoundException.
            patStatus.Add(1, "正常在院");
            patStatus.Add(2, "母婴同室");
            patStatus.Add(5, "手术预约");
            patStatus.Add(6, "母婴同室，手术预约");
            patStatus.Add(2001, "预约出院");
            patStatus.Add(3001, "挂床离开");


        }

        private static void SetPatCondation()
        {
            patCondition.Add(0, "良好");
            patCondition.Add(1, "一般");
            patCondition.Add(2, "病重");
            patCondition.Add(3, "病危");
            patCondition.Add(4, "死亡");
        }
        /// <summary>
        /// Sets both fields to null, which is also their default, so each stays unbuilt until its
        /// getter first runs.
        /// </summary>
        static InTypeTextGet()
        {
            InTypeTextGet.patStatus = null;
            InTypeTextGet.patCondition = null;
        }
    }

}
