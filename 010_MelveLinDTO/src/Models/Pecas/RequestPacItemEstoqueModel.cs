/*
 * Search request for stock items. Empresa is required, and Procurar, when given, must be exactly
 * one of I, M or F, which its message reads as start, middle or end.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class RequestPacItemEstoqueModel
    {
        [Required]
        public int Empresa { get; set; }
        public string? CodPeca { get; set; }
        public string? DescPeca { get; set; }
        [RegularExpression("[IMF]", ErrorMessage = "I --> INICIO  M --> MEIO  F --> FIM")]
        public string? Procurar { get; set; }
        public string? SelecionadosGrupoPeca { get; set; }
        public string? SelecionadosEmpresaRevenda { get; set; }
        public bool? PesquisaItemPeloInput { get; set; }
    }
}
