/*
 * Reports an image as filled when its ImageUrl is not null.
 */
using WelreZa.Core.Model;

namespace WelreZa.Core.Extension {
    public static class ImageDeduceExtension {
        public static bool IsFilled(this Image image) {
            return image.ImageUrl != null;
        }
    }
}
