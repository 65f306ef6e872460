using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Contabilidade.AtivoFixo
{
    /// <summary>
    /// Required is met by false as well, since a bool always has a value.
    /// </summary>
    public class RequestSelRegistroBemAfxModel : BaseIntegracaoModel
    {
        /// <summary>
        /// Verifica se algum parametro na tela é de transferencia de bens
        /// </summary>
        [Required]
        public bool BemTransferencia { get; set; }
    }
}
