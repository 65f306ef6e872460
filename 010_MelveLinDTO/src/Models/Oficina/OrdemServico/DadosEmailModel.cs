/*
 * Groups the values for an e-mail about a requisition: Empresa, Revenda, NroRequisicao, an
 * optional NroOs, the Servico text, an optional ObsAprovador, and the origin and destination
 * users.
 */
namespace MelveLin.DTO.Models.Oficina.OrdemServico
{
    public class DadosEmailModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroRequisicao { get; set; }
        public int? NroOs { get; set; }
        public string Servico { get; set; }
        public string? ObsAprovador { get; set; }

        public int UsuarioOrigem { get; set; }
        public int UsuarioDestino { get; set; }
    }
}
