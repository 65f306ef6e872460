/*
 * Remittance row identifying an invoice by number, series, transaction type and counter, plus its
 * TipoRemessa. Here TipoRemessa is an ordinary property, so it is serialized, unlike the
 * JsonIgnore'd one in the details request.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo.Transacoes.Saidas
{
    public class ObterRemessaTerceiroResponseModel
    {

        [Column("NUMERO_NOTA_FISCAL")]
        public long NumeroNotaFiscal { get; set; }

        [Column("SERIE_NOTA_FISCAL")]
        public string SerieNotaFiscal { get; set; }

        [MaxLength(3)]
        [Column("TIPO_TRANSACAO")]
        public string TipoTransacao { get; set; }

        [Column("CONTADOR")]
        public int Contador { get; set; }

        [Column("TIPO_REMESSA")]
        public string TipoRemessa { get; set; }
    }
}
