/*
 * Result holding two totals, parts alone and parts plus services, each a non-nullable decimal that
 * reads 0 when unset.
 */
using System.ComponentModel.DataAnnotations;
using Schema = System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class AtualizaTotalPecasResponseModel
    {
        #region Propriedades

        [Schema.Column("TOTAL_PECAS")]
        public decimal TotalPecas { get; set; }

        [Schema.Column("TOTAL_PECAS_SERVICOS")]
        public decimal TotalPecasServicos { get; set; }
        #endregion
    }
}
