/*
 * Seller row with a code, a name and a seller type, each bound by its Column name. TipoVendedor is
 * limited to three characters when validated.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo.Transacoes.Saidas
{
    public class BuscaVendedorNotaFiscalResponseModel
    {

        [Column("VENDEDOR")]
        public long Vendedor { get; set; }

        [Column("NOME")]
        public string Nome { get; set; }

        [MaxLength(3)]
        [Column("TIPO_VENDEDOR")]
        public string TipoVendedor { get; set; }

    }
}
