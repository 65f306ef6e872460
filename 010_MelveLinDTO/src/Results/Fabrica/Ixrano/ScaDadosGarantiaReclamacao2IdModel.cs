/*
 * Ids of a warranty claim detail: defect group, failure, and the claim's long id.
 */
namespace MelveLin.DTO.Results.Fabrica.Ixrano
{
    public class ScaDadosGarantiaReclamacao2IdModel
    {
        public int IdGrupoDefeito { get; set; }
        public int IdFalha { get; set; }
        public long IdGarantiaReclama2 { get; set; }
    }
}
