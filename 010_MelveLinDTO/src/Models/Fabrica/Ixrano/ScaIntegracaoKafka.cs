using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Ixrano
{
    /// <summary>
    /// Uses only the base key plus the organization id, the column read for the Kafka integration.
    /// </summary>
    public class ScaIntegracaoKafka : ScaParametroBaseModel
    {
        [Column("ORGANIZACAO_ID_DD")]
        public string OrganizacaoIdDd { get; set; }
    }
}
