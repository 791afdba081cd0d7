/*
 * Plain property-bag classes with no logic: a gaming table with two ids and a name, a balance per
 * table, and a tid/tname pair.
 */
using System.Collections.Concurrent;

namespace Evolution
{
    public class EvoTable
    {
        public string TableId { get; set; }
        public string VtId { get; set; }
        public string Name { get; set; }
    }

    public class EvoBalance
    {
        public string Id { get; set; }
        public string TableId { get; set; }
        public double Balance { get; set; }
    }

    public class TableEvo
    {
        public string tid { get; set; }
        public string tname { get; set; }
    }
}
