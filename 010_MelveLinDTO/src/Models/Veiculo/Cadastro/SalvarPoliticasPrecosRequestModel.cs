using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo.Cadastro
{
    /// <summary>
    /// Request model para salvamento de políticas de preços
    /// </summary>
    public class SalvarPoliticasPrecosRequestModel
    {
        /// <summary>
        /// Código da empresa
        /// </summary>
        [Required]
        public int Empresa { get; set; }

        /// <summary>
        /// Código da revenda
        /// </summary>
        [Required]
        public int Revenda { get; set; }

        /// <summary>
        /// Lista de políticas de preços (JSON)
        /// </summary>
        [Required]
        public string PoliticasPrecos { get; set; }

        /// <summary>
        /// Código do modelo
        /// </summary>
        [Required]
        public string Modelo { get; set; }
    }
}
