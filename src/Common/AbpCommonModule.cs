/*
 * Empty ABP module that other modules can name in DependsOn.
 */
using Volo.Abp.Modularity;

namespace IxvoLio.Abp.Common
{
    public class AbpCommonModule : AbpModule
    {
    }
}
