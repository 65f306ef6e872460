/*
 * Holds the replacement values and the original key of a warehouse record together, so the old row
 * can be located while the new values are written.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas;

public class PecItemArmazemUpdateModel: PecItemArmazemModel
{
    public int OriginalEmpresa { get; set; }
    public int OriginalRevenda { get; set; }
    public int OriginalItemEstoque { get; set; }
    public int OriginalAno { get; set; }
    public int OriginalMes { get; set; }
    public int OriginalClienteArmazem { get; set; }

    /// <summary>
    /// This is the only constructor, so the class has no parameterless form. Each key field is
    /// copied twice: the old value from registroOriginal goes into the Original properties, and the
    /// new value from registroBase goes into the inherited ones. Quantidade comes only from
    /// registroBase. A null argument throws NullReferenceException.
    /// </summary>
    public PecItemArmazemUpdateModel(PecItemArmazemModel registroBase, PecItemArmazemBaseModel registroOriginal)
    {
        this.OriginalEmpresa = registroOriginal.Empresa;
        this.Empresa = registroBase.Empresa;
        this.OriginalRevenda = registroOriginal.Revenda;
        this.Revenda = registroBase.Revenda;
        this.OriginalItemEstoque = registroOriginal.ItemEstoque;
        this.ItemEstoque = registroBase.ItemEstoque;
        this.OriginalAno = registroOriginal.Ano;
        this.Ano = registroBase.Ano;
        this.OriginalMes = registroOriginal.Mes;
        this.Mes = registroBase.Mes;
        this.OriginalClienteArmazem = registroOriginal.ClienteArmazem;
        this.ClienteArmazem = registroBase.ClienteArmazem;
        this.Quantidade = registroBase.Quantidade;
    }
}
