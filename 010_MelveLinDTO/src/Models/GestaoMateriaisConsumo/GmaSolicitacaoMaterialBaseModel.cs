/*
 * Holds the NRO_SOLICITACAO, MATERIAL and LANCAMENTO integer columns that together identify one
 * line. Each defaults to 0 when unset.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.GestaoMateriaisConsumo
{
    public class GmaSolicitacaoMaterialBaseModel
    {
        [Column("NRO_SOLICITACAO")]
        public int NroSolicitacao { get; set; }

        [Column("MATERIAL")]
        public int Material { get; set; }

        [Column("LANCAMENTO")]
        public int Lancamento { get; set; }
    }
}
