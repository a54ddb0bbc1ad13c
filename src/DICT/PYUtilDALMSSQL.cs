/*
 * Looks up the PY and PY_FIRST codes of each character in COMM.DICT.CHARACTER_VS_PY. GetCodeByChar
 * queries once per character and keeps every returned row, paired by index, for each position. It
 * then expands these into all combinations across the string, mapping each joined PY spelling to
 * the matching joined PY_FIRST string. GetSingleCodeByString runs one lookup and returns only the
 * first row's two values. Both stop early when the base ExecSqlReDr returns a null reader.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using ZYUtilTools;
using DORDATIXModel.BASE;

namespace JALVOLOR.DICT
{
    /// <summary>
    /// 拼音码查询的Dal的实现类
    /// </summary>
    public class PYUtilDALMSSQL : AbstractDALMSSQL, IPYUtilDAL
    {

        #region 构造

        /// <summary>
        /// 可有状态构造
        /// </summary>
        /// <param name="transfer"></param>
        public PYUtilDALMSSQL(ITransfer transfer)
            : base(transfer)
        {
        }

        /// <summary>
        /// 无状态构造
        /// </summary>
        public PYUtilDALMSSQL()
            : base()
        {
        }

        #endregion

        #region IDAL Members

        /// <summary>
        /// 克隆方法
        /// </summary>
        /// <param name="transfer"></param>
        /// <returns></returns>
        public override IDAL Clone(ITransfer transfer)
        {
            PYUtilDALMSSQL impl = new PYUtilDALMSSQL(transfer);
            return impl;
        }

        /// <summary>
        /// 克隆方法
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            PYUtilDALMSSQL impl = new PYUtilDALMSSQL();
            return impl;
        }

        #endregion

        #region IPYUtilDAL 成员


        /// <summary>
        /// 获得拼音码
        /// </summary>
        /// <param name="characters"></param>
        /// <returns></returns>
        public Dictionary<string, string> GetCodeByChar(string characters)
        {
            Dictionary<string, string> temp = new Dictionary<string, string>();

            if (String.IsNullOrEmpty(characters))
            {
                return temp;
            }

            // One list per character position. py[i][k] and pyF[i][k] come from the same row, so
            // the two arrays stay index-aligned throughout the combination step.
            List<string>[] py = new List<string>[characters.Length];

            List<string>[] pyF = new List<string>[characters.Length];

            string sql;
            SqlDataReader dr = null;

            sql = "SELECT PY,PY_FIRST FROM COMM.DICT.CHARACTER_VS_PY where CHAR_NAME = @Character";

            // A single parameter object is reused for every query. Its name is set and its value
            // replaced on each pass of the loop.
            SqlParameter[] parameters = { new SqlParameter("", SqlDbType.VarChar) };

            for (int i = 0; i < characters.Length; i++)
            {
                parameters[0].ParameterName = "@Character";
                // Each char is looked up on its own. A character outside the Basic Multilingual
                // Plane is therefore queried as two separate UTF-16 halves.
                parameters[0].Value = characters[i];
                dr = this.ExecSqlReDr(sql, parameters, "拼音查询列表");

                if (dr != null)
                {
                    py[i] = new List<string>();
                    pyF[i] = new List<string>();

                   
                    // A character with no rows in the table leaves empty lists at its position.
                    while (dr.Read())
                    {
                        py[i].Add(dr["PY"].ToString());
                        pyF[i].Add(dr["PY_FIRST"].ToString());

                    }

                     dr.Close();
                }
                else
                {
                    // A null reader for any character abandons the whole lookup. The result is an
                    // empty dictionary, even if earlier characters were found.
                    return temp;
                }
            }

            List<string> stracls = new List<string>();
            List<string> strafs = new List<string>();

            if (py.Length == 0)
            {
                return temp;
            }
            // The first character's readings seed the list of combinations. If it has no rows,
            // both lists stay empty, every later step extends nothing, and the result is empty.
            for (int i = 0; i < py[0].Count; i++)
            {
                stracls.Add(py[0][i]);
                strafs.Add(pyF[0][i]);
            }

            int m;
            // Builds the cross product position by position. Example: for "ab", a gives [x,y] and
            // b gives [p,q]. Seeding gives [x,y]; the in-place pass gives [xp,yp]; the appends
            // give [xp,yp,xq,yq]. A later character with zero readings matches neither branch and
            // is simply left out of every spelling.
            for (int i = 1; i < py.Length; i++)
            {
                m = stracls.Count;
                // With exactly one reading, that reading is appended to every existing combination
                // and the list does not grow.
                if (py[i].Count == 1)
                {
                    for (int j = 0; j < stracls.Count; j++)
                    {
                        stracls[j] = stracls[j] + py[i][0];
                        strafs[j] = strafs[j] + pyF[i][0];
                    }

                }
                if (py[i].Count > 1)
                {
                    // The prefixes are snapshotted before the in-place extension below. This lets
                    // readings 1..n be appended to the original prefixes rather than to ones
                    // already ending in reading 0.
                    string[] str = stracls.ToArray();

                    string[] strF = strafs.ToArray();

                    for (int j = 0; j < stracls.Count; j++)
                    {
                        stracls[j] = stracls[j] + py[i][0];
                        strafs[j] = strafs[j] + pyF[i][0];
                    }
                    for (int k = 1; k < py[i].Count; k++)
                    {
                        for (int j = 0; j < str.Length; j++)
                        {
                            stracls.Add(str[j] + py[i][k]);
                            strafs.Add(strF[j] + pyF[i][k]);
                        }
                    }

                }
            }
           
            // When two combinations produce the same full spelling, only the first one's PY_FIRST
            // string is kept.
            for (int i = 0; i < stracls.Count; i++)
            {
                if (!temp.ContainsKey(stracls[i]))
                { 
                    temp.Add(stracls[i], strafs[i]); 
                }
            }

            return temp;
        }

        /// <summary>
        /// 获取单字拼音
        /// </summary>
        /// <param name="charcters"></param>
        /// <returns></returns>
        public string[] GetSingleCodeByString(string charcters)
        {

            // These two empty strings are the result both when no row matches and when the reader
            // is null.
            string[] str={"",""};
            
             string sql;
            SqlDataReader dr = null;

            sql = "SELECT PY,PY_FIRST FROM COMM.DICT.CHARACTER_VS_PY where CHAR_NAME = @Character";

            SqlParameter[] parameters = { new SqlParameter("@Character", SqlDbType.VarChar) };
           
           parameters[0].Value = charcters;

                dr = this.ExecSqlReDr(sql, parameters, "拼音查询singel");

                if (dr != null)
                {
                    // Only the first row is read. For a character with several readings, this is
                    // whichever row the reader returns first.
                    if (dr.Read())
                    {
                        str[0] = dr["PY"].ToString();
                        str[1] = dr["PY_FIRST"].ToString();

                    }
                    dr.Close();
                }
                else
                {
                    return str;
                }
            
            return str;
        }
       #endregion
    }
}
