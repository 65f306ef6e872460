using System.Text.RegularExpressions;
using MelveLin.Application.CRM.Modulo.AgendaVendedor;
using MelveLin.DTO.Models.CRM;
using Xunit;

namespace MelveLin.Tests.CRM
{
    /// <summary>
    /// The detailed contact-control report reads the forecast date, the intended quantity and the
    /// model from the highest-numbered interest of each contact.
    /// </summary>
    public class ControleContatosVeiculosAnaliticoTests
    {
        private static string Compacto(string sql) => Regex.Replace(sql, @"\s+", " ");

        [Fact]
        public void Interest_columns_of_the_detailed_report_read_the_contacts_own_interest()
        {
            var contexto = ContextoGravado.Novo();
            // The module has no constructor taking a context, so the one it would build is replaced.
            var modulo = ContextoGravado.NoContexto(new ControleContatosVeiculosModulo(), contexto.Contexto);

            // No rows come back, so the module ends in its "no records" error after the query.
            Record.Exception(() => modulo.ObterListaControleContatosVeiculoAnalitico(
                new AgendaVendedorControleContatosVeiculoModel { Empresa = 1, Revenda = 1 }, 10));

            var sql = Compacto(Assert.Single(contexto.Sql));
            const string doContato = "EMPRESA = CC.EMPRESA AND REVENDA = CC.REVENDA AND CONTATO = CC.CONTATO AND INTERESSE = (SELECT MAX(INTERESSE)";
            Assert.Contains("(SELECT DTA_FECHAMENTO FROM CAC_INTERESSE WHERE " + doContato, sql);
            Assert.Contains("(SELECT QTD_PRETENDIDA FROM CAC_INTERESSE WHERE " + doContato, sql);
            Assert.Contains("(SELECT VM.DES_MODELO FROM CAC_INTERESSE CI, VEI_MODELO VM WHERE CI.EMPRESA = CC.EMPRESA AND CI.REVENDA = CC.REVENDA AND CI.CONTATO = CC.CONTATO AND", sql);
        }
    }
}
