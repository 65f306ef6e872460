/*
 * Returns the integer code of a registered client.
 */
namespace MelveLin.DTO.Models.Geral.Compartilhado
{
    public class ResultadoCadastroCliente
    {
        public int Cliente { get; set; }
    }
}
