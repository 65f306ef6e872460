/*
 * Plain data holder pairing integer keys with the string codes TipoSolicitacao, TipoServico and
 * TipoServicoOs and numeric references; strings default to null and ints to 0 when unset.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class AlterarPecasOutrasSolicitacoes
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string TipoSolicitacao { get; set; }
        public string TipoServico { get; set; }
        public string TipoServicoOs { get; set; }
        public int NroSolicitacao { get; set; }
        public string Solicitacao { get; set; }
        public int PoliticaPrecoPeca { get; set; }
        public int NroOrcamento { get; set; }
    }
}
