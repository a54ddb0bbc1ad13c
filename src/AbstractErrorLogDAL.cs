using System;
using DORDATIXModel ;
using ZYUtilTools ;
using System.Data.SqlClient;

namespace JALVOLOR{
	/// <summary>
	/// Base for error log writers; log writes never take part in a transaction, so the transaction
	/// members throw.
	/// </summary>
	internal abstract class AbstractErrorLogDAL:IDAL{
		
        /// <summary>
        /// 错误日志访问组件操作
        /// </summary>
        protected AbstractErrorLogDAL()
        {

        }

		#region 抽象方法，供子类实现

		/// <summary>
		/// 添加错误日志记录
		/// </summary>
		/// <param name="id">错误位置</param>
		/// <param name="describe">错误描述</param>
        /// <param name="moduleName">模块名称</param>
		public abstract void AddErrorLog(string id,string describe,string  moduleName);

		/// <summary>
		/// 返回数据访问的Clone对象
		/// </summary>
		/// <returns>实现的数据新对象</returns>
		public abstract object Clone();

        /// <summary>
        /// HISDataObj
        /// </summary>
        public abstract HISDataObj HisDataObj
        {
            get;
            set;
        }
		#endregion		
		#region 虚拟方法，子类按情况选择性的实现

        /// <summary>
        /// 生成执行对象。供AddErrorLog使用。在子类中实现
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="describe">错误描述</param>
        /// <param name="moduleName">模块名称</param>
        /// <returns>返回命令对象</returns>
        protected virtual string getInsertSqlStr(string id,string describe,string  moduleName)
        {
            return "";
        }
 		
		/// <summary>
		/// 事务传递对象，在数据库相关操作如果带事务需要重载，默认抛出异常。所以，只有
		/// 需要事务的数据库操作类才需要重载此属性（日志记录类不处理事务）
		/// </summary>
		public virtual ITransfer Transfer
		{
			// Any caller that asks a log writer for a transfer object gets an exception rather
			// than a transaction.
			get{throw new Exception("错误日志类不允许带事务传递对象"); }
		}

		/// <summary>
		/// 克隆对象 Clone 
		/// </summary>
		public virtual IDAL Clone(ITransfer transfer)
		{
			// Cloning with a transfer is refused for the same reason; only the parameterless Clone
			// is supported.
			throw new Exception("错误日志类不允许带事务传递对象");
		}
		#endregion
    }
}
