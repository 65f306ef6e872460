/*
 * Plain data holder with integer Cliente, Empresa and Revenda, a Nome and a decimal
 * ValorTotalCred, and no validation or serialization attributes.
 */
namespace MelveLin.DTO.Models.Financeiro.Integracao.Coaf.Comunicacao.Envio
{
    public class ClienteCoafModel
    {
        public int Cliente { get; set; }
        public string Nome { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public decimal ValorTotalCred { get; set; }
    }
}
