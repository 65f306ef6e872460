/*
 * Wraps a single LoteCoaf batch in the Lote property and adds no validation of its own.
 */
#region


#endregion

namespace MelveLin.DTO.Models.Financeiro;

public class ComunicacaoCoafModel
{
    public LoteCoaf Lote { get; set; }
}
