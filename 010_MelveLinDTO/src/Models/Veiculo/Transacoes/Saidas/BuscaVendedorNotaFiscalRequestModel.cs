/*
 * Request to find the sellers of one invoice, given by number, series, transaction type and
 * counter. Of these, only Contador is Required. MaxLength(3) lets a null TipoTransacao pass.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo.Transacoes.Saidas
{
    public class BuscaVendedorNotaFiscalRequestModel : NotaComissaoFIBaseModel
    {
        [Column("NUMERO_NOTA_FISCAL")]
        public long NumeroNotaVenda { get; set; }

        [Column("SERIE_NOTA_FISCAL")]
        public string SerieNotaVenda { get; set; }

        [MaxLength(3)]
        [Column("TIPO_TRANSACAO")]
        public string TipoTransacao { get; set; }

        [Required]
        [Column("CONTADOR")]
        public int Contador { get; set; }
    }
}
