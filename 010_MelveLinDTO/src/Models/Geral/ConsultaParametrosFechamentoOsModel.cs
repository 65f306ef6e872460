/*
 * Holds the parameters used when closing a service order. Every property is nullable, so a missing
 * setting stays null instead of taking a default. Most flags are single chars. CodMunicipio and
 * the Condicao, Origem and Banco adiantamento settings are integer codes, and ValMinimoReterIrrf
 * is a decimal. No validation attributes are applied, so any value is accepted.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class ConsultaParametrosFechamentoOsModel
    {
        public char? BaseIssqnBruta { get; set; }
        public int? CodMunicipio { get; set; }
        public char? PccEmnomeCliente { get; set; }
        public char? ExigeReferCstCofins { get; set; }
        public char? BloqClienteOutros { get; set; }
        public decimal? ValMinimoReterIrrf { get; set; }
        public char? TributaPccValorVenda { get; set; }
        public char? UsarPerAcrescimoPartilha { get; set; }
        public char? ImpedenfseNomeRevenda { get; set; }
        public char? ComoCalcularIcmsComoDesc { get; set; }
        public char? RegimeCaixa { get; set; }
        public char? ReterPiscofinsStMonoOp { get; set; }
        public int? CondicaoAdiantamentoPayhub { get; set; }
        public int? OrigemAdiantamentoPayhub { get; set; }
        public int? BancoAdiantamentoPayhub { get; set; }
        public char? IcmsdesoneradoNovaformula { get; set; }
        public char? NaodescontarIcmsdesonerado { get; set; }
    }
}
