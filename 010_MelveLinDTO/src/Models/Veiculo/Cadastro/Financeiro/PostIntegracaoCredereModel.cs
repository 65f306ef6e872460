using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo.Cadastro.Financeiro
{
    /// <summary>
    /// UsuarioCredere accepts 0, which is also the bound value when the field is absent.
    /// ValidadeToken is an absolute DateTime here, while the authentication response carries an
    /// int.
    /// </summary>
    public class PostIntegracaoCredereModel
    {
        /// <summary>
        /// Campo de preenchimento obrigatório
        /// </summary>
        [Required]
        [Range(0, 99999999, ErrorMessage = "O campo aceita apenas valores entre 0 e 99999999.")]
        public int UsuarioCredere { get; set; }

        /// <summary>
        /// Campo de preenchimento obrigatório
        /// </summary>
        [Required]
        public string Token { get; set; }

        /// <summary>
        /// Campo opcional
        /// </summary>
        public string RefreshToken { get; set; }

        /// <summary>
        /// Campo de preenchimento obrigatório
        /// </summary>
        [Required]
        public DateTime ValidadeToken { get; set; }
    }
}
