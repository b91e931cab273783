/*
 * Runs the licences module's start-up check under chosen settings and checks the outcome.
 * StartAsync feeds an expiry date, a limit and a signature through in-memory configuration and
 * captures logs with the fake collector. It initializes ABP without running the host. Each fact
 * then reads whether the host was asked to stop and which messages were logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Volo.Abp;
using Volo.Abp.Modularity;
using Xunit;

namespace IxvoLio.Abp.Licenses.Tests
{
    [DependsOn(typeof(IxvoLioAbpLicensesModule))]
    public class TestModule : AbpModule
    {
    }

    public class LicenseCheckTests
    {
        static async Task<(bool Stopped, List<string> Logs)> StartAsync(string environment, string expire)
        {
            var builder = Host.CreateApplicationBuilder(new HostApplicationBuilderSettings { EnvironmentName = environment });
            // The signature is well-formed Base64, so decoding succeeds and only the signature
            // check itself can fail.
            builder.Configuration.AddInMemoryCollection(new Dictionary<string, string>
            {
                ["Abp:Telemetry:IsEnabled"] = "false",
                ["License:Expire"] = expire,
                ["License:Limit"] = "10",
                ["License:Sign"] = "bm90IGEgc2lnbmF0dXJl" // well-formed Base64, made by no key
            });
            builder.Services.AddFakeLogging();
            await builder.Services.AddApplicationAsync<TestModule>(o => o.Environment = builder.Environment.EnvironmentName);
            using var host = builder.Build();
            await host.Services.GetRequiredService<IAbpApplicationWithExternalServiceProvider>().InitializeAsync(host.Services);
            // Because this is read straight after initialization, it is true only if something
            // called StopApplication during module start-up.
            var stopped = host.Services.GetRequiredService<IHostApplicationLifetime>().ApplicationStopping.IsCancellationRequested;
            return (stopped, host.Services.GetFakeLogCollector().GetSnapshot().Select(r => r.Message).ToList());
        }

        [Fact]
        public async Task UnexpiredLicenceWithForeignSignIsRefusedAfterKeyIsRead()
        {
            var (stopped, logs) = await StartAsync(Environments.Production, "2099-12-31");

            Assert.True(stopped);
            // A message starting with uuid= shows that the check got past the expiry test.
            Assert.Contains(logs, m => m.StartsWith("uuid="));
        }

        [Fact]
        public async Task ExpiredLicenceIsRefusedBeforeKeyIsRead()
        {
            var (stopped, logs) = await StartAsync(Environments.Production, "2020-01-31");

            Assert.True(stopped);
            Assert.Contains(logs, m => m.Contains("2020-01-31"));
            // With no uuid= message logged, the expired date stopped the check before it got that
            // far.
            Assert.DoesNotContain(logs, m => m.StartsWith("uuid="));
        }

        [Fact]
        public async Task DevelopmentSkipsTheCheck()
        {
            // An expired date that stops Production leaves Development running, with no expiry
            // message logged.
            var (stopped, logs) = await StartAsync(Environments.Development, "2020-01-31");

            Assert.False(stopped);
            Assert.DoesNotContain(logs, m => m.Contains("2020-01-31"));
        }
    }
}
