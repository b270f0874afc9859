/*
 * Tests the lazy collection: its factory runs for a slot on the first read only, and enumeration
 * and ICollection.CopyTo yield what the indexer yields.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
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
            // Only index 2 was loaded, and only once, despite the two reads.
            Assert.Equal(new[] { 2 }, loads);
            Assert.Equal(new[] { "item2" }, items.GetLoadedItems());
        }

        [Fact]
        public void CopiesItemsAsTheIndexerGivesThem()
        {
            var items = new LoadOnAccessItemCollection<string>(index => "item" + index);
            items.SetCount(2);
            Assert.Equal(new[] { "item0", "item1" }, items.ToList());
            // CopyTo at offset 1 leaves array[0] null.
            var array = new object[3];
            ((ICollection)items).CopyTo(array, 1);
            Assert.Equal(new object?[] { null, "item0", "item1" }, array);
        }
    }
}
