/*
 * Carries SFTP connection settings plus a file's directories and name as plain properties with no
 * validation attributes, so any value binds.
 */
namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaArquivoSftpRequest
    {
        public string Host { get; set; }
        public int Porta { get; set; }
        public string Usuario { get; set; }
        public string Senha { get; set; }
        public string DiretorioNoSftp { get; set; }
        public string DiretorioArquivo { get; set; }
        public string NomeArquivo { get; set; }
    }
}
