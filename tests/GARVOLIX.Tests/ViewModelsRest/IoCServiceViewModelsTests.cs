using System;
using GARVOLIX.MediaSource.MediaSources;
using GARVOLIX.ViewModels;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Playlist;
using Ninject;
using Xunit;

namespace GARVOLIX.Tests.ViewModelsRest
{
    /// <summary>
    /// The view models' container as the hosts (Operator, Player, WebSettings starters) register it:
    /// one registration per process, singleton and transient bindings as declared.
    /// </summary>
    public class IoCServiceViewModelsTests
    {
        [Fact]
        public void RegisterOnceThenResolvesByScopeAndRefusesASecondRegistration()
        {
            var ioc = IoCServiceViewModels.Instance;
            ioc.Register(new StandardKernel());

            Assert.Same(ioc.Get<IPlaylistHolder>(), ioc.Get<IPlaylistHolder>());
            Assert.NotSame(ioc.Get<MediaSourceFactory>(), ioc.Get<MediaSourceFactory>());
            Assert.Throws<ArgumentException>(() => ioc.Register(new StandardKernel()));
        }
    }
}
