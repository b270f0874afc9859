using System.Collections.Generic;
using Xunit;

namespace PdfiumLite.Tests
{
    public class LoadOnAccessItemCollectionTests
    {
        [Fact]
        public void LoadsASlotOnItsFirstReadOnly()
        {
            var loads = new List<int>();
            var items = new LoadOnAccessItemCollection<string>(index => { loads.Add(index); return "item" + index; });
            items.SetCount(3);
            Assert.Equal("item2", items[2]);
            Assert.Equal("item2", items[2]);
            Assert.Equal(new[] { 2 }, loads);
            Assert.Equal(new[] { "item2" }, items.GetLoadedItems());
        }
    }
}
