/*
 * Carries the filters for a file selected by date range, category list and type, plus company,
 * dealer and an FTP flag. Every filter is marked Required, so a null date, a null Categoria array,
 * or a null, empty or whitespace-only Tipo fails validation.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    /// <summary>
    /// Required only tests the Categoria array for null, so an empty array passes. The Column
    /// attributes give Categoria and Tipo the names CATEGORIA and TIPO for any mapper that reads
    /// them.
    /// </summary>
    public class ScaArquivoRecnvsRequest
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
        [Required(ErrorMessage = "O campo Data Inicial é obrigatório.")]
        public DateTime? DtaInicial { get; set; }

        /// <summary>
        /// DtaFinal.
        /// </summary>
        [Required(ErrorMessage = "O campo Data Final é obrigatório.")]
        public DateTime? DtaFinal { get; set; }

        /// <summary>
        /// Categoria.
        /// </summary>        
        [Column("CATEGORIA")]
        [Required(ErrorMessage = "O campo Categoria é obrigatório.")]
        public string[]? Categoria { get; set; }

        /// <summary>
        /// Tipo.
        /// </summary>        
        [Column("TIPO")]
        [Required(ErrorMessage = "O campo Tipo é obrigatório.")]
        public string? Tipo { get; set; }

        /// <summary>
        /// Ftp.
        /// </summary>
        [Required(ErrorMessage = "O campo Ftp é obrigatório.")]
        public bool Ftp { get; set; }
    }
}
