/*
 * Checks at startup that the configured license has not expired and that its signature matches
 * this machine's UUID, limit and expiry, using an embedded RSA public key. Every failure path,
 * including an exception, logs an error, asks the host to stop, and returns false.
 */
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Primitives;
using NETCore.Encrypt;
using System;

using System.Threading.Tasks;
using Volo.Abp.DependencyInjection;

using Volo.Abp.Timing;
using Volo.Abp.VirtualFileSystem;
using IxvoLio.Abp.Common;

namespace IxvoLio.Abp.Licenses
{
    public class LicenseManage : ISingletonDependency
    {
        readonly LicenseOptions _options;
        readonly IVirtualFileProvider _virtualFileProvider;
        readonly ILogger<LicenseManage> _logger;
        readonly IClock _clock;
        readonly IHostApplicationLifetime _lifetime;
        public LicenseManage(IOptions<LicenseOptions> options, IVirtualFileProvider virtualFileProvider, ILogger<LicenseManage> logger, IClock clock, IHostApplicationLifetime lifetime)
        {
            _options = options.Value;
            _virtualFileProvider = virtualFileProvider;
            _logger = logger;
            _clock = clock;
            _lifetime = lifetime;
        }

        public async Task<bool> VerifyLicenseAsync()
        {
            try
            {
                // CompareTo above -1 means Expire is not earlier than the clock's Now, so an
                // Expire exactly equal to now still passes.
                if (_options.Expire.CompareTo(_clock.Now) > -1)
                {
                    var f = _virtualFileProvider.GetFileInfo("/IxvoLio/Abp/Licenses/Resources/public.key");
                    if (f.Exists)
                    {
                        var key = await f.ReadAsStringAsync().ConfigureAwait(false);
                        if (!key.IsNullOrWhiteSpace())
                        {
                            string? uuid = HardwareInfoHelper.GetLinuxUuid();
                            _logger.LogInformation("uuid="+uuid);

                            // Each part is Base64-encoded with padding stripped and concatenated,
                            // and the result is encoded again the same way. For example, Limit 5
                            // gives "NQ". The signature must cover exactly this string, so
                            // changing the date format or the order of the parts invalidates
                            // existing licenses.
                            var info = Base64Encrypt(Base64Encrypt(uuid)
                                + Base64Encrypt(_options.Limit.ToString())
                                + Base64Encrypt(_options.Expire.ToString("yyyyMMddHHmmss")));

                            var sign = _options.Sign;
                            if (EncryptProvider.RSAVerify(info, sign, key))
                            {
                                return true;
                            }
                        }
                    }
                }
                _logger.LogError($"授权码不正确或者授权过期，授权到期：{_options.Expire:yyyy-MM-dd}。");
            }
            catch (Exception ex)
            {
                _logger.LogError("授权码校验错误：" + ex.Message);
            }

            // Reached on expiry, a missing or blank key, a failed signature check, or an
            // exception.
            _lifetime.StopApplication();
            return false;
        }
        /// <summary>
        /// Removes every '=' padding character so that the signed payload contains no padding.
        /// </summary>
        string Base64Encrypt(string input)
        {
            return EncryptProvider.Base64Encrypt(input).Replace("=", "");
        }
    }
}
