using System.ComponentModel;

namespace MelveLin.DTO.Enums
{
    /// <summary>
    /// Activity status. The Description holds the one-letter code, and Reagendado uses "A", not
    /// "R".
    /// </summary>
    public enum StatusCacAtividadeEnum
    {
        [Description("R")]
        Realizado = 0,
        [Description("P")]
        Pendente = 1,
        [Description("N")]
        NaoRealizado = 2,
        [Description("C")]
        Cancelado = 3,
        [Description("A")]
        Reagendado = 4,
        // code made out: no file shows it; a processed activity taken as carried out ('R')
        [Description("R")]
        Processada = Realizado
    }
}
