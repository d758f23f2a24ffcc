/*
 * Holds a name and value pair that DBProviderFactory.CreateParameter builds and the providers turn
 * into command parameters. SqlceProvider sends a null Value as DBNull.
 */
namespace BulkManager.Core.DAL
{
    public class DbParameter
    {
        private string name;

        private object value;

        public DbParameter()
        {
        }

        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
            }
        }

        public object Value
        {
            get
            {
                return value;
            }

            set
            {
                this.value = value;
            }
        }
    }
}
