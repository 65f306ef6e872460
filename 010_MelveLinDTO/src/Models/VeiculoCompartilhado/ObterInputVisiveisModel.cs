/*
 * Holds boolean switches, one per named control such as the PDF buttons and FirmOrderCheckBox,
 * plus the RevendaSelecionada text. Each bool is false unless it is set.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class ObterInputVisiveisModel
    {
        public bool BotaoGradePDF { get; set; }

        public bool BotaoRelatorioPDF { get; set; }

        public bool NegociacaoDDXVW { get; set; }

        public bool BotaoRegistrarObservacaoProposta { get; set; }

        public bool SelRegistroRevenda { get; set; }

        public string RevendaSelecionada { get; set; }

        public bool FirmOrderCheckBox { get; set; }
    }
}
