namespace MelveLin.DTO.Results.Mobile
{
    /// <summary>
    /// Image file with its name and service type.
    /// </summary>
    public class MobFotoCapaArquivoResult
    {
        /// <summary>
        /// Nome do arquivo de imagem
        /// </summary>
        public string NomeArquivo { get; set; }

        /// <summary>
        /// Array de bytes da imagem
        /// </summary>
        public byte[] Arquivo { get; set; }

        /// <summary>
        /// Tipo de serviço que a imagem é referente
        /// </summary>
        public string Tipo { get; set; }
    }
}
