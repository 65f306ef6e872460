/*
 * A truck configuration. The base class carries only the long key, so requests that need just the
 * key can use it, and the derived class adds a description of at most 50 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiCaminhoesConfiguracaoBaseModel
    {
        [Required]
        public long CaminhoesConfiguracao { get; set; }
    }

    public class OfiCaminhoesConfiguracaoModel : OfiCaminhoesConfiguracaoBaseModel
    {
        [Required]
        [MaxLength(50)]
        public string Descricao { get; set; }
    }
}
