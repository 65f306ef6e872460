/*
 * Plain data holder with three string values and no logic or validation.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class GrupoEconomicoRevendaModel
    {
        public string RevendaAtualGrupoEconomico { get; set; }
        public string MatrizGrupoEconomico { get; set; }
        public string FiliaisGrupoEconomico { get; set; }
    }
}
