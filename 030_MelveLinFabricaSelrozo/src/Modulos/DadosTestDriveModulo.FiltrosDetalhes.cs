/*
 * Checks the filters of a test-drive detail request before use. Each failed check adds a message
 * to one list instead of stopping, and that list is passed once, at the end, to
 * RaiseBeltaroException with HTTP 412.
 */
using System;
using System.Net;
using System.Text.RegularExpressions;
using MelveLin.Utils.Geral;
using MelveLin.Utils.Extensions;

using MelveLin.Infra.Modulos;

using MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    public partial class DadosTestDriveModulo : BaseModulo
    {
        // Métodos

        public static void DetalhesValidarFiltros(TestDriveDetalhesRequest Filtros)
        {
            var ExceptionList = new ExceptionList();

            if (Filtros.Empresa <= 0)
            {
                ExceptionList.AddMessage("Empresa não informada.");
            }

            if (Filtros.Revenda <= 0)
            {
                ExceptionList.AddMessage("Revenda não informada.");
            }

            // Zero passes here, unlike Empresa and Revenda, which must be positive.
            if (Filtros.Usuario < 0)
            {
                ExceptionList.AddMessage("Usuário não informado.");
            }

            if (string.IsNullOrEmpty(Filtros.EmpresaRevenda))
            {
                ExceptionList.AddMessage("Ao menos uma filial deve ser selecionada.");
            }
            else if (!Filtros.EmpresaRevenda.Contains("."))
            {
                ExceptionList.AddMessage("Filtro de Empresa/Revenda informado [" +
                    Filtros.EmpresaRevenda + "], formato esperado [1.1,1.2,1.3]");
            }

            if (string.IsNullOrEmpty(Filtros.IdNivel1))
            {
                ExceptionList.AddMessage("Id do 1º nível não informado.");
            }
            else if (!Filtros.IdNivel1.Contains("."))
            {
                ExceptionList.AddMessage("Id do 1º nível informado [" +
                    Filtros.IdNivel1 + "], formato esperado ex: [1.1]");
            }

            // Level 2 is optional on its own and required only when level 3 is given.
            if (string.IsNullOrEmpty(Filtros.IdNivel2) && !string.IsNullOrEmpty(Filtros.IdNivel3))
            {
                ExceptionList.AddMessage("Id do 2º nível não informado.");
            }

            if (string.IsNullOrEmpty(Filtros.NomeColunaPesquisada))
            {
                ExceptionList.AddMessage("Nome da Coluna pesquisada não informada.");
            }
            else if (!Filtros.NomeColunaPesquisada.Match(ColunasPesquisa, RegexOptions.IgnoreCase).Success)
            {
                ExceptionList.AddMessage("Nome da Coluna pesquisada não encontrada.");
            }

            if (Filtros.DataIni == null || Filtros.DataFim == null)
            {
                ExceptionList.AddMessage("Período deve ser informado por completo.");
            }

            // The order check runs only when both dates are present, so a missing date yields only
            // the period message above.
            if (Filtros.DataIni != null)
            {
                if (Filtros.DataFim != null)
                {
                    // Only the date parts are compared, so an end later on the same day as the
                    // start passes.
                    if (Filtros.DataFim.Value.Date < Filtros.DataIni.Value.Date)
                    {
                        ExceptionList.AddMessage("Data final de Abertura da Ficha não pode ser menor que a data inicial.");
                    }
                }
            }

            // Called after every check so the 412 carries all collected messages together.
            ExceptionList.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);
        }
    }
}
