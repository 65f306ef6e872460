/*
 * Two plain shapes for an optional on a model: VeiOpcionalModelo with nullable prices and usage
 * codes, and VeiOpcionalModeloModel with three fields. Neither carries validation or column
 * attributes.
 */
using Swashbuckle.AspNetCore.Filters;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiOpcionalModelo
    {
        public int Empresa { get; set; }
        public string Modelo { get; set; }
        public int Opcional { get; set; }
        public decimal? ValOpcional { get; set; }
        public string OpcionalPub { get; set; }
        public decimal? ValWeb { get; set; }
        public decimal? PrecoIndexado { get; set; }
        public int? OpcionalUsado { get; set; }
        public int? OpcionalNovo { get; set; }
        public int? OpcionalFvaVw { get; set; }
    }

    public class VeiOpcionalModeloModel
    {
        public int Opcional { get; set; }
        /// <summary>
        /// The names keep their underscores, so binding by name needs these exact spellings.
        /// </summary>
        public string Opcional_pub { get; set; }
        public string Des_opcional { get; set; }
    }
}
