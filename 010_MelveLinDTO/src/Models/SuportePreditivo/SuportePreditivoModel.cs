/*
 * Defines two report rows. VersaoBancoModel identifies a branch by Empresa, Revenda, CNPJ, names
 * and location, and adds the product, database type, database and web versions, and a last invoice
 * date that may be null. The second model counts appointments per Cnpj and NumeroDn in four
 * month-named counters.
 */
using System;

namespace MelveLin.DTO.Models.SuportePreditivo
{
    public class VersaoBancoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string RazaoSocial { get; set; }
        public string Cnpj { get; set; }
        public string NomeFantasia { get; set; }
        public string Marca { get; set; }
        public string Uf { get; set; }
        public string Cidade { get; set; }
        public string Produto { get; set; }
        public string TipoBanco { get; set; }
        public string VersaoBanco { get; set; }
        public string VersaoWeb { get; set; }
        public DateTime? DataUltNotaFiscal { get; set; }
    }

    public class AgendamentoFordModel
    {
        public string Cnpj { get; set; }
        public string NumeroDn { get; set; }
        public int QtdAgendamentosSet { get; set; }
        public int QtdAgendamentosOut { get; set; }
        public int QtdAgendamentosNov { get; set; }
        public int QtdAgendamentosDez { get; set; }
    }
}
