/*
 * Looks up one row of the WORKSTATIONS table, either by id or by IP address, and maps it into a
 * WorkStation object. Both lookups build a parameterized TOP 1 query and run it through the
 * inherited ExecSqlReDr, which takes a log tag; a null result from it is treated as failure. The
 * columns are mapped inside a try/finally whose finally always closes the reader, and also closes
 * the helper from getHelper when isTran is false. The transactional constructor sets isTran and
 * transfer itself instead of handing the transfer to the base constructor.
 */
using System;
using System.Text;
using System.Data.SqlClient;
using ZYUtilTools;
using DORDATIXModel;
using System.Data;

namespace JALVOLOR.COMM
{
    /// <summary>
    /// WorkstationDALMSSQL 工作站 接口的SQLSERVER数据访问层实现
    /// </summary>
    internal class WorkStationDALMSSQL : AbstractDALMSSQL,IWorkStationDAL
    {

        #region 构造函数和Clone

        /// <summary>
        /// 无事务构造函数，不置方法事务
        /// </summary>
        public WorkStationDALMSSQL() : base() { }

        /// <summary>
        /// 有事务构造函数，置方法事务
        /// </summary>
        /// <param name="transfer">上层传来的数据库控制参数</param>
        public WorkStationDALMSSQL(ITransfer transfer) : base()
        {
            // A null transfer leaves the object as the parameterless base constructor built it, so
            // passing null behaves like the non-transaction constructor.
            if (transfer != null)
            {
                isTran = true;
                this.transfer = transfer;
            }
        }

        /// <summary>
        /// 克隆自身的实现
        /// </summary>
        public override IDAL Clone(ITransfer transfer)
        {
            return new WorkStationDALMSSQL(transfer);
        }

        /// <summary>
        /// 返回没有控制参数的自身的克隆
        /// </summary>
        public override object Clone()
        {
            return new WorkStationDALMSSQL();
        }

        #endregion

        /// <summary>
        /// 根据ID查询工作站
        /// </summary>
        /// <para name="id">工作站ID</para>
        /// <returns>工作站</returns>
        public WorkStation SelectWorkStationById(int id)
        {
            // null is returned both when the query fails and when no workstation has this id.
            WorkStation workStation = null;

            //构造SQLID查询工作站语句
            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT  TOP 1 WORKSTATION_ID,WORKSTATION_NAME,IP,INPUT_CODE,FULL_CODE,ORDER_NO,FLAG_INVALID FROM  [HEALTH].[COMM].WORKSTATIONS ");
            strSql.Append(" WHERE WORKSTATION_ID=@WORKSTATION_ID ");

            //构造SQL参数
            SqlParameter[] parameters = {
					new SqlParameter("@WORKSTATION_ID", SqlDbType.Int)
			};
            parameters[0].Value = id;

            //查询
            MSSQLHelper helper = getHelper();
            SqlDataReader reader = null;
            //执行SQL
            reader = ExecSqlReDr(strSql.ToString(), parameters, "167");
            // A null reader counts as a failed query, and the method returns null before reading
            // anything.
            if (reader == null)
            {
                return null;
            }

            //封装工作站
            try
            {
                // The finally below runs even if a column conversion throws. The reader is closed,
                // the helper too outside a transaction, and the exception still reaches the
                // caller.
                if (reader.Read())
                {
                    workStation = new WorkStation();
                    workStation.WorkstationId = Convert.ToInt32(reader["WORKSTATION_ID"]);
                    workStation.WorkstationName = reader["WORKSTATION_NAME"].ToString();
                    workStation.Ip = reader["IP"].ToString();
                    workStation.InputCode = reader["INPUT_CODE"].ToString();
                    workStation.FullCode = reader["FULL_CODE"].ToString();
                    workStation.OrderNo = Convert.ToInt32(reader["ORDER_NO"]);
                    workStation.IsInvalid = Convert.ToBoolean(reader["FLAG_INVALID"]);
                }
            }
            finally
            {
                reader.Close();
                reader.Dispose();
                if (!isTran)
                {
                    helper.Close();
                }
            }

            return workStation;
        }

        /// <summary>
        /// 根据IP查询工作站
        /// </summary>
        /// <para name="ip">IP地址</para>
        /// <returns>工作站</returns>
        public WorkStation SelectWorkStationByIp(string ip)
        {
            WorkStation workStation = null;

            //构造查询工作站语句
            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT  TOP 1 WORKSTATION_ID,WORKSTATION_NAME,IP,INPUT_CODE,FULL_CODE,ORDER_NO,FLAG_INVALID FROM  [HEALTH].[COMM].WORKSTATIONS ");
            // The IP text must match exactly. With TOP 1 and no ORDER BY, if several workstations
            // share an IP, which one is returned is not fixed.
            strSql.Append(" WHERE IP=@IP ");

            //构造SQL参数
            SqlParameter[] parameters = {
					new SqlParameter("@IP", SqlDbType.VarChar)
			};
            parameters[0].Value = ip;

            //查询
            MSSQLHelper helper = getHelper();
            SqlDataReader reader = null;
            //执行SQL
            reader = ExecSqlReDr(strSql.ToString(), parameters, "166");
            if (reader == null)
            {
                return null;
            }
            //封装工作站
            try
            {
                if (reader.Read())
                {
                    workStation = new WorkStation();
                    workStation.WorkstationId = Convert.ToInt32(reader["WORKSTATION_ID"]);
                    workStation.WorkstationName = reader["WORKSTATION_NAME"].ToString();
                    workStation.Ip = reader["IP"].ToString();
                    workStation.InputCode = reader["INPUT_CODE"].ToString();
                    workStation.FullCode = reader["FULL_CODE"].ToString();
                    workStation.OrderNo = Convert.ToInt32(reader["ORDER_NO"]);
                    workStation.IsInvalid = Convert.ToBoolean(reader["FLAG_INVALID"]);
                }
            }
            finally
            {
                reader.Close();
                reader.Dispose();
                if (!isTran)
                {
                    helper.Close();
                }
            }

            return workStation;
        }
    }
}
