/*
 * Ledger report sort orders with implicit values 0 to 5, numbered in the same order as the first
 * six members of RelTitulosOrdenacaoEnum.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Models.Relatorios.Titulos
{
    public enum RelRazaoTitulosOrdenacao
    {
        [Description("Data Emissão")]           DataEmissao,
        [Description("Data Vencimanto")]        DataVencimento,
        [Description("Título")]                 Titulo,
        [Description("Cliente (Alfabético)")]   Cliente,
        [Description("Banco")]                  Banco,
        [Description("Data Contábil")]          DataContabil
    }
}
