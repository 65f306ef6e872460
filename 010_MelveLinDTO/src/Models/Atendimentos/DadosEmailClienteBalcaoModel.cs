/*
 * Pairs a client code and name with two optional e-mail strings, EmailCasa and EmailTrabalho.
 */
namespace MelveLin.DTO.Models.Atendimentos
{
    public class DadosEmailClienteBalcaoModel
    {
        public int Cliente { get; set; }
        public string NomeCliente { get; set; }
        public string EmailCasa { get; set; }
        public string EmailTrabalho { get; set; }
    }
}
