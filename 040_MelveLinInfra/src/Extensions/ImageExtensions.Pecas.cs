namespace MelveLin.Infra.Extensions
{
    /// <summary>
    /// ObterExtensaoArquivo in the form the parts callers write it (base64.ObterExtensaoArquivo()).
    /// </summary>
    public static class ImageExtensionsPecas
    {
        public static string ObterExtensaoArquivo(this string base64) => ImageExtensions.ObterExtensaoArquivo(base64);
    }
}
