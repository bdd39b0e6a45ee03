/*
 * Declares observer contracts for comic and episode state changes during download and chapter
 * management. Implementers receive paired before and after calls around cancel, download, pause,
 * dustbin moves, deletion and restore, but the interfaces themselves fix no calling order.
 * Comic-level hooks take one comic, except dustbin delete and restore, which take a batch.
 */
using System.Collections.Generic;
using System.Timers;
using WelreZa.Configuration;
using WelreZa.Core.Model;
using WelreZa.UI;

namespace WelreZa.UI.Controller
{
    /// <summary>
    /// 漫画状态修改观察者（下载以及章节管理）
    /// </summary>
    public interface IComicControllerObserver
    {
        /// <summary>
        /// These cancel hooks carry no summary; by name, the pair brackets cancelling a single
        /// comic.
        /// </summary>
        void OnBeforeCancelComic(Comic comic);

        void OnAfterCancelComic(Comic comic);

        /// <summary>
        /// 下载漫画前
        /// </summary>
        void OnBeforeDownloadComic(Comic comic);

        /// <summary>
        /// 下载漫画后
        /// </summary>
        void OnAfterDownloadComic(Comic comic);

        /// <summary>
        /// 暂停下载漫画前
        /// </summary>
        void OnBeforePauseComic(Comic comic);

        /// <summary>
        /// 暂停下载漫画后
        /// </summary>
        /// <param name="comic"></param>
        void OnAfterPauseComic(Comic comic);

        /// <summary>
        /// Moving to the dustbin works on one comic, while deleting from it or restoring out of it
        /// works on many.
        /// </summary>
        void OnBeforeMoveComicToDustbin(Comic comic);

        void OnAfterMoveComicToDustbin(Comic comic);

        /// <summary>
        /// Batch hooks receive the enumerable as given, so enumerate it once if the source may be
        /// lazy.
        /// </summary>
        void OnBeforeDeleteComicsFromDustbin(IEnumerable<Comic> comics);

        void OnAfterDeleteComicsFromDustbin(IEnumerable<Comic> comics);

        void OnBeforeRestoreComicsFromDustbin(IEnumerable<Comic> comics);

        void OnAfterRestoreComicsFromDustbin(IEnumerable<Comic> comics);
    }



    /// <summary>
    /// 漫画分集状态修改观察者（下载以及章节管理）
    /// </summary>
    public interface IEpisodeControllerObserver
    {
        /// <summary>
        /// 开始下载分集前
        /// </summary>
        void OnBeforeDownloadEpisodes(IEnumerable<Episode> episodes);

        /// <summary>
        /// 暂停下载分集前
        /// </summary>
        void OnBeforePauseEpisodes(IEnumerable<Episode> episodes);

        /// <summary>
        /// 暂停下载分集后
        /// </summary>
        void OnAfterPauseEpisodes(IEnumerable<Episode> episodes);

        /// <summary>
        /// 取消下载分集前
        /// </summary>
        void OnBeforeCancelEpisodes(IEnumerable<Episode> episodes);
        /// <summary>
        /// 暂停取消下载分集中
        /// </summary>
        void OnStopCancelEpisodes(IEnumerable<Episode> episodes);

        /// <summary>
        /// 取消下载分集后
        /// </summary>
        void OnAfterCancelEpisodes(IEnumerable<Episode> episodes);

        /// <summary>
        /// 清除分集后
        /// </summary>
        void OnAfterClearEpisodes(IEnumerable<Episode> episodes);

        /// <summary>
        /// 添加新的分集时，执行全部操作
        /// </summary>
        void OnNewEpisodesAllOperate(Comic comic);
    }


    /// <summary>
    /// Takes no arguments, unlike OnNewEpisodesAllOperate, which receives the comic.
    /// </summary>
    public delegate void NewEpisodesAllOperateEvent();
}
