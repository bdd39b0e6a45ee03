using System;
using System.Collections.Generic;

namespace WelreZa.Updator.New
{
    using IxbeVo.Api.Thrift.Updator;

    /// <summary>
    /// An application update kept for the program's next start in temp\ixbevo.update.pack (BinaryFormatter):
    /// SafeUpdate.exe writes it, WelreZa.exe knows it by its Sign (SafeUpdator) and has SafeUpdate.exe install it.
    /// </summary>
    [Serializable]
    public class UpdatePack
    {
        public const string PackSign = "PRIVATIAUPDATEPACK";

        public string Sign { get; set; }

        /// <summary>
        /// The update service's answer: the version and where each file goes.
        /// </summary>
        public FileUpdateResult Result { get; set; }

        /// <summary>
        /// The downloaded files, in the order of Result.Items.
        /// </summary>
        public List<byte[]> Files { get; set; }
    }
}
