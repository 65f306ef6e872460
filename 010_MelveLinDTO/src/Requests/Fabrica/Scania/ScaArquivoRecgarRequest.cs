/*
 * Carries the filters for a file of warranty transaction types: company, dealer, an optional date
 * range, the type list and an FTP flag. Only Empresa and Revenda are checked, by range (Empresa 0
 * to 999999, Revenda 0 to 99), so a Revenda of 100 fails with the two-digit message.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    /// <summary>
    /// Both dates and the type list may be null and the request still validates.
    /// </summary>
    public class ScaArquivoRecgarRequest
    {
        /// <summary>
        /// Empresa.
        /// </summary>
        [Required(ErrorMessage = "O campo Empresa é obrigatório.")]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        /// <summary>
        /// Revenda.
        /// </summary>
        [Required(ErrorMessage = "O campo Revenda é obrigatório.")]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        /// <summary>
        /// DtaInicial.
        /// </summary>
        public DateTime? DtaInicial { get; set; }

        /// <summary>
        /// DtaFinal.
        /// </summary>
        public DateTime? DtaFinal { get; set; }

        /// <summary>
        /// TipoTransacaoGarantia.
        /// </summary>
        [Column("TIPO_TRANSACAO")]
        public string[]? TipoTransacaoGarantia { get; set; }

        /// <summary>
        /// Ftp.
        /// </summary>
        public bool Ftp { get; set; }
    }
}
