/*
 * Visit-screen form of a competitor entry. It has the same fields as FatClienteConcorrenteModel
 * but no MaxLength or Column attributes, lacks Contato and Usuario, and adds Nome.
 */
using System;

namespace MelveLin.DTO.Models.Faturamento
{
    public class ClienteConcorrenteVisitaModel : FatClienteConcorrenteBaseModel
    {
        public string Marca { get; set; }
        public string Veiculo { get; set; }
        public Double? Valor { get; set; }
        public int? Quantidade { get; set; }
        public Double? Taxa { get; set; }
        public Double? Icms { get; set; }
        public string Vendedor { get; set; }
        public string CondicaoPagamento { get; set; }
        public string Prazo { get; set; }
        public string Observacoes { get; set; }
        public int? Empresa { get; set; }
        public int? Revenda { get; set; }
        public string Nome { get; set; }
    }
}
