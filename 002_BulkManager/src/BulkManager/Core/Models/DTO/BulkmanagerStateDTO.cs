using Umbraco.Core.Persistence;
using Umbraco.Core.Persistence.DatabaseAnnotations;

namespace BulkManager.Core.Models.DTO
{
    [TableName("BulkmanagerState")]
    [PrimaryKey("Id")]
    [ExplicitColumns]
    public class BulkmanagerStateDTO
    {
        [Column("Id")]
        [PrimaryKeyColumn]
        public int NotFoundId { get; set; }

        [Column("StateId")]
        public System.Guid StateId { get; set; }

        [Column("Name")]
        [Length(150)]
        public string Name { get; set; }

        [Column("ProviderId")]
        public string ProviderId { get; set; }

        [Column("BindOnLoad")]
        public bool BindOnLoad { get; set; }

        [Column("UserId")]
        public int UserId { get; set; }

        [Column("state")]
        [SpecialDbType(SpecialDbTypes.NTEXT)]
        public int State { get; set; }
    }
}
