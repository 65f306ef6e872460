/*
 * Extends NotaComissaoFIBaseModel with TipoTransacao, GeraVendaAOrdem, NroRequisicaoServ,
 * TipoContraNota and Marca.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo.Transacoes.Saidas
{
    public class MarcaExitRequestModel : NotaComissaoFIBaseModel
    {
        [Required]
        [MaxLength(3)]
        [Column("TIPO_TRANSACAO")]
        public string TipoTransacao { get; set; }
        /// <summary>
        /// Required on a bool, int or char never fails, since these always hold a value. Only
        /// TipoTransacao and Marca are rejected when null or empty.
        /// </summary>
        [Required]
        public bool GeraVendaAOrdem { get; set; }
        [Required]
        [Column("NRO_REQUISICAO_SERV")]
        public int NroRequisicaoServ { get; set; }
        [Required]
        [Column("TIPO_CONTRA_NOTA")]
        public char TipoContraNota { get; set; }
        [Required]
        public string Marca { get; set; }
    }
}
