/*
 * Keeps one lock per kind of entity table, so readers and writers of different tables never block
 * each other, while access to the same table follows reader/writer rules. Callers reach the shared
 * instance through Manager and pair each Acquire call with the matching Release for the same
 * entity type. GetReaderWriterLock maps the enum value to its lock field. Every public method
 * ignores entity type Invalid, so acquiring and releasing it do nothing. The locks are
 * System.Threading.ReaderWriterLock, which is thread-affine: the thread that acquires a lock must
 * be the one that releases it.
 */
using System;

namespace Renrelor.DAL.Common.Base
{
    #region Lock

    /// <summary>
    /// The class has an implicit public constructor; an instance created directly holds its own
    /// lock objects, which do not exclude callers going through Manager.
    /// </summary>
    public class SmartEntityTableReaderWriterLock
    {
        /// <summary>
        /// Used only while creating m_Instance; the table locks are taken through the fields below.
        /// </summary>
        private static object syncRoot = new object();

        /// <summary>
        /// Null until the first read of Manager, then set once and returned from then on.
        /// </summary>
        private static SmartEntityTableReaderWriterLock m_Instance = null;
        public static SmartEntityTableReaderWriterLock Manager
        {
            get
            {
                // Double-checked creation: the outer check skips the lock once the instance
                // exists, and the inner check stops a thread that waited on syncRoot from creating
                // a second instance.
                if (m_Instance == null)
                {
                    lock (syncRoot)
                    {
                        if (m_Instance == null)
                            m_Instance = new SmartEntityTableReaderWriterLock();
                    }
                }

                return m_Instance;
            }
        }

        #region ReaderWriterLock
        /// <summary>
        /// Each field is set when the instance is created and never reassigned, so a given entity
        /// type always maps to the same lock object.
        /// </summary>
        private System.Threading.ReaderWriterLock m_ProtocolLock = new System.Threading.ReaderWriterLock();
        private System.Threading.ReaderWriterLock m_ReferenceProfileEventsLock = new System.Threading.ReaderWriterLock();
        private System.Threading.ReaderWriterLock m_IncompleteProfileLock = new System.Threading.ReaderWriterLock();
        private System.Threading.ReaderWriterLock m_ExceptionLock = new System.Threading.ReaderWriterLock();
        private System.Threading.ReaderWriterLock m_DashboardExceptionLock = new System.Threading.ReaderWriterLock();
        private System.Threading.ReaderWriterLock m_ExceptionCommentLock = new System.Threading.ReaderWriterLock();
        private System.Threading.ReaderWriterLock m_EventLock = new System.Threading.ReaderWriterLock();
        private System.Threading.ReaderWriterLock m_UserDefinedRuleLock = new System.Threading.ReaderWriterLock();
        private System.Threading.ReaderWriterLock m_NotificationLock = new System.Threading.ReaderWriterLock();
        private System.Threading.ReaderWriterLock m_NetworkTrafficLock = new System.Threading.ReaderWriterLock();
        private System.Threading.ReaderWriterLock m_LastNetworkTrafficLock = new System.Threading.ReaderWriterLock();
        private System.Threading.ReaderWriterLock m_KnownMACLock = new System.Threading.ReaderWriterLock();
        private System.Threading.ReaderWriterLock m_GeneralSettingLock = new System.Threading.ReaderWriterLock();
        private System.Threading.ReaderWriterLock m_SNMPMIBLock = new System.Threading.ReaderWriterLock();
        private System.Threading.ReaderWriterLock m_SNMPSettingLock = new System.Threading.ReaderWriterLock();
        private System.Threading.ReaderWriterLock m_SysLogSettingLock = new System.Threading.ReaderWriterLock();
        private System.Threading.ReaderWriterLock m_WMISettingLock = new System.Threading.ReaderWriterLock();
        private System.Threading.ReaderWriterLock m_WindowsEventLogLock = new System.Threading.ReaderWriterLock();
        private System.Threading.ReaderWriterLock m_AllowedComponentLock = new System.Threading.ReaderWriterLock();
        private System.Threading.ReaderWriterLock m_ComponentTypeLock = new System.Threading.ReaderWriterLock();
        private System.Threading.ReaderWriterLock m_CameraVendorInformationLock = new System.Threading.ReaderWriterLock();
        private System.Threading.ReaderWriterLock m_VendorTypeLock = new System.Threading.ReaderWriterLock();
        private System.Threading.ReaderWriterLock m_VendorSDKLock = new System.Threading.ReaderWriterLock();
        private System.Threading.ReaderWriterLock m_SystemProbeLock = new System.Threading.ReaderWriterLock();
        private System.Threading.ReaderWriterLock m_SerialCommunicationLock = new System.Threading.ReaderWriterLock();
        private System.Threading.ReaderWriterLock m_TCPCommunicationLock = new System.Threading.ReaderWriterLock();
        private System.Threading.ReaderWriterLock m_NGSConfigurationLock = new System.Threading.ReaderWriterLock();
        private System.Threading.ReaderWriterLock m_SwitchConfigurationLock = new System.Threading.ReaderWriterLock();
        private System.Threading.ReaderWriterLock m_SwitchEventLock = new System.Threading.ReaderWriterLock();
        private System.Threading.ReaderWriterLock m_SwitchMACLock = new System.Threading.ReaderWriterLock();
        private System.Threading.ReaderWriterLock m_SecurityGroupLock = new System.Threading.ReaderWriterLock();
        private System.Threading.ReaderWriterLock m_SecurityUserLock = new System.Threading.ReaderWriterLock();
        private System.Threading.ReaderWriterLock m_LicenseLock = new System.Threading.ReaderWriterLock();
        private System.Threading.ReaderWriterLock m_TopDataLock = new System.Threading.ReaderWriterLock();
        private System.Threading.ReaderWriterLock m_SystemThroughputLock = new System.Threading.ReaderWriterLock();
        private System.Threading.ReaderWriterLock m_NetworkRangeLock = new System.Threading.ReaderWriterLock();
        private System.Threading.ReaderWriterLock m_ProfileTrafficCounterLock = new System.Threading.ReaderWriterLock();
        private System.Threading.ReaderWriterLock m_TempProfileTrafficCounterLock = new System.Threading.ReaderWriterLock();
        /// <summary>
        /// AllTableChanged has its own lock like any other type; taking it does not take any of the
        /// other table locks.
        /// </summary>
        private System.Threading.ReaderWriterLock m_AllTableChangedLock = new System.Threading.ReaderWriterLock();
        private System.Threading.ReaderWriterLock m_USBConfigurationLock = new System.Threading.ReaderWriterLock();
        private System.Threading.ReaderWriterLock m_ProtectorLock = new System.Threading.ReaderWriterLock();
        #endregion

        /// <summary>
        /// For a value with no case below, Invalid included, this returns null. The public methods
        /// skip only Invalid, so any other value without a case would make them throw
        /// NullReferenceException.
        /// </summary>
        private System.Threading.ReaderWriterLock GetReaderWriterLock(Enums.EntityTypes entityType)
        {
            System.Threading.ReaderWriterLock readerWriterLock = null;
            // Each case maps one enum member to one field, so a new entity type needs both a new
            // field above and a new case here.
            switch (entityType)
            {
                case Enums.EntityTypes.Protocol:
                    readerWriterLock = m_ProtocolLock;
                    break;
                case Enums.EntityTypes.ReferenceProfileEvents:
                    readerWriterLock = m_ReferenceProfileEventsLock;
                    break;
                case Enums.EntityTypes.IncompleteProfile:
                    readerWriterLock = m_IncompleteProfileLock;
                    break;
                case Enums.EntityTypes.Exception:
                    readerWriterLock = m_ExceptionLock;
                    break;
                case Enums.EntityTypes.DashboardException:
                    readerWriterLock = m_DashboardExceptionLock;
                    break;
                case Enums.EntityTypes.ExceptionComment:
                    readerWriterLock = m_ExceptionCommentLock;
                    break;
                case Enums.EntityTypes.Event:
                    readerWriterLock = m_EventLock;
                    break;
                case Enums.EntityTypes.UserDefinedRule:
                    readerWriterLock = m_UserDefinedRuleLock;
                    break;
                case Enums.EntityTypes.Notification:
                    readerWriterLock = m_NotificationLock;
                    break;
                case Enums.EntityTypes.NetworkTraffic:
                    readerWriterLock = m_NetworkTrafficLock;
                    break;
                case Enums.EntityTypes.LastNetworkTraffic:
                    readerWriterLock = m_LastNetworkTrafficLock;
                    break;
                case Enums.EntityTypes.KnownMAC:
                    readerWriterLock = m_KnownMACLock;
                    break;
                case Enums.EntityTypes.GeneralSetting:
                    readerWriterLock = m_GeneralSettingLock;
                    break;
                case Enums.EntityTypes.SNMPMIB:
                    readerWriterLock = m_SNMPMIBLock;
                    break;
                case Enums.EntityTypes.SNMPSetting:
                    readerWriterLock = m_SNMPSettingLock;
                    break;
                case Enums.EntityTypes.SysLogSetting:
                    readerWriterLock = m_SysLogSettingLock;
                    break;
                case Enums.EntityTypes.WMISetting:
                    readerWriterLock = m_WMISettingLock;
                    break;
                case Enums.EntityTypes.WindowsEventLog:
                    readerWriterLock = m_WindowsEventLogLock;
                    break;
                case Enums.EntityTypes.AllowedComponent:
                    readerWriterLock = m_AllowedComponentLock;
                    break;
                case Enums.EntityTypes.ComponentType:
                    readerWriterLock = m_ComponentTypeLock;
                    break;
                case Enums.EntityTypes.CameraVendorInformation:
                    readerWriterLock = m_CameraVendorInformationLock;
                    break;
                case Enums.EntityTypes.VendorType:
                    readerWriterLock = m_VendorTypeLock;
                    break;
                case Enums.EntityTypes.VendorSDK:
                    readerWriterLock = m_VendorSDKLock;
                    break;
                case Enums.EntityTypes.SystemProbe:
                    readerWriterLock = m_SystemProbeLock;
                    break;
                case Enums.EntityTypes.SerialCommunication:
                    readerWriterLock = m_SerialCommunicationLock;
                    break;
                case Enums.EntityTypes.TCPCommunication:
                    readerWriterLock = m_TCPCommunicationLock;
                    break;
                case Enums.EntityTypes.NGSConfiguration:
                    readerWriterLock = m_NGSConfigurationLock;
                    break;
                case Enums.EntityTypes.SwitchConfiguration:
                    readerWriterLock = m_SwitchConfigurationLock;
                    break;
                case Enums.EntityTypes.SwitchEvent:
                    readerWriterLock = m_SwitchEventLock;
                    break;
                case Enums.EntityTypes.SwitchMAC:
                    readerWriterLock = m_SwitchMACLock;
                    break;
                case Enums.EntityTypes.SecurityGroup:
                    readerWriterLock = m_SecurityGroupLock;
                    break;
                case Enums.EntityTypes.SecurityUser:
                    readerWriterLock = m_SecurityUserLock;
                    break;
                case Enums.EntityTypes.License:
                    readerWriterLock = m_LicenseLock;
                    break;
                case Enums.EntityTypes.TopData:
                    readerWriterLock = m_TopDataLock;
                    break;
                case Enums.EntityTypes.SystemThroughput:
                    readerWriterLock = m_SystemThroughputLock;
                    break;
                case Enums.EntityTypes.NetworkRange:
                    readerWriterLock = m_NetworkRangeLock;
                    break;
                case Enums.EntityTypes.ProfileTrafficCounter:
                    readerWriterLock = m_ProfileTrafficCounterLock;
                    break;
                case Enums.EntityTypes.TempProfileTrafficCounter:
                    readerWriterLock = m_TempProfileTrafficCounterLock;
                    break;
                case Enums.EntityTypes.AllTableChanged:
                    readerWriterLock = m_AllTableChangedLock;
                    break;
                case Enums.EntityTypes.USBConfiguration:
                    readerWriterLock = m_USBConfigurationLock;
                    break;
                case Enums.EntityTypes.Protector:
                    readerWriterLock = m_ProtectorLock;
                    break;
            }
            return readerWriterLock;
        }

        /// <summary>
        /// The timeout follows ReaderWriterLock rules: -1 waits forever, and when time runs out an
        /// ApplicationException is thrown rather than a value returned, so callers must not call
        /// Release after a timed-out acquire.
        /// </summary>
        public void AcquireReaderLock(int millisecondsTimeout, Enums.EntityTypes entityType)
        {
            // Equals boxes the enum but compares like !=; for Invalid the method returns without
            // locking anything.
            if (!entityType.Equals(Enums.EntityTypes.Invalid))
            {
                // Reader locks are reentrant per thread, so each acquire needs its own release. If
                // the thread already holds this type's writer lock, the call raises the writer
                // count instead.
                GetReaderWriterLock(entityType).AcquireReaderLock(millisecondsTimeout);
            }
        }

        /// <summary>
        /// Same as the int overload with the timeout given as a TimeSpan; ReaderWriterLock rejects
        /// negative values other than -1 ms with ArgumentOutOfRangeException.
        /// </summary>
        public void AcquireReaderLock(TimeSpan timeout, Enums.EntityTypes entityType)
        {
            if (!entityType.Equals(Enums.EntityTypes.Invalid))
            {
                GetReaderWriterLock(entityType).AcquireReaderLock(timeout);
            }
        }

        /// <summary>
        /// A writer waits until every reader of this entity type has released. A thread that
        /// already holds this type's reader lock therefore waits on itself here until the timeout,
        /// since this class offers no upgrade call.
        /// </summary>
        public void AcquireWriterLock(int millisecondsTimeout, Enums.EntityTypes entityType)
        {
            if (!entityType.Equals(Enums.EntityTypes.Invalid))
            {
                // A thread that already holds this writer lock may take it again, and each extra
                // acquire needs a matching release.
                GetReaderWriterLock(entityType).AcquireWriterLock(millisecondsTimeout);
            }
        }

        public void AcquireWriterLock(TimeSpan timeout, Enums.EntityTypes entityType)
        {
            if (!entityType.Equals(Enums.EntityTypes.Invalid))
            {
                GetReaderWriterLock(entityType).AcquireWriterLock(timeout);
            }
        }


        /// <summary>
        /// ReaderWriterLock throws ApplicationException if the calling thread holds neither lock
        /// for this type, so each release must follow a successful acquire on the same thread with
        /// the same entity type.
        /// </summary>
        public void ReleaseReaderLock(Enums.EntityTypes entityType)
        {
            if (!entityType.Equals(Enums.EntityTypes.Invalid))
            {
                GetReaderWriterLock(entityType).ReleaseReaderLock();
            }
        }

        /// <summary>
        /// Releases one level of the writer lock; waiting readers and writers of this type proceed
        /// only when the thread's writer count reaches zero.
        /// </summary>
        public void ReleaseWriterLock(Enums.EntityTypes entityType)
        {
            if (!entityType.Equals(Enums.EntityTypes.Invalid))
            {
                GetReaderWriterLock(entityType).ReleaseWriterLock();
            }
        }
    }
    #endregion
}
