using System;
using WelreZa.UI.New;
using WelreZa.UI.New.Controller.Interface;

namespace WelreZa.UI.Controller
{
    /// <summary>
    /// Holds the controllers the views work through.
    /// </summary>
    public sealed class ComicManager : IManager
    {
        public static readonly ComicManager Instance = new ComicManager();

        private ComicManager()
        {
        }

        public ComicController ComicController { get; private set; }

        public EpisodeController EpisodeController { get; private set; }

        public ComicGroupController ComicGroupController { get; private set; }

        public void Init(Action<string> progress)
        {
            progress("开始初始化漫画...");
            ComicController = new ComicController();
            EpisodeController = new EpisodeController();
            ComicGroupController = new ComicGroupController();
        }
    }
}
