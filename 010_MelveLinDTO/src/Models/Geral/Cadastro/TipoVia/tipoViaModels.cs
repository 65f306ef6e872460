/*
 * Carries a street-type record: an optional codOPV string plus a type and a description, both
 * marked Required for data-annotation validation.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Geral.Cadastro.TipoVia
{
    public class tipoViaModels
    {
        public string codOPV { get; set; }
        [Required]
        public string tipoVia { get; set; }
        [Required]
        public string descricacoTipoVia { get; set; }
    }
}
