/*
 * A single process-wide object that picks a DAL factory from PubConstant.DBType when the type is
 * first used, and fills that factory's class store. The GetClass<T> methods then look up the entry
 * keyed by typeof(T) and return its Clone, with or without an ITransfer. The lock around a lookup
 * is taken only when IsSynchronized is true. Any failure during a lookup is swallowed, so callers
 * get null back for a reference type T.
 */
using System;
using ZYUtilTools;

namespace JALVOLOR
{
    /*--------------------------------------
     * 功能描述：DAL层类名对象（或其父类的名字对象）映射对象的创建类，利用单例的设计模式创建，属于工厂模式。
     * ------------------------------------*/

    public sealed class ClassBuilder
    {
        /// <summary>
        /// 同步锁对象，当IsSynchronized为true时，启用线程同步机制
        /// </summary>
        private object thisLock = new object();
        /// <summary>
        /// 同步标记，为true时启用线程同步机制，为false时不启用，以此提高效率
        /// </summary>
        private bool isSynchronized = false;
        /// <summary>
        /// 线程同步标记属性
        /// </summary>
        public bool IsSynchronized
        {
            get 
            {
                lock (thisLock)
                {
                    return isSynchronized;
                }
            }
            // Setting the flag waits on thisLock, so it blocks while another thread is inside a
            // locked GetClass call.
            set 
            {
                lock (thisLock)
                {
                    isSynchronized = value;
                }
            }
        }

        /// <summary>
        /// 私有构造方法
        /// </summary>
        private ClassBuilder()
        {
            // Runs once, from the static field initializer, so the factory and its stores are
            // ready before GetInstance can return; an exception here surfaces as a
            // TypeInitializationException.
            createFactory();//利用抽象工厂模式动态创建工厂实例
        }

        /// <summary>
        /// 静态实例
        /// </summary>
        private static ClassBuilder instance = new ClassBuilder();

        /// <summary>
        /// 取ClassBuilder的唯一实体
        /// </summary>
        /// <returns>返回ClassBuilder的实例</returns>
        public static ClassBuilder GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// IDAL工厂
        /// </summary>
        private IDALFactory factory;
        /// <summary>
        /// IDAL抽象工厂类的属性
        /// </summary>
        public IDALFactory Factory
        {
            get { return factory; }
        }

        /// <summary>
        /// 利用抽象工厂模式单例创建相应的工厂类
        /// </summary>
        private void createFactory()
        {
            //创建MSSQL2008的工厂类
            if (PubConstant.DBType == "MSSQL2008")
            {
                // Only the value "MSSQL2008" sets factory. With any other DBType, factory stays
                // null, and GetClass's access to it throws inside the swallowed try, which yields
                // null.
                factory = new JALVOLOR.MSSQLDALFactory();
                //预先将类添加到类仓库
                JALVOLOR.MSSQLDALFactory.AddClassToStore();
                // Both stores are filled before the constructor ends, so every GetClass call sees
                // them complete.
                JALVOLOR.MSSQLDALFactory.AddDictToStore();
            }
        }

        /// <summary>
        /// 获取类的实例对象
        /// </summary>
        /// <typeparam name="T">要获取的类的类型或其父类的类型！</typeparam>
        /// <returns>返回类型为T的实例</returns>
        public T GetClass<T>()
        {
            object ioResoult = null;//缓存返回结果，设置为空，当异常时返回NULL
            // Enter and Exit are both keyed on the flag as it was read here.
            bool locked = isSynchronized;
            if (locked)
            {
                System.Threading.Monitor.Enter(thisLock);
            }
            try
            {
                // Any exception, including a type missing from the store, leaves ioResoult null.
                try
                {
                    Type type = typeof(T);//获取T的类型
                    //检测是否已经在类仓库里预存了这样类型的实例，不存在则抛出异常
                    if (factory.ClassStore.ContainsKey(type) == false)
                    {
                        throw new Exception("没有在仓库中找到对应类的实例!");
                    }
                    // The stored entry is a prototype; the caller gets whatever its Clone()
                    // returns.
                    ioResoult = factory.ClassStore[type].Clone();//克隆类仓库中相应的类
                }
                catch 
                {
                }
            }
            finally
            {
                if (locked)
                {
                    System.Threading.Monitor.Exit(thisLock);
                }
            }
            // For a reference type T, null casts to null; callers must check the result.
            return (T)ioResoult;//将克隆体转化为T类型的对象并返回
        }

        /// <summary>
        /// 获取类的实例对象
        /// </summary>
        /// <typeparam name="T">要获取的类的类型或其父类的类型！</typeparam>
        /// <returns>返回类型为T的实例</returns>
        public T GetClass<T>(ITransfer transfer)
        {
            IDAL ioResoult = null;//缓存返回结果，设置为空，当异常时返回NULL
            bool locked = isSynchronized;
            if (locked)
            {
                System.Threading.Monitor.Enter(thisLock);
            }
            try
            {
                try
                {
                    Type type = typeof(T);//获取T的类型
                    //检测是否已经在类仓库里预存了这样类型的实例，不存在则抛出异常
                    if (factory.ClassStore.ContainsKey(type) == false)
                    {
                        throw new Exception("没有在仓库中找到对应类的实例!");
                    }

                    // A null transfer falls back to the parameterless Clone(), so the copy has no
                    // transfer.
                    if (transfer == null)
                    {
                        ioResoult = (IDAL)factory.ClassStore[type].Clone();//克隆类仓库中相应的类
                    }
                    else
                    {
                        // For example, a stored HospitalsDALMSSQL returns new
                        // HospitalsDALMSSQL(transfer) here.
                        ioResoult = factory.ClassStore[type].Clone(transfer);//克隆类仓库中相应的类
                    }
                }
                catch
                {
                }
            }
            finally
            {
                if (locked)
                {
                    System.Threading.Monitor.Exit(thisLock);
                }
            }
            return (T)ioResoult;//将克隆体转化为T类型的对象并返回
        }
    }
}
