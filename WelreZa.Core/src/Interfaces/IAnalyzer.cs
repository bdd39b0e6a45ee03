/*
 * Declares the parsing roles a site supplies, each taking a downloaded Page: listing pages by
 * alphabet or by category with their next pages, filling a comic, listing episodes, and listing or
 * filling images. IAnalyzer joins the four roles, and ISiteCreator yields a Site.
 */
using System.Collections.Generic;
using WelreZa.Core.Model;

namespace WelreZa.Core.Interfaces
{
    public interface IAnalyzer : IComicListAnalyzer, IComicAnalyzer, IEpisodeAnalyzer, IImageAnalyzer
    {
    }

    public interface IComicListAnalyzer
    {
        List<Page> GetAlphaBetPages(Page page);
        Page GetAlphaBetNextPage(Page page);
        List<Comic> GetComics(Page page);
        /// <summary>
        /// Keyed by Model.Tag, which compares by name and type, so two equal tags map to one page.
        /// </summary>
        Dictionary<Tag, Page> GetCategoryPages(Page page);
        Page GetCategoryNextPage(Page page);
        List<Comic> GetComicsFromCategoryPage(Page page);
    }

    public interface IComicAnalyzer
    {
        Comic FillComic(Page page, Comic comic);
    }

    public interface IEpisodeAnalyzer
    {
        List<Episode> GetEpisodes(Page page, Comic comic);
    }

    public interface IImageAnalyzer
    {
        List<Image> GetImages(Page page, Episode episode);
        /// <summary>
        /// It returns nothing, so its result can only go into the given Image.
        /// </summary>
        void FillImage(Page page, Image image);
    }

    public interface ISiteCreator
    {
        Site Create();
    }
}
