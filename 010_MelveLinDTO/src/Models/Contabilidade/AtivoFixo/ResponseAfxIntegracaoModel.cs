/*
 * Every field is nullable. Numeric Baixa and Aquisicao keys are paired with description strings
 * such as DesBemBaixa and DesMovAquisicao, and unlike AfxIntegracaoModel it has no Contato, Ordem
 * or AgregadoAquisicao.
 */
namespace MelveLin.DTO.Models.Contabilidade.AtivoFixo
{
    public class ResponseAfxIntegracaoModel
    {
        public long? BemBaixa { get; set; }
        public int? AgregadoBaixa { get; set; }
        public int? TipoMovimentoBaixa { get; set; }
        public int? RevendaAquisicao{ get; set; }
        public long? BemAquisicao { get; set; }
        public int? TipoMovimentoAquisicao { get; set; }
        public long? ContaPatrimonialAquisicao { get; set; }
        public int? CentroCustoAquisicao { get; set; }
        public string? DesBemBaixa { get; set; }
        public string? DesBemAquisica { get; set; }
        public string? DesMovBaixa { get; set; }
        public string? DesMovAquisicao { get; set; }
        public string? DesContaPatrimonial { get; set; }
    }
}
