/*
 * One client search hit: the client code, the mobile number with its DDD, the CPF/CNPJ, CPF and
 * CNPJ fields, the name and an optional Cupom.
 */
namespace MelveLin.DTO.Models.Geral.Compartilhado
{
    public class ClientePesquisaAutoshopResult
    {
        public int Cliente { get; set; }

        public long? Celular { get; set; }

        public int? DDDCelular { get; set; }
        public string CPFCNPJ { get; set; }
        public string Nome { get; set; }
        public string CPF { get; set; }
        public string CNPJ { get; set; }
        public long? Cupom { get; set; }
    }
}
