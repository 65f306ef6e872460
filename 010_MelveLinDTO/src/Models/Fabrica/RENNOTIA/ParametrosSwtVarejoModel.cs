/*
 * Carries FTP settings for the SWT retail exchange: server, port, folder and user. It also carries
 * the dealer account sent with them.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class ParametrosSwtVarejoModel
    {
        public string ServidorFtp { get; set; }
        /// <summary>
        /// Porta is text rather than a number, so any parsing or range check is left to the code
        /// that opens the connection.
        /// </summary>
        public string Porta { get; set; }
        public string Pasta { get; set; }
        public string Usuario { get; set; }
        public string ContaConcessionariaSwt { get; set; }
    }
}
