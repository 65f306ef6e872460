using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Identifies who is asking and from which context, to resolve model permissions.
    /// </summary>
    public class ObtemPermissoesModeloRequestModel
    {
        /// <summary>
        /// Propriedade para envio do código da Empresa da solicitação
        /// Caso o formulário seja aberto a partir do Menu da Empresa, esta variável deve estar preenchida
        // Caso o formulário seja aberto a partir do Menu do Grupo, esta variável deve estar com o valor '0'. Nesse caso, o usuário poderá escolher a empresa que será cadastrada
        /// </summary>
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// Propriedade para envio do código da Revenda da solicitação
        // Caso o formulário seja aberto a partir do Menu da Empresa, esta variável deve estar preenchida
        // Caso o formulário seja aberto a partir do Menu do Grupo, esta variável deve estar com o valor '0'. Nesse caso, o usuário poderá escolher a revenda que será cadastrada
        /// </summary>
        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// Propriedade para envio do código do Usuario da solicitação
        /// </summary>
        [Required]
        [Column("USUARIO")]
        public int Usuario { get; set; }
    }
}
