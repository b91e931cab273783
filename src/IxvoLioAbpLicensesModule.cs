/*
 * Defines a module that binds the "License" configuration section to LicenseOptions and adds this
 * assembly's embedded files to the virtual file system. After the application has initialized, it
 * runs license verification, but only when the host environment is not development.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Modularity;
using Volo.Abp.Timing;
using Volo.Abp.VirtualFileSystem;
using IxvoLio.Abp.Common;

namespace IxvoLio.Abp.Licenses
{
    [DependsOn(
    typeof(AbpCommonModule),
    typeof(AbpTimingModule)
)]
    public class IxvoLioAbpLicensesModule : AbpModule
    {
        public override void ConfigureServices(ServiceConfigurationContext context)
        {
            var configuration = context.Services.GetConfiguration().GetSection("License");
            Configure<LicenseOptions>(configuration);

            Configure<AbpVirtualFileSystemOptions>(options =>
            {
                // This exposes the embedded public key that LicenseManage reads. Without it, that
                // file is not found, verification fails and the application stops.
                options.FileSets.AddEmbedded<IxvoLioAbpLicensesModule>();
            });
            
        }

        public override async Task OnPostApplicationInitializationAsync(ApplicationInitializationContext context)
        {
            // In development, verification is skipped, so a missing or invalid license never stops
            // the host there.
            if (!context.ServiceProvider.GetRequiredService<IAbpHostEnvironment>().IsDevelopment())
            {
                await context.ServiceProvider.GetRequiredService<LicenseManage>().VerifyLicenseAsync().ConfigureAwait(false);
            }
        }
    }
}
