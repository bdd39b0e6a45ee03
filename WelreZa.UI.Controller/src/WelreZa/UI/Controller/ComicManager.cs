/*
 * Sets up, once, the single shared holder of the comic and episode controllers and of the visitors
 * that turn download-client callbacks into view events. Init loads the comics' properties, makes
 * three visitors and gives each the same getter and the download client, then builds the
 * controllers. The comic and episode controllers get their visitor as the observer of what they
 * do. Every property stays null until Init has run.
 */
using System;
using WelreZa.Configuration.Property;
using WelreZa.UI.New;
using WelreZa.UI.New.Controller.Interface;

namespace WelreZa.UI.Controller
{
    /// <summary>
    /// Holds the controllers the views work through.
    /// </summary>
    public sealed class ComicManager : IManager
    {
        /// <summary>
        /// The private constructor makes this the one instance.
        /// </summary>
        public static readonly ComicManager Instance = new ComicManager();

        private ComicManager()
        {
        }

        public ComicController ComicController { get; private set; }

        public EpisodeController EpisodeController { get; private set; }

        public ComicGroupController ComicGroupController { get; private set; }

        public ComicVisitor ComicVisitor { get; private set; }

        public EpisodeVisitor EpisodeVisitor { get; private set; }

        public SpeedVisitor SpeedVisitor { get; private set; }

        /// <summary>
        /// Init must run before any controller or visitor property is read. A second call replaces
        /// every one of them with new objects.
        /// </summary>
        public void Init(Action<string> progress)
        {
            progress("开始初始化漫画...");
            // The comics' properties kept in the comics folder (downloads, favourites, reading).
            ComicPropertyExtension.Load(key => 0, SiteManager.Instance.GetComicByIndex);
            ComicVisitor = new ComicVisitor();
            EpisodeVisitor = new EpisodeVisitor();
            SpeedVisitor = new SpeedVisitor();
            var getter = new WelreZaloadMoitorGetter();
            // The single getter made above is shared by all three visitors.
            foreach (var visitor in new IWelreZaloadVisitor[] { EpisodeVisitor, ComicVisitor, SpeedVisitor })
            {
                visitor.AcceptGetter(getter);
                visitor.AcceptDownloadClient(DownloadManager.Instance.DownloadClient);
            }
            // The visitors must exist before the controllers, which take them as observers.
            ComicController = new ComicController(ComicVisitor);
            EpisodeController = new EpisodeController(EpisodeVisitor);
            ComicGroupController = new ComicGroupController();
        }
    }
}
