/*
 * Two SisLog enums starting at 1, each member with a Portuguese Description label: Uber operations
 * and ListaConciliacaoContaLorneren steps.
 */
namespace MelveLin.DTO.Models.SisLog
{
    using System.ComponentModel;

    public enum EnumListaOperacoesUber
    {
        [Description("Cadastro")]
        Cadastro = 1,

        /// <summary>
        /// Corrida takes 2 and Consulta 3 by implicit numbering after Cadastro = 1.
        /// </summary>
        [Description("Solicitações e cancelamentos de corridas")]
        Corrida,

        [Description("Consultas")]
        Consulta
    }

    public enum ListaConciliacaoContaLorneren
    {
        [Description("Lançamento Contábil")]
        LancaContabilidade = 1,

        [Description("Lança Caixa Banco")]
        LancaCaixaBancos = 2
    }
}
