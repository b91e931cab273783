/*
 * Builds a generic host rooted at the binary's directory and registers ExampleModule with ABP,
 * which brings in the licences module through DependsOn. It then initializes ABP against the built
 * service provider and runs the host. The order matters: services are added before Build, and
 * InitializeAsync finishes before RunAsync.
 */
using System;
using System.Threading.Tasks;
using IxvoLio.Abp.Licenses;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Volo.Abp;
using Volo.Abp.Modularity;

namespace Example
{
    [DependsOn(typeof(IxvoLioAbpLicensesModule))]
    public class ExampleModule : AbpModule
    {
    }

    public static class Program
    {
        public static async Task Main(string[] args)
        {
            var builder = Host.CreateApplicationBuilder(new HostApplicationBuilderSettings
            {
                Args = args,
                ContentRootPath = AppContext.BaseDirectory
            });
            // Passes the host's environment name so ABP's modules see the same environment as the
            // host.
            await builder.Services.AddApplicationAsync<ExampleModule>(o => o.Environment = builder.Environment.EnvironmentName);
            using var host = builder.Build();
            await host.Services.GetRequiredService<IAbpApplicationWithExternalServiceProvider>().InitializeAsync(host.Services);
            try
            {
                await host.RunAsync();
            }
            catch (OperationCanceledException)
            {
                // The licence check stopped the host before it started; its log says why.
            }
        }
    }
}
