/*
 * Validates the filters of a lost-sales report request and builds the company/dealership
 * restriction for its sales records, in a module that takes its database name from the connection
 * settings when constructed. ValidarFiltros collects every problem it finds into one list and
 * passes that list to a single raise call with HTTP 412, so a caller sees all failures together
 * rather than only the first.
 */
using MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.Geral;
using System;
using System.Linq;
using System.Net;
using static MelveLin.Fabrica.Selrozo.Modulos.DadosVendaPerdidaModulo;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    public partial class DadosVendaPerdidaModulo : BaseModulo
    {

        /// <summary>
        /// Pipe-separated column names held as one string; each segment but the last ends with a
        /// separator so the concatenation never fuses two names.
        /// </summary>
        private const string ColunasPesquisa = "QTDFICHAS|QTDNAOTEMINTERESSE|QTDPROBLEMACONTATO|QTDPRECO|QTDEXIGENCIASINAL|"
                                                + "QTDTAXAFINANCIAMENTO|QTDAVALIACAOUSADO|QTDPRAZOENTREGA|QTDPOSTURACONSULTOR|"
                                                + "QTDMOMENTOFINANCEIRO|QTDPRATICAOUTROS|QTDDESIGN|QTDQUALIDADE|QTDCONFORTO|"
                                                + "QTDEQUIPAMENTOS|QTDESPACOINTERNO|QTDDESEMPENHO|QTDPORTAMALAS|QTDVISIBILIDADE|"
                                                + "QTDPRODUTOOUTROS";

        private string BancoDados { get; set; }

        public DadosVendaPerdidaModulo()
        {
            // Read once per instance, at construction.
            BancoDados = ConexaoDat.BancoDados;
        }

        /// <summary>
        /// The company/dealership restriction of the lists (e.g. "1.1,1.2") on the sales records
        /// (CF.EMPRESA, CF.REVENDA), with its bind values added to the filter's parameters.
        /// </summary>
        private static MelveLin.Utils.Model.SqlEmpresaRevendaResult GetSqlInClauseCacFicha(string empresaRevenda, object parametros)
        {
            return MelveLin.Utils.CNPComponentes.CNPUtils.GetSqlInClauseEmpresaRevenda(empresaRevenda, "CF.EMPRESA", "CF.REVENDA", parametros);
        }

        public static void ValidarFiltros(VendaPerdidaRequest Filtros)
        {
            ExceptionList erros = new();

            // Zero counts as missing for Empresa and Revenda, while Usuario below allows zero and
            // rejects only negatives.
            if (Filtros.Empresa <= 0)
            {
                erros.AddMessage("Empresa não informada.");
            }

            if (Filtros.Revenda <= 0)
            {
                erros.AddMessage("Revenda não informada.");
            }

            if (Filtros.Usuario < 0)
            {
                erros.AddMessage("Usuário não informado.");
            }

            if (string.IsNullOrEmpty(Filtros.EmpresaRevenda))
            {
                erros.AddMessage("Ao menos uma filial deve ser selecionada.");
            }
            else if (!Filtros.EmpresaRevenda.Contains('.'))
            {
                // Only the presence of a dot is checked, e.g. "1" fails but "1.1,2" passes.
                erros.AddMessage("Filtro de Empresa/Revenda informado [" + Filtros.EmpresaRevenda + "], formato esperado [1.1,1.2,1.3]");
            }

            if (!Filtros.DataIni.HasValue || !Filtros.DataFim.HasValue)
            {
                erros.AddMessage("Período deve ser informado por completo.");
            }

            //só valida data final canteúdo na inicial pq a inicial não pode estar vazia
            if (Filtros.DataIni.HasValue)
            {
                // Only the date parts are compared, so a same-day range passes whatever the times;
                // a missing end date was already reported above.
                if (Filtros.DataFim.HasValue && Filtros.DataFim.Value.Date < Filtros.DataIni.Value.Date)
                {
                    erros.AddMessage("Data final de Abertura da Ficha não pode ser menor que a data inicial.");
                }
            }

            // All collected messages are raised in this one call.
            erros.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);
        }
    }
}
