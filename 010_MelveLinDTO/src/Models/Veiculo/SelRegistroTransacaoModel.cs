/*
 * Mirrors SelRegistroTransacaoRequestModel without validation; here the tax field is named
 * CodTributacaoVeiculo, so a copy by property name would miss it.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class SelRegistroTransacaoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Proposta { get; set; }
        public int Usuario { get; set; }
        public int CodTributacaoVeiculo { get; set; }
        public int? IndicadorPresenca { get; set; }
        public int? Financeira { get; set; }
        public int? ClienteEmissaoNf { get; set; }
    }
}
