/*
 * Saves maintenance of a work order's requests: the SolicitacaoOs list from the quality-control
 * namespace, the order's situation, and the contact, user and company keys.
 */
using MelveLin.DTO.Responses.FluxoOficina.ControleQualidade.Manutencao;

namespace MelveLin.DTO.Models.Oficina
{
    public class GravarManutencaoSolicitacaoRequest
    {
        public int CodigoEmpresa { get; set; }
        public int CodigoRevenda { get; set; }
        public EnumSituacaoOs SituacaoOS { get; set; }
        /// <summary>
        /// SolicitacoesOs has no initializer, so it is null until it is assigned.
        /// </summary>
        public List<SolicitacaoOs> SolicitacoesOs { get; set; }
        public long CodigoContato { get; set; }
        public int CodigoUsuario { get; set; }
        public int NumeroOrdemServico { get; set; }
        /// <summary>
        /// InspecaoFinalizada is a char flag that defaults to '\0' when unset.
        /// </summary>
        public char InspecaoFinalizada { get; set; }
    }
}
