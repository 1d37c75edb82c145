/*
 * Exercises the shared DAL types without a running service. It covers the category and table-name
 * conversions in Enums, equality and hashing of EntityKey and TimeRangeKey, and pattern matching
 * in IPDriver. It also covers the Encryptor round trip, the version, expiry and device-count
 * checks in LicenseEntity, and the connection values BaseCommunication exposes. Each test builds
 * its own inputs, so the tests share no state and need no order.
 */
using System;
using System.Collections.Generic;
using Renrelor.DAL.Common;
using Renrelor.DAL.Common.Base;
using Renrelor.LicenseManager;
using Xunit;

namespace Renrelor.Tests
{
    public class DALCommonTests
    {
        [Fact]
        public void CategoriesRoundTripAndUnknownTextIsUnknown()
        {
            // Every enum member must survive a trip to text and back, which keeps the two
            // ConvertCatgories overloads inverse for all members.
            foreach (Enums.Catgories category in Enum.GetValues(typeof(Enums.Catgories)))
                Assert.Equal(category, Enums.ConvertCatgories(Enums.ConvertCatgories(category)));
            // Text that names no category, and null text, both map to Unknown instead of throwing.
            Assert.Equal(Enums.Catgories.Unknown, Enums.ConvertCatgories("video"));
            Assert.Equal(Enums.Catgories.Unknown, Enums.ConvertCatgories((string)null));
        }

        [Fact]
        public void TableNamesFallBackToUnknown()
        {
            // A mapped entity type gives its table name with spaces kept, while Protector has no
            // mapping and falls back to the literal UNKNOWN.
            Assert.Equal("Temp ProfileTraffic Counter", Enums.GetTableName(Enums.EntityTypes.TempProfileTrafficCounter));
            Assert.Equal("UNKNOWN", Enums.GetTableName(Enums.EntityTypes.Protector));
        }

        [Fact]
        public void EntityKeysAreEqualByTypeAndKeyAndFoundInHashSets()
        {
            // Equality depends on both entity type and key, so the same key under another type is
            // not equal.
            Assert.Equal(new EntityKey(Enums.EntityTypes.Protocol, 5), new EntityKey(Enums.EntityTypes.Protocol, 5));
            Assert.NotEqual(new EntityKey(Enums.EntityTypes.Protocol, 5), new EntityKey(Enums.EntityTypes.Event, 5));
            // Keys built without an id still compare equal when their entity types match.
            Assert.Equal(new EntityKey(Enums.EntityTypes.Protocol), new EntityKey(Enums.EntityTypes.Protocol));
            var range = new TimeRangeKey(Enums.EntityTypes.Exception, DateTime.Today, DateTime.Now);
            Assert.Equal(range, range);
            // A different start time alone makes two TimeRangeKeys unequal.
            Assert.NotEqual(range, new TimeRangeKey(Enums.EntityTypes.Exception, DateTime.MinValue, DateTime.Now));
            // Lookups with fresh instances succeed only if GetHashCode agrees with Equals, for
            // keys with an id and keys without one.
            var keys = new HashSet<EntityKey> { new EntityKey(Enums.EntityTypes.Protocol, 5), new EntityKey(Enums.EntityTypes.Protocol) };
            Assert.Contains(new EntityKey(Enums.EntityTypes.Protocol, 5), keys);
            Assert.Contains(new EntityKey(Enums.EntityTypes.Protocol), keys);
        }

        [Fact]
        public void IPDriverMatchesVendorPatterns()
        {
            var sdk = new VendorSDKEntity { ModelNamePrefix = "model=", ModelNameResponse = "\\w+", Restart = "restart\\.cgi" };
            var driver = new IPDriver(new List<VendorSDKEntity> { sdk }, "Messoa");
            Assert.Equal("NCR875", driver.ParseGenericRequest("model='2';", Enums.SDKOption.ModelName));
            // The pattern is lowercase yet matches Restart.cgi, so the restart match ignores case,
            // and param.cgi does not match.
            Assert.True(driver.CheckIfDeviceRestartRegexMatch("/axis-cgi/Restart.cgi"));
            Assert.False(driver.CheckIfDeviceRestartRegexMatch("/axis-cgi/param.cgi"));
            // A driver built with a null SDK list answers false instead of throwing.
            Assert.False(new IPDriver(null, "Axis").CheckIfDeviceRestartRegexMatch("/restart.cgi"));
            // For these arguments the static helper gives an empty string, not null.
            Assert.Equal(string.Empty, IPDriver.ParseByPrefixAndSuffix("(", "x", "", "x"));
        }

        [Fact]
        public void EncryptorRoundTripsAndKeepsTextItCannotDecrypt()
        {
            // The encrypted text must differ from the input, and DecryptTextWithExtraKey recovers
            // it without being given the extra key again.
            string secret = Encryptor.EncryptTextWithExtraKey("admin", "GeneralSetting");
            Assert.NotEqual("admin", secret);
            Assert.Equal("admin", Encryptor.DecryptTextWithExtraKey(secret));
            string result = null;
            // DecryptText reports failure through its return value when the input is not base64.
            Assert.False(Encryptor.DecryptText("not base64!", ref result));
            // DecryptTextWithExtraKey hands back input it cannot decrypt unchanged.
            Assert.Equal("not base64!", Encryptor.DecryptTextWithExtraKey("not base64!", "GeneralSetting"));
        }

        [Fact]
        public void LicenseIsRefusedForWrongVersionOrWhenExpired()
        {
            // Version 1.0 is refused as invalid even though the 30-day term began only a day ago.
            // The 11 devices against an allowance of 10 set LicenseElementsExceeded.
            var terms = new LicenseData { Version = "1.0", StartTime = DateTime.UtcNow.AddDays(-1), Days = 30, NumberOfAllowEdgeDevices = 10 };
            var license = new LicenseEntity(terms, 11);
            Assert.Equal("License Invalid", license.LicenseString);
            Assert.True(license.LicenseElementsExceeded);
            // With an accepted version and a start 31 days back, the 30-day term has ended, so 10
            // devices within the limit still give the expiry string.
            terms.Version = "2.0";
            terms.StartTime = DateTime.UtcNow.AddDays(-31);
            Assert.Equal("License Expired", new LicenseEntity(terms, 10).LicenseString);
            // Null terms give the invalid string rather than an exception.
            Assert.Equal("License Invalid", new LicenseEntity(null, 0).LicenseString);
        }

        [Fact]
        public void BaseCommunicationReadsTheShippedSettings()
        {
            // The address keeps a %hostManager% placeholder that callers replace with a host name,
            // as OtherClient in DALTests does.
            Assert.Equal("net.tcp://%hostManager%:8733/RenrelorDAL/", BaseCommunication.NetTcpAddress);
            Assert.Equal(TimeSpan.FromSeconds(5), BaseCommunication.NetTcpBinding.OpenTimeout);
            Assert.Equal(5000, BaseCommunication.HeartbeatInterval);
            // Only a lower bound is required here, not an exact value.
            Assert.True(BaseCommunication.MaxItemsInObjectGraph > 65536);
        }
    }
}
