/*
 * Optional-item models share a required chassis of up to 17 characters, Empresa, and a model of up
 * to 20 characters. The delete model makes Opcional nullable so it can be omitted, while the full
 * model requires it and adds an optional value.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiFichaOpcionalBaseModel
    {
        [Required]
        [MaxLength(17)]
        public string Chassi { get; set; }

        [Required]
        public int Empresa { get; set; }

        [Required]
        [MaxLength(20)]
        public string Modelo { get; set; }
    }

    public class OfiFichaOpcionalExcluirModel : OfiFichaOpcionalBaseModel
    {
        public int? Opcional { get; set; }
    }

    public class OfiFichaOpcionalModel : OfiFichaOpcionalBaseModel
    {
        [Required]
        public int Opcional { get; set; }

        public decimal? ValOpcional { get; set; }
    }

    public class OfiFichaOpcionalDescricaoModel
    {
        public string? OpcionalPub { get; set; }

        public string? DesOpcional { get; set; }
    }

    /// <summary>
    /// Carries the selected optionals as a single string with no validation attributes, alongside
    /// the company, chassis and model.
    /// </summary>
    public class AlteraSituacaoFichaRequest
    {
        public int Empresa { get; set; }

        public string Chassi { get; set; }

        public string Modelo { get; set; }

        public string? OpcionaisSelecionados { get; set; }
    }
}
