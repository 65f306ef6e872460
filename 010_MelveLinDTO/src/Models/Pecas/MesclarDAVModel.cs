/*
 * Extends SelRegistroModel with the contact number that was selected for merging.
 */
using MelveLin.DTO.Models.Atendimentos;

namespace MelveLin.DTO.Models.Pecas;

public class MesclarDAVModel : SelRegistroModel
{
    public long ContatoSelecionado { get; set; }
}
