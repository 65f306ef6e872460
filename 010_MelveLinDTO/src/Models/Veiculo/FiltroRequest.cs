using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Filter for invoice document lookups over a date window, optionally narrowed by brand, note
    /// type and new/used.
    /// </summary>
    public class FiltroRequest
    {
        /// <summary>
        /// Data Inicial
        /// </summary>
        [Required]
        public string DataEntrada { get; set; }
        
        /// <summary>
        /// Data Final
        /// </summary>
        [Required]
        public string DataSaida { get; set; }

        /// <summary>
        /// Empresa
        /// </summary>
        public int Empresa { get; set; }

        /// <summary>
        /// Codigo da Filial da empresa
        /// </summary>
        public int Revenda { get; set; }

        /// <summary>
        /// Marca
        /// </summary>
        public string Marca { get; set; }
        
        /// <summary>
        /// Serve para indicar o tipo de nota que o processo vai buscar. Sendo entrada ou saida
        /// </summary>
        [MaxLength(1, ErrorMessage = "O campo deve ter apenas 1 caractere.")]
        [RegularExpression(@"S|E", ErrorMessage = "O campo deve ser 'S' - Saída ou 'E' - Entrada.")]
        public string TipoNota { get; set; }

        /// <summary>
        /// Serve para filtrar o tipo de veiculo, novo ou usado.
        /// </summary>
        [MaxLength(1, ErrorMessage = "O campo deve ter apenas 1 caractere.")]
        [RegularExpression(@"N|U", ErrorMessage = "O campo deve ser 'N' - Novo ou 'U' - Usado.")]
        public string TipoVeiculo { get; set; }
    }
}
