/*
 * Five booleans and an integer opcoesImpressao for the vendas detalhado query, stored under
 * oficinaVendasDetalhado. With no constructor, the flags start false and opcoesImpressao starts at
 * 0.
 */
namespace MelveLin.DTO.Models.Gerencial.Oficina
{

    public class FiltrosOficinaVendasDetalhado
    {
        public bool naoSubtrairValFranquiaItens { get; set; }
        public bool considerarVendasInternas { get; set; }
        public bool subtrairDevolLinhaTotPecas { get; set; }
        public bool somarVendasNoBalcao { get; set; }
        public int opcoesImpressao { get; set; }
        public bool considerarValIssRetVlrExterno { get; set; }
    }
    public class GravaFiltrosOficinaVendasDetalhado : GerencialFiltroPadraoModel
    {
        public FiltrosOficinaVendasDetalhado oficinaVendasDetalhado { get; set; }
    }
}
