/*
 * Request for third-party remittances tied to a service requisition number, scoped by the
 * inherited Empresa and Revenda.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo.Transacoes.Saidas
{
    public class ObterRemessaTerceiroRequestModel : NotaComissaoFIBaseModel
    {
        [Required]
        [Column("NRO_REQUISICAO_SERV")]
        public int NroRequisicaoServ { get; set; }
    }
}
