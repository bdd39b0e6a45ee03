/*
 * Builds Thrift logger records. Each record carries the user id, client version and origin that
 * were fixed when the factory was created. Callers create one factory and then ask it for one
 * record per event. The startup and error records also read machine details from EnvironmentHelper
 * each time they are built. The error record turns an exception and its inner exceptions into a
 * list of at most three entries.
 */
using System;
using System.Collections.Generic;
using IxbeVo.Api.Thrift.Logger;
using WelreZa.Utilities;

namespace WelreZa.Configuration.Communication.Thrift
{
    using Exception = IxbeVo.Api.Thrift.Logger.Exception;

    public class LogDataFactory
    {
        /// <summary>
        /// These three values are set once and copied into the header of each record. ErrorLog
        /// takes only the user id and version, since it has no Origin field. Logging for a
        /// different user or version needs a new factory.
        /// </summary>
        readonly int _userId;
        readonly string _version;
        readonly string _orign;

        public LogDataFactory(int userId, string version, string orign)
        {
            this._userId = userId;
            this._version = version;
            this._orign = orign;
        }

        /// <summary>
        /// The environment is read again on each call, so a later startup log shows any change in
        /// resolution or installed versions.
        /// </summary>
        public StartupLog NewStartupLog()
        {
            return new StartupLog(){
                UserID = this._userId
                ,Origin = this._orign
                ,Version = this._version
                ,DotNet = EnvironmentHelper.DotNetVersion()
                ,Flash = EnvironmentHelper.FlashVersion2()
                ,IE = EnvironmentHelper.IEVersion()
                ,OS = EnvironmentHelper.OSVersion()
                ,Resolution = EnvironmentHelper.ScreenResolution()
                ,ScreenColor = EnvironmentHelper.ScreenColor()
            };
        }

        public StatusLog NewStatusLog(StatusAction action)
        {
            return new StatusLog(){
                UserID = this._userId
                ,Origin = this._orign
                ,Version = this._version
                ,Action = action
            };
        }

        public SearchLog NewSearchLog(string searchKey ,int resultCount)
        {
            return new SearchLog(){
                UserID = this._userId
                ,Origin = this._orign
                ,Version = this._version
                ,SearchKey = searchKey
                ,ResultCount = resultCount
            };
        }

        public BrowseLog NewBrowseLog(int comicId ,List<SearchResult> searchKeys ,int resultIndex)
        {
            return new BrowseLog(){
                UserID = this._userId
                ,Origin = this._orign
                ,Version = this._version
                ,ComicID = comicId
                ,SearchKeys = searchKeys
                ,ResultIndex = resultIndex
            };
        }

        public CollectLog NewCollectLog(int comicId, CollectStatus status)
        {
            return new CollectLog(){
                UserID = this._userId
                ,Origin = this._orign
                ,Version = this._version
                ,ComicID = comicId
                ,Status = status
            };
        }

        public EpisodeDownLog NewEpisodeDownLog(int episodeId, long beginTime, long costTime ,int avgSpeed, int pictureCount, int pictureSize)
        {
            return new EpisodeDownLog(){
                UserID = this._userId
                ,Origin = this._orign
                ,Version = this._version
                ,EpisodeID = episodeId
                ,BeginTime = beginTime
                ,CostTime = costTime
                ,AvgSpeed = avgSpeed
                ,PictureCount = pictureCount
                ,PictureSize = pictureSize
            };
        }

        public WelreZaLog NewWelreZaLog(int comicId, long beginTime, long costTime, int episodeCount ,int avgSpeed, int pictureCount, int pictureSize)
        {
            return new WelreZaLog(){
                UserID = this._userId
                ,Origin = this._orign
                ,Version = this._version
                ,ComicID = comicId
                ,BeginTime = beginTime
                ,CostTime = costTime
                ,EpisodeCount = episodeCount
                ,AvgSpeed = avgSpeed
                ,PictureCount = pictureCount
                ,PictureSize = pictureSize
            };
        }

        /// <summary>
        /// Exception in this file means the logger's Thrift struct, so the framework type has to be
        /// written out as System.Exception. e must not be null, because GetType is called on it
        /// right away.
        /// </summary>
        public ErrorLog NewErrorLog(int componentID ,System.Exception e)
        {
            // ExceptClassName records only the outermost exception type, even when inner
            // exceptions are listed.
            String className =e.GetType().ToString();
            // The capacity of 3 matches the cap that the loop below enforces.
            List<Exception> errors = new List<Exception>(3);
            errors.Add(new Exception(){ClassName = e.GetType().ToString() , Message = e.Message, StackTrace = e.StackTrace , Source = e.Source });

            // The loop walks the inner chain and stops when the chain ends or three entries exist.
            // For example, an outer exception with four nested inners gives the outer entry plus
            // the first two inners, and the deeper two are dropped.
            var inner = e;
            while (inner.InnerException != null && errors.Count < 3)
            {
                inner = inner.InnerException;
                errors.Add(new Exception(){ClassName = inner.GetType().ToString() , Message = inner.Message, StackTrace = inner.StackTrace , Source = inner.Source });
            }

            // OSID is always WINPC here, and componentID is passed through unchanged.
            return new ErrorLog()
            {
                UserID = this._userId,
                OSID = OSCategory.WINPC,
                ComponentID = componentID,
                ExceptClassName = className,
                ClientVersion = this._version,
                OSVersion = EnvironmentHelper.OSVersion(),
                DotNetVersion = EnvironmentHelper.DotNetVersion(),
                ExceptionList =  errors
            };
        }
    }
}
