/*
 * Describes an item's selection state: whether it is selected, its index, and confirmation and
 * alert messages.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class SelPecaPaiVerificaStatusSelecao
    {
        public bool Selecionado { get; set; }
        public int IndiceSelecao { get; set; }
        public string MensagemConfirmacao { get; set; }
        public string MensagemAlerta { get; set; }
    }
}
