/*
 * WMS address and port with order, key and client references; the three references are public
 * fields, not properties.
 */
namespace MelveLin.DTO.Models.Pecas.IntegracaoWMSModel
{
    public class InsereChaveNfeWMSModel
    {
        public string IpWms { get; set; }
        public string Porta { get; set; }

        public string ReferenciaPedido;
        public string Chave;
        public string ReferenciaCliente;
    }
}
