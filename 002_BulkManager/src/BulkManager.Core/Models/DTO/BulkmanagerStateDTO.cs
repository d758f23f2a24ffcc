/*
 * Maps a row of the BulkManagerState table: a saved state keyed by a Guid the caller supplies,
 * since the key isn't auto-incremented, plus its name, provider, owning user and State text.
 */
using Umbraco.Core.Persistence;
using Umbraco.Core.Persistence.DatabaseAnnotations;

namespace BulkManager.Core.Models.DTO
{
    [TableName("BulkManagerState")]
    [PrimaryKey("Id")]
    [ExplicitColumns]
    public class BulkmanagerStateDTO
    {
        [Column("Id")]
        [PrimaryKeyColumn(AutoIncrement = false)]
        public System.Guid Id { get; set; }

        [Column("Name")]
        [Length(150)]
        public string Name { get; set; }

        [Column("ProviderId")]
        public string ProviderId { get; set; }

        /// <summary>
        /// The BindOnLoad property is stored in the BindDataOnLoad column.
        /// </summary>
        [Column("BindDataOnLoad")]
        public bool BindOnLoad { get; set; }

        [Column("UserId")]
        public int UserId { get; set; }

        [Column("State")]
        [SpecialDbType(SpecialDbTypes.NTEXT)]
        public string State { get; set; }
    }
}
