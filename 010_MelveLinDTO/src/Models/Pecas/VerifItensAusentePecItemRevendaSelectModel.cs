/*
 * Pairs two item code strings. ItemEstoque is a string here, unlike the int used for it elsewhere.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class VerifItensAusentePecItemRevendaSelectModel
    {
        public string? ItemEstoque { get; set; }
        public string? ItemEstoquePub { get; set; }
    }
}
