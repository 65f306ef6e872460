/*
 * Chooses which date filters lost sales, either the registration date or the confirmation date.
 * Each value carries a Description text for display.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Models.CRM
{
    public enum EnumCacMovimentoMarketShareOpcaoSelecaoVendaPerdidaTipoData
    {
        [Description("Opção de Seleção da Venda Perdida -> Por Data de Registro")]
        DataRegistro,
        [Description("Opção de Seleção da Venda Perdida -> Por Data da Confirmação")]
        DataConfirmacao
    }
}
