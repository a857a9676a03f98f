/*
 * Checks how service addresses and names are built. It covers the Process entry of the static
 * service table and the display name the helper gives a host that carries several services. It
 * also covers the endpoint ConfigurationHelper builds from app settings whose keys start with a
 * service prefix.
 */
using System.Collections.Specialized;
using MIVONEX.Common.Utilities.Services;
using MIVONEX.OEM;
using Xunit;

namespace Program.Tests.Common
{
    public class ServiceInfoTests
    {
        [Fact]
        public void ServiceAddressDefaultsToLocalhostAndSubpath()
        {
            // The two assertions expect different casings: the address ends in a lower-case
            // subpath with a trailing slash, while ApiAppendix keeps "processService".
            var process = MIVONEXServiceHelper.ServiceInfos[ServiceType.Process];
            Assert.Equal("http://localhost:80/api/processservice/", process.GetServiceAddress());
            Assert.Equal("api/processService", process.ApiAppendix);
        }

        [Fact]
        public void ServiceNameListsHostedServicesShortWhenLong()
        {
            var helper = MIVONEXServiceHelper.Instance;
            // With two services the helper lists the full names. With six it switches to short
            // forms, as the second assertion shows.
            Assert.Equal("MIVONEXServiceHost (Configuration;Process)", helper.GetServiceName(ServiceHostType.ServiceHost, ServiceType.Configuration | ServiceType.Process));
            var many = ServiceType.Authentication | ServiceType.WindowsAuthentication | ServiceType.Configuration | ServiceType.Design | ServiceType.Document | ServiceType.Process;
            Assert.Equal("MIVONEXServiceHost (Auth;WinAuth;Config;Design;Doc;Proc)", helper.GetServiceName(ServiceHostType.ServiceHost, many));
        }

        [Fact]
        public void EndPointFromAppSettingsAddressAndPort()
        {
            var settings = new NameValueCollection { { "DocServiceAddress", "http://docs" }, { "DocServicePort", "8071" }, { "ProcServiceAddress", "procs" }, { "ProcServicePort", "x" } };
#pragma warning disable 618
            Assert.Equal("http://docs:8071/", ConfigurationHelper.GetServiceEndPoint(settings, "Doc", 1));
            Assert.Equal("http://procs:2/", ConfigurationHelper.GetServiceEndPoint(settings, "Proc", 2));
            Assert.Equal("http://+:3/", ConfigurationHelper.GetServiceEndPoint(settings, "Auth", 3));
#pragma warning restore 618
        }
    }
}
