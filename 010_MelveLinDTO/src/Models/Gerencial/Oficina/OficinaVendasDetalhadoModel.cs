/*
 * A row of the vendas detalhado report: an integer ordem and a categoria, value columns for
 * externo, interno, revisao, garantia and pecas, a total, a total cost and _Ordemlinha. Each is
 * tied by a Column attribute to its column.
 */
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Gerencial.Oficina
{
    public class OficinaVendasDetalhadoModel
    {
        [Column("ORDEM")]
        public int ordem { get; set; }

        [Column("CATEGORIA")]
        public string categoria { get; set; }

        [Column("VLR_EXTERNO")]
        public double vlrExterno { get; set; }

        [Column("VLR_INTERNO")]
        public double vlrInterno { get; set; }

        [Column("VLR_REVISAO")]
        public double vlrRevisao { get; set; }

        [Column("VLR_GARANTIA")]
        public double vlrGarantia { get; set; }

        [Column("VLR_PECAS")]
        public double vlrPecas { get; set; }

        [Column("VLR_TOTAL")]
        public double vlrTotal { get; set; }

        [Column("CUSTO_TOTAL")]
        public double custoTotal { get; set; }

        /// <summary>
        /// The column name keeps the leading underscore, just as the property does.
        /// </summary>
        [Column("_ORDEMLINHA")]
        public string _Ordemlinha { get; set; }
    }
}
