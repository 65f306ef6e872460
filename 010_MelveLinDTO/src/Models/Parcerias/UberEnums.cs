/*
 * Uber integration enums that keep the outside text of each value in its Description attribute:
 * driver event names for UberDriverState and identifier strings for UberParentProductType.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Models.Parcerias;

public enum UberDriverState
{
    // ✍️ Observação: não reordenar!
    [Description("ACCEPT")]         CorridaAceita = 1,
    [Description("ARRIVED")]        ChegouMotorista = 2,
    [Description("BEGIN_TRIP")]     ComecouCorrida = 3,
    [Description("DROPOFF")]        TerminouCorrida = 4,
    [Description("CANCEL")]         CancelouCorrida = 5,
    [Description("GO_ONLINE")]      Online = 6,
    [Description("GO_OFFLINE")]     Offline = 7,
}

/// <summary>
/// Values 1 to 4 are the numbers held in code; the identifier text lives only in each Description.
/// </summary>
public enum UberParentProductType
{
    [Description("6a8e56b8-914e-4b48-a387-e6ad21d9c00c")]  UberX = 1,
    [Description("4cefa6a0-efb5-41dc-a8bb-870f2c3212ba")]  Comfort = 2,
    [Description("60b76812-c307-4076-b83b-fcb36e75da07")]  UberXL = 3,
    [Description("f1faedb7-5825-484f-b236-24e2cd95ec23")]  UberBlack = 4
}
