/*
 * Groups six numeric identifiers. Contato and NroOrcamento are long, and Empresa, Revenda,
 * NroLancamento and NroSolicitacao are int.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiOrcamentoMaistribBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public long NroOrcamento { get; set; }
        public int NroLancamento { get; set; }
        public int NroSolicitacao { get; set; }
    }
}
