/*
 * Extends the base attendance identifier with the contact, client, service order type, request and
 * entry numbers, and the transfer item data that a simplified transfer carries.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Results.Oficina.Atendimento;

namespace MelveLin.DTO.Models.Pecas
{
    public class IdentificadorTransferenciaSimplificada : IdentificadorBaseAtendimentoModel
    {
        public long Contato { get; set; }
        public int Cliente { get; set; }
        public string TipoServicoOS { get; set; }
        public int NroSolicitacao { get; set; }
        public int NroLancamento { get; set; }
        public DadosTransferenciaSimplificadaModel ItemTransferencia { get; set; }
    }
}
