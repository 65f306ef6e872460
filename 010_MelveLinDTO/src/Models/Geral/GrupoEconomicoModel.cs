/*
 * Plain data holder pairing the GrpEcoMatriz and GrpEcoFiliais strings, with no validation.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class GrupoEconomicoModel
    {
        public string GrpEcoMatriz { get; set; }
        public string GrpEcoFiliais { get; set; }
    }
}
