/*
 * Keeps static registries of prototype DAL objects, keyed by interface type and by HisDictType,
 * and hands out clones so each caller gets its own instance, optionally bound to an ITransfer.
 * AddClassToStore and AddDictToStore must run before any lookup. Registering a key again replaces
 * the earlier prototype. The static GetClass overloads swallow failures, including a missing key,
 * and return null for the interface types registered here. GetDict clones from the dictionary
 * registry and rethrows a missing key as an exception, while the GetDALInstance methods delegate
 * to ClassBuilder.
 */
using System;
using System.Collections.Generic;
using ZYUtilTools;
using JALVOLOR.DICT;
using System.Collections;

namespace JALVOLOR
{
    class MSSQLDALFactory : IDALFactory
    {
        /// <summary>
        /// One static registry is shared by every factory instance; 100 is only an initial
        /// capacity.
        /// </summary>
        protected static IDictionary<Type, IDAL> classStore =  new Dictionary<Type, IDAL>(100);

        protected static IDictionary<HisDictType, IDictDAL> dictClassStore = new Dictionary<HisDictType, IDictDAL>(30);

        /// <summary>
        /// One lock guards both registries in the Add methods and in the parameterless GetClass.
        /// </summary>
        private static object thisLock = new object();

        /// <summary>
        /// Returns the static dictionary itself, so a change made through this property affects
        /// every later lookup.
        /// </summary>
        public IDictionary<Type, IDAL> ClassStore
        {
            get
            {
                return classStore;
            }
        }

        /// <summary>
        /// The key is typeof(T), not the object's runtime type, so lookups must use the same T.
        /// Remove-then-add makes a repeat registration replace the old prototype, and the empty
        /// catch drops any other error.
        /// </summary>
        public static void AddNewClass<T>(IDAL obj)
        {
            lock (thisLock)
            {
                try
                {
                    Type typeT = typeof(T);

                    if (classStore.ContainsKey(typeT))
                    {
                        classStore.Remove(typeT);
                    }

                    classStore.Add(typeT, obj);
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Works like AddNewClass: a repeat registration replaces the old dictionary prototype, and
        /// errors are discarded.
        /// </summary>
        public static void AddNewDict(HisDictType dictType, IDictDAL classObj)
        {
            lock (thisLock)
            {
                try
                {
                    if (dictClassStore.ContainsKey(dictType))
                    {
                        dictClassStore.Remove(dictType);
                    }
                    dictClassStore.Add(dictType, classObj);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// The "not found" exception is caught by the empty catch, so a missing key leaves obj null
        /// and the method returns null. The cast sits outside the try, so a clone that is not a T
        /// throws InvalidCastException to the caller.
        /// </summary>
        public static T GetClass<T>()
        {

            lock (thisLock)
            {
                object obj = null;

                try
                {
                    Type typeT = typeof(T);
                    if (!classStore.ContainsKey(typeT))
                    {
                        throw new Exception("没有在仓库中找到对应类的实例!");
                    }
                    obj = classStore[typeT].Clone();
                }
                catch
                {
                }

                return (T)obj;
            }
        }

        /// <summary>
        /// Unlike the parameterless overload, this one reads the registry without taking thisLock.
        /// A null transfer falls back to the unbound Clone.
        /// </summary>
        public static T GetClass<T>(ITransfer transfer)
        {
            object obj = null;

            try
            {
                Type typeT = typeof(T);
                if (!classStore.ContainsKey(typeT))
                {
                    throw new Exception("没有在仓库中找到对应类的实例!");
                }
                if (transfer == null)
                {
                    obj = classStore[typeT].Clone();
                }
                else
                {
                    obj = classStore[typeT].Clone(transfer);
                }
            }
            catch
            {
            }
            return (T)obj;
        }

        /// <summary>
        /// Registers one dictionary prototype, for HisDictType.UserClasses.
        /// </summary>
        public static void AddDictToStore()
        {
            AddNewDict(HisDictType.UserClasses, new UserClassesDALMSSQL());
        }

        /// <summary>
        /// Each call builds fresh prototypes and replaces any already stored. Lookups return clones
        /// of these objects, never the objects themselves. A key can be an abstract class such as
        /// AbstractErrorLogDAL.
        /// </summary>
        public static void AddClassToStore()
        {
            AddNewClass<ICreateSerial>(new CreateSerialMSSQL());
            AddNewClass<JALVOLOR.COMM.IUserDAL>(new JALVOLOR.COMM.UserDALMSSQL());
            AddNewClass<AbstractErrorLogDAL>(new ErrorLogDAMSSQL());
            AddNewClass<JALVOLOR.COMM.ISystemUserDAL>(new JALVOLOR.COMM.SystemUserDALMSSQL());
            AddNewClass<JALVOLOR.COMM.IDepartmentDAL>(new JALVOLOR.COMM.DepartmentDALMSSQL());
            AddNewClass<JALVOLOR.COMM.IRoleDAL>(new JALVOLOR.COMM.RoleDALMSSQL());
            AddNewClass<JALVOLOR.COMM.IMenuListDAL>(new JALVOLOR.COMM.MenuListMSSQLDAL());
            AddNewClass<JALVOLOR.COMM.IHealthDomainDAL>(new JALVOLOR.COMM.HealthDomainDALMSSQL());
            AddNewClass<JALVOLOR.BrariBex.ISystemDAL>(new JALVOLOR.BrariBex.SystemDALMSSQL());
            AddNewClass<JALVOLOR.COMM.IPopedomDAL>(new JALVOLOR.COMM.PopedomDALMSSQL());
            AddNewClass<IConfigDAL>(new ConfigDALMSSQL());
            AddNewClass<JALVOLOR.DICT.IPYUtilDAL>(new JALVOLOR.DICT.PYUtilDALMSSQL());
            AddNewClass<JALVOLOR.COMM.IHospitalsDAL>(new JALVOLOR.COMM.HospitalsDALMSSQL());
            AddNewClass<JALVOLOR.Menu.IMenuDAL>(new JALVOLOR.Menu.MenuDALMSSQL());
            AddNewClass<JALVOLOR.Chart.IChartDAL>(new JALVOLOR.Chart.ChartDALMSSQL());
            AddNewClass<JALVOLOR.Menu.INewMenuDAL>(new JALVOLOR.Menu.NewMenuDALMSSQL());
            AddNewClass<IEventDAL>(new EventDALMSSQL());
            AddNewClass<JALVOLOR.COMM.IWorkStationDAL>(new JALVOLOR.COMM.WorkStationDALMSSQL());
            AddNewClass<JALVOLOR.COMM.IOperateCommDAL>(new JALVOLOR.COMM.OperateCommDALMSSQL());
            AddNewClass<JALVOLOR.BASE.IHealthDomainDAL>(new JALVOLOR.BASE.HealthDomainDALMSSQL());
            AddNewClass<JALVOLOR.BASE.IOrganizationDAL>(new JALVOLOR.BASE.OrganizationDALMSSQL());
            AddNewClass<JALVOLOR.BASE.IOrganizationTypeDAL>(new JALVOLOR.BASE.OrganizationTypeDALMSSQL());
            AddNewClass<JALVOLOR.BASE.IHServicePersonalDAL>(new JALVOLOR.BASE.HServicePersonalDALMSSQL());
            AddNewClass<JALVOLOR.DICT.IAddressDAL>(new JALVOLOR.DICT.AddressDALMSSQL());
            AddNewClass<JALVOLOR.YK.IInStoreMainDAL>(new JALVOLOR.YK.InStoreMainDALMSSQL());
            AddNewClass<JALVOLOR.YK.IInStoreDetailDAL>(new JALVOLOR.YK.InStoreDetailDALMSSQL());
            
        }

        #region IDALFactory 成员

        /// <summary>
        /// Goes through ClassBuilder.GetInstance(), not through this class's static GetClass.
        /// </summary>
        public T GetDALInstance<T>()
        {
            return ClassBuilder.GetInstance().GetClass<T>();
        }

        /// <summary>
        /// A null transer selects the parameterless overload, so the instance is unbound.
        /// </summary>
        public T GetDALInstance<T>(ITransfer transer)
        {
            if (transer == null)
            {
                return ClassBuilder.GetInstance().GetClass<T>();
            }
            else
            {
                return ClassBuilder.GetInstance().GetClass<T>(transer);
            }
        }
        #endregion

        #region ISQLDALFactory 成员
        /// <summary>
        /// 获取字典
        /// </summary>
        /// <param name="dictType">字典枚举</param>
        /// <returns></returns>
        public IDictDAL GetDict(HisDictType dictType)
        {
            try
            {
                // A missing key raises KeyNotFoundException from the indexer, which is rethrown as
                // a plain Exception with the original message appended; the original is not kept
                // as InnerException.
                IDictDAL dictObj = (IDictDAL)dictClassStore[dictType].Clone();
                return dictObj;
            }
            catch (Exception ex)
            {
                throw new Exception("没有找到对应的字典" + ex.Message);
            }
        }

        public IDictDAL GetDict(HisDictType dictType, ITransfer transfer)
        {
            try
            {
                // The transfer is passed to Clone as given, even when null, unlike GetClass, which
                // checks for null first.
                IDictDAL dictObj = (IDictDAL)dictClassStore[dictType].Clone(transfer);
                return dictObj;
            }
            catch (Exception ex)
            {
                throw new Exception("没有找到对应的字典" + ex.Message);
            }
        }

        #endregion
    }
}
