using MelveLin.Utils;
using MelveLin.Utils.Enums;

namespace MelveLin.DTO.Results.Pecas
{
    /// <summary>
    /// Parts group for a brand. The group number is unique only together with Marca.
    /// </summary>
    public class GrupoPecasResult
    {
        /// <summary>
        /// Marca
        /// </summary>
        public string Marca { get; set; }

        /// <summary>
        /// Grupo
        /// </summary>
        public int Grupo { get; set; }

        /// <summary>
        /// Descrição do Grupo
        /// </summary>
        public string DesGrupo { get; set; }
        
    }
}
