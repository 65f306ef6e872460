/*
 * Report request shapes, a validated part-category input model with lowercase property names, a
 * value/description pair, and a category search filter scoped to a company.
 */
using System.ComponentModel.DataAnnotations;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Pecas
{
    public class FiltroRelatorioModel
    {
        /// <summary>
        /// Field names a data column, and Header and Width give its title and display width.
        /// </summary>
        public string Field { get; set; }
        public string Header { get; set; }
        public float Width { get; set; }
    }

    public class RelatorioModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        /// <summary>
        /// FiltroRelatorio lists the columns to show, and DadosRelatorio holds the item rows.
        /// </summary>
        public List<FiltroRelatorioModel> FiltroRelatorio { get; set; }
        public List<PecCadastroItemSimplificadoModel> DadosRelatorio { get; set; }
    }

    public class PecCategoriaItensModel
    {
        [Required]
        public int empresa { get; set; }

        /// <summary>
        /// Category numbers must be from 1 to 999, so 0 fails validation.
        /// </summary>
        [Required]
        [Range(1, 999)]
        public int categoria { get; set; }

        [Required]
        [StringLength(20, MinimumLength = 1)]
        public string desCategoria { get; set; }

        /// <summary>
        /// Must be exactly one character.
        /// </summary>
        [Required]
        [StringLength(1, MinimumLength = 1)]
        public string identificacao { get; set; }

        /// <summary>
        /// Range checks skip null, so an absent margin passes; a given margin must be from 0 to
        /// 999.99.
        /// </summary>
        [Range(0, 999.99)]
        public double? pctMargemLucro { get; set; }

        [Range(0, 999)]
        public int? categoriaContabil { get; set; }

        /// <summary>
        /// Up to two characters, and an empty string is allowed.
        /// </summary>
        [StringLength(2, MinimumLength = 0)]
        public string tipoItem { get; set; }

        [StringLength(3, MinimumLength = 0)]
        public string grupoDesconto { get; set; }
    }

    public class PecCategoriaListaItens
    {
        public string Valor { get; set; }
        public string Descricao { get; set; }
    }

    public class CategoriaPecaSelRegistro : BuscaSelRegistro
    {
        public int Empresa { get; set; }
    }
}
