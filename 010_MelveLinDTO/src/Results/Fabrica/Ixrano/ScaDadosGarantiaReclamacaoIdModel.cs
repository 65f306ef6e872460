/*
 * Ids of a warranty claim: campaign type, warranty nature and long claim id, plus a nullable
 * Dealerfras character.
 */
namespace MelveLin.DTO.Results.Fabrica.Ixrano
{
    public class ScaDadosGarantiaReclamacaoIdModel
    {
        public char? Dealerfras { get; set; }
        public int IdTipoCampanha { get; set; }
        public int IdNaturezaGarantia { get; set; }
        public long IdGarantiaReclama { get; set; }
    }
}
