using System;
using WelreZa.Versioning;
using Xunit;

namespace WelreZa.Tests.Core
{
    [ClassVersion("1.0.0.0", typeof(NoteConvertor))]
    public class Note
    {
        public string Title { get; set; }
        public string Text { get; set; }
    }

    public class NoteConvertor : SerializeVersionConvertorBase
    {
        protected override void BuildFunctionList(SerializeFunctionList funcList)
        {
            // o is indexed by property name. The function fills Text from Title and returns the
            // changed object, so "t" becomes "from t".
            funcList.Add("1.0.0.0", "2.0.0.0", o => { o["Text"] = "from " + o["Title"]; return o; });
        }
    }

    public class VersioningTests
    {
        [Fact]
        public void ReadsBackAndConvertsOlderVersions()
        {
            var serializer = new Serializer();
            byte[] data = serializer.Encode(new Note { Title = "t" }, "note");

            Note same = serializer.Decode<Note>(data, "note", new Version("1.0.0.0"));
            Assert.Equal("t", same.Title);
            Assert.Null(same.Text);

            Note converted = serializer.Decode<Note>(data, "note", new Version("2.0.0.0"));
            Assert.Equal("t", converted.Title);
            Assert.Equal("from t", converted.Text);
        }
    }
}
