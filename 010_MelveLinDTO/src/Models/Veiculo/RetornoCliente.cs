/*
 * An optional code of up to two characters and an optional integer; MaxLength lets null pass.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class RetornoCliente
    {
        [MaxLength(2)]
        public string? UfEntrega { get; set; }
        public int? Categoria { get; set; }
    }
}
