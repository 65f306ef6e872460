namespace MelveLin.DTO.Models.Geral
{
    /// <summary>
    /// Folder whose existence and access the server checks (Geral/File/TestaDiretorio).
    /// </summary>
    public class TestaDiretorioRequest
    {
        public string Diretorio { get; set; }
    }
}
