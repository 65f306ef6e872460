/*
 * Orders two dynamic records key by key (Empresa, then Revenda, Contato, NroSolicitacao and
 * NroLancamento), returning 1, -1 or 0, with the first key that differs deciding the result.
 */
using System.Data.Common;
using System.Drawing.Imaging;
using System.Net.Mail;
using System.Security.Cryptography;
using Dapper;
using MelveLin.Infra.Modulos;
// ReSharper disable VirtualMemberCallInConstructor
// ReSharper disable CheckNamespace
namespace MelveLin.Oficina.Modulo
{
    public partial class OfiOrcamentoModulo : BaseModulo
    {
		/// <summary>
        /// Compara dois itens de solicitação para ordenação.
        /// </summary>
        private static int ComparaItemSolicitacao(dynamic objetoX, dynamic objetoY) {
            // Members are bound at run time, so both objects need each key the comparison reaches,
            // with values that support > and <. A missing member throws a runtime binder error.
            if (objetoX.Empresa > objetoY.Empresa) // Empresa.
            { 
                return 1;
            }
            if (objetoX.Empresa < objetoY.Empresa)
            {
                return -1;
            }
            // Later keys only break ties: Empresa 1 against 1 falls through, then Revenda 3
            // against 2 returns 1 without reading Contato.
            if (objetoX.Revenda > objetoY.Revenda) // Revenda.
            {
                return 1;
            }
            if (objetoX.Revenda < objetoY.Revenda)
            {
                return -1;
            }
            if (objetoX.Contato > objetoY.Contato) // Contato.
            {
                return 1;
            }
            if (objetoX.Contato < objetoY.Contato)
            {
                return -1;
            }
            if (objetoX.NroSolicitacao > objetoY.NroSolicitacao) // NroSolicitação.
            {
                return 1;
            }
            if (objetoX.NroSolicitacao < objetoY.NroSolicitacao)
            {
                return -1;
            }
            if (objetoX.NroLancamento > objetoY.NroLancamento) // NroLancamento.
            {
                return 1;
            }
            if (objetoX.NroLancamento < objetoY.NroLancamento)
            {
                return -1;
            }
            // Reached only when no key compared greater or lesser.
            return 0;
        }
    }
}
