/*
 * Carries company, dealer, an optional date range, four code lists (TipoTransacao, VendaBalcao,
 * VendaOficina and Televenda) and an FTP flag as filters for a generated file.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    /// <summary>
    /// Each list has its own Column name: TIPO_TRANSACAO, VENDA_BALCAO, VENDA_OFICINA and
    /// TELEVENDA. No list or date is required, so each may be null. An omitted Ftp binds as false,
    /// and Required accepts that value.
    /// </summary>
    public class ScaArquivoUrgscnRequest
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
        /// TipoTransacao.
        /// </summary>
        [Column("TIPO_TRANSACAO")]
        public string[]? TipoTransacao { get; set; }

        /// <summary>
        /// VendaBalcao.
        /// </summary>
        [Column("VENDA_BALCAO")]
        public string[]? VendaBalcao { get; set; }

        /// <summary>
        /// VendaOficina.
        /// </summary>
        [Column("VENDA_OFICINA")]
        public string[]? VendaOficina { get; set; }

        /// <summary>
        /// Televenda.
        /// </summary>
        [Column("TELEVENDA")]
        public string[]? Televenda { get; set; }

        /// <summary>
        /// Ftp.
        /// </summary>
        [Required(ErrorMessage = "O campo Ftp é obrigatório.")]
        public bool Ftp { get; set; }
    }
}
