/*
 * Gathers the data for validating the end of a CDT. The nullable NroOs, CodigoMecanico and
 * NroLancamento identify the entry, ParametroCdt and InformacaoMecanico carry settings and
 * mechanic data, and ObservacaoMecanico holds free text.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class RetornaValidacaoEncerrarCdt
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int? NroOs { get; set; }
        public int? CodigoMecanico { get; set; }
        public int? NroLancamento { get; set; }
        public OfiParametroCDTModel ParametroCdt { get; set; }
        public int Usuario { get; set; }
        public string Modelo { get; set; }
        public string DesMecanico { get; set; }
        public ObterMecanicoModel InformacaoMecanico { get; set; }
        public int NroLancamentoOs { get; set; }
        public DateTime? DataInicioCdt { get; set; }
        public string ObservacaoMecanico { get; set; }
    }
}
