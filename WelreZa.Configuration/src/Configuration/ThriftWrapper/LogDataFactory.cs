/*
 * Builds the Thrift logger records the client sends, stamping each one with the user id, version
 * and origin fixed when the factory is constructed. Most builders copy their arguments straight
 * into the record. The startup and error builders also query EnvironmentHelper for machine details
 * at call time. The error builder flattens an exception and up to two of its inner exceptions into
 * a list. The factory holds no other state, so one instance can build any number of records, all
 * of types that LogServiceWrapper sends.
 */
using System;
using System.Collections.Generic;
using IxbeVo.Api.Thrift.Logger;
using WelreZa.Utilities;
using Exception = System.Exception;

namespace WelreZa.Configuration.ThriftWrapper
{
    public class LogDataFactory
    {
        /// <summary>
        /// These three values are set only in the constructor and are copied onto every record, so
        /// all records from one factory report the same user, version and _orign.
        /// </summary>
        private readonly int _userId;
        private readonly string _version;
        private readonly string _orign;

        public LogDataFactory(int userId, string version, string orign)
        {
            _userId = userId;
            _version = version;
            _orign = orign;
        }

        /// <summary>
        /// Environment values are read when this method is called, not stored by the factory, so a
        /// startup record describes the machine at the moment it is built.
        /// </summary>
        public StartupLog NewStartupLog()
        {
            return new StartupLog
                       {
                           UserID = _userId,
                           Origin = _orign,
                           Version = _version,
                           DotNet = EnvironmentHelper.DotNetVersion(),
                           Flash = EnvironmentHelper.FlashVersion2(),
                           IE = EnvironmentHelper.IEVersion(),
                           OS = EnvironmentHelper.OSVersion(),
                           Resolution = EnvironmentHelper.ScreenResolution(),
                           ScreenColor = EnvironmentHelper.ScreenColor()
                       };
        }

        public StatusLog NewStatusLog(StatusAction action)
        {
            return new StatusLog
                       {
                           UserID = _userId,
                           Origin = _orign,
                           Version = _version,
                           Action = action
                       };
        }

        /// <summary>
        /// resultCount is stored as given, with no check against any actual result set.
        /// </summary>
        public SearchLog NewSearchLog(string searchKey, int resultCount)
        {
            return new SearchLog
                       {
                           UserID = _userId,
                           Origin = _orign,
                           Version = _version,
                           SearchKey = searchKey,
                           ResultCount = resultCount
                       };
        }

        /// <summary>
        /// resultIndex is stored as given; nothing here ties it to the size of searchKeys, and a
        /// null list is not rejected.
        /// </summary>
        public BrowseLog NewBrowseLog(int comicId, List<SearchResult> searchKeys, int resultIndex)
        {
            return new BrowseLog
                       {
                           UserID = _userId,
                           Origin = _orign,
                           Version = _version,
                           ComicID = comicId,
                           SearchKeys = searchKeys,
                           ResultIndex = resultIndex
                       };
        }

        public CollectLog NewCollectLog(int comicId, CollectStatus status)
        {
            return new CollectLog
                       {
                           UserID = _userId,
                           Origin = _orign,
                           Version = _version,
                           ComicID = comicId,
                           Status = status
                       };
        }

        /// <summary>
        /// Times, speed and sizes pass through unchanged with no unit conversion or range check, so
        /// callers must supply them in the units the receiving service expects.
        /// </summary>
        public EpisodeDownLog NewEpisodeDownLog(int episodeId, long beginTime, long costTime, int avgSpeed, int pictureCount, int pictureSize)
        {
            return new EpisodeDownLog
                       {
                           UserID = _userId,
                           Origin = _orign,
                           Version = _version,
                           EpisodeID = episodeId,
                           BeginTime = beginTime,
                           CostTime = costTime,
                           AvgSpeed = avgSpeed,
                           PictureCount = pictureCount,
                           PictureSize = pictureSize
                       };
        }

        /// <summary>
        /// Like the episode builder, but per comic and with an episodeCount; every numeric argument
        /// is copied as is.
        /// </summary>
        public WelreZaLog NewWelreZaLog(int comicId, long beginTime, long costTime, int episodeCount, int avgSpeed, int pictureCount, int pictureSize)
        {
            return new WelreZaLog
                       {
                           UserID = _userId,
                           Origin = _orign,
                           Version = _version,
                           ComicID = comicId,
                           BeginTime = beginTime,
                           CostTime = costTime,
                           EpisodeCount = episodeCount,
                           AvgSpeed = avgSpeed,
                           PictureCount = pictureCount,
                           PictureSize = pictureSize
                       };
        }

        /// <summary>
        /// e must not be null, because its type is read before any check; componentID is copied
        /// into the record without validation.
        /// </summary>
        public ErrorLog NewErrorLog(int componentID, Exception e)
        {
            //instantiate the list.
            var exceptionItemList = new List<IxbeVo.Api.Thrift.Logger.Exception>(3);
            // The outer type name is captured here because e is reassigned to its inner exceptions
            // below; Type.ToString gives the namespace-qualified name.
            var exceptionClassName = e.GetType().ToString();

            var exceptionItem = new IxbeVo.Api.Thrift.Logger.Exception()
                                    {
                                        ClassName = e.GetType().ToString(),
                                        Message = e.Message,
                                        StackTrace = e.StackTrace,
                                        Source = e.Source
                                    };
            exceptionItemList.Add(exceptionItem);
            // Walks the InnerException chain until it ends or three entries exist. For example, if
            // an outer exception wraps A, which wraps B, which wraps C, the list holds the outer
            // exception, A and B, and C is dropped.
            while (e.InnerException != null && exceptionItemList.Count < 3)
            {
                e = e.InnerException;
                exceptionItem = new IxbeVo.Api.Thrift.Logger.Exception()
                                    {
                                        ClassName = e.GetType().ToString(),
                                        Message = e.Message,
                                        StackTrace = e.StackTrace,
                                        Source = e.Source
                                    };
                exceptionItemList.Add(exceptionItem);
            }

            // OSID is fixed to WINPC rather than detected, and ExceptClassName always names the
            // outermost exception even when the list also holds inner ones.
            return new ErrorLog()
                       {
                           UserID = _userId,
                           OSID = OSCategory.WINPC,
                           ComponentID = componentID,
                           ExceptClassName = exceptionClassName,
                           ClientVersion = _version,
                           OSVersion = EnvironmentHelper.OSVersion(),
                           DotNetVersion = EnvironmentHelper.DotNetVersion(),
                           ExceptionList = exceptionItemList
                       };
        }
    }
}
