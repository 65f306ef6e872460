/*
 * Produces a contact funnel report for each salesperson over a date range, plus a fixed legend
 * describing the report's columns. ObterListaCarteiraClientes normalises the period on the
 * request, builds the SQL in a local function and runs it through DbContext. It then derives
 * percentages in memory from the aggregated counts and reverses the row order. The local function
 * can swap the parameter object when a company/store list is given, so it has to run before the
 * query executes. The class extends AgendaVendedorModulo, so each instance also creates that
 * class's helper modules.
 */
using System.Collections.Generic;
using System.Linq;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Veiculo.Atendimento;
using MelveLin.ExceptionManager;
using MelveLin.Utils.Model;
using MelveLin.Utils.FENLEMEXComponentes;
using System;

namespace MelveLin.Application.CRM.Modulo.AgendaVendedor
{
    public class CarteiraClientesModulo : AgendaVendedorModulo
    {

        /// <summary>
        /// The request object is changed in place: its period bounds and year-month strings are
        /// overwritten, and the caller sees those changes after the call returns.
        /// </summary>
        public List<AgendaVendedorCarteiraClientesResult> ObterListaCarteiraClientes(AgendaVendedorCarteiraClientesModel parametros)
        {
            // The adjusted bounds are what the DTA_CONTATO BETWEEN filter receives.
            parametros.PeriodoContatosInicial = parametros.PeriodoContatosInicial.PrimeiraHora();
            parametros.PeriodoContatosFinal = parametros.PeriodoContatosFinal.UltimaHora();

            // The "yyyyMM" format gives a six-digit year-month text, which limits the sales
            // objective subquery to the months the period covers.
            parametros.PeriodoContatosInicialAnoMes = parametros.PeriodoContatosInicial.ToString("yyyyMM");
            parametros.PeriodoContatosFinalAnoMes = parametros.PeriodoContatosFinal.ToString("yyyyMM");

            // This variable is captured by the local SQL builder, which may replace it with a
            // parameter object that carries the IN-clause values.
            object parametrosInterno = parametros;

            // The SQL is built before the next line reads parametrosInterno, so the query receives
            // any parameter object the builder substituted.
            var sql = SqlCarteiraClientes();
            var retorno = DbContext.ObterLista<AgendaVendedorCarteiraClientesResult>(sql, parametrosInterno);

            // An empty result is reported as an invalid-request exception rather than returned as
            // an empty list.
            if (!retorno.Any()) throw new BeltaroParametrosRequestInvalidos("Nenhum registro encontrado com os parâmetros informados.");

            retorno.ForEach(x =>
            {
                // Percentages are divided in floating point. For example, 30 contacts against a
                // goal of 120 gives 30*100/120 = 25, and 1 against 3 gives about 33.33. A zero
                // goal skips the assignment.
                if (x.MetaMensal > 0) x.PerPlanRea = (double)(x.ContatosRealizados * 100) / x.MetaMensal;

                // Every ratio on contacts is guarded against division by zero. The classified,
                // generated and test-drive shares all use ContatosRealizados as the denominator.
                if (x.ContatosRealizados > 0)
                {
                    x.PerClassificado = (double)(x.ClientesClassificados * 100) / x.ContatosRealizados;
                    x.PerGerado = (double?)(x.Gerado * 100) / x.ContatosRealizados;
                    x.PerTestDrive = (double?)(x.TestDrive * 100) / x.ContatosRealizados;
                }

                if (x.Gerado > 0)
                {
                    // The interview share is taken over generated (passive) contacts, not over all
                    // contacts.
                    x.PerEntrevista = (double?)(x.Entrevista * 100) / x.Gerado;
                }

                if (x.Negociacao > 0)
                {
                    x.PerFaturado = (double?)(x.Faturado * 100) / x.Negociacao;
                }

                // This runs for every row, even when Negociacao is zero and PerFaturado was not
                // assigned in this method. For example, 4 invoices out of 10 proposals gives 40
                // and 60.
                x.PerPerdido = 100 - x.PerFaturado;
            });

            string SqlCarteiraClientes()
            {
                // Each subquery is already counted per contact, and SUM adds those counts per
                // group. Plain COUNT covers contacts and interest 1. Only contacts with
                // origin 'V' inside the date range are included.
                var sqlMontada =
                    @$"    SELECT 
                                CCO.EMPRESA Empresa,
                                CCO.REVENDA Revenda,
                                FVE.VENDEDOR Vendedor,
                                FVE.NOME Nome,
                                MAX(FOV.META_MENSAL_CONTATOS) MetaMensal,
                                COUNT(CCO.CONTATO) ContatosRealizados,
                                COUNT(CIN.INTERESSE) ClientesClassificados,
                                SUM(CPD.COUNT_CONTATOS) Gerado,
                                SUM((
                                        CASE 
                                            WHEN FCL.DTA_ENTREVISTA_CONS_RENNOTIA IS NOT NULL
                                                THEN 1
                                            ELSE 0
                                        END
                                        )) Entrevista,
                                SUM(CIT.INTERESSE) TestDrive,
                                SUM(VPT.PROPOSTA) Negociacao,
                                SUM(FMC2.FATURADO) Faturado
                            FROM 
                                CAC_CONTATO CCO
                            LEFT JOIN CAC_INTERESSE CIN ON CIN.EMPRESA = CCO.EMPRESA
                                AND CIN.REVENDA = CCO.REVENDA
                                AND CIN.CONTATO = CCO.CONTATO
                                AND CIN.INTERESSE = 1
                            LEFT JOIN FAT_VENDEDOR FVE ON FVE.EMPRESA = CCO.EMPRESA
                                AND FVE.REVENDA = CCO.REVENDA
                                AND FVE.USUARIO = CCO.USUARIO_ENCAMINHADO
                            LEFT JOIN FAT_CLIENTE FCL ON FCL.CLIENTE = CCO.CLIENTE
                            LEFT JOIN (
                                    SELECT FOV.EMPRESA,
	                                    FOV.REVENDA,
	                                    FOV.VENDEDOR,
	                                    SUM(FOV.META_MENSAL_CONTATOS) META_MENSAL_CONTATOS
                                    FROM FAT_OBJETIVO_VENDEDOR FOV
                                    WHERE FOV.ANO_MES BETWEEN :PeriodoContatosInicialAnoMes AND :PeriodoContatosFinalAnoMes
                                    GROUP BY FOV.EMPRESA,
	                                    FOV.REVENDA,
	                                    FOV.VENDEDOR
                                    ) FOV ON FOV.EMPRESA = CCO.EMPRESA
                                AND FOV.REVENDA = CCO.REVENDA
                                AND FOV.VENDEDOR = FVE.VENDEDOR
                            LEFT JOIN (
                                    SELECT CPD.EMPRESA,
	                                    CPD.REVENDA,
	                                    CPD.CONTATO,
	                                    COUNT(CPD.CONTATO) COUNT_CONTATOS
                                    FROM CAC_PROVIDENCIA CPD
                                    WHERE CPD.ATIVO_PASSIVO = 'P'
                                    GROUP BY CPD.EMPRESA,
	                                    CPD.REVENDA,
	                                    CPD.CONTATO
                                    ) CPD ON CPD.EMPRESA = CCO.EMPRESA
                                AND CPD.REVENDA = CCO.REVENDA
                                AND CPD.CONTATO = CCO.CONTATO
                            LEFT JOIN (
                                    SELECT CIT.EMPRESA,
	                                    CIT.REVENDA,
	                                    CIT.CONTATO,
	                                    COUNT(CIT.INTERESSE) INTERESSE
                                    FROM CAC_INTERESSE CIT
                                    WHERE CIT.DTA_TESTE_DRIVE IS NOT NULL
                                    GROUP BY CIT.EMPRESA,
	                                    CIT.REVENDA,
	                                    CIT.CONTATO
                                    ) CIT ON CIT.EMPRESA = CCO.EMPRESA
                                AND CIT.REVENDA = CCO.REVENDA
                                AND CIT.CONTATO = CCO.CONTATO
                            LEFT JOIN (
                                    SELECT VP.EMPRESA,
	                                    VP.REVENDA,
	                                    VP.CONTATO,
	                                    COUNT(VP.PROPOSTA) PROPOSTA
                                    FROM VEI_PROPOSTA VP
                                    GROUP BY VP.EMPRESA,
	                                    VP.REVENDA,
	                                    VP.CONTATO
                                    ) VPT ON VPT.EMPRESA = CCO.EMPRESA
                                AND VPT.REVENDA = CCO.REVENDA
                                AND VPT.CONTATO = CCO.CONTATO 
                            LEFT JOIN (
                                    SELECT FMC.EMPRESA,
	                                    FMC.REVENDA,
	                                    FMC.CONTATO,
	                                    COUNT(NUMERO_NOTA_FISCAL) FATURADO
                                    FROM FAT_MOVIMENTO_CAPA FMC
                                    GROUP BY FMC.EMPRESA,
	                                    FMC.REVENDA,
	                                    FMC.CONTATO
                                    ) FMC2 ON FMC2.EMPRESA = CCO.EMPRESA
                                AND FMC2.REVENDA = CCO.REVENDA
                                AND FMC2.CONTATO = CCO.CONTATO              
                            WHERE 
                                CCO.ORIGEM = 'V'
                                AND CCO.DTA_CONTATO BETWEEN :PeriodoContatosInicial AND :PeriodoContatosFinal";

                // With a company/store list, the helper builds the matching condition over
                // CCO.EMPRESA/CCO.REVENDA and returns a new parameter object, which replaces
                // parametrosInterno. Otherwise the :Empresa and :Revenda binds come from
                // parametros itself.
                if (!string.IsNullOrEmpty(parametros.EmpresaRevenda))
                {
                    SqlEmpresaRevendaResult empresa = FENLEMEXUtils.GetSqlInClauseEmpresaRevenda(parametros.EmpresaRevenda, "CCO.EMPRESA", "CCO.REVENDA", parametrosInterno);
                    sqlMontada += $" AND ({empresa.Command})";
                    parametrosInterno = empresa.Parameter;
                }
                else
                {
                    sqlMontada += " AND CCO.EMPRESA = :Empresa AND CCO.REVENDA = :Revenda";
                }

                // The salesperson list is passed through the integer IN helper before it is
                // concatenated, and it filters on FVE.USUARIO, not on FVE.VENDEDOR.
                if (!string.IsNullOrEmpty(parametros.Vendedor)) sqlMontada += " AND FVE.USUARIO IN (" + FENLEMEXUtils.SQLHigenizaInParametroInt(parametros.Vendedor, "Vendedor") + ")";

                // The grouping must list every non-aggregated column of the SELECT, so a new plain
                // column has to be added here as well.
                sqlMontada += " GROUP BY CCO.EMPRESA, CCO.REVENDA, FVE.VENDEDOR, FVE.NOME";

                return sqlMontada;
            }

            // List.Reverse flips the rows in place, so callers get them in the opposite order to
            // the rows the query returned.
            retorno.Reverse();
            return retorno;
        }

        /// <summary>
        /// Returns a new list of 15 header and description pairs on every call. It matches the
        /// report's columns and the percentages derived above, and needs no database access.
        /// </summary>
        public List<ListaSelectAux> ObterListaLegendaCarteiraClientes()
        {
            return new List<ListaSelectAux>()
            {
                new ListaSelectAux("META", "Meta mensal de contatos informada no cadastro de vendedores"),
                new ListaSelectAux("CONTATOS REALIZADOS", "Número de contatos abertos pelo vendedor no período"),
                new ListaSelectAux("% PLAN X REAL", "Percentual de contatos realizados sobre a meta"),
                new ListaSelectAux("CLASSIFICADOS", "Número de interesses de clientes registrados  "),
                new ListaSelectAux("% CLASSIFICADO",  "Percentual de interesses registrados sobre o número contatos realizados "),
                new ListaSelectAux("ATENDIMENTOS GERADOS", "Número de contatos passivos (cliente procurou a concessionária)"),
                new ListaSelectAux("% ATENDIMENTOS", "Percentual de contatos passivos sobre o número de contatos realizados     "),
                new ListaSelectAux("ENTREVISTAS CONSULTIVAS", "Número de entrevistas realizadas com os clientes"),
                new ListaSelectAux("% ENTREVISTAS", "Percentual de entrevistas realizadas sobre o número de atendimentos gerados"),
                new ListaSelectAux("TEST-DRIVES", "Número de cliente que agendaram o test-drive"),
                new ListaSelectAux("% TEST-DRIVES", "Percentual de test-drive agendados sobre o número de contatos realizados"),
                new ListaSelectAux("NEGOCIAÇÕES", "Número de propostas abertas "),
                new ListaSelectAux("VEÍCULOS FATURADOS", "Número de veículos vendidos"),
                new ListaSelectAux("% FECHAMENTO",  "Percentual de veículos vendidos sobre o número de propostas abertas"),
                new ListaSelectAux("% VENDA DESISTIDAS",  "Percentual de negócios não realizados sobre o número de propostas abertas")
            };
        }
    }
}
