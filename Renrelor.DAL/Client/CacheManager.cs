namespace Renrelor.DAL.Client
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Reflection;
    using log4net;
    using Renrelor.DAL.Common;
    using Renrelor.DAL.Common.Base;
    using static Renrelor.DAL.Common.Enums;


    /// <summary>
    /// This class represents the cache manager.
    /// As we designed this class as singelton, then only one instance of this class will exist.
    /// It holds one CacheHandler for each cacheable table.
    /// </summary>
    internal class CacheManager
    {
        #region "Constants and Static Members"

        private static readonly ILog logger = LogManager.GetLogger(typeof(CacheManager));
        
        private static object syncRoot = new object();

        private static CacheManager m_Instance;
        #endregion

        #region "Private Members"

        /// <summary>
        /// Holds one handler per cacheable entity type. It is filled only in the constructor, so
        /// lookups take no lock.
        /// </summary>
        private Dictionary<Enums.EntityTypes, CacheHandler>         m_CacheDictionary;

        private System.Configuration.Configuration                  m_Configuration;

        private List<Enums.EntityTypes>                             m_ListOfForbiddenCacheableTable;
        private TimeSpan                                            m_TimeoutsForDataBaseLock = new TimeSpan(0, 1, 0);

        #endregion

        #region "Properties"

        /// <summary>
        /// Opens the configuration file that belongs to this assembly's own location, not the host
        /// process's, on first use. There is no lock around it.
        /// </summary>
        private System.Configuration.Configuration MyConfiguration
        {
            get
            {
                if (m_Configuration == null)
                {
                    m_Configuration = ConfigurationManager.OpenExeConfiguration(Assembly.GetExecutingAssembly().Location);
                }
                return m_Configuration;
            }
        }

        /// <summary>
        /// Never null: the loader returns a list even when reading the configuration fails. An
        /// empty list makes every type except None and Version cacheable.
        /// </summary>
        public List<Enums.EntityTypes> ListOfForbiddenCacheableTable
        {
            get
            {
                if (m_ListOfForbiddenCacheableTable == null)
                {
                    m_ListOfForbiddenCacheableTable = this.LoadCacheableParametersAppConfig();
                }

                return m_ListOfForbiddenCacheableTable;
            }
        }

        #endregion

        /// <summary>
        /// Private constructor of CacheManager
        /// </summary>
        private CacheManager()
        {
            LoadCacheableList();
        }

        /// <summary>
        /// Gets the instance of CacheManager
        /// </summary>
        public static CacheManager Manager
        {
            get
            {
                // Double-checked lock, so only the first callers pay for the lock and only one
                // instance is built.
                if (m_Instance == null)
                {
                    lock (syncRoot)
                    {
                        if (m_Instance == null)
                        {
                            m_Instance = new CacheManager();
                        }
                    }
                }
                return m_Instance;
            }
        }

        #region "Public Methods"

        /// <summary>
        /// Fetch entities from the cache according to a given EntityKey object. 
        /// </summary>
        /// <param name="entityKey">This is the EntityKey object which is having both the Entity
        /// Type and key of entities to be fetched from the cache</param>
        /// <param name="entityList">The entities fetched from the cache</param>
        /// <returns>True if the cache could answer the request, otherwise false</returns>
        public bool GetData(EntityKey entityKey, out List<Entity> entityList)
        {
            // False tells the caller to read from the database. Types without a handler and null
            // keys always miss.
            entityList = null;
            try
            {
                CacheHandler cacheHandler;
                if (entityKey != null && m_CacheDictionary.TryGetValue(entityKey.entityType, out cacheHandler))
                {
                    return cacheHandler.GetData(entityKey.key, out entityList);
                }
            }
            catch (Exception ex)
            {
                logger.ErrorFormat("CacheManager.GetData - Failed to get the data from cache, entity type: {0}, Exception: {1}", entityKey.entityType, ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Update the cache according to a given list of entities. This method finds
        /// the CacheHandler of the entity type of the given key and passes the list to it
        /// </summary>
        /// <param name="entityKey">The entity type and key of the entities</param>
        /// <param name="entityList">This is the list of entities representing a cacheable table
        /// retreived from the database</param>
        public void UpdateCacheData(EntityKey entityKey, List<Entity> entityList)
        {
            try
            {
                // A null result is not stored, so the next read for that key misses again.
                if (entityList == null || entityKey == null)
                {
                    return;
                }

                CacheHandler cacheHandler;
                if (m_CacheDictionary.TryGetValue(entityKey.entityType, out cacheHandler))
                {
                    cacheHandler.UpdateCacheData(entityKey.key, entityList);
                }

            }
            catch (Exception ex)
            {
                logger.ErrorFormat("CacheManager.UpdateCacheData - Failed to update the data, entity type: {0}, Exception: {1}", entityKey.entityType, ex.Message);
            }
        }

        /// <summary>
        /// This method is to notify the IsDirty property of an existing
        /// CacheHandler whenever a certain table changes. 
        /// </summary>
        /// <param name="tableID">This is the ID of the table that changed</param>
        public void OnDataBaseChanged(Enums.EntityTypes tableID)
        {
            try
            {
                CacheHandler cacheHandler;
                // Changes to types that have no handler are ignored.
                if (m_CacheDictionary.TryGetValue(tableID, out cacheHandler))
                {
                    // The writer lock waits for reads of the table in progress, so none of them
                    // stores its rows after they were discarded here.
                    SmartEntityTableReaderWriterLock.Manager.AcquireWriterLock(m_TimeoutsForDataBaseLock, tableID);
                    cacheHandler.IsDirty = true;
                    SmartEntityTableReaderWriterLock.Manager.ReleaseWriterLock(tableID);
                }
            }
            catch (Exception ex)
            {
                logger.ErrorFormat("CacheManager.OnDataBaseChanged - Failed to mark IsDirty on cache object, tableID: {0}, Exception: {1}", tableID, ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// This method can be called on the creation if the cache manager,
        /// which will create a CacheHandler object for each table that can
        /// be cached from the total list of tables saved in EntityTypes enum
        /// </summary>
        private void LoadCacheableList()
        {
            // The first IsCacheable call here reads the forbidden list from configuration, so the
            // handler set is fixed when the singleton is built.
            m_CacheDictionary = new Dictionary<Enums.EntityTypes, CacheHandler>();

            foreach (Enums.EntityTypes entityType in Enum.GetValues(typeof(Enums.EntityTypes)))
            {
                if (IsCacheable(entityType))
                {
                    m_CacheDictionary.Add(entityType, new CacheHandler(entityType));
                }
            }
        }

        public bool IsCacheable(EntityTypes entityType)
        {
            // UNKNOWN, None and Version are never cached, and neither is any type named in the
            // configuration.
            if (ListOfForbiddenCacheableTable == null ||
                    ListOfForbiddenCacheableTable.Contains(entityType))
                {
                    return false;
                }

                if(entityType == Enums.EntityTypes.None || entityType == Enums.EntityTypes.Version || entityType == Enums.EntityTypes.UNKNOWN)
                {
                    return false;
                }

                return true;
        }
                
        /// <summary>
        /// Reads the "NotCacheableTable" setting as comma-separated enum names. For example "A,,B"
        /// yields A and B, because empty entries are dropped. Names are matched with case, and
        /// names that do not parse are skipped. A missing setting is logged and gives an empty
        /// list.
        /// </summary>
        private List<Enums.EntityTypes> LoadCacheableParametersAppConfig()
        {
            List<Enums.EntityTypes> notCacheableTable = new List<EntityTypes>();

            try
            {
                // Not cacheable table read from the config file
                String[] notCacheableStrings = this.MyConfiguration.AppSettings.Settings["NotCacheableTable"].Value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (String notCacheabletable in notCacheableStrings)
                {
                    try
                    {
                        notCacheableTable.Add((Enums.EntityTypes)Enum.Parse(typeof(Enums.EntityTypes), notCacheabletable));
                    }
                    catch
                    {
                        // Unknown table names are ignored
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error("LoadCacheableParametersAppConfig - Failed to get the values from the app.config", ex);
            }

            return notCacheableTable;
        }



    }
}
