/*
 * Pairs an integer id with a string value as a data holder.
 */
namespace BulkManager.UI.Model
{
    public class IdValue
    {
        public int Id { get; set; }
        public string Value { get; set; }
    }
}
