/*
 * Account entry of a proposal negotiation: keys, sequence, account, entry type, decimal value,
 * status and description. The derived class adds optional RevendaOperacao and Operacao numbers and
 * can stand wherever the base is expected.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class VeiRetornoContaBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Proposta { get; set; }
        public int Negociacao { get; set; }
        public int Sequencia { get; set; }
        public int Conta { get; set; }
        public string TipoLcto { get; set; }
        public decimal Valor { get; set; }
        public string Situacao { get; set; }
        public string DesConta { get; set; }
    }

    public class VeiRetornoContaModel : VeiRetornoContaBaseModel
    {
        public int? RevendaOperacao { get; set; }
        public int? Operacao { get; set; }
    }
}
