/*
 * AutoShop log categories 1 to 5, one per area: general operations, catalog, zero stock,
 * simplified transfer and purchase action.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Models.SisLog
{
    public enum EnumListaOperacoesAutoShop
    {
        [Description("Operações gerais")]                    Geral = 1,
        [Description("Catálogo")]                            Catalogo = 2,
        [Description("Estoque zero")]                        EstoqueZero = 3,
        [Description("Transferência simplificada")]          TransferenciaSimplificada = 4,
        [Description("Providência de compra")]               ProvidenciaCompra = 5
    }
}
