/*
 * Numbers each application of the suite from 0 to 7, one value per member, with a Description text
 * readable through System.ComponentModel.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Models.Geral.Compartilhado
{
    /// <summary>
    /// The values are explicit and run from 0 to 7 without gaps. Reordering members keeps their
    /// numbers, and casting an int outside that range yields an unnamed value rather than an error.
    /// </summary>
    public enum BeltaroAppEnum : int
    {
        [Description("Principal - MelveLinPrincipal")]
        Principal = 0,

        [Description("Vendas - MelveLinVendas")]
        Vendas = 1,

        [Description("VendasFAA - MelveLinGestaoShowroom")]
        VendasFAA = 2,

        [Description("AutoShop - Autoshop")]
        AutoShop = 3,

        [Description("Relatorios - MelveLinRelatorios")]
        Relatorios = 4,

        [Description("VEP - MelveLinAtendimentoPecas")]
        VEP = 5,

        [Description("Service Book Drabetix")]
        DrabetixSB = 6,
        // codes made out: no file shows them; set to the database's values
        [Description("BeltaroIntegrador - BeltaroAutoIntegrador")]
        BeltaroIntegrador = 7
    }
}
