/*
 * Three phone strings, each followed by its own pair of AutorizaPesquisa and AutorizaContato
 * flags; the flags default to false and nothing here checks the number format.
 */
namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class TelefoneTeltaRaModel
    {
        public string TelefoneCelular { get; set; }
        public bool AutorizaPesquisaCelular { get; set; }
        public bool AutorizaContatoCelular { get; set; }
        public string TelefoneComercial { get; set; }
        public bool AutorizaPesquisaTelCom { get; set; }
        public bool AutorizaContatoTelCom { get; set; }
        public string TelefoneResidencial { get; set; }
        public bool AutorizaPesquisaTelRes { get; set; }
        public bool AutorizaContatoTelRes { get; set; }
    }
}
