/*
 * Loads and saves users in the USERS table for the User model. Lookup by code runs in two steps: a
 * query resolves the USER_ID of a user that is not flagged invalid, then SelectUserByUserId loads
 * the full row. Writes cover insert, a full update and an update that leaves PASSWORD untouched.
 * Reads cover listing all users as a DataSet and checking whether any user carries a given
 * HSERVICE_PERSONAL_ID. Failures are logged through ErrorLog and turned into null or false. The
 * transaction is flagged either through transfer.LastOperationSuccess or through FailTran, and the
 * row and write methods close the helper only when isTran is false.
 */
using System;
using System.Text;
using DORDATIXModel;
using System.Data.SqlClient;
using System.Data;
using ZYUtilTools;

namespace JALVOLOR.COMM
{
    internal class UserDALMSSQL : AbstractDALMSSQL, IUserDAL
    {
        public UserDALMSSQL()
            : base()
        { }
      

        public UserDALMSSQL(ITransfer transfer)
            : base(transfer)
        { }
  

        #region IUserDAL 成员

        public User SelectUserByUserCode(string userCode)
        {
            // This query alone filters on FLAG_INVALID = 0, so a disabled user is never found by
            // code.
            string sql = @"SELECT USER_ID FROM  [HEALTH].[COMM].USERS WHERE USER_CODE=@usercode AND FLAG_INVALID = 0";
            SqlParameter[] parameters = 
			{
				new SqlParameter("@usercode",SqlDbType.VarChar)
			};
            parameters[0].Value = userCode;

            MSSQLHelper helper = this.getHelper();
            SqlDataReader reader = null;
            // The empty string marks "not found". It is also what remains if the query throws, so
            // both cases reach the null return below.
            string userId = "";
            try
            {
                reader = helper.ExecSqlReDr(sql, parameters);
                if (reader.Read())
                {
                    userId = reader["USER_ID"].ToString();
                }
                reader.Close();
                reader.Dispose();
            }
            catch (Exception e)
            {
                if (reader != null && !reader.IsClosed)
                {
                    reader.Close();
                    reader.Dispose();
                }
                ErrorLog.AddErrorLog("30:" + userCode, e, "UserDALMSSQL");
                // On failure the transfer is flagged directly, guarded by a null check rather than
                // by isTran.
                if (this.transfer != null)
                {
                    this.transfer.LastOperationSuccess = false;
                }
            }
            finally
            {
                // The helper is closed before the second lookup; SelectUserByUserId then gets its
                // own helper from getHelper.
                if (this.isTran == false)
                {
                    helper.Close();
                }
            }
            if (userId == "")
            {
                return null;
            }
            // Example: a code whose only row has FLAG_INVALID = 1 yields no USER_ID and returns
            // null, while a valid code goes on to the full load by id.
            return this.SelectUserByUserId(userId);
        }

        public User SelectUserByUserId(string userId)
        {
            MSSQLHelper helper = this.getHelper();

            // Unlike the lookup by code, this query does not filter on FLAG_INVALID, so disabled
            // users load here with IsInvalid true.
            string sql = @"SELECT USER_ID, USER_CODE, UESR_NAME, PASSWORD, FLAG_INVALID, INPUT_CODE, FULL_CODE, USER_CLASS_ID, BLACK_PIC, RED_PIC, ORDER_NO,HSERVICE_PERSONAL_ID FROM  [HEALTH].[COMM].USERS WHERE USER_ID = @userid";

            SqlParameter[] parameters = 
			{
				new SqlParameter("@userid",SqlDbType.VarChar)
			};
            parameters[0].Value = userId;

            SqlDataReader reader = null;
            User user = null;
            try
            {
                reader = helper.ExecSqlReDr(sql, parameters);
                // When no row is found, the reader is closed and null is returned; the finally
                // block still closes the helper outside a transaction.
                if (!reader.Read())
                {
                    reader.Close();
                    reader.Dispose();
                    return user;
                }
                user = new User();

                // ToString turns a DBNull text column into an empty string, so null text fields
                // come back as "" rather than null.
                user.UserId = reader["USER_ID"].ToString();
                user.UserCode = reader["USER_CODE"].ToString();
                user.UserName = reader["UESR_NAME"].ToString();
                user.Password = reader["PASSWORD"].ToString();
                // Convert.ToBoolean and Convert.ToInt32 throw on DBNull. A null FLAG_INVALID,
                // USER_CLASS_ID or ORDER_NO therefore sends control to the catch, and the method
                // returns null.
                user.IsInvalid = Convert.ToBoolean(reader["FLAG_INVALID"]);
                user.InputCode = reader["INPUT_CODE"].ToString();
                user.FullCode = reader["FULL_CODE"].ToString();
                user.UserClassId = Convert.ToInt32(reader["USER_CLASS_ID"]);

                user.HServicePersonalId = reader["HSERVICE_PERSONAL_ID"].ToString();

                // The pictures are optional. On DBNull the property is left as the new User has
                // it; otherwise the column value is cast to byte[].
                if (!(reader["BLACK_PIC"] is System.DBNull))
                {
                    user.BlackPic =(byte[]) reader["BLACK_PIC"];
                }
                if (!(reader["RED_PIC"] is System.DBNull))
                {
                    user.RedPic = (byte[])reader["RED_PIC"];
                }

                user.OrderNo = Convert.ToInt32(reader["ORDER_NO"]);

                reader.Close();
                reader.Dispose();
            }
            catch (Exception e)
            {
                // A partly filled user is not handed back.
                user = null;
                // The failure is flagged on the transfer, when there is one, so whoever holds the
                // transfer can see it.
                if (this.transfer != null)
                {
                    this.transfer.LastOperationSuccess = false;
                }
                if (reader != null && !reader.IsClosed)
                {
                    reader.Close();
                    reader.Dispose();
                }
                ErrorLog.AddErrorLog("31:" + userId, e, "UserDALMSSQL");
            }
            finally
            {
                if (this.isTran == false)
                {
                    helper.Close();
                }
            }

            return user;
        }

        public bool InsertNewUser(User user)
        {
            MSSQLHelper helper = this.getHelper();

            // USER_ID is supplied by the caller. The insert writes all twelve columns, with
            // HSERVICE_PERSONAL_ID taken from @HrId.
            string sql = @"INSERT INTO  [HEALTH].[COMM].USERS ( USER_ID, USER_CODE, UESR_NAME, PASSWORD, FLAG_INVALID, INPUT_CODE, FULL_CODE, USER_CLASS_ID, BLACK_PIC, RED_PIC, ORDER_NO,HSERVICE_PERSONAL_ID ) VALUES ( @user_id, @user_code, @uesr_name, @password, @flag_invalid, @input_code, @full_code, @user_class_id, @black_pic, @red_pic, @order_no,@HrId )";

            // Array positions must match the index assignments below: 8 and 9 are the pictures and
            // 11 is @HrId.
            SqlParameter[] parameters = 
			{
				new SqlParameter("@user_id",SqlDbType.VarChar),
				new SqlParameter("@user_code",SqlDbType.VarChar),
				new SqlParameter("@uesr_name",SqlDbType.VarChar),
				new SqlParameter("@password",SqlDbType.Char),
				new SqlParameter("@flag_invalid",SqlDbType.Bit),
				new SqlParameter("@input_code",SqlDbType.VarChar),
				new SqlParameter("@full_code",SqlDbType.VarChar),
				new SqlParameter("@user_class_id",SqlDbType.Int),
				new SqlParameter("@black_pic",SqlDbType.Image),
				new SqlParameter("@red_pic",SqlDbType.Image),
				new SqlParameter("@order_no",SqlDbType.Int),
                 new SqlParameter("@HrId",SqlDbType.VarChar),
			};
            parameters[0].Value = user.UserId;
            parameters[1].Value = user.UserCode;
            parameters[2].Value = user.UserName;
            parameters[3].Value = user.Password;
            // The bit column receives 1 or 0; for example, IsInvalid true writes 1.
            parameters[4].Value = user.IsInvalid ? 1 : 0;
            parameters[5].Value = user.InputCode;
            parameters[6].Value = user.FullCode;
            parameters[7].Value = user.UserClassId;
            parameters[8].Value = user.BlackPic;
            // SqlClient treats a parameter whose Value is null as not supplied and fails the
            // command, so a missing picture is sent as DBNull to store NULL.
            if (user.BlackPic == null)
            {
                parameters[8].Value = System.DBNull.Value;
            }
            parameters[9].Value = user.RedPic;
            if (user.RedPic == null)
            {
                parameters[9].Value = System.DBNull.Value;
            }
            parameters[10].Value = user.OrderNo;
            parameters[11].Value = user.HServicePersonalId;
            bool isSuccess = true;
            try
            {
                // The affected count is ignored; success means only that no exception was thrown.
                helper.ExecSqlReInt(sql, parameters);
            }
            catch (Exception e)
            {
                isSuccess = false;
                ErrorLog.AddErrorLog("32", e, "UserDALMSSQL");
                // Unlike the read methods, this sets the transfer flag only when isTran is true.
                if (this.isTran)
                {
                    this.transfer.LastOperationSuccess = false;
                }
            }
            finally
            {
                if (this.isTran == false)
                {
                    helper.Close();
                }
            }
            return isSuccess;
        }

        public bool UpdateUser(User user)
        {
            // Overwrites every column except USER_ID, including PASSWORD, for the row with the
            // matching USER_ID; when nothing matches, the method still returns true.
            string sql = @"UPDATE  [HEALTH].[COMM].USERS SET USER_CODE = @user_code, UESR_NAME = @uesr_name, PASSWORD = @password, FLAG_INVALID = @flag_invalid, INPUT_CODE = @input_code, FULL_CODE = @full_code, USER_CLASS_ID = @user_class_id, BLACK_PIC = @black_pic, RED_PIC = @red_pic, ORDER_NO = @order_no, HSERVICE_PERSONAL_ID=@HrId WHERE USER_ID = @user_id";

            SqlParameter[] parameters = 
			{
				new SqlParameter("@user_id",SqlDbType.VarChar),
				new SqlParameter("@user_code",SqlDbType.VarChar),
				new SqlParameter("@uesr_name",SqlDbType.VarChar),
				new SqlParameter("@password",SqlDbType.Char),
				new SqlParameter("@flag_invalid",SqlDbType.Bit),
				new SqlParameter("@input_code",SqlDbType.VarChar),
				new SqlParameter("@full_code",SqlDbType.VarChar),
				new SqlParameter("@user_class_id",SqlDbType.Int),
				new SqlParameter("@black_pic",SqlDbType.Image),
				new SqlParameter("@red_pic",SqlDbType.Image),
				new SqlParameter("@order_no",SqlDbType.Int),
                new SqlParameter("@HrId",SqlDbType.VarChar),
			};
            parameters[0].Value = user.UserId;
            parameters[1].Value = user.UserCode;
            parameters[2].Value = user.UserName;
            parameters[3].Value = user.Password;
            // Same mapping as InsertNewUser: the flag as 1 or 0 and null pictures as DBNull.
            parameters[4].Value = user.IsInvalid ? 1 : 0;
            parameters[5].Value = user.InputCode;
            parameters[6].Value = user.FullCode;
            parameters[7].Value = user.UserClassId;
            parameters[8].Value = user.BlackPic;
            if (user.BlackPic == null)
            {
                parameters[8].Value = System.DBNull.Value;
            }
            parameters[9].Value = user.RedPic;
            if (user.RedPic == null)
            {
                parameters[9].Value = System.DBNull.Value;
            }
            parameters[10].Value = user.OrderNo;
            parameters[11].Value = user.HServicePersonalId;

            MSSQLHelper helper = this.getHelper();
            bool isSuccess = true;
            try
            {
                helper.ExecSqlReInt(sql, parameters);
            }
            catch (Exception e)
            {
                isSuccess = false;
                ErrorLog.AddErrorLog("33", e, "UserDALMSSQL");
                if (this.isTran)
                {
                    this.transfer.LastOperationSuccess = false;
                }
            }
            finally
            {
                if (this.isTran == false)
                {
                    helper.Close();
                }
            }
            return isSuccess;
        }

        public bool UpdateUserWithOutPassWord(User user)
        {
            // Same as UpdateUser, but PASSWORD is absent from both the SET list and the
            // parameters, so the stored password is kept.
            string sql = @"UPDATE  [HEALTH].[COMM].USERS SET USER_CODE = @USER_CODE, UESR_NAME = @UESR_NAME, FLAG_INVALID = @FLAG_INVALID, INPUT_CODE = @INPUT_CODE, FULL_CODE = @FULL_CODE, USER_CLASS_ID = @USER_CLASS_ID, BLACK_PIC = @BLACK_PIC, RED_PIC = @RED_PIC, ORDER_NO = @ORDER_NO,HSERVICE_PERSONAL_ID=@HrId WHERE USER_ID = @USER_ID";

            SqlParameter[] parameters = 
			{
				new SqlParameter("@user_id",SqlDbType.VarChar),
				new SqlParameter("@user_code",SqlDbType.VarChar),
				new SqlParameter("@uesr_name",SqlDbType.VarChar),
				new SqlParameter("@flag_invalid",SqlDbType.Bit),
				new SqlParameter("@input_code",SqlDbType.VarChar),
				new SqlParameter("@full_code",SqlDbType.VarChar),
				new SqlParameter("@user_class_id",SqlDbType.Int),
				new SqlParameter("@black_pic",SqlDbType.Image),
				new SqlParameter("@red_pic",SqlDbType.Image),
				new SqlParameter("@order_no",SqlDbType.Int),
                new SqlParameter("@HrId",SqlDbType.VarChar),
			};
            // Each index is one lower than in UpdateUser because there is no password: the flag is
            // at 3, the pictures at 7 and 8, and @HrId at 10.
            parameters[0].Value = user.UserId;
            parameters[1].Value = user.UserCode;
            parameters[2].Value = user.UserName;
            parameters[3].Value = user.IsInvalid ? 1 : 0;
            parameters[4].Value = user.InputCode;
            parameters[5].Value = user.FullCode;
            parameters[6].Value = user.UserClassId;
            parameters[7].Value = user.BlackPic;
            if (user.BlackPic == null)
            {
                parameters[7].Value = System.DBNull.Value;
            }
            parameters[8].Value = user.RedPic;
            if (user.RedPic == null)
            {
                parameters[8].Value = System.DBNull.Value;
            }
            parameters[9].Value = user.OrderNo;
            parameters[10].Value = user.HServicePersonalId;

            MSSQLHelper helper = this.getHelper();
            bool isSuccess = true;
            try
            {
                helper.ExecSqlReInt(sql, parameters);
            }
            catch (Exception e)
            {
                isSuccess = false;
                // Logged with the same code as UpdateUser, so the log entry does not tell the two
                // updates apart.
                ErrorLog.AddErrorLog("33", e, "UserDALMSSQL");
                if (this.isTran)
                {
                    this.transfer.LastOperationSuccess = false;
                }
            }
            finally
            {
                if (this.isTran == false)
                {
                    helper.Close();
                }
            }
            return isSuccess;
        }

        public DataSet SelectAllUserInfoDs()
        {
            MSSQLHelper helper = this.getHelper();
            // Lists every user ordered by USER_ID. PASSWORD is among the selected columns, but
            // HSERVICE_PERSONAL_ID is not.
            string sql = @"SELECT USER_ID, USER_CODE, UESR_NAME, PASSWORD, FLAG_INVALID, INPUT_CODE, FULL_CODE, USER_CLASS_ID, BLACK_PIC, RED_PIC, ORDER_NO FROM  [HEALTH].[COMM].USERS ORDER BY USER_ID ";

            DataSet ds = null;

            try
            {
                ds = helper.ExecSqlReDs(sql);
            }
            catch (Exception e)
            {
                this.FailTran();
                // Logged with an empty code and source; the caller receives null on failure.
                ErrorLog.AddErrorLog(String.Empty, e, String.Empty);
                return null;
            }
            return ds;
        }
        /// <summary>
        /// Answers whether any USERS row carries the given HSERVICE_PERSONAL_ID by reading the
        /// COUNT(*) result as text.
        /// </summary>
        public bool SelectUserCountByHspId(string hspid)
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("SELECT count(*) FROM [HEALTH].[COMM].[USERS] ");
            sbSql.Append(" WHERE HSERVICE_PERSONAL_ID=@HSERVICE_PERSONAL_ID");

            SqlParameter[] parms = new SqlParameter[]{
                new SqlParameter("@HSERVICE_PERSONAL_ID",SqlDbType.VarChar)
            };
            parms[0].Value = hspid;

            MSSQLHelper helper = this.getHelper();
            bool isSuccess = true;
            try
            {
                DataSet ds = helper.ExecSqlReDs(sbSql.ToString(), parms);
                // Returns false when there is no DataSet, no row, or the count reads "0"; a count
                // of 3 leaves the result true. A failed query also returns false, so an error and
                // no match look the same to the caller.
                if (ds == null || ds.Tables[0].Rows.Count == 0 || ds.Tables[0].Rows[0][0].ToString()=="0")
                    isSuccess = false;
               
            }
            catch (Exception e)
            {
                this.FailTran();
                ErrorLog.AddErrorLog(String.Empty, e, String.Empty);
                isSuccess=false;
            }
            return isSuccess;
        }
        #endregion



        #region IDAL 成员

        public ITransfer Transfer
        {
            // Exposes the transfer field held by the base class.
            get { return this.transfer; }
        }

        #endregion

        #region ICloneable 成员

        /// <summary>
        /// Returns a new instance bound to the given transfer; nothing from this instance is
        /// carried over.
        /// </summary>
        public override IDAL Clone(ITransfer transfer)
        {
            return new UserDALMSSQL(transfer);
        }

        /// <summary>
        /// ICloneable form that returns a fresh instance built through the parameterless
        /// constructor.
        /// </summary>
        public override object Clone()
        {
            return new UserDALMSSQL();
        }

        #endregion
    }
}
