namespace MelveLin.Faturamento.Modulo.EFDReinf
{
    /// <summary>
    /// Marks the modules that build, send and record one EFD-Reinf event (R-2000/R-4000 series,
    /// totals). Each event module keeps its own consult/record methods, as its request differs.
    /// </summary>
    public interface IFatEFDReinfModulo
    {
    }
}
