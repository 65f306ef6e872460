/*
 * Carries a port number and whether its configuration was saved.
 */
namespace MelveLin.Utils
{
    public class SocketEmUsoModel
    {
        public int Porta { get; set; }
        public bool ConfiguracaoSalva { get; set; }
    }
}
