/*
 * Plain record that links a billing client code and a client code to a name.
 */
namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    public class ClienteFaturamentoAuxiliarModel
    {
        public int ClienteFaturamento { get; set; }
        public int Cliente { get; set; }
        public string Nome { get; set; }
    }
}
