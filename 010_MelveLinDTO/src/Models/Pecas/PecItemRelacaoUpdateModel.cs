/*
 * Flattens a new row and the old key into one object, keeping the previous key in the Original
 * properties.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas;

public class PecItemRelacaoUpdateModel : PecItemRelacaoModel
{
    public int OriginalEmpresa { get; set; }
    public int OriginalItemPublico { get; set; }

    /// <summary>
    /// Original (1, 10) with new (1, 12, 500) gives OriginalItemPublico 10, ItemPublico 12 and
    /// ItemEstoque 500; a null argument throws.
    /// </summary>
    public PecItemRelacaoUpdateModel(PecItemRelacaoModel registroBase, PecItemRelacaoBaseModel registroOriginal)
    {
        OriginalEmpresa = registroOriginal.Empresa;
        Empresa = registroBase.Empresa;

        OriginalItemPublico = registroOriginal.ItemPublico;
        ItemPublico = registroBase.ItemPublico;

        ItemEstoque = registroBase.ItemEstoque;
    }
}
