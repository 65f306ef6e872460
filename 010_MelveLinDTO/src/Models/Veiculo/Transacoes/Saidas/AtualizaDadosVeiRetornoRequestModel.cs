/*
 * Request naming one invoice by number, series, transaction type and counter, in addition to the
 * inherited Empresa and Revenda. Required rejects a null or empty SerieNotaFiscal or
 * TipoTransacao.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo.Transacoes.Saidas
{
    public class AtualizaDadosVeiRetornoRequestModel : NotaComissaoFIBaseModel
    {
        [Required]
        [Column("NUMERO_NOTA_FISCAL")]
        public long NumeroNotaFiscal { get; set; }

        [Required]
        [Column("SERIE_NOTA_FISCAL")]
        public string SerieNotaFiscal { get; set; }

        [Required]
        [Column("TIPO_TRANSACAO")]
        public string TipoTransacao { get; set; }

        [Required]
        [Column("CONTADOR")]
        public int Contador { get; set; }
    }
}
