/*
 * Describes one site pack by name, file, comic count, update time, required version and URL, with
 * download and install taking completion callbacks.
 */
using System;
namespace WelreZa.Updator.New
{
    public interface ISitePackItem
    {
        string Name { get; }

        string FileName { get; }

        int ComicCount { get; }

        string UpdateTime { get; }

        string RequiredVersion { get; }

        string Url { get; }

        void Download(Action done);

        void Cancel();

        void Install(Action done);
    }
}
