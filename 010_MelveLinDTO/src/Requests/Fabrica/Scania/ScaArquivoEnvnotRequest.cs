using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    /// <summary>
    /// Request carrying one file to send to the factory. Empresa is limited to 0..999999 and
    /// Revenda to 0..99. Both are non-nullable int, so a missing value binds as 0 and passes
    /// validation, and [Required] alone never rejects it. NomeArquivo and Arquivo may be null.
    /// </summary>
    public class ScaArquivoEnvnotRequest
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
        public int Menu { get; set; }

        /// <summary>
        /// Contador.
        /// </summary>
        /// <remarks>
        /// Default = 0.
        /// </remarks>
        public int Contador { get; set; }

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
