/*
 * Service request row with keys, optional parts price policy, service type as a char and as a
 * string, optional quote number, situation and next service number.
 */
namespace MelveLin.DTO.Results.Oficina.OrdemServico
{
    public class SolicitacaoDataResult
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Contato { get; set; }
        public int NroSolicitacao { get; set; }
        public int? PoliticaPrecoPeca { get; set; }
        public char? TipoServicoOs { get; set; }
        public string TipoServico { get; set; }
        public int? NroOrcamento { get; set; }
        public int Situacao { get; set; }
        public int ProximoServico { get; set; }
    }
}
