using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Veiculo is limited to 20 characters. Required on the char Localizacao never fails, because a
    /// value type always has a value.
    /// </summary>
    public class OfiOrdemServicoAtendimentoAux
    {
        /// <summary>
        /// Veículo da ordem de serviço
        /// </summary>
        /// <example>TESTE2</example>
        [Required]
        [MaxLength(20)]
        public string Veiculo { get; set; }
        /// <summary>
        /// Localização da ordem de serviço
        /// </summary>
        /// <example>I</example>
        [Required]
        public char Localizacao { get; set; }
    }
}
