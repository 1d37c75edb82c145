/*
 * Keeps an in-memory copy of one entity type's rows, either as the whole table or as separate key
 * groups, with every change made under one lock object. UpdateCacheData stores rows fetched
 * elsewhere and clears the dirty flag. GetData answers from those rows only while the flag is
 * clear; otherwise it returns false so the caller fetches the data itself. The cache starts dirty,
 * and marking it dirty empties it, so it must be filled again after each invalidation before it
 * answers anything.
 */
namespace Renrelor.DAL.Client
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using log4net;
    using static Renrelor.DAL.Common.Enums;
    using Renrelor.DAL.Common;

    /// <summary>
    /// This class represents the handler of a cached table.
    /// </summary>
    internal class CacheHandler
    {
        #region Constants and Static Members

        private static readonly ILog logger = LogManager.GetLogger(typeof(CacheHandler));

        #endregion Constants and Static Members

        #region Members

        /// <summary>
        /// True only after a key-less update stored the full table; it lets a missing key be
        /// answered as an empty result instead of a miss.
        /// </summary>
        private bool m_AllTableIsLoaded;
        private List<Entity> m_EntityList;
        /// <summary>
        /// Maps each entity key to every row with that key; filled either from the full table or by
        /// single keyed updates.
        /// </summary>
        private Dictionary<object, List<Entity>> m_EntityDictionary;
        private object m_EntityDataLock = new object();
        private bool m_IsDirty;
        private Enums.EntityTypes m_EntityType;
            
        #endregion Members

        #region Ctor

        public CacheHandler(Enums.EntityTypes entityType)
        {
            // Starts dirty so that GetData returns false until the first UpdateCacheData.
            m_IsDirty = true;
            lock (m_EntityDataLock)
            {
                m_AllTableIsLoaded = false;
                m_EntityList = new List<Entity>();
                m_EntityDictionary = new Dictionary<object, List<Entity>>();
            }

            m_EntityType = entityType;
        }

        #endregion Ctor

        #region Methods

        public bool GetData(object key, out List<Entity> entityList)
        {
            entityList = null;

            try 
	        {
                // A dirty cache answers nothing, even for keys that were stored before.
                if (IsDirty)
                {
                    return false;
                }

                lock (m_EntityDataLock)
                {
                    if (key != null)
                    {
                        // we only want this entity
                        if (m_EntityDictionary.TryGetValue(key, out entityList))
                        {
                            return true;
                        }
                        else
                        {
                            // is the data sufficient to completely answer the request?
                            // if yes then return an empty list
                            if (m_AllTableIsLoaded)
                            {
                                // TryGetValue leaves entityList null on a miss, so a fully loaded
                                // table answers an absent key with a new empty list and true; e.g.
                                // a table whose rows have keys A and B answers key C with an empty
                                // list.
                                if (entityList == null)
                                {
                                    entityList = new List<Entity>();
                                }

                                return true;
                            }
                        }
                    }
                    else
                    {
                        // we want all of the entities
                        if (m_AllTableIsLoaded)
                        {
                            // The same list object the cache holds is returned, so a caller that
                            // changes it changes the cached full table.
                            entityList = m_EntityList;
                            return true;
                        }
                    }

                }
	        }
	        catch (Exception ex)
	        {
                logger.Error("CacheHandler.GetData - Failed to create get the data from cache, Exception: " + ex.Message);
	        }

            // Reached on a miss without a full load, or after an exception; both mean the caller
            // must fetch the data.
            return false;
        }

        public void UpdateCacheData(object key, List<Entity> entityList)
        {
            try 
	        {
                lock (m_EntityDataLock)
                {
                    // A null key means the list is the whole table: it replaces the stored list,
                    // and the dictionary is rebuilt from it.
                    if (key == null)
                    {
                        m_EntityList = entityList;
                        m_EntityDictionary.Clear();
                        m_AllTableIsLoaded = true;

                        // Groups rows by GetEntityKey; e.g. rows with keys A, A, B give A with the
                        // first two rows and B with the third.
                        foreach (Entity entity in m_EntityList)
                        {
                            List<Entity> entityDataList;
                            if (m_EntityDictionary.TryGetValue(entity.GetEntityKey(), out entityDataList))
                            {
                                entityDataList.Add(entity);
                            }
                            else
                            {
                                entityDataList = new List<Entity>();
                                entityDataList.Add(entity);
                                m_EntityDictionary.Add(entity.GetEntityKey(), entityDataList);
                            }
                        }
                    }
                    else if (!m_EntityDictionary.ContainsKey(key))
                    {
                        // A keyed list is stored only for a key not already present, so the first
                        // list stored for a key stays until the cache is made dirty.
                        m_EntityDictionary.Add(key, entityList);
                    }
                }

                // Clears the dirty flag after either kind of update; after keyed updates alone the
                // full-table flag stays false, so a key-less GetData still returns false.
                IsDirty = false;
	        }
	        catch (Exception ex)
	        {
                // Errors are only logged; the caller is not told that the update failed.
                logger.ErrorFormat("CacheHandler.UpdateCacheData - Failed to update the data from cache, entity type: {0}, Exception: {1}", m_EntityType, ex.Message);
	        }

        }

        #endregion Methods

        #region Properties

        /// <summary>
        /// Setting true discards all cached rows and the full-load flag under the lock; lists
        /// already handed out keep their rows. Setting false keeps them.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                return m_IsDirty;
            }

            set 
            {
                lock (m_EntityDataLock)
                {
                    m_IsDirty = value;
                    if (m_IsDirty)
                    {
                        m_AllTableIsLoaded = false;
                        m_EntityList = new List<Entity>();
                        m_EntityDictionary = new Dictionary<object, List<Entity>>();
                    }
                }

            }
        }

        #endregion Properties


    }
}
