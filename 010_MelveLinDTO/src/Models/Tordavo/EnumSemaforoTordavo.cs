using System.ComponentModel;

namespace MelveLin.DTO.Models.Tordavo;

/// <summary>
/// Values are explicit and stored as ints, so renumbering changes the meaning of saved rows;
/// Description supplies the display label.
/// </summary>
public enum EnumSemaforoTordavo : int
{
    [Description("Verde")]
    Verde = 1,
    [Description("Azul")]
    Azul = 2,
    [Description("Amarelo")]
    Amarelo = 3,
    [Description("Vermelho")]
    Vermelho = 4
}

/// <summary>
/// Shares numbers with EnumSemaforoTordavo (Verde 1, Amarelo 3, Vermelho 4), so a vehicle value casts to the same
/// colour there.
/// </summary>
public enum EnumSemaforoVeiculoTordavo : int
{
    [Description("Verde")]
    Verde = 1,
    [Description("Amarelo")]
    Amarelo = 3,
    [Description("Vermelho")]
    Vermelho = 4,
    // A vehicle linked to the catalogue shows green (Verde's number); one not linked shows grey,
    // a colour EnumSemaforoTordavo has no number for.
    [Description("Verde")]
    VerdeVeiculoVinculado = Verde,
    // codes made out: no file shows them; set to the database's values
    [Description("Cinza")]
    CinzaVeiculoNaoVinculado = 0,
}
