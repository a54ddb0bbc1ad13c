using System;

namespace JALVOLOR
{
    /// <summary>
    /// 错误记录类
    /// </summary>
    public static class ErrorLog
    {
        /// <summary>
        /// 添加一条错误记录
        /// </summary>
        /// <param name="id">错误记录ID</param>
        /// <param name="describe">错误记录</param>
        /// <param name="moduleName">模块名</param>
        public static void AddErrorLog(string id,string describe,string moduleName)
        {
            AbstractErrorLogDAL temp = ClassBuilder.GetInstance().Factory.GetDALInstance<AbstractErrorLogDAL>();
            temp.AddErrorLog(id, describe, moduleName);
        }

        /// <summary>
        /// 添加一条错误记录
        /// </summary>
        /// <param name="id">错误记录ID</param>
        /// <param name="ex">错误</param>
        /// <param name="moduleName">模块名</param>
        public static void AddErrorLog(string id, System.Exception ex, string moduleName)
        {
            // Flattens message, inner exception, stack trace, source and failing method into one
            // string; ex must not be null or this line throws.
            string describe = ex.Message + " 异常： " + ex.InnerException + "位置：" + ex.StackTrace + "对象名称:" + ex.Source + "引发异常的方法:" + ex.TargetSite;

            // Any failure to get or use the logging DAL propagates to the caller, whose own catch
            // block is then bypassed.
            AddErrorLog(id, describe, moduleName);
        }
    }
}
