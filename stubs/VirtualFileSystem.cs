// Stand-in for the Volo.Abp.VirtualFileSystem package, which no registry here serves: only the
// members this project calls. The file provider answers from the file sets that modules configure.
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Options;
using Volo.Abp.DependencyInjection;

namespace Volo.Abp.VirtualFileSystem
{
    public class AbpVirtualFileSystemOptions
    {
        public VirtualFileSetList FileSets { get; } = new VirtualFileSetList();
    }

    public class VirtualFileSetList : List<IFileProvider>
    {
        // Resource names map to paths: "A.B.Resources.x.key" is found as "/A/B/Resources/x.key".
        public void AddEmbedded<T>()
        {
            Add(new EmbeddedFileProvider(typeof(T).Assembly, string.Empty));
        }
    }

    public interface IVirtualFileProvider : IFileProvider
    {
    }

    public class VirtualFileProvider : CompositeFileProvider, IVirtualFileProvider, ISingletonDependency
    {
        public VirtualFileProvider(IOptions<AbpVirtualFileSystemOptions> options)
            : base(options.Value.FileSets)
        {
        }
    }

    public static class FileInfoExtensions
    {
        public static async Task<string> ReadAsStringAsync(this IFileInfo fileInfo)
        {
            using var reader = new StreamReader(fileInfo.CreateReadStream());
            return await reader.ReadToEndAsync().ConfigureAwait(false);
        }
    }
}
