using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Order data returned for an OS. Only Contato is required, limited to ten digits. The emission
    /// date and the name may come back null.
    /// </summary>
    public class ObterDadosOrdemServicoResponseModel
    {
        /// <summary>
        /// Contato
        /// </summary>
        [Required()]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public long Contato { get; set; }

        /// <summary>
        /// Data de Emissão
        /// </summary>
        public DateTime? DtaEmissao { get; set; }

        /// <summary>
        /// Nome
        /// </summary>
        public string? Nome { get; set; }
    }
}
