using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using AbLog.Commons;
using AlbeLix.Models;
using PrinoTia.Model.Models;
using PrinoTia.Model.Providers;
using PrinoTia.Model.Providers.Interfaces;
using PrinoTia.Model.Registration;
using PrinoTia.Model.Registration.Enums;
using PrinoTia.Model.Registration.Local;
using PrinoTia.Model.Registration.Remote;
using PrinoTia.Model.Registration.Remote.Enums;
using PrinoTia.ViewModel.Mediator;
using PrinoTia.ViewModel.ViewModels.Default;
using Xunit;

namespace Tests.PrinoTia
{
    public class RegistrationTests
    {
        private class Clock : IRegistrationTimeProvider
        {
            public DateTime Utc = new DateTime(2026, 1, 10, 12, 0, 0, DateTimeKind.Utc);
            public DateTime Now() => Utc.ToLocalTime();
            public DateTime UtcNow() => Utc;
        }

        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private readonly AppInformation _app = new AppInformation { AppId = 7, AppName = "BankingBrowser", Version = 2.1, PromoTag = "tag", CompanyName = "Test" };

        // The manager as the facade composes it, with its endpoint on this machine.
        private RegistrationManager Manager(string host, Clock clock = null)
        {
            clock = clock ?? new Clock();
            return new RegistrationManager(new RemoteRegistrationService(new RemoteRegistrationEndpoint(host, "token")),
                new LocalRegistrationService(new LocalRegistrationEndpoint(_folder), clock), new EmailValidationProvider(),
                new TrialCalculationProvider(clock), new FileLog(Path.Combine(_folder, "log.txt")));
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        // A licence server stand-in that refuses every request with the given status.
        private static string Refusing(int status, string body, CancellationToken stop)
        {
            var host = "http://127.0.0.1:" + FreePort() + "/";
            var listener = new HttpListener();
            listener.Prefixes.Add(host);
            listener.Start();
            stop.Register(listener.Stop);
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    var context = listener.GetContext();
                    var bytes = Encoding.UTF8.GetBytes(body);
                    context.Response.StatusCode = status;
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            });
            return host.TrimEnd('/');
        }

        [Fact]
        public void RegistrationIsStoredAndReadBackAcrossInstances()
        {
            var local = new LocalRegistrationService(new LocalRegistrationEndpoint(_folder), new Clock());
            var user = new User { Email = "a@b.de", FirstName = "A", LastName = "B" };
            local.SetLocalUser(user);
            Manager("http://127.0.0.1:9").RegisterProgramOffline(_app);

            var manager = Manager("http://127.0.0.1:9");
            Assert.Equal(user, manager.GetUser());
            Assert.False(string.IsNullOrEmpty(manager.GetUser().IxnoTec));
            Assert.True(manager.GotRegisteredAlready(_app));
            Assert.True(manager.GotRegisteredAlready(new AppInformation { AppId = 7, AppName = "BankingBrowser", Version = 2.9 }));
            Assert.False(manager.GotRegisteredAlready(new AppInformation { AppId = 7, AppName = "BankingBrowser", Version = 3.0 }));

            // Two reads give equal data in different lists, so their hash codes agree.
            var endpoint = new LocalRegistrationEndpoint(_folder);
            Assert.Equal(endpoint.Read().GetHashCode(), endpoint.Read().GetHashCode());
        }

        [Fact]
        public void TrialRunsThirtyDaysFromTheFirstLaunch()
        {
            var clock = new Clock();
            Assert.Equal(30, Manager("http://127.0.0.1:9", clock).GetDaysUntilProgramExpires(_app));

            clock.Utc = clock.Utc.AddDays(10);
            Assert.Equal(20, Manager("http://127.0.0.1:9", clock).GetDaysUntilProgramExpires(_app));
            // Offline registration (unlock key, closing the dialog) keeps the first launch.
            Manager("http://127.0.0.1:9", clock).RegisterProgramOffline(_app);

            clock.Utc = clock.Utc.AddDays(21);
            Assert.Equal(-1, Manager("http://127.0.0.1:9", clock).GetDaysUntilProgramExpires(_app));
            Assert.True(new TrialCalculationProvider(clock).HasProgramExpired(new LocalRegistrationService(new LocalRegistrationEndpoint(_folder), clock).GetProgramRegistration(7, 2.1)));
        }

        [Fact]
        public void WrongUnlockKeyIsRefused()
        {
            var provider = new UnlockKeyValidationProvider();
            Assert.False(provider.ValidateUnlockKey("BankingBrowser", "WRONG-KEY-1234"));
            Assert.False(provider.ValidateUnlockKey("BankingBrowser", " "));
            Assert.False(provider.ValidateUnlockKey(null, "WRONG-KEY-1234"));
        }

        [Fact]
        public async Task RefusingServerLeavesTheProgramUnregistered()
        {
            using (var stop = new CancellationTokenSource())
            {
                var host = Refusing(403, "{\"meta\":{\"status\":false,\"error\":{\"code\":7,\"message\":\"refused\",\"customerMessage\":\"No\"}},\"data\":null}", stop.Token);
                var manager = Manager(host);
                var user = new User { Email = "a@b.de" };

                Assert.Equal(RegistrationStatus.Unregistered, await manager.RegisterProgramOnline(_app, CultureInfo.InvariantCulture, CancellationToken.None, user));
                var response = await manager.SendActivationLink(user, _app, CultureInfo.InvariantCulture, CancellationToken.None);
                Assert.Equal(ActivationLinkStatus.InvalidAccessToken, response.ActivationLinkStatus);
                Assert.Equal("No", response.CustomerMessage);
                // A status the service does not handle is a failure, not a sent link.
                var missing = await Manager(Refusing(404, "", stop.Token)).SendActivationLink(user, _app, CultureInfo.InvariantCulture, CancellationToken.None);
                Assert.Equal(ActivationLinkStatus.ServerError, missing.ActivationLinkStatus);

                Assert.Equal(RegistrationStatus.Unregistered, await manager.RegisterProgramOnline(_app, CultureInfo.InvariantCulture, CancellationToken.None));
                Assert.True(manager.NeedsRegistration(_app));
                Assert.Equal("a@b.de", manager.GetUser().Email);
                stop.Cancel();
            }
        }

        [Fact]
        public async Task UnconfirmedAddressWaitsAndUnreachableServerIsUnregistered()
        {
            using (var stop = new CancellationTokenSource())
            {
                var manager = Manager(Refusing(404, "{\"meta\":{\"status\":false}}", stop.Token));
                Assert.Equal(RegistrationStatus.WaitingForActivation, await manager.RegisterProgramOnline(_app, CultureInfo.InvariantCulture, CancellationToken.None, new User { Email = "a@b.de" }));
                stop.Cancel();
            }

            var closed = Manager("http://127.0.0.1:" + FreePort());
            Assert.Equal(RegistrationStatus.Unregistered, await closed.RegisterProgramOnline(_app, CultureInfo.InvariantCulture, CancellationToken.None));
            // An invalid address is refused before anything is sent.
            var invalid = await closed.SendActivationLink(new User { Email = "no-address" }, _app, CultureInfo.InvariantCulture, CancellationToken.None);
            Assert.Equal(ActivationLinkStatus.InvalidInformation, invalid.ActivationLinkStatus);
            Assert.False(closed.GotRegisteredAlready(_app));
        }

        [Fact]
        public void ReopenedDialogsViewModelGetsThePageMessages()
        {
            var mediator = new Mediator();
            var log = new FileLog(Path.Combine(_folder, "log.txt"));
            var first = new RegistrationViewModel(_app, log, mediator, Manager("http://127.0.0.1:9"));
            var second = new RegistrationViewModel(_app, log, mediator, Manager("http://127.0.0.1:9"));

            mediator.NotifyColleagues("ShowSuccessView");
            Assert.Equal("SuccessView", first.SelectedView);
            Assert.Equal("SuccessView", second.SelectedView);
        }
    }
}
