// Stand-in for the Volo.Abp.Timing package, which no registry here serves: only the members this
// project calls. ABP registers Clock as IClock when it loads AbpTimingModule's assembly.
using System;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Modularity;

namespace Volo.Abp.Timing
{
    public class AbpTimingModule : AbpModule
    {
    }

    public interface IClock
    {
        DateTime Now { get; }
    }

    public class Clock : IClock, ITransientDependency
    {
        public DateTime Now => DateTime.Now;
    }
}
