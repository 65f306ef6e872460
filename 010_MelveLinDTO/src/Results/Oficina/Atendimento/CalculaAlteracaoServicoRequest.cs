/*
 * Bundles an existing service line with new time and value inputs and the OS service type.
 */
using System.ComponentModel.DataAnnotations;
namespace MelveLin.DTO.Results.Oficina.Atendimento
{
    public class CalculaAlteracaoServicoRequest
    {
        public ManutencaoAtendimentoServicosItem Servico { get; set; }
        public CalculaValoresServicoRequest NovosValores { get; set; }
        /// <summary>
        /// The pattern takes one of the letters B, O, E, I, F, G or R, and an unset char ('\0')
        /// fails it.
        /// </summary>
        [RegularExpression("[BOEIFGR]", ErrorMessage = "Escolha o tipo de serviço")]
        public char TipoServicoOS { get; set; }
    }
}
