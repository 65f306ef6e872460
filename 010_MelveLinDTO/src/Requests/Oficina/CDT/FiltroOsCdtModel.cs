using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Oficina.CDT
{
    /// <summary>
    /// Filtro para OS do Centro De Diagnóstico (Filtros adicional BaseManutencaoCdtModel da OS por exemplo: NroOs, etc.)
    /// </summary>
    public class FiltroOsCdtModel : BaseManutencaoCdtModel
    {
        /// <summary>
        /// Required on a non-nullable int only rejects a missing value when binding treats absence
        /// as null; a missing NroOs otherwise arrives as 0.
        /// </summary>
        [Required]
        public int NroOs { get; set; }
    }
}
