using System;
using System.Collections;
using System.Collections.Generic;
using Melvato.Util;
using Melvato.Util.Collections;
using Melvato.Util.Wmi;
using Xunit;

namespace Melvato.Util.Tests
{
    public class UtilValueTests
    {
        [Fact]
        public void AddressFromItsNumberRoundTrips()
        {
            Ipv4Address address = new Ipv4Address("192.168.1.20");

            Assert.Equal("192.168.1.20", Ipv4Address.Parse(address.Address).ToString());
        }

        [Fact]
        public void ComparerForAnInterfaceTypeSorts()
        {
            GenericComparer comparer = new GenericComparer(typeof(IComparable));

            Assert.True(comparer.Compare(1, 2) < 0);
            Assert.True(comparer.Compare("b", "a") > 0);
        }

        [Fact]
        public void TrimOfLineConsciousKeepsIndentAndBlankLines()
        {
            string nl = Environment.NewLine;

            Assert.Equal("  a" + nl + nl + "  b", StringUtil.TrimOfLineConscious("  a  " + nl + nl + "  b "));
        }

        [Fact]
        public void ConditionsJoinIntoTheQuery()
        {
            WmiQuery query = new WmiQuery();
            query.Columns = new List<string> { "Name", "State" };
            query.Where = new WmiQueryCondition(new KeyValuePair<string, object>("State", "Running"))
                .And(new WmiQueryCondition(new KeyValuePair<string, object>("StartMode", "Auto")));

            Assert.Equal("select Name, State from Win32_Service where  (State = 'Running' and StartMode = 'Auto') ",
                query.ToQuery("Win32_Service"));
        }
    }
}
