/*
 * Request for one invoice's details, identified by number, series, transaction type and counter,
 * plus a service requisition number.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Veiculo.Transacoes.Saidas
{
    public class DetalheNotasFiscaisComissaoFIRequestModel : NotaComissaoFIBaseModel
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

        [Column("NRO_REQUISICAO_SERV")]
        public int NroRequisicaoServ { get; set; }

        /// <summary>
        /// JsonIgnore makes System.Text.Json skip this property in both directions. A JSON client
        /// therefore cannot set it, and it stays null unless code assigns it.
        /// </summary>
        [Column("TIPO_REMESSA")]
        [JsonIgnore]
        public string TipoRemessa { get; set; }
    }
}
