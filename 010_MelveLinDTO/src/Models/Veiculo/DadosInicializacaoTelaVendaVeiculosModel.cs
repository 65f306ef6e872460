/*
 * Bundles the settings and permission flags for the vehicle-sale screen: financial and
 * paid-proposal linking, mileage and surcharge options, rights to edit dates and the invoice
 * address, which optional features are in use, four numbered function permissions, and whether two
 * sale-notice sections are visible, plus brand and state strings. Every flag is a plain bool, so
 * an unset one reads as false.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class DadosInicializacaoTelaVendaVeiculosModel
    {
        public bool VinculaFinanceiro { get; set; }
        public bool VinculaPropostaQuitada { get; set; }
        public bool KmMediaProposta { get; set; }
        public string Marca { get; set; }
        public string TipoMarca { get; set; }
        public bool UsarPctAcrescPartilha { get; set; }
        public bool AlterarDtaEntradaSaida { get; set; }
        public bool PermiteAterarEnderecoNf { get; set; }
        public string UfRevenda { get; set; }
        public bool UtilizaSalesForceChr { get; set; }
        public bool UtilizaLiquidacaoUsados { get; set; }
        public bool UtilizaInfovendasLorneren { get; set; }
        public bool UtilizaWcd { get; set; }
        public bool PossuiPermissaoFuncao366 { get; set; }
        public bool PossuiPermissaoFuncao883 { get; set; }
        public bool PossuiPermissaoFuncao535 { get; set; }
        public bool PossuiPermissaoFuncao496 { get; set; }
        public bool AvisoVendaVwVisible { get; set; }
        public bool AvisoVendaValviviaVisible { get; set; }
    }
}
