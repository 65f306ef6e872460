using System.ComponentModel;

namespace MelveLin.Utils.CNPComponentes
{
    /// <summary>
    /// The quantity fields of PEC_ITEM_REVENDA that MovimentaItem moves (its "campo" argument); the
    /// Description is the text MovimentaItem takes.
    /// </summary>
    public enum AlmoxarifadoQtdEnum
    {
        [Description("DISPONIVEL")]
        DISPONIVEL,
        [Description("ORCADA")]
        ORCADA,
        [Description("ALOCADA")]
        ALOCADA
    }

    /// <summary>
    /// The origins MovimentaItem takes as its "opcao" argument; the Description is the text passed.
    /// </summary>
    public enum MovimentaItemOrigemEnum
    {
        [Description("OFICINA")]
        MSR_OFICINA
    }
}
