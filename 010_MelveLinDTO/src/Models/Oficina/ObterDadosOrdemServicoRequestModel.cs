using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Obter os dados ordem de serviço
    /// </summary>
    public class ObterDadosOrdemServicoRequestModel
    {
        /// <summary>
        /// Empresa
        /// </summary>
        [Required()]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// Revenda
        /// </summary>
        [Required()]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// Número da OS
        /// </summary>
        [Required()]
        [Column("NRO_OS")]
        public long NroOs { get; set; }

        /// <summary>
        /// Tipo garantia
        /// </summary>
        [Column("TIPO_GARANTIA")]
        public int? TipoGarantia { get; set; }
    }
}
