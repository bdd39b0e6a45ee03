/*
 * Exceptions that carry the Image or Episode that failed to load. Each passes an empty base
 * message and overrides Message, building the text on demand from the comic's show name and the
 * image path or episode name.
 */
namespace WelreZa.Core.Extension
{
    public sealed class LoadImageException : System.Exception
    {
        private readonly Model.Image _image;

        public Model.Image Image
        {
            get { return _image; }
        }

        public override string Message
        {
            get
            {
                // Falls back to a generic message when the image, its episode or its comic is
                // null.
                if (Image == null || Image.Episode == null || Image.Episode.Comic == null) return "读取漫画出错！";
                return string.Format("读取漫画《{0}》的图片，{1}时发生错误！", Image.Episode.Comic.GetShowName(), Image.GetPath());
            }
        }

        public LoadImageException(Model.Image image, System.Exception innerException) : base(string.Empty, innerException)
        {
            _image = image;
        }
    }

    public sealed class LoadEpisodeException : System.Exception
    {
        private readonly Model.Episode _episode;
        public Model.Episode Episode
        {
            get { return _episode; }
        }

        public override string Message
        {
            get
            {
                // Reads Episode.Comic directly when the message is requested.
                return string.Format("读取漫画《{0}》的章节：{1}时发生错误！", Episode.Comic.GetShowName(), Episode.Name);
            }
        }

        public LoadEpisodeException(Model.Episode e, System.Exception innerException)
            : base(string.Empty, innerException)
        {
            _episode = e;
        }

    }
}
