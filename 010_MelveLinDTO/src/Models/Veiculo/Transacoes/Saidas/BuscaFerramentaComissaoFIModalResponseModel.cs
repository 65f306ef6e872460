/*
 * Tool row with a code, a description and three long quantities, each bound by its Column name. No
 * validation attributes are applied.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo.Transacoes.Saidas
{
    public class BuscaFerramentaComissaoFIModalResponseModel
    {

        [Column("FERRAMENTA")]
        public string Ferramenta { get; set; }

        [Column("DES_FERRAMENTA")]
        public string DesFerramenta { get; set; }

        [Column("QTD_REAL")]
        public long QtdReal { get; set; }

        [Column("QTD_ALOCADA")]
        public long QtdAlocada { get; set; }

        [Column("QTD")]
        public long Qtd { get; set; }
    }
}
