/*
 * Inserts event rows into two tables of the EVENT database, DICT_EVENT and IN_CASH_EVENT. Each
 * method adds one row with CREATE_TIME set by the server's getdate(). Each then hands execution
 * and error handling to the base class's ExecSqlReInt and returns its bool.
 */
using System;
using ZYUtilTools;
using DORDATIXModel;
using JALVOLOR;
using System.Data.SqlClient;
using System.Data;



namespace JALVOLOR
{
    /// <summary>
    /// EventDAL-数据库MS_SQL_SERVER操作类
    /// </summary>
    public class EventDALMSSQL : AbstractDALMSSQL, IEventDAL
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public EventDALMSSQL()
            : base()
        {

        }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="transfer"></param>
        public EventDALMSSQL(ITransfer transfer)
            : base(transfer)
        {

        }

        /// <summary>
        /// 克隆EventDALMSSQL对象
        /// </summary>
        /// <param name="transfer"></param>
        /// <returns></returns>
        public override IDAL Clone(ITransfer transfer)
        {
            // Returns a new instance bound to the given transfer.
            return new EventDALMSSQL(transfer);
        }
        /// <summary>
        /// 克隆EventDALMSSQL对象
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            return new EventDALMSSQL();
        }
        public bool InsertEventDict(decimal eventTypeId,decimal operateId, string operatorId, string Ip,string oldValue, string dataValue, string describe)
        {

            // CREATE_TIME is taken from the database server's clock through getdate(), not
            // supplied by the caller.
            string SQLCommandText = "INSERT INTO EVENT.EVENT.DICT_EVENT " +
                "( EVENT_TYPE_ID, OPERATE_TYPE_ID, CREATE_TIME, OPERATOR_ID, OLD_VALUE, DATA_VALUE, DESCRIBE, IP )" +
                " VALUES " +
                "( @event_type_id, @operate_type_id, getdate(), @operator_id, @old_value, " +
                " @data_value, @describe, @ip)";


            // SqlClient binds these by name, so the array need not follow the column list. The
            // index assignments below must follow the array, though: Ip, the fourth argument, sits
            // at index 6.
            SqlParameter[] parameters = {
					new SqlParameter("@event_type_id", SqlDbType.Decimal),
					new SqlParameter("@operate_type_id", SqlDbType.Decimal),
					new SqlParameter("@operator_id", SqlDbType.VarChar), 
					new SqlParameter("@old_value", SqlDbType.VarChar),
                    new SqlParameter("@data_value", SqlDbType.VarChar),
                    new SqlParameter("@describe", SqlDbType.VarChar),
                    new SqlParameter("@ip", SqlDbType.VarChar)                    
                    };
            parameters[0].Value = eventTypeId;
            parameters[1].Value = operateId;
            parameters[2].Value = operatorId;
            parameters[3].Value = oldValue;
            parameters[4].Value = dataValue;
            parameters[5].Value = describe;
            parameters[6].Value = Ip;
            // The third argument is passed to the base ExecSqlReInt unchanged, and this method
            // returns whatever that call reports.
            return ExecSqlReInt(SQLCommandText, parameters, "322");
        }

        public bool InsertEventInCash(decimal patInHosId, decimal eventTypeId, decimal operateTypeId, string operatorId,
            decimal amount, string describe, decimal billId, string billCode)
        {
            string SQLCommandText = "INSERT INTO [EVENT].[EVENT].[IN_CASH_EVENT] " +
             "([PAT_IN_HOS_ID] " +
            ",[OPERATE_TYPE_ID] " +
           ",[EVENT_TYPE_ID] " +
           ",[CREATE_TIME] " +
           ",[AMOUNT] " +
           ",[CASHER_ID] " +
           ",[BILL_ID] " +
           ",[BILL_CODE] " +
           ",[DESCRIBE])" +
         " VALUES " +
           "(@PAT_IN_HOS_ID" +
           ",@OPERATE_TYPE_ID" +
           ",@EVENT_TYPE_ID" +
           ",getdate()" +
           ",@AMOUNT" +
           ",@CASHER_ID" +
           ",@BILL_ID" +
           ",@BILL_CODE" +
           ",@DESCRIBE)";

            // The operatorId argument is stored as CASHER_ID. OPERATE_TYPE_ID comes before
            // EVENT_TYPE_ID here, the reverse of the argument order, so indexes 1 and 2 take
            // operateTypeId and eventTypeId.
            SqlParameter[] parameters = {					
					new SqlParameter("@PAT_IN_HOS_ID", SqlDbType.Decimal),
                    new SqlParameter("@OPERATE_TYPE_ID", SqlDbType.Decimal),
                    new SqlParameter("@EVENT_TYPE_ID", SqlDbType.Decimal),     
					new SqlParameter("@AMOUNT", SqlDbType.Decimal), 
					new SqlParameter("@CASHER_ID", SqlDbType.VarChar),
                    new SqlParameter("@BILL_ID", SqlDbType.Decimal),
                    new SqlParameter("@BILL_CODE",SqlDbType.VarChar),
                    new SqlParameter("@DESCRIBE", SqlDbType.VarChar)                    
                    };
            parameters[0].Value = patInHosId;
            parameters[1].Value = operateTypeId;
            parameters[2].Value = eventTypeId;
            parameters[3].Value = amount;
            parameters[4].Value = operatorId;
            parameters[5].Value = billId;
            parameters[6].Value = billCode;
            parameters[7].Value = describe;
            // Delegates to the base ExecSqlReInt just as InsertEventDict does, here with an empty
            // third argument.
            return ExecSqlReInt(SQLCommandText, parameters, "");  
             
        }
    }
}
