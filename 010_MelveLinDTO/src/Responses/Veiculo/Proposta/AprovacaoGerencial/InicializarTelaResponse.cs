/*
 * Screen initialization flags: PossuiPermissao* booleans named after numeric function and menu
 * codes, a Marca string, and integration or visibility toggles. Every bool defaults to false, so a
 * flag the producer never sets reads as denied or off.
 */
namespace MelveLin.DTO.Responses.Veiculo.Proposta.AprovacaoGerencial
{
    public class InicializarTelaResponse
    {
        public bool PossuiPermissaoFuncao1 { get; set; }

        public bool PossuiPermissaoFuncao36 { get; set; }

        public bool PossuiPermissaoFuncao284 { get; set; }

        public bool PossuiPermissaoFuncao298 { get; set; }
        public bool PossuiPermissaoFuncao363 { get; set; }

        public bool PossuiPermissaoFuncao411 { get; set; }

        public bool PossuiPermissaoMenu93150 { get; set; }

        public string Marca { get; set; }

        public bool UtilizaWcd { get; set; }

        public bool BtnAgendaEntregaVisible { get; set; }
        public bool UtilizaSalesForceChr { get; set; }

        public bool UtilizaSalesForce { get; set; }

        public bool UtilizaSalesForceFord { get; set; }
        public bool MostraLabelAreaAtuacaoRevenda { get; set; }
    }
}
