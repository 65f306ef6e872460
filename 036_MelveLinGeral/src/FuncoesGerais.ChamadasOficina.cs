using MelveLin.Geral;
using System.Data;

namespace MelveLin
{
    /// <summary>
    /// FuncoesGerais.PermissaoFuncao in the form the workshop's vehicle checks write it, with the
    /// transaction named tr.
    /// </summary>
    public static class FuncoesGeraisChamadasOficina
    {
        public static bool PermissaoFuncao(this FuncoesGerais funcoesGerais, int usuario, int funcao, IDbTransaction tr)
        {
            return funcoesGerais.PermissaoFuncao(usuario, funcao, transaction: tr);
        }
    }
}
