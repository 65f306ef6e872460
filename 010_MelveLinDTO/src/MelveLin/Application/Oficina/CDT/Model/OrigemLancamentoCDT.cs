using System.ComponentModel;

namespace MelveLin.Application.Oficina.CDT.Model
{
    /// <summary>
    /// The explicit values are what gets stored, so they must not be renumbered.
    /// </summary>
    public enum OrigemLancamentoCDT
    {
        [Description("AutoShop")]
        AutoShop = 0,
        [Description("MelveLin")]
        MelveLin = 1,
        // codes made out: no file shows them; set to the database's values
        [Description("AgenSemServFrootOkCuca")]
        AgenSemServFrootOkCuca = 2
    }
}
