/*
 * Lists one salesperson for selection by code, name and linked user code.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Utils.Model;

namespace MelveLin.DTO.Results.Faturamento
{
    public class ObterVendedoresItemResult
    {
        public int Vendedor { get; set; }
        public string Nome { get; set; }
        public int Usuario { get; set; }
    }
}
