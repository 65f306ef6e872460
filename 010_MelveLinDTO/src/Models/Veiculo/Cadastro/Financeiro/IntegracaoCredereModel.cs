/*
 * Extends the posted Credere token data (user, token, optional refresh token and expiry) with a
 * required Id whose range check rejects zero.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo.Cadastro.Financeiro
{
    public class IntegracaoCredereModel : PostIntegracaoCredereModel
    {
        /// <summary>
        /// Campo de preenchimento obrigatório
        /// </summary>
        [Required]
        [Range(1, 999999, ErrorMessage = "O campo aceita apenas valores entre 1 e 999999.")]
        public int Id { get; set; }
    }
}
