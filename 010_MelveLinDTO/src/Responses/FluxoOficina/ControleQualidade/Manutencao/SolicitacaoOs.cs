/*
 * One service order request as read for rework control: number, description, approval flag and
 * text, new-defect flag and text, and rework reason; both flags are nullable single characters.
 */
namespace MelveLin.DTO.Responses.FluxoOficina.ControleQualidade.Manutencao
{
    public class SolicitacaoOs
    {
        public char? SolicitacaoAprovada { get; set; }
        public string DesNovoDefeito { get; set; }
        public string DesSolicitacao { get; set; }
        public string DescricaoSolicitacaoAprovada { get; set; }
        public string MotivoRetrabalho { get; set; }
        public char? NovoDefeito { get; set; }
        public int NumeroSolicitacao { get; set; }
    }
}
