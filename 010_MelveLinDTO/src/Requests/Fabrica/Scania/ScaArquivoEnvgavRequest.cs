using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    /// <summary>
    /// Same shape as the other Env requests, except that Menu and Contador are int? here. An
    /// omitted value arrives as null, not 0, so consumers must handle null. Empresa and Revenda are
    /// plain int, so [Required] cannot reject them, and an absent value becomes 0 within range.
    /// </summary>
    public class ScaArquivoEnvgavRequest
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
        /// Menu.
        /// </summary>
        /// <remarks>
        /// Default = 0.
        /// </remarks>
        public int? Menu { get; set; }

        /// <summary>
        /// Contador.
        /// </summary>
        /// <remarks>
        /// Default = 0.
        /// </remarks>
        public int? Contador { get; set; }

        /// <summary>
        /// Nome do arquivo.
        /// </summary>
        /// <remarks>
        /// Default = Nomenclatura SCANIA.
        /// </remarks>
        public string? NomeArquivo { get; set; }

        /// <summary>
        /// Arquivo.
        /// </summary>
        /// <remarks>
        /// Default = Conteúdo do arquivo .csv na lebra SCANIA.
        /// </remarks>
        public byte[]? Arquivo { get; set; }

        /// <summary>
        /// Conexão via FTP.
        /// </summary>
        /// <remarks>
        /// Default = false.
        /// </remarks>
        public bool Ftp { get; set; }
    }
}
