/*
 * Keeps a process-wide table, built on first use, that maps short vendor key strings to a pair of
 * integers: a component type and a vendor id. The public static property is the only way to reach
 * the table. Under a lock, it builds the table on the first read and then returns that same
 * instance to every later caller. Several keys can share one pair, so lookups go from key to pair
 * and not back. Entries are grouped by component type: 1 under the camera heading, 4 for switches,
 * and 9 and 12 for the last two groups.
 */
using System.Collections.Generic;

namespace Renrelor.DAL.Common.Base
{
    /// <summary>
    /// Pairs a component type with a vendor id; instances come either from the constructor or from
    /// the shared table below.
    /// </summary>
    public class ComponentIdWithVendor
    {
        #region Fields

        /// <summary>
        /// Component type code; every entry in the table below uses 1, 4, 9 or 12.
        /// </summary>
        public int ComponentType;

        /// <summary>
        /// Vendor id; camera entries use the 1000s, switches the 4000s and the last two entries
        /// 9006 and 9007, so the id range alone does not give the component type (9007 sits under
        /// type 12).
        /// </summary>
        public int Vendor;

        /// <summary>
        /// Null until the first read of ComponentIdWithVendorDictionary; after that it holds the
        /// one shared table, which nothing shown here rebuilds.
        /// </summary>
        private static Dictionary<string, ComponentIdWithVendor> m_ComponentIdWithVendorDictionary;

        /// <summary>
        /// Covers the null check and the build together, so two threads reading at first access
        /// cannot both build the table or see it half filled.
        /// </summary>
        private static readonly object m_LoadLock = new object();

        #endregion

        #region Class Constructors

        public ComponentIdWithVendor(int componentType, int vendor)
        {
            this.ComponentType = componentType;
            this.Vendor = vendor;
        }
        /// <summary>
        /// Vendor keys mapped to their component type and vendor id.
        /// </summary>        
        public static Dictionary<string, ComponentIdWithVendor> ComponentIdWithVendorDictionary
        {
            get
            {
                // Every read takes the lock, even once the table exists; the lock covers only the
                // check and the build, not how callers later use the returned dictionary.
                lock (m_LoadLock)
                {
                    if (ComponentIdWithVendor.m_ComponentIdWithVendorDictionary == null)
                        ComponentIdWithVendor.LoadComponentIdWithVendorDictionary();
                    return ComponentIdWithVendor.m_ComponentIdWithVendorDictionary;
                }
            }
        }
        private static void LoadComponentIdWithVendorDictionary()
        {
            // Dictionary.Add throws on a duplicate key, so each key added below must be new;
            // shared pairs are allowed, as with MessoaTe and TopviewT both mapping to (1, 1005).
            m_ComponentIdWithVendorDictionary = new Dictionary<string, ComponentIdWithVendor>();
            //Camera
            m_ComponentIdWithVendorDictionary.Add("AxisComm", new ComponentIdWithVendor(1, 1001));
            // Keys are at most eight characters long and use the default case-sensitive comparer,
            // so a caller's key must match exactly, e.g. "SonyCorp" and not "sonycorp".
            m_ComponentIdWithVendorDictionary.Add("SonyCorp", new ComponentIdWithVendor(1, 1002));
            m_ComponentIdWithVendorDictionary.Add("Dynacolo", new ComponentIdWithVendor(1, 1003));
            m_ComponentIdWithVendorDictionary.Add("Cap", new ComponentIdWithVendor(1, 1004));
            m_ComponentIdWithVendorDictionary.Add("MessoaTe", new ComponentIdWithVendor(1, 1005));
            m_ComponentIdWithVendorDictionary.Add("TopviewT", new ComponentIdWithVendor(1, 1005));
            m_ComponentIdWithVendorDictionary.Add("Panasoni", new ComponentIdWithVendor(1, 1006));
            m_ComponentIdWithVendorDictionary.Add("Matsushi", new ComponentIdWithVendor(1, 1006));
            m_ComponentIdWithVendorDictionary.Add("MobotixA", new ComponentIdWithVendor(1, 1007));
            // Id 1008 is never assigned; camera ids need not be consecutive.
            m_ComponentIdWithVendorDictionary.Add("ArecontV", new ComponentIdWithVendor(1, 1009));
            m_ComponentIdWithVendorDictionary.Add("ActiCorp", new ComponentIdWithVendor(1, 1010));
            m_ComponentIdWithVendorDictionary.Add("SamsungT", new ComponentIdWithVendor(1, 1011));
            m_ComponentIdWithVendorDictionary.Add("SamsungE", new ComponentIdWithVendor(1, 1011));
            m_ComponentIdWithVendorDictionary.Add("SanyoEle", new ComponentIdWithVendor(1, 1012));
            m_ComponentIdWithVendorDictionary.Add("DvtelLtd", new ComponentIdWithVendor(1, 1014));
            m_ComponentIdWithVendorDictionary.Add("Ioimage", new ComponentIdWithVendor(1, 1015));
            m_ComponentIdWithVendorDictionary.Add("Hangzhou", new ComponentIdWithVendor(1, 1016));
            m_ComponentIdWithVendorDictionary.Add("GrundigA", new ComponentIdWithVendor(1, 1017));
            m_ComponentIdWithVendorDictionary.Add("AspAg", new ComponentIdWithVendor(1, 1017));
            m_ComponentIdWithVendorDictionary.Add("Avigilon", new ComponentIdWithVendor(1, 1018));
            m_ComponentIdWithVendorDictionary.Add("BoschSec", new ComponentIdWithVendor(1, 1019));
            m_ComponentIdWithVendorDictionary.Add("Canon", new ComponentIdWithVendor(1, 1020));
            m_ComponentIdWithVendorDictionary.Add("CnbTechn", new ComponentIdWithVendor(1, 1021));
            m_ComponentIdWithVendorDictionary.Add("Dallmeie", new ComponentIdWithVendor(1, 1022));
            m_ComponentIdWithVendorDictionary.Add("Everfocu", new ComponentIdWithVendor(1, 1023));
            m_ComponentIdWithVendorDictionary.Add("FlirSyst", new ComponentIdWithVendor(1, 1024));
            m_ComponentIdWithVendorDictionary.Add("Geovisio", new ComponentIdWithVendor(1, 1025));
            m_ComponentIdWithVendorDictionary.Add("SiquraBV", new ComponentIdWithVendor(1, 1026));
            m_ComponentIdWithVendorDictionary.Add("ViconInd", new ComponentIdWithVendor(1, 1027));
            m_ComponentIdWithVendorDictionary.Add("Vivotek", new ComponentIdWithVendor(1, 1028));
            m_ComponentIdWithVendorDictionary.Add("SiemensI", new ComponentIdWithVendor(1, 1029));
            m_ComponentIdWithVendorDictionary.Add("Pelco", new ComponentIdWithVendor(1, 1030));
            m_ComponentIdWithVendorDictionary.Add("Dahua", new ComponentIdWithVendor(1, 1031));
            m_ComponentIdWithVendorDictionary.Add("IeeeRegi", new ComponentIdWithVendor(1, 1032));
            //Switch
            m_ComponentIdWithVendorDictionary.Add("Netgear", new ComponentIdWithVendor(4, 4000));
            m_ComponentIdWithVendorDictionary.Add("LantechC", new ComponentIdWithVendor(4, 4001));
            m_ComponentIdWithVendorDictionary.Add("CiscoInc", new ComponentIdWithVendor(4, 4002));
            // Switch ids jump from 4002 to 4009 here, so a vendor id cannot be worked out from an
            // entry's position.
            m_ComponentIdWithVendorDictionary.Add("PlanetTe", new ComponentIdWithVendor(4, 4009));
            m_ComponentIdWithVendorDictionary.Add("Checkpoi", new ComponentIdWithVendor(4, 4010));
            m_ComponentIdWithVendorDictionary.Add("Nortel", new ComponentIdWithVendor(4, 4011));
            m_ComponentIdWithVendorDictionary.Add("HewlettP", new ComponentIdWithVendor(4, 4012));
            m_ComponentIdWithVendorDictionary.Add("JuniperN", new ComponentIdWithVendor(4, 4013));
            //UEdge
            m_ComponentIdWithVendorDictionary.Add("Advantec", new ComponentIdWithVendor(9, 9006));
            //Protector
            m_ComponentIdWithVendorDictionary.Add("RiscoLtd", new ComponentIdWithVendor(12, 9007));
        }
        #endregion
    }
}
