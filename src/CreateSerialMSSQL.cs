/*
 * Hands out sequential numeric ids per usage key by incrementing SID in
 * [HEALTH].[CONFIG].[SERIALS] and reading the new value back. GetNewSerial normally works on its
 * own connection and transaction. When the caller passes the marker string as the first extra
 * argument, it uses the shared helper from getHelper instead, and isOnTran records which mode the
 * current call uses. Failures are logged and rethrown as a generic exception naming the type.
 */
using System;
using JALVOLOR;
using ZYUtilTools;
using System.Data;
using System.Data.SqlClient;

using DORDATIXModel;


namespace JALVOLOR
{
    /// <summary>
    /// 创建ID序列的处理类
    /// </summary>
    public class CreateSerialMSSQL : AbstractDALMSSQL, ICreateSerial
    {
        /// <summary>
        /// 当前操作内容是否有单一事务支持
        /// </summary>
        protected  bool isOnTran = false; //当前操作是否有事务

        /// <summary>
        /// 构造方法
        /// </summary>
        public CreateSerialMSSQL() 
            : base()
        {

        }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="transfer"></param>
        public CreateSerialMSSQL(ITransfer transfer)
            : base(transfer)
        {

        }
        /// <summary>
        /// 获取新的ID值
        /// </summary>
        /// <param name="type">ID类型</param>
        /// <returns>ID值</returns>
        public decimal GetNewSerial(string type, params object[] otherParams)
        {

            MSSQLHelper helper = null;
            

            // The marker must be the first extra argument and match exactly; anything else, or no
            // extra argument, takes the own-transaction path. Every call sets isOnTran anew, so
            // the field reflects only the latest call.
            if (otherParams != null && otherParams.Length > 0 && otherParams[0]!=null && otherParams[0].ToString() == "同步事务")
            {
                if (!isOnTran)
                {
                    isOnTran = true;
                }
                
                helper = getHelper(); //得到事务支持
            }
            else
            {
                helper = new MSSQLHelper(PubConstant.ZYHISConnStr); //新事务
                isOnTran = false;
                
            }

            string sql = "UPDATE [HEALTH].[CONFIG].[SERIALS] SET SID = SID+1 WHERE USEAGE = @USEAGE";
            SqlParameter[] parameters = {
					new SqlParameter("@USEAGE", SqlDbType.VarChar,50)};
            parameters[0].Value = type;
            //查询
            String selectsql = "SELECT SID FROM [HEALTH].[CONFIG].[SERIALS] WHERE USEAGE = @USEAGE";
            SqlParameter[] selectparameters = {
					new SqlParameter("@USEAGE", SqlDbType.VarChar,50)};
            selectparameters[0].Value = type;
            // Only an own-transaction call begins, commits and rolls back here. In shared mode
            // errors call FailTran instead.
            if (!isOnTran)
            {
                helper.BeginTran();//开事务
 
            }
            int count = 0;
            try
            {
                // The UPDATE runs first, so the SERIALS row stays locked until the transaction
                // ends and the SELECT reads this call's value. For example, SID 41 becomes 42 and
                // 42 is returned.
                count = helper.ExecSqlReInt(sql, parameters);//执行
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog("35:" + type, e, "JALVOLOR.CreateSerialMSSQL");
                count = 0;
            }
            // Zero affected rows, from a missing SERIALS row for the type or a caught exception,
            // ends the call with cleanup and a thrown exception instead of an id.
            if (count <= 0)
            {
                if (!isOnTran)
                {
                    helper.RollbackTran();//事务回滚
                    helper.Close();
                }
                else
                {
                    FailTran();
                }
                throw new Exception("创建序列类型： " + type + "失败!");//异常终止！
            }

            SqlDataReader reader = null;
            decimal result = 0;
            try
            {

                //读取
                reader = helper.ExecSqlReDr(selectsql, selectparameters);
                // If the SELECT returns no row, result stays 0 and 0 is returned.
                if (reader.Read())
                {
                    result = Convert.ToDecimal(reader["SID"]);
                }

                reader.Close();
                reader.Dispose();
                if (!isOnTran)
                {
                    helper.CommitTran();
                    helper.Close();
                }
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog("34:" + type, e, "JALVOLOR.CreateSerialMSSQL");

                if (reader != null && !reader.IsClosed) reader.Close();

                if (!isOnTran)
                {
                    helper.RollbackTran();
                    helper.Close();
                }
                else//支持单独事务纠错机制
                {
                    FailTran();  // 执行失败即认为需要执行回滚操作。    
                }
                throw new Exception("创建序列类型： " + type + "失败!");//异常终止！
            }
                     
            return result;
        }

        /// <summary>
        /// 克隆CreateSerialMSSQL
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            return new CreateSerialMSSQL();
        }
        /// <summary>
        /// 克隆CreateSerialMSSQL
        /// </summary>
        /// <param name="transfer"></param>
        /// <returns></returns>
        public override IDAL Clone(ITransfer transfer)
        {
            return new CreateSerialMSSQL(transfer);
        }
    }
}
