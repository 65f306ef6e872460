/*
 * Stops the client selection at its ObterLista call, so the final statement and its parameters are
 * recorded but no rows are read. The test then checks the built query's shape and how the dialog
 * fields are bound.
 */
using System;
using System.Collections.Generic;
using MelveLin.Application.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using Xunit;

namespace MelveLin.Tests.CRM
{
    /// <summary>
    /// The client selection query as it is built, before it reaches the database.
    /// </summary>
    public class SelecaoClientesTests
    {
        [Fact]
        public void Clients_without_movement_come_in_the_columns_of_the_main_select()
        {
            var contexto = ContextoGravado.Novo();
            // ObterLista throws Parada right after its SQL is recorded, so the test reads the
            // query the selection would run.
            contexto.PararEm = "ObterLista";
            // IncluirSemMovimentacao adds the clients without movement as a second part joined
            // with UNION.
            var request = new CoonsultaSelecaoClientesRequest { Empresa = 1, Revenda = 1, FisicaCli = true, Normal = true, IncluirSemMovimentacao = true, DadosModalSelecao = new DadosModalSelecao() };

            Assert.Throws<ContextoGravado.Parada>(() => ContextoGravado.Modulo<SelecaoClientesModulo>(contexto.Contexto).ConsultaSelecaoClientes(request));

            // The text is uppercased and split on UNION. Each part's select list is the text
            // before its first " FROM ".
            var partes = contexto.Sql[^1].ToUpperInvariant().Split("UNION");
            Func<string, string> colunas = parte => parte.Substring(0, parte.IndexOf(" FROM ")).Trim();
            // UNION needs both parts to have the same columns in the same order.
            Assert.Equal(colunas(partes[0]), colunas(partes[1]));
        }

        [Fact]
        public void The_selection_dialog_fields_go_to_the_query_as_their_own_parameters()
        {
            var contexto = ContextoGravado.Novo();
            contexto.PararEm = "ObterLista";
            var request = new CoonsultaSelecaoClientesRequest { Empresa = 1, Revenda = 1, FisicaCli = true, Normal = true, DadosModalSelecao = new DadosModalSelecao { Pasta = 3 } };

            Assert.Throws<ContextoGravado.Parada>(() => ContextoGravado.Modulo<SelecaoClientesModulo>(contexto.Contexto).ConsultaSelecaoClientes(request));

            // The parameters are read as a name-to-value dictionary. Pasta = 3 must be its own
            // entry, and the dialog object must not be bound whole under its type name.
            var parametros = (IDictionary<string, object>)contexto.Parametros[^1];
            Assert.Equal(3, parametros["Pasta"]);
            Assert.False(parametros.ContainsKey(nameof(DadosModalSelecao)));
        }
    }
}
