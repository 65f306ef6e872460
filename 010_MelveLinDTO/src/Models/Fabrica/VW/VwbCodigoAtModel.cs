/*
 * Request and response shapes for the CodigoAT item operations: a key of Empresa and ItemEstoque,
 * a request extending it with Revenda, GrupoItem and MarcaItem, and a lookup by BasicoPeca
 * returning a number and description.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class IncluirExcluirCodigoATVWBaseModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Column("ITEM_ESTOQUE")]
        public int ItemEstoque { get; set; }
    }

    public class IncluirExcluirCodigoATVWRequestModel : IncluirExcluirCodigoATVWBaseModel
    {
        [Required]
        public int Revenda { get; set; }

        [Required]
        public int GrupoItem { get; set; }

        [Required]
        public string MarcaItem { get; set; }

        /// <summary>
        /// The only optional field of the request; its string format is not checked here.
        /// </summary>
        public string? ListaCodigoATVW { get; set; }
    }

    public class GetVWbCodigoATRelItemRequestModel
    {
        [Required]
        public string BasicoPeca { get; set; }
    }

    public class GetVWbCodigoATRelItemResponseModel
    {
        public string NumeroBasico { get; set; }
        public string Descricao { get; set; }
    }
}
