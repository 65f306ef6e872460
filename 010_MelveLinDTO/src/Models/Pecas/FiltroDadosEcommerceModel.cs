/*
 * Request and response shapes for e-commerce item data. Both filters extend
 * PecItemEstoqueBaseModel with a required Revenda. The flag variant also needs a TipoCod character
 * and a Codigo, and it may carry a PecFlagItemEstoqueModel. PecItemEstoqueEcommerceResumidoModel
 * returns only nullable dates, each mapped to its column.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class FiltroDadosEcommerceModel : PecItemEstoqueBaseModel
    { 
        [Required]
        public int Revenda { get; set;  }
    }
}
namespace MelveLin.DTO.Models.Pecas
{
    public class FiltroDadosEcommerceFlagModel : PecItemEstoqueBaseModel
    {
        [Required]
        public int Revenda { get; set; }
        [Required]
        public char TipoCod { get; set; }
        [Required]
        public int Codigo { get; set; }

        /// <summary>
        /// Has no Required attribute, so validation passes when it is null.
        /// </summary>
        public PecFlagItemEstoqueModel FlagItemRevenda { get; set; }
    }
}
namespace MelveLin.DTO.Models.Pecas
{
    public class PecItemEstoqueEcommerceResumidoModel
    {
        [Column("DTA_ULT_ENTRADA")]
        public DateTime? DtaUltEntrada { get; set; }

        [Column("DTA_SAIDA")]
        public DateTime? DtaSaida { get; set; }

        [Column("DTA_ALTER_ECOMMERCE")]
        public DateTime? DtaAlterEcommerce { get; set; }

        [Column("DTA_ALTER_PRECO_ECOMMERCE")]
        public DateTime? DtaAlterPrecoEcommerce { get; set; }

        [Column("DTA_DO_CADASTRO")]
        public DateTime? DtaDoCadastro { get; set; }

        [Column("DTA_ESTOQUE_ALTERADO")]
        public DateTime? DtaEstoqueAlterado { get; set; }
    }
}
