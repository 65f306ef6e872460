/*
 * Personal and work email addresses, each with its own pair of consent flags, one for surveys and
 * one for contact.
 */
namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class EmailTeltaRaModel
    {
        public string EmailPessoal { get; set; }
        public bool AutorizaPesquisaEmailPes { get; set; }
        public bool AutorizaContatoEmailPes { get; set; }
        public string EmailTrabalho { get; set; }
        public bool AutorizaPesquisaEmailTrab { get; set; }
        public bool AutorizaContatoEmailTrab { get; set; }
    }
}
