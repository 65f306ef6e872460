/*
 * Counter service log categories: general operations are 1 and tax calculation is 2.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Models.SisLog
{
    public enum EnumListaOperacoesAtendimentoBalcao
    {
        [Description("Operações gerais")]                   Geral = 1,
        [Description("Cálculo de Impostos")]                Impostos = 2,
    }
}
