/*
 * Pairs a ListaVerificacao number with a text message.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiListaVerificacaoInsertReturn
    {
        public int ListaVerificacao { get; set; }
        public string Mensagem { get; set; }
    }
}
