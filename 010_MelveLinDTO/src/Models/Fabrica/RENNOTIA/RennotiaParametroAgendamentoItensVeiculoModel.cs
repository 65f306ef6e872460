/*
 * Keys four addresses (UrlFamiliaVeiculo, UrlSerieVeiculo, UrlModeloVeiculo and UrlCorVeiculo) to
 * one Empresa and Revenda pair. RennotiaParametroUpdateModel copies properties with these same
 * names.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RennotiaParametroAgendamentoItensVeiculoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string UrlFamiliaVeiculo { get; set; }
        public string UrlSerieVeiculo { get; set; }
        public string UrlModeloVeiculo { get; set; }
        public string UrlCorVeiculo { get; set; }
    }
}
