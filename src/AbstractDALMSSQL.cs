/*
 * Base class for SQL Server data-access objects that sends every statement through an MSSQLHelper
 * and decides who owns the connection by whether an ITransfer was supplied. With a non-null
 * transfer, getHelper takes a helper shared through the transfer under PubConstant.ZYHISConnStr,
 * and the Exec methods leave it open. Without one, each call builds its own helper and closes it,
 * except that ExecSqlReDr keeps it open when it returns a reader. Failures are logged through
 * ErrorLog with the caller's errorId and mark the transfer's last operation as failed. The methods
 * then return null or false instead of throwing. Subclasses implement both Clone overloads so a
 * factory can hand out fresh instances, bound to a transfer or not.
 */
using System;
using JALVOLOR;
using System.Data;
using System.Data.SqlClient;
using ZYUtilTools;
using JALVOLOR.DICT;

namespace JALVOLOR
{
    /// <summary>
    /// 抽象DALSQLSERVER
    /// </summary>
    public abstract class AbstractDALMSSQL : IDAL,ICloneable
    {
        /// <summary>
        /// Shared unit of work; it stays null when the object was built without a transfer.
        /// </summary>
        protected ITransfer transfer = null;

        /// <summary>
        /// Only the constructor sets this, and only for a non-null transfer; it decides whether the
        /// Exec methods close the helper themselves.
        /// </summary>
        protected bool isTran = false;

        protected HISDataObj hisDataObj = null;

        /// <summary>
        /// Reads PubConstant.IsCloud on every access rather than keeping a copy.
        /// </summary>
        protected bool isCloud { get { return PubConstant.IsCloud; } }

        protected AbstractDALMSSQL()
        { }

        /// <summary>
        /// A null transfer leaves the object in non-transaction mode, the same as the parameterless
        /// constructor.
        /// </summary>
        protected AbstractDALMSSQL(ITransfer transfer)
        {
            if (transfer != null)
            {
                isTran = true;
                this.transfer = transfer;
            }
        }

        #region  公共部分

        /// <summary>
        /// 事务失败处理
        /// </summary>
        protected virtual void FailTran()
        {
            // Without a transfer there is no shared state to flag, so a failure is only logged by
            // the caller.
            if (transfer != null)
            {
                transfer.LastOperationSuccess = false;
            }
        }
        /// <summary>
        /// 数据连接HELPER
        /// </summary>
        /// <returns></returns>
        protected virtual MSSQLHelper getHelper()
        {
            MSSQLHelper sqlHelper;
            // In transaction mode the helper comes from the transfer, so every call in the same
            // transfer shares one helper and must not close it. Otherwise each call gets a new
            // helper that it owns and must close.
            if (isTran)
            {
                sqlHelper = transfer.GetWithAddHelper<MSSQLHelper>(PubConstant.ZYHISConnStr);
            }
            else
            {
                sqlHelper = new MSSQLHelper(PubConstant.ZYHISConnStr);
            }

            return sqlHelper;
        }

        /// <summary>
        /// 交易
        /// </summary>
        public virtual ITransfer Transfer
        {
            get
            {
                return transfer;
            }
        }
        #endregion


        /// <summary>
        /// 执行SQL语句，并返回SqlDataReader
        /// </summary>
        protected virtual SqlDataReader ExecSqlReDr(string strSql, SqlParameter[] sqlParameters,string errorId)
        {
            // Callers get null both after a logged failure and when the query returns no rows, so
            // they cannot tell the two cases apart from the result.
            MSSQLHelper sqlHelper = getHelper();
            SqlDataReader sqlReader = null;
            try
            {
                sqlReader = sqlHelper.ExecSqlReDr(strSql, sqlParameters);
            }
            catch (Exception e)
            {
                FailTran();
                if (sqlReader != null && !sqlReader.IsClosed)
                {
                    sqlReader.Close();
                    sqlReader.Dispose();
                }
                if (!isTran)
                {
                    sqlHelper.Close();
                }
                ErrorLog.AddErrorLog(errorId, e, this.GetType().FullName);
                return null;
            }
            // An empty result is closed here and reported as null, so a non-null return always has
            // at least one row to read.
            if (!sqlReader.HasRows)
            {
                sqlReader.Close();
                sqlReader.Dispose();
                return null;
            }
            // The caller now owns the reader and must close it; the helper's connection stays open
            // for it.
            return sqlReader;
        }

        /// <summary>
        /// 执行SQL语句，并返回DataSet
        /// </summary>
        protected virtual DataSet ExecSqlReDs(string strSql, SqlParameter[] sqlParameters, string errorId)
        {
            MSSQLHelper sqlHelper = getHelper();
            DataSet ds = null;
            try
            {
                ds = sqlHelper.ExecSqlReDs(strSql, sqlParameters);
            }
            catch (Exception e)
            {
                FailTran();
                ErrorLog.AddErrorLog(errorId, e, this.GetType().FullName);
                return null;
            }
            finally
            {
                // The finally block runs on success and on failure, so a private helper is always
                // closed; a shared helper is left for the transfer.
                if (!isTran)
                {
                    sqlHelper.Close();
                }
            }

            return ds;
        }

        /// <summary>
        /// 执行SQL语句，并返回Bool
        /// </summary>
        protected virtual bool ExecSqlReInt(string strSql, SqlParameter[] sqlParameters, string errorId)
        {
           
            MSSQLHelper sqlHelper = getHelper();
            bool returnbool = true;

            try
            {               
                // The row count from the helper is discarded, so true only means nothing threw; an
                // UPDATE that matches zero rows still returns true.
                sqlHelper.ExecSqlReInt(strSql, sqlParameters);
                
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog(errorId, e, this.GetType().FullName);
                FailTran();
                returnbool = false;
            }
            finally
            {
                if (!isTran)
                {
                    sqlHelper.Close();
                }
            }

            return returnbool;
        }


        /// <summary>
        /// 执行SQL语句，并返回Bool
        /// </summary>
        protected virtual bool ExecSqlReIntInCache(string strSql, SqlParameter[] sqlParameters, string errorId)
        {
            MSSQLHelper sqlHelper = getHelper();
            bool returnbool = true;
            try
            {
                // With a transfer, the statement is only queued on the transfer under the
                // connection string, and true means it was queued, not that it ran.
                if (transfer != null)
                {
                    ISqlScript sqlObj = new SqlScript(strSql, sqlParameters);

                    transfer.AddSqlScript(PubConstant.ZYHISConnStr, sqlObj);
                }
                else
                {
                    sqlHelper.ExecSqlReInt(strSql, sqlParameters);
                }
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog(errorId, e, this.GetType().FullName);
                FailTran();
                returnbool = false;
            }
            finally
            {
                if (!isTran)
                {
                    sqlHelper.Close();
                }
            }
            return returnbool;
        }

        #region IHSSQLDAL 成员


        /// <summary>
        /// Plain get/set storage backed by the protected hisDataObj field, which subclasses can
        /// read directly.
        /// </summary>
        public HISDataObj HisDataObj
        {
            get
            {
                return hisDataObj;
            }
            set 
            {
                hisDataObj = value;
            }
        }

        #endregion

        #region ICloneable 成员
        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns></returns>
        public abstract IDAL Clone(ITransfer transfer);

        /// <summary>
        /// Unbound copy, used when no transfer is involved.
        /// </summary>
        public abstract object  Clone();

        #endregion
    }
}
