using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Key of the replenishment targets of one ABC/XYZ class of a dealer, as the maintenance
    /// screen sends it. Lower-case names like PecModeloReposicaoModel, whose key it carries.
    /// </summary>
    public class GetModelosReposicao
    {
        [Required]
        public int empresa { get; set; }

        public int revenda { get; set; }

        public char classABC { get; set; }

        public char classXYZ { get; set; }
    }
}
