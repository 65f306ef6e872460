/*
 * Validates the filters of a VendaPerdida details request and builds the SQL conditions for the
 * second and third drill-down levels. DetalhesValidarFiltros collects every failed check in one
 * ExceptionList and then raises them together. Its rule that IdNivel3 needs IdNivel2 matches
 * GetSqlIdNivel, which adds a level-3 condition only after a level-2 one.
 */
using MelveLin.Utils.Geral;
using MelveLin.Utils.Extensions;
using System.Text.RegularExpressions;
using System.Net;
using MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios;
using System;
using System.Xml.Serialization;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    public partial class DadosVendaPerdidaModulo : Infra.Modulos.BaseModulo
    {
        public static void DetalhesValidarFiltros(VendaPerdidaDetalhesRequest Filtros)
        {
            // Errors are accumulated so one response can report every invalid field at once.
            ExceptionList lError = new ExceptionList();

            if (Filtros.Empresa <= 0)
                lError.AddMessage("Empresa não informada.");

            if (Filtros.Revenda <= 0)
                lError.AddMessage("Revenda não informada.");

            // Zero is accepted here; only negative values fail, unlike Empresa and Revenda, which
            // must be positive.
            if (Filtros.Usuario < 0)
                lError.AddMessage("Usuário não informado.");

            // The format check only requires a dot somewhere in the value.
            if (string.IsNullOrEmpty(Filtros.EmpresaRevenda))
                lError.AddMessage("Ao menos uma filial deve ser selecionada.");
            else if (!Filtros.EmpresaRevenda.Contains('.'))
                lError.AddMessage("Filtro de Empresa/Revenda informado [" + Filtros.EmpresaRevenda + "], formato esperado [1.1,1.2,1.3]");

            if (string.IsNullOrEmpty(Filtros.IdNivel1))
                lError.AddMessage("Id do 1º nível não informado.");
            else if (!Filtros.IdNivel1.Contains('.'))
                lError.AddMessage("Id do 1º nível informado [" + Filtros.IdNivel1 + "], formato esperado ex: [1.1]");

            // An empty IdNivel2 alone is accepted. The pair is rejected only when IdNivel3 is set,
            // since GetSqlIdNivel would otherwise drop IdNivel3.
            if (string.IsNullOrEmpty(Filtros.IdNivel2) && !string.IsNullOrEmpty(Filtros.IdNivel3))
                lError.AddMessage("Id do 2º nível não informado.");

            if (string.IsNullOrEmpty(Filtros.NomeColunaPesquisada))
                lError.AddMessage("Nome da Coluna pesquisada não informada.");
            else if (!RegexExtensions.Match(Filtros.NomeColunaPesquisada, ColunasPesquisa, RegexOptions.IgnoreCase).Success)
                lError.AddMessage("Nome da Coluna pesquisada não encontrada.");

            if (!Filtros.DataIni.HasValue || !Filtros.DataFim.HasValue)
                lError.AddMessage("Período deve ser informado por completo.");
            // The date order is compared only when both dates exist, and only on the date part, so
            // a same-day range passes.
            if (Filtros.DataIni.HasValue)
            {
                if (Filtros.DataFim.HasValue)
                    if (Filtros.DataFim.Value.Date < Filtros.DataIni.Value.Date)
                        lError.AddMessage("Data final de Abertura da Ficha não pode ser menor que a data inicial.");
            }

            // Raised with HTTP 412 Precondition Failed.
            lError.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);
        }

        /// <summary>
        /// Returns an empty string when IdNivel2 is empty. For example, TipoDetalhamento 1 with
        /// both ids set yields " and FV.USUARIO = :IdNivel2  and VM.FAMILIA = :IdNivel3 ".
        /// </summary>
        private static string GetSqlIdNivel(int TipoDetalhamento, string IdNivel2 = null, string IdNivel3 = null)
        {
            string sqlFiltroNivel = string.Empty;
            if (!string.IsNullOrEmpty(IdNivel2))
            {
                // A value of 0 maps level 2 to FAMILIA and level 3 to USUARIO. Any other value
                // swaps them.
                if (TipoDetalhamento == 0)
                    sqlFiltroNivel += " and VM.FAMILIA = :IdNivel2 ";
                else
                    sqlFiltroNivel += " and FV.USUARIO = :IdNivel2 ";

                if (!string.IsNullOrEmpty(IdNivel3))
                {
                    if (TipoDetalhamento == 0)
                        sqlFiltroNivel += " and FV.USUARIO = :IdNivel3 ";
                    else
                        sqlFiltroNivel += " and VM.FAMILIA = :IdNivel3 ";
                }
            }
            return sqlFiltroNivel;
        }
    }
}
