namespace MelveLin.DTO.Results.Mobile
{
    /// <summary>
    /// Backup copy of an image, with its physical path.
    /// </summary>
    public class MobFotoCapaArquivoBackupResult
    {
        /// <summary>
        /// Caminho físico do arquivo
        /// </summary>
        public string CaminhoArquivo { get; set; }

        /// <summary>
        /// Array de bytes da imagem
        /// </summary>
        public byte[] Arquivo { get; set; }
    }
}
