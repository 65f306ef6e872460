/*
 * Two flat message carriers keyed by Empresa and Revenda. One reuses the four per-area text fields
 * of the sync action item; the other carries a single free-text Mensagem for a client.
 */
namespace MelveLin.DTO.Models.Mobile
{
    /// <summary>
    /// Inherits the strings Veiculo, Oficina, Pecas and Financeiro from
    /// MaquinaMobileAcaoItemSincronizacaoModel and adds the Empresa, Revenda and Contato key.
    /// </summary>
    public class MaquinaMobileAcaoMensagem : MaquinaMobileAcaoItemSincronizacaoModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public long Contato { get; set; }
    }

    /// <summary>
    /// Has no base class, so it has none of the four per-area strings. It points to a client
    /// through Cliente and to a contact through ContatoOrigem.
    /// </summary>
    public class MaquinaMobileAcaoMensagemAux
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public long ContatoOrigem { get; set; }

        public string Mensagem { get; set; }

        public int Cliente { get; set; }
    }
}
