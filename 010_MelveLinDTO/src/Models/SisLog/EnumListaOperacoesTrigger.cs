/*
 * Trigger log operations: Geral is 1 and stock item duplication is 2, both set explicitly.
 */
namespace MelveLin.DTO.Models.SisLog
{
    using System.ComponentModel;

    public enum EnumListaOperacoesTrigger
    {
        [Description("Operações gerais")]
        Geral = 1,

        [Description("Duplicação Itens do Estoque")]
        DuplicaPecItemEstoque = 2
    }
}
