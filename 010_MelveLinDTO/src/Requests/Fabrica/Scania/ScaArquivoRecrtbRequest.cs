using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    /// <summary>
    /// Request for a Recrtb file. Unlike the other requests, Empresa is capped at 99 rather than
    /// 999999. DtaInicial is not nullable, so when omitted it binds to DateTime.MinValue instead of
    /// failing validation.
    /// </summary>
    public class ScaArquivoRecrtbRequest
    {
        /// <summary>
        /// Empresa.
        /// </summary>
        [Required(ErrorMessage = "O campo Empresa é obrigatório. ")]
        [Range(minimum: 0, maximum: 99, ErrorMessage = "O campo {0} pode ter valores entre {1} e {2}. ")]
        public int Empresa { get; set; }

        /// <summary>
        /// Revenda.
        /// </summary>
        [Required(ErrorMessage = "O campo Revenda é obrigatório. ")]
        [Range(minimum: 0, maximum: 99, ErrorMessage = "O campo {0} pode ter valores entre {1} e {2}. ")]
        public int Revenda { get; set; }

        /// <summary>
        /// DtaInicial.
        /// </summary>
        public DateTime DtaInicial { get; set; }

        /// <summary>
        /// Grupo.
        /// </summary>
        public string? Grupo { get; set; }

        /// <summary>
        /// Sub Grupo.
        /// </summary>
        public string? SubGrupo { get; set; }

        /// <summary>
        /// Ftp.
        /// </summary>
        /// <remarks>
        /// Default: false.
        /// </remarks>
        public bool Ftp { get; set; }
    }
}
