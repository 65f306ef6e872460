/*
 * Request holding keys, user, contact and NroSolicitacao, with the current Descricao and a
 * NovaDescricao.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class TrocaDescricaoSolicitacaoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public long Contato { get; set; }
        public int NroSolicitacao { get; set; }
        public string Descricao { get; set; }
        public string NovaDescricao { get; set; }
    }
}
