/*
 * Sets CodItemTransferencia for an item. Empresa and revenda come combined in the single
 * EmpresaRevenda string, and only the code is length-checked (20 characters).
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecItemRevendaCodItemTransRequest
    {
        public string EmpresaRevenda { get; set; }

        public int ItemEstoque { get; set; }

        [MaxLength(20)]
        public string CodItemTransferencia { get; set; }
    }
}
