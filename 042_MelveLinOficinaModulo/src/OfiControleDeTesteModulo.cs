/*
 * Builds the Oficina vehicle-test control report: a list of check records plus a monthly summary
 * table and a weekly summary. ConsultaControleDeTeste checks the date filter, runs MontaSQLCVT,
 * then calls MontaCDSResumoCVT, MontaResumoCVTMes, MontaCDSTemp and DesmontaCDSTemp in that order,
 * passing the month and week lists between them by ref. Rows are found by exact label or week
 * number through the reflection-based Locate. Month cells are reached by property name through
 * RetornaNomeMes, so labels and month names are the shared contract between the steps. Count rows
 * are filled first, percentage rows are derived from them, and the combined list is sorted by
 * label at the end; ObterInputVisiveis separately decides whether the screen is shown.
 */
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using static Dapper.SqlMapper;
using MelveLin.Geral.Modulos;

namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// Módulo que monta a consulta e os resumos do controle de veículos testados da Oficina.
    /// </summary> 
    public class OfiControleDeTesteModulo : BaseModulo
    {


        /// <summary>
        ///  Método para verificar campos visiveis na tela
        /// </summary>
        /// <returns></returns>
        public ControleDeTesteInputs ObterInputVisiveis(int empresa, int revenda)
        {
            // The brand and brand type come from the dealer identified by company and dealer. The
            // test-control screen is shown only for brand "RENNOTIA" with type "C".
            GerRevendaModulo modRevenda = new GerRevendaModulo(empresa, revenda);
            // Only TelaControleTesteVisible is set, so any other member of the returned inputs
            // keeps its default. String == is an ordinal, case-sensitive comparison, so a brand or
            // type that differs in case yields false.
            ControleDeTesteInputs t = new ControleDeTesteInputs();
            t.TelaControleTesteVisible = modRevenda.Marca == "RENNOTIA" && modRevenda.TipoMarca == "C";

            return t;
        }

        /// <summary>
        /// Entry point for the report. It rejects a missing or inverted date range, then runs the
        /// query and the four summary steps in a fixed order. The row skeleton must exist before
        /// counting, counts must exist before percentages are derived, and the percentage rows are
        /// merged and sorted last.
        /// </summary>
        public ConsultaControleDeTesteResult ConsultaControleDeTeste(ConsultaControleDeTesteRequest request)
        {
            // Both dates are required. If either is null, BeltaroException with code 412 is thrown
            // before any database work.
            if (request.DataInicial == null || request.DataFinal == null)
            {
                throw new BeltaroException("Filtro de datas deve ser preenchido.", null, 412);
            }

            // Only the date parts are compared. A start later in the day than the end, on the same
            // day, passes; a start on the day after the end throws.
            if (request.DataInicial.Value.Date > request.DataFinal.Value.Date)
            {
                throw new BeltaroException("Data Inicial não pode ser maior que a Data Final.", null, 412);
            }


            // The query runs first. MontaSQLCVT also writes new values into request.DataInicial
            // and request.DataFinal, and it throws on a null result, so everything below works on
            // a list that may be empty.
            List<MontaSQLCVTResult> ControleVeiculoTestado = MontaSQLCVT(request);
            // These two starting lists are replaced inside MontaCDSResumoCVT, which assigns new
            // lists through its ref parameters; TempControleMes is the only list used as created
            // here.
            List<CvtMes> ControleMes = new List<CvtMes>();
            List<CvtSemana> ControleSemana = new List<CvtSemana>();
            List<CvtMes> TempControleMes = new List<CvtMes>();

            // MontaResumoCVTMes only increments rows that Locate finds. Without this call every
            // count would silently stay at its default.
            MontaCDSResumoCVT(ref ControleMes, ref ControleSemana);
            // Counts go into the rows created just above, and the weekly counters go into the week
            // rows.
            MontaResumoCVTMes(ControleVeiculoTestado, ref ControleMes, ref ControleSemana);
            // MontaCDSTemp appends the percentage rows to TempControleMes only; ControleMes keeps
            // its counts untouched.
            MontaCDSTemp(ControleVeiculoTestado, ref ControleMes, ref ControleSemana, ref TempControleMes);
            // DesmontaCDSTemp merges TempControleMes into ControleMes and then replaces
            // ControleMes with a copy sorted by label.
            DesmontaCDSTemp(ref ControleMes, ref TempControleMes);

            // The braces below are a plain block that groups the assignments; they change nothing
            // about temp.
            ConsultaControleDeTesteResult temp = new ConsultaControleDeTesteResult();
            {
                temp.ControleVeiculoTestado = ControleVeiculoTestado;
                temp.ControleMes = ControleMes;
                temp.ControleSemana = ControleSemana;
            }
            return temp;
        }
        /// <summary>
        /// Builds and runs the check-record query for the request's company, dealer and date range,
        /// returning one MontaSQLCVTResult per joined row. The SQL is a single string. Only the two
        /// aggregate columns differ per database; everything else is shared by Oracle, SQL Server
        /// and any other database DbContext reports.
        /// </summary>
        public List<MontaSQLCVTResult> MontaSQLCVT(ConsultaControleDeTesteRequest request)
        {
            // For a database that is neither Oracle nor SQL Server, the two aggregate columns are
            // selected as NULL. The result keeps the same shape, and Observacoes and
            // DesNovoDefeito come back empty.
            String innerExpression= " NULL as Observacoes,\n" +
                                 " NULL as DesNovoDefeito ";
            // Oracle text: LISTAGG joins the observations, longer than one character, of the items
            // of the same check record (company, dealer, contact, type and realization date) as
            // 'Item n: text', separated by ', '. The second subquery joins the new-defect requests
            // (NOVO_DEFEITO = 'S') of the service order's contact as 'Solicitação n: text'. With
            // no such rows, a subquery yields NULL.
            if (DbContext.IsOracle()) {
                innerExpression = " (select distinct LISTAGG('Item ' || CAST(ORDEM AS VARCHAR(5)) || ': ' || OBSERVACAO, ', ')\n" +
                             "WITHIN group (order by CONTATO)\n" +
                              "from OFI_CHECK_VEICULO_ITEM IT\n" +
                             "where IT.EMPRESA = OCV.EMPRESA\n" +
                               "and IT.REVENDA = OCV.REVENDA\n" +
                               "and IT.CONTATO = OCV.CONTATO\n" +
                               "and IT.TIPO = OCV.TIPO\n" +
                               "and IT.DTA_REALIZACAO = OCV.DTA_REALIZACAO\n" +
                               "and LENGTH(OBSERVACAO) > 1) Observacoes,\n" +

                             "(select LISTAGG('Solicitação ' || TO_CHAR(OSOL.NRO_SOLICITACAO)||': '|| OSOL.DES_NOVO_DEFEITO, ', ') \n" +
                                     "within group (order by CONTATO) \n" +
                              "from OFI_SOLICITACAO OSOL \n" +
                              "where OSOL.EMPRESA = OOS.EMPRESA \n" +
                                "and OSOL.REVENDA = OOS.REVENDA \n" +
                                "and OSOL.CONTATO = OOS.CONTATO \n" +
                                "and OSOL.NOVO_DEFEITO = 'S') DesNovoDefeito ";
            }
            // SQL Server text does the same with STRING_AGG and + concatenation. It has no WITHIN
            // GROUP clause, so the order of the joined pieces is whatever the server produces.
            if (DbContext.IsSqlServer()) {
                innerExpression = " (select distinct STRING_AGG('Item ' + CAST( ORDEM AS VARCHAR(MAX)) + ': '  + OBSERVACAO, ', ')\n" +
                              "from OFI_CHECK_VEICULO_ITEM IT\n" +
                             "where IT.EMPRESA = OCV.EMPRESA\n" +
                               "and IT.REVENDA = OCV.REVENDA\n" +
                               "and IT.CONTATO = OCV.CONTATO\n" +
                               "and IT.TIPO = OCV.TIPO\n" +
                               "and IT.DTA_REALIZACAO = OCV.DTA_REALIZACAO\n" +
                               "and len(OBSERVACAO) > 1) Observacoes,\n" +

                             "(select STRING_AGG('Solicitação ' + CAST(OSOL.NRO_SOLICITACAO AS VARCHAR(5)) + ': ' + OSOL.DES_NOVO_DEFEITO, ', ') \n" +
                              "from OFI_SOLICITACAO OSOL \n" +
                              "where OSOL.EMPRESA = OOS.EMPRESA \n" +
                                "and OSOL.REVENDA = OOS.REVENDA \n" +
                                "and OSOL.CONTATO = OOS.CONTATO \n" +
                                "and OSOL.NOVO_DEFEITO = 'S' ) DesNovoDefeito ";
            }

            // Executor is the greatest mechanic name on the OS by the database's string ordering.
            // NroTeste counts check records of the same contact and type dated up to and including
            // this one, so a vehicle's first test gets 1 and later ones get 2, 3 and so on.
            // Mecanica and Eletrica are 'X' when the OS has a service whose category
            // identification is 'M' or 'E'. Revisao is 'X' when SERVICO_REVISAO is positive.
            // Continua is 'Sim' when an item of this check has SITUACAO 'P'. Repetido is 'Não'
            // only for the contact's latest check.
            var SQL = "select OCV.DTA_REALIZACAO DtaRealizacao,\n" +
                               "OA.PLACA Placa, \n" +
                               "OOS.NRO_OS NroOs, \n" +
                               "OOS.SITUACAO_OS SituacaoOs, \n" +
                               "OOS.SERVICO_INTERNO ServicoInterno, \n" +
                               "(select max(MEC.NOME) \n" +
                                  "from OFI_SERVICO_OS OSO \n" +
                                       "inner join OFI_MECANICO MEC \n" +
                                          "on (MEC.EMPRESA = OSO.EMPRESA \n" +
                                          "and MEC.REVENDA = OSO.REVENDA \n" +
                                          "and MEC.MECANICO = OSO.MECANICO) \n" +
                                 "where OSO.EMPRESA = OOS.EMPRESA \n" +
                                   "and OSO.REVENDA = OOS.REVENDA \n" +
                                   "and OSO.NRO_OS  = OOS.NRO_OS) Executor, \n" +
                               "(select count(1) \n" +
                                  "from OFI_CHECK_VEICULO O \n" +
                                 "where O.EMPRESA = OCV.EMPRESA \n" +
                                   "and O.REVENDA = OCV.REVENDA \n" +
                                   "and O.CONTATO = OCV.CONTATO \n" +
                                   "and O.TIPO    = OCV.TIPO \n" +
                                   "and O.DTA_REALIZACAO <= OCV.DTA_REALIZACAO) NroTeste, \n" +

                               "case when (select count(1) \n" +
                                            "from OFI_SERVICO_OS OSO \n" +
                                                 "inner join OFI_SERVICO SERV \n" +
                                                    "on (SERV.EMPRESA = OSO.EMPRESA \n" +
                                                    "and SERV.SERVICO = OSO.SERVICO) \n" +
                                                 "inner join OFI_CATEGORIA_SERVICO OCS \n" +
                                                    "on (OCS.EMPRESA = SERV.EMPRESA \n" +
                                                    "and OCS.CATEGORIA_SERVICO = SERV.CATEGORIA_SERVICO) \n" +
                                           "where OSO.EMPRESA = OOS.EMPRESA \n" +
                                             "and OSO.REVENDA = OOS.REVENDA \n" +
                                             "and OSO.NRO_OS  = OOS.NRO_OS \n" +
                                             "and OCS.IDENTIFICACAO = 'M') > 0 then 'X'\n" +
                                    "else ' ' end Mecanica, \n" +

                               "case when (select count(1) \n" +
                                            "from OFI_SERVICO_OS OSO \n" +
                                                 "inner join OFI_SERVICO SERV \n" +
                                                    "on (SERV.EMPRESA = OSO.EMPRESA \n" +
                                                    "and SERV.SERVICO = OSO.SERVICO) \n" +
                                                 "inner join OFI_CATEGORIA_SERVICO OCS \n" +
                                                    "on (OCS.EMPRESA = SERV.EMPRESA \n" +
                                                    "and OCS.CATEGORIA_SERVICO = SERV.CATEGORIA_SERVICO) \n" +
                                           "where OSO.EMPRESA = OOS.EMPRESA \n" +
                                             "and OSO.REVENDA = OOS.REVENDA \n" +
                                             "and OSO.NRO_OS  = OOS.NRO_OS \n" +
                                             "and OCS.IDENTIFICACAO = 'E') > 0 then 'X'\n" +
                                    "else ' ' end Eletrica, \n" +
                               "case when OOS.SERVICO_REVISAO > 0 then 'X'\n" +
                                    "else ' ' end Revisao, \n" +
                                      "case when OOS.OS_SERV_EXPRESSO = 'S' then 'X' \n" +
                                    "else ' ' end OsServExpresso, \n" +
                               "case when (select count(1) from OFI_CHECK_VEICULO_ITEM I \n" +
                                           "where I.EMPRESA = OCV.EMPRESA \n" +
                                             "and I.REVENDA = OCV.REVENDA \n" +
                                             "and I.CONTATO = OCV.CONTATO \n" +
                                             "and I.TIPO    = OCV.TIPO \n" +
                                             "and I.DTA_REALIZACAO = OCV.DTA_REALIZACAO \n" +
                                             "and I.SITUACAO = 'P') > 0 then 'Sim' \n" +
                                    "else 'Não' end Continua, \n" +
                               "case when (OCV.DTA_REALIZACAO = \n" +
                                         "(select max(DTA_REALIZACAO) \n" +
                                            "from OFI_CHECK_VEICULO OCV2 \n" +
                                           "where OCV2.EMPRESA = OCV.EMPRESA \n" +
                                             "and OCV2.REVENDA = OCV.REVENDA \n" +
                                             "and OCV2.TIPO = OCV.TIPO \n" +
                                             "and OCV2.CONTATO = OCV.CONTATO)) then 'Não'\n" +
                                    "else 'Sim' end Repetido, \n" +
                                    "" + innerExpression + "\n" +
                          "from OFI_CHECK_VEICULO OCV \n" +
                               "inner join OFI_ATENDIMENTO OA \n" +
                                  "on (OA.EMPRESA = OCV.EMPRESA \n" +
                                  "and OA.REVENDA = OCV.REVENDA \n" +
                                  "and OA.CONTATO = OCV.CONTATO) \n" +
                               "inner join OFI_ORDEM_SERVICO OOS \n" +
                                  "on (OOS.EMPRESA = OA.EMPRESA \n" +
                                  "and OOS.REVENDA = OA.REVENDA \n" +
                                  "and OOS.CONTATO = OA.CONTATO) \n" +
            "WHERE OCV.EMPRESA = :Empresa\n" +
            "AND OCV.REVENDA = :Revenda\n" +
            "AND OCV.DTA_REALIZACAO BETWEEN :DataInicial\n" +
                                          "AND :DataFinal\n" +
                            "AND OCV.TIPO = 'E'\n" +
                           "order by OCV.DTA_REALIZACAO, OA.PLACA ";

            // The dates are replaced by the results of PrimeiraHora and UltimaHora applied to
            // themselves. The assignments write back into request, which then serves as the
            // parameter object of the query.
            request.DataInicial = request.DataInicial.Value.PrimeiraHora();
            request.DataFinal = request.DataFinal.Value.UltimaHora();

            // The request supplies :Empresa, :Revenda, :DataInicial and :DataFinal. The WHERE
            // clause keeps only TIPO 'E' check records inside the inclusive BETWEEN range, and
            // rows come back ordered by realization date, then plate. OFI_ORDEM_SERVICO is joined
            // by contact, so a check record yields one row per service order of that attendance.
            var consulta = DbContext.ObterLista<MontaSQLCVTResult>(SQL, request);

            // Only a null result throws. An empty list is returned as it is and produces summaries
            // with no increments.
            if (consulta == null)
            {
                throw new BeltaroException("Nenhum registro encontrado com os parâmetros informados.", null, 412);
            }

            return consulta;
        }

        /// <summary>
        /// Creates the fixed skeleton of the monthly table (15 count rows, Ind 1 to 15) and of the
        /// weekly table (one row per week number from 1 to 53). The Linha texts are lookup keys:
        /// MontaResumoCVTMes and MontaCDSTemp find rows by exact string match. A label changed here
        /// but not there makes Locate fail, and that row's counts are dropped without an error.
        /// </summary>
        public void MontaCDSResumoCVT(ref List<CvtMes> meses, ref List<CvtSemana> semanas)
        {
            // A new list replaces whatever the caller passed, so a second call starts from fresh
            // rows instead of adding duplicates. If labels were duplicated, Locate would always
            // pick the first one.
            meses = new List<CvtMes>();

            meses.Add(new CvtMes
            {
                Ind = 1,
                Linha = "1 Entrega de Veículos (AGE1)"
            });

            // This label contains an en dash, not a hyphen. The lookups in MontaResumoCVTMes and
            // MontaCDSTemp use the same character and must keep it.
            meses.Add(new CvtMes
            {
                Ind = 2,
                Linha = "2 Entrega de Veículos – Serviços Internos"
            });
            meses.Add(new CvtMes
            {
                Ind = 3,
                Linha = "3 Veículos Testados"
            });
            meses.Add(new CvtMes
            {
                Ind = 4,
                Linha = "4 Testes Realizados"
            });
            meses.Add(new CvtMes
            {
                Ind = 5,
                Linha = "5 Testes Repetidos"
            });
            // Ind 6 to 10 break row 4 down by category, and Ind 11 to 15 do the same for row 5.
            // Ind follows insertion order, while the final display order comes from sorting Linha
            // in DesmontaCDSTemp.
            meses.Add(new CvtMes
            {
                Ind = 6,
                Linha = "4.1 Testes Realizados - Mecanica"
            });
            meses.Add(new CvtMes
            {
                Ind = 7,
                Linha = "4.2 Testes Realizados - Eletrica"
            });
            meses.Add(new CvtMes
            {
                Ind = 8,
                Linha = "4.3 Testes Realizados - Revisao"
            });
            meses.Add(new CvtMes
            {
                Ind = 9,
                Linha = "4.4 Testes Realizados - Servico Expresso"
            });
            meses.Add(new CvtMes
            {
                Ind = 10,
                Linha = "4.5 Testes Realizados - Total"
            });
            meses.Add(new CvtMes
            {
                Ind = 11,
                Linha = "5.1 Testes Repetidos - Mecanica"
            });
            meses.Add(new CvtMes
            {
                Ind = 12,
                Linha = "5.2 Testes Repetidos - Eletrica"
            });
            meses.Add(new CvtMes
            {
                Ind = 13,
                Linha = "5.3 Testes Repetidos - Revisao"
            });
            meses.Add(new CvtMes
            {
                Ind = 14,
                Linha = "5.4 Testes Repetidos - Servico Expresso"
            });
            meses.Add(new CvtMes
            {
                Ind = 15,
                Linha = "5.5 Testes Repetidos - Total"
            });

            // Week rows only carry their number here. Qtd1, Qtd2, Qtd3 and Percentualvt start at
            // their defaults and are filled by MontaResumoCVTMes.
            semanas = new List<CvtSemana>();
            // A record whose WeekOfTheYear falls outside 1 to 53 has no row to match and is left
            // out of the weekly summary.
            for (int i = 1; i <= 53; i++)
            {
                semanas.Add(new CvtSemana
                {
                    Semana = i 
                });
            }

            return;
        }
        /// <summary>
        /// Makes a single pass over the query rows. For each record it adds one to the month cell
        /// and to the Total of every count row the record qualifies for, and it updates the
        /// counters of the record's week row. Each update first finds the row through Locate by
        /// label, then reads and writes the month property by the name RetornaNomeMes gives, so
        /// cells are reached by reflection rather than by typed members.
        /// </summary>
        public void MontaResumoCVTMes(List<MontaSQLCVTResult> consulta, ref List<CvtMes> meses, ref List<CvtSemana> semanas )
        {
            // These initial objects are only placeholders for the ref argument. Each successful
            // Locate points the variable at a row of meses or semanas, and the increments apply to
            // that row.
            CvtMes mesControle = new CvtMes();
            CvtSemana semanaControle = new CvtSemana();
     
            foreach (MontaSQLCVTResult CVT in consulta)
            {
                int mes;
                int semana;
                // DateTime.Month is always 1 to 12, so RetornaNomeMes returns a real month name
                // here.
                mes = CVT.DtaRealizacao.Date.Month;
                semana = CVT.DtaRealizacao.WeekOfTheYear();

                // Records with SituacaoOs 9 count in row 1. Among those, a positive ServicoInterno
                // also counts in row 2, so row 2's increments are a subset of row 1's.
                if (CVT.SituacaoOs == 9)
                {
                    if (Locate(meses, "Linha", "1 Entrega de Veículos (AGE1)", ref mesControle))
                    {
                        // Increment by reflection: the cell value is turned into a string and back
                        // to int with ToInt, one is added, and the result is written back. A cell
                        // holding 4 for Marco becomes 5, and Total rises by one alongside it.
                        mesControle.GetType().GetProperty(RetornaNomeMes(mes)).SetValue(mesControle, ((mesControle.GetType().GetProperty(RetornaNomeMes(mes)).GetValue(mesControle).ToString()).ToInt() + 1));                        
                        mesControle.Total = mesControle.Total + 1;
                    }
                    if ((CVT.ServicoInterno) > 0)
                    {
                        if (Locate(meses, "Linha", "2 Entrega de Veículos – Serviços Internos", ref mesControle))
                        {
                            mesControle.GetType().GetProperty(RetornaNomeMes(mes)).SetValue(mesControle, ((mesControle.GetType().GetProperty(RetornaNomeMes(mes)).GetValue(mesControle).ToString()).ToInt() + 1));
                            mesControle.Total = mesControle.Total + 1;
                        }
                    }

                }

                // NroTeste 1 marks a vehicle's first test, counted in row 3. Row 4 takes every
                // record and row 5 every record whose NroTeste is not 1, so each month's
                // increments to rows 3 and 5 add up to those of row 4.
                if ((CVT.NroTeste) == 1)
                {
                    if (Locate(meses, "Linha", "3 Veículos Testados", ref mesControle))
                    {
                        mesControle.GetType().GetProperty(RetornaNomeMes(mes)).SetValue(mesControle, (((mesControle.GetType().GetProperty(RetornaNomeMes(mes)).GetValue(mesControle).ToString()).ToInt()) + 1));
                        mesControle.Total = mesControle.Total + 1;
                    };
                }

                // Unconditional: every query row counts as one test performed.
                if (Locate(meses, "Linha", "4 Testes Realizados", ref mesControle))
                {
                    mesControle.GetType().GetProperty(RetornaNomeMes(mes)).SetValue(mesControle, ((mesControle.GetType().GetProperty(RetornaNomeMes(mes)).GetValue(mesControle).ToString()).ToInt() + 1));
                    mesControle.Total = mesControle.Total + 1;
                };

                // This is the exact complement of the row 3 condition.
                if (((CVT.NroTeste) != 1))
                {
                    if (Locate(meses, "Linha", "5 Testes Repetidos", ref mesControle))
                    {
                        mesControle.GetType().GetProperty(RetornaNomeMes(mes)).SetValue(mesControle, ((mesControle.GetType().GetProperty(RetornaNomeMes(mes)).GetValue(mesControle).ToString()).ToInt() + 1));
                        mesControle.Total = mesControle.Total + 1;
                    };
                };

                // Each category row from 4.1 to 4.4 also feeds 4.5, inside the same found block. A
                // record can carry several flags, so 4.5 counts category hits rather than tests: a
                // record with Mecanica and Eletrica both 'X' adds 2 to 4.5 but only 1 to row 4.
                if (((CVT.Mecanica) == "X"))
                {
                    if (Locate(meses, "Linha", "4.1 Testes Realizados - Mecanica", ref mesControle))
                    {
                        mesControle.GetType().GetProperty(RetornaNomeMes(mes)).SetValue(mesControle, ((mesControle.GetType().GetProperty(RetornaNomeMes(mes)).GetValue(mesControle).ToString()).ToInt() + 1));
                        mesControle.Total = mesControle.Total + 1;

                        // This Locate moves mesControle from the 4.1 row to the 4.5 row. The next
                        // category block calls Locate again, so no row reference carries across
                        // blocks.
                        if (Locate(meses, "Linha", "4.5 Testes Realizados - Total", ref mesControle))
                        {
                            mesControle.GetType().GetProperty(RetornaNomeMes(mes)).SetValue(mesControle, ((mesControle.GetType().GetProperty(RetornaNomeMes(mes)).GetValue(mesControle).ToString()).ToInt() + 1));
                            mesControle.Total = mesControle.Total + 1;
                        };
                    }
                }

                if (((CVT.Eletrica) == "X"))
                {
                    if (Locate(meses, "Linha", "4.2 Testes Realizados - Eletrica", ref mesControle))
                    {
                        mesControle.GetType().GetProperty(RetornaNomeMes(mes)).SetValue(mesControle, ((mesControle.GetType().GetProperty(RetornaNomeMes(mes)).GetValue(mesControle).ToString()).ToInt() + 1));
                        mesControle.Total = mesControle.Total + 1;

                        if (Locate(meses, "Linha", "4.5 Testes Realizados - Total", ref mesControle))
                        {
                            mesControle.GetType().GetProperty(RetornaNomeMes(mes)).SetValue(mesControle, ((mesControle.GetType().GetProperty(RetornaNomeMes(mes)).GetValue(mesControle).ToString()).ToInt() + 1));
                            mesControle.Total = mesControle.Total + 1;
                        };
                    }
                }

                if (((CVT.Revisao) == "X"))
                {
                    if (Locate(meses, "Linha", "4.3 Testes Realizados - Revisao", ref mesControle))
                    {
                        mesControle.GetType().GetProperty(RetornaNomeMes(mes)).SetValue(mesControle, ((mesControle.GetType().GetProperty(RetornaNomeMes(mes)).GetValue(mesControle).ToString()).ToInt() + 1));
                        mesControle.Total = mesControle.Total + 1;

                        if (Locate(meses, "Linha", "4.5 Testes Realizados - Total", ref mesControle))
                        {
                            mesControle.GetType().GetProperty(RetornaNomeMes(mes)).SetValue(mesControle, ((mesControle.GetType().GetProperty(RetornaNomeMes(mes)).GetValue(mesControle).ToString()).ToInt() + 1));
                            mesControle.Total = mesControle.Total + 1;
                        };
                    }
                };

                // OsServExpresso is 'X' when the query found OS_SERV_EXPRESSO = 'S' on the service
                // order.
                if (((CVT.OsServExpresso) == "X"))
                {
                    if (Locate(meses, "Linha", "4.4 Testes Realizados - Servico Expresso", ref mesControle))
                    {
                        mesControle.GetType().GetProperty(RetornaNomeMes(mes)).SetValue(mesControle, ((mesControle.GetType().GetProperty(RetornaNomeMes(mes)).GetValue(mesControle).ToString()).ToInt() + 1));
                        mesControle.Total = mesControle.Total + 1;

                        if (Locate(meses, "Linha", "4.5 Testes Realizados - Total", ref mesControle))
                        {
                            mesControle.GetType().GetProperty(RetornaNomeMes(mes)).SetValue(mesControle, ((mesControle.GetType().GetProperty(RetornaNomeMes(mes)).GetValue(mesControle).ToString()).ToInt() + 1));
                            mesControle.Total = mesControle.Total + 1;
                        };
                    }
                };

                // In the repeated-test breakdown, 5.1 and 5.4 test NroTeste > 1, while 5.2 and 5.3
                // test NroTeste != 1. NroTeste counts the record itself, so it is at least 1 for
                // rows of this query, and both forms pick the same records. Each hit also adds to
                // 5.5.
                if ((CVT.Mecanica) == "X" && ((CVT.NroTeste) > 1))
                {
                    if (Locate(meses, "Linha", "5.1 Testes Repetidos - Mecanica", ref mesControle))
                    {
                        mesControle.GetType().GetProperty(RetornaNomeMes(mes)).SetValue(mesControle, ((mesControle.GetType().GetProperty(RetornaNomeMes(mes)).GetValue(mesControle).ToString()).ToInt() + 1));
                        mesControle.Total = mesControle.Total + 1;

                        if (Locate(meses, "Linha", "5.5 Testes Repetidos - Total", ref mesControle))
                        {
                            mesControle.GetType().GetProperty(RetornaNomeMes(mes)).SetValue(mesControle, ((mesControle.GetType().GetProperty(RetornaNomeMes(mes)).GetValue(mesControle).ToString()).ToInt() + 1));
                            mesControle.Total = mesControle.Total + 1;
                        };
                    }
                };

                if ((CVT.Eletrica) == "X" && ((CVT.NroTeste) != 1))
                {
                    if (Locate(meses, "Linha", "5.2 Testes Repetidos - Eletrica", ref mesControle))
                    {
                        mesControle.GetType().GetProperty(RetornaNomeMes(mes)).SetValue(mesControle, ((mesControle.GetType().GetProperty(RetornaNomeMes(mes)).GetValue(mesControle).ToString()).ToInt() + 1));
                        mesControle.Total = mesControle.Total + 1;
                        if (Locate(meses, "Linha", "5.5 Testes Repetidos - Total", ref mesControle))
                        {
                            mesControle.GetType().GetProperty(RetornaNomeMes(mes)).SetValue(mesControle, ((mesControle.GetType().GetProperty(RetornaNomeMes(mes)).GetValue(mesControle).ToString()).ToInt() + 1));
                            mesControle.Total = mesControle.Total + 1;
                        };
                    }
                };

                if ((CVT.Revisao) == "X" && ((CVT.NroTeste) != 1))
                {
                    if (Locate(meses, "Linha", "5.3 Testes Repetidos - Revisao", ref mesControle))
                    {
                        mesControle.GetType().GetProperty(RetornaNomeMes(mes)).SetValue(mesControle, ((mesControle.GetType().GetProperty(RetornaNomeMes(mes)).GetValue(mesControle).ToString()).ToInt() + 1));
                        mesControle.Total = mesControle.Total + 1;

                        if (Locate(meses, "Linha", "5.5 Testes Repetidos - Total", ref mesControle))
                        {
                            mesControle.GetType().GetProperty(RetornaNomeMes(mes)).SetValue(mesControle, ((mesControle.GetType().GetProperty(RetornaNomeMes(mes)).GetValue(mesControle).ToString()).ToInt() + 1));
                            mesControle.Total = mesControle.Total + 1;
                        };
                    }
                };

                if ((CVT.OsServExpresso) == "X" && ((CVT.NroTeste) > 1))
                {
                    if (Locate(meses, "Linha", "5.4 Testes Repetidos - Servico Expresso", ref mesControle))
                    {
                        mesControle.GetType().GetProperty(RetornaNomeMes(mes)).SetValue(mesControle, ((mesControle.GetType().GetProperty(RetornaNomeMes(mes)).GetValue(mesControle).ToString()).ToInt() + 1));
                        mesControle.Total = mesControle.Total + 1;

                        if (Locate(meses, "Linha", "5.5 Testes Repetidos - Total", ref mesControle))
                        {
                            mesControle.GetType().GetProperty(RetornaNomeMes(mes)).SetValue(mesControle, ((mesControle.GetType().GetProperty(RetornaNomeMes(mes)).GetValue(mesControle).ToString()).ToInt() + 1));
                            mesControle.Total = mesControle.Total + 1;
                        };
                    }
                };

                //Calcula o resumo para tela da Semana
                if (Locate(semanas, "Semana", semana, ref semanaControle))
                {
                    // Qtd1 counts first tests (NroTeste 1) with no pending item (Continua 'Não').
                    // Qtd2 counts records with SituacaoOs 9, and Qtd3 counts those among them with
                    // internal service, so Qtd3 is part of Qtd2.
                    if (CVT.NroTeste == 1 && CVT.Continua == "Não")
                    {
                        semanaControle.Qtd1 = semanaControle.Qtd1 + 1;
                    }
                    if (CVT.SituacaoOs == 9)
                    {
                        semanaControle.Qtd2 = semanaControle.Qtd2 + 1;
                    }
                    if (CVT.SituacaoOs == 9 && CVT.ServicoInterno > 0)
                    {
                        semanaControle.Qtd3 = semanaControle.Qtd3 + 1;
                    }
                    try { 
                        // The percentage is recomputed after every record, so the value left at
                        // the end covers all records of that week. With Qtd1 3, Qtd2 4 and Qtd3 1,
                        // the divisor is 5 and the result is 60. The divisor adds Qtd3 on top of
                        // Qtd2, just as row 16 adds row 2 to row 1. The catch turns any exception
                        // from this line into 0.
                        semanaControle.Percentualvt = semanaControle.Qtd1 * 100 / (semanaControle.Qtd2 + semanaControle.Qtd3);
                    } catch {
                        semanaControle.Percentualvt = 0;
                    };
                }
            }
        }
        
        /// <summary>
        /// Maps a month number to the name of the matching CvtMes property, which the reflection
        /// code reads and writes. The names must stay spelled exactly as those properties,
        /// including Marco without a cedilla. Every caller here passes DateTime.Month or a loop
        /// index from 1 to 12, so none of them reaches the empty-string default.
        /// </summary>
        public string RetornaNomeMes(int mes)
        {
            switch (mes)
            {
                case 1:
                    return "Janeiro";
                case 2:
                    return "Fevereiro";
                case 3:
                    return "Marco";
                case 4:
                    return "Abril";
                case 5:
                    return "Maio";
                case 6:
                    return "Junho";
                case 7:
                    return "Julho";
                case 8:
                    return "Agosto";
                case 9:
                    return "Setembro";
                case 10:
                    return "Outubro";
                case 11:
                    return "Novembro";
                case 12:
                    return "Dezembro";
                default:
                    return "";
            }
        }
        /// <summary>
        /// Linear search for the first item whose property named campo, converted to string, equals
        /// consulta converted to string; that item goes into resultado and true is returned.
        /// Comparing text lets one method serve both labels (Linha against a string) and week
        /// numbers (Semana against an int): week 7 matches when Semana's text is "7". On no match,
        /// resultado keeps its previous value and false is returned. A campo that GetProperty does
        /// not find, or a null property value, throws instead.
        /// </summary>
        public bool Locate<T>(List<T> meses, string campo, object consulta, ref T resultado)
        {
            foreach (var mes in meses)
            {
                if (mes.GetType().GetProperty(campo).GetValue(mes).ToString() == consulta.ToString())
                {
                    resultado = mes;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Derives the percentage rows Ind 16 to 26 from the count rows and appends them to
        /// tempCVT. Each block copies a denominator row into a new CvtMes. It then replaces each
        /// month cell and the Total with numerator / denominator * 100, passed through
        /// DoubleExtensions.Arredonda with 0 and cast to int. Rows 17 to 21 use row 4 as
        /// denominator with 4.1 to 4.5 as numerators, and rows 22 to 26 use row 5 with 5.1 to 5.5.
        /// </summary>
        public void MontaCDSTemp(List<MontaSQLCVTResult> consulta, ref List<CvtMes> meses, ref List<CvtSemana> semanas, ref List<CvtMes> tempCVT)
        {
            CvtMes mesControle = new CvtMes();

            // For row 16, the denominator is row 1 plus row 2, month by month, and the numerator
            // is row 3.
            if (Locate(meses, "Linha", "1 Entrega de Veículos (AGE1)", ref mesControle))
            {

                // The new row lives only in tempCVT until DesmontaCDSTemp merges it. Locate never
                // finds it in this method, so the arithmetic below reads and writes it directly.
                CvtMes mes = new CvtMes();
                mes.Ind = 16;
                mes.Linha = "% Veículos Testado";

                for (int m = 1; m <= 12; m++)
                {

                    // The PropertyInfo comes from mesControle's type but is applied to mes. Both
                    // are CvtMes, so the same property is set and the row 1 cell is copied.
                    mesControle.GetType().GetProperty(RetornaNomeMes(m)).SetValue(mes, mesControle.GetType().GetProperty(RetornaNomeMes(m)).GetValue(mesControle).ToString().ToInt());
                }
                mes.Total = mesControle.Total;

                if (Locate(meses, "Linha", "2 Entrega de Veículos – Serviços Internos", ref mesControle))
                {
                    for (int m = 1; m <= 12; m++)
                    {
                        // Adds row 2 to the copied row 1 cell: with 8 deliveries and 2
                        // internal-service deliveries in a month, the cell becomes 10.
                        mesControle.GetType().GetProperty(RetornaNomeMes(m)).SetValue(mes, (mesControle.GetType().GetProperty(RetornaNomeMes(m)).GetValue(mesControle).ToString().ToInt() + mes.GetType().GetProperty(RetornaNomeMes(m)).GetValue(mes).ToString().ToInt()));
                    }
                    mes.Total = mes.Total + mesControle.Total;
                    if (Locate(meses, "Linha", "3 Veículos Testados", ref mesControle))
                    {
                        for (int m = 1; m <= 12; m++)
                        {
                            // A month whose summed cell is zero is set to 0 instead of being
                            // divided.
                            if (mes.GetType().GetProperty(RetornaNomeMes(m)).GetValue(mes).ToString().ToInt() > 0)
                            {
                                // The float cast applies to the numerator before dividing, so this
                                // is not integer division. For example, 5 tested vehicles over a
                                // sum of 10 gives 0.5 * 100 = 50, which Arredonda receives with 0
                                // and the result is cast to int.
                                int temp = (int)DoubleExtensions.Arredonda((float)mesControle.GetType().GetProperty(RetornaNomeMes(m)).GetValue(mesControle).ToString().ToInt() / mes.GetType().GetProperty(RetornaNomeMes(m)).GetValue(mes).ToString().ToInt() * 100, 0);
                                mes.GetType().GetProperty(RetornaNomeMes(m)).SetValue(mes, temp);
                            }
                            else
                            {
                                mesControle.GetType().GetProperty(RetornaNomeMes(m)).SetValue(mes, 0);
                            }


                        }
                        // The Total follows the same rule using the two Totals; a zero sum gives
                        // 0.
                        if (mes.Total > 0)
                        {
                            mes.Total = (int)DoubleExtensions.Arredonda((float)mesControle.Total / mes.Total * 100, 0);
                        } else
                        {
                            mes.Total = 0;
                        }
                    }
                }
                // The row is added even when row 2 or row 3 is not found. In that case it holds
                // the raw counts copied so far instead of percentages.
                tempCVT.Add(mes);
            }
            //4 Testes Realizados / Mecanica
            if (Locate(meses, "Linha", "4 Testes Realizados", ref mesControle))
            {
                // Row 17 and the four blocks after it repeat the row 16 pattern without the
                // summing step: row 4 is copied as denominator and 4.1 to 4.5 supply the
                // numerators. Each block calls Locate on row 4 again because the previous block
                // moved mesControle to its numerator row.
                CvtMes mes = new CvtMes();
                mes.Ind = 17;
                mes.Linha = "% Testes Realizados - Mecanica";

                for (int m = 1; m <= 12; m++)
                {

                    mesControle.GetType().GetProperty(RetornaNomeMes(m)).SetValue(mes, mesControle.GetType().GetProperty(RetornaNomeMes(m)).GetValue(mesControle).ToString().ToInt());
                }
                mes.Total = mesControle.Total;

                if (Locate(meses, "Linha", "4.1 Testes Realizados - Mecanica", ref mesControle))
                {
                    for (int m = 1; m <= 12; m++)
                    {
                        // The check reads mes through a PropertyInfo from mesControle's type. Both
                        // are CvtMes, so this tests the copied row 4 cell. Example: row 4 holding
                        // 20 and 4.1 holding 5 gives 25.
                        if (mesControle.GetType().GetProperty(RetornaNomeMes(m)).GetValue(mes).ToString().ToInt() > 0)
                        {
                            int temp = (int)DoubleExtensions.Arredonda((float)mesControle.GetType().GetProperty(RetornaNomeMes(m)).GetValue(mesControle).ToString().ToInt() / mes.GetType().GetProperty(RetornaNomeMes(m)).GetValue(mes).ToString().ToInt() * 100, 0);
                            mes.GetType().GetProperty(RetornaNomeMes(m)).SetValue(mes, temp);
                        }
                        else
                        {
                            mesControle.GetType().GetProperty(RetornaNomeMes(m)).SetValue(mes, 0);
                        }


                    }
                    if (mes.Total > 0)
                    {
                        mes.Total = (int)DoubleExtensions.Arredonda((float)mesControle.Total / mes.Total * 100, 0);
                    }
                    else
                    {
                        mes.Total = 0;
                    }
                }
                // The row is added whether or not 4.1 was found; without it, the row keeps row 4's
                // raw counts.
                tempCVT.Add(mes);
            }
            //4 Testes Realizados / Eletrica
            if (Locate(meses, "Linha", "4 Testes Realizados", ref mesControle))
            {
                // Row 18 is the electrical share of row 4, taken from row 4.2.
                CvtMes mes = new CvtMes();
                mes.Ind = 18;
                mes.Linha = "% Testes Realizados - Eletrica";

                for (int m = 1; m <= 12; m++)
                {

                    mesControle.GetType().GetProperty(RetornaNomeMes(m)).SetValue(mes, mesControle.GetType().GetProperty(RetornaNomeMes(m)).GetValue(mesControle).ToString().ToInt());
                }
                mes.Total = mesControle.Total;

                if (Locate(meses, "Linha", "4.2 Testes Realizados - Eletrica", ref mesControle))
                {
                    for (int m = 1; m <= 12; m++)
                    {
                        if (mesControle.GetType().GetProperty(RetornaNomeMes(m)).GetValue(mes).ToString().ToInt() > 0)
                        {
                            int temp = (int)DoubleExtensions.Arredonda((float)mesControle.GetType().GetProperty(RetornaNomeMes(m)).GetValue(mesControle).ToString().ToInt() / mes.GetType().GetProperty(RetornaNomeMes(m)).GetValue(mes).ToString().ToInt() * 100, 0);
                            mes.GetType().GetProperty(RetornaNomeMes(m)).SetValue(mes, temp);
                        }
                        else
                        {
                            mesControle.GetType().GetProperty(RetornaNomeMes(m)).SetValue(mes, 0);
                        }


                    }
                    if (mes.Total > 0)
                    {
                        mes.Total = (int)DoubleExtensions.Arredonda((float)mesControle.Total / mes.Total * 100, 0);
                    }
                    else
                    {
                        mes.Total = 0;
                    }
                }
                tempCVT.Add(mes);
            }
            //4 Testes Realizados / Revisao
            if (Locate(meses, "Linha", "4 Testes Realizados", ref mesControle))
            {
                // Row 19 is the revision share of row 4, taken from row 4.3.
                CvtMes mes = new CvtMes();
                mes.Ind = 19;
                mes.Linha = "% Testes Realizados - Revisao";

                for (int m = 1; m <= 12; m++)
                {

                    mesControle.GetType().GetProperty(RetornaNomeMes(m)).SetValue(mes, mesControle.GetType().GetProperty(RetornaNomeMes(m)).GetValue(mesControle).ToString().ToInt());
                }
                mes.Total = mesControle.Total;

                if (Locate(meses, "Linha", "4.3 Testes Realizados - Revisao", ref mesControle))
                {
                    for (int m = 1; m <= 12; m++)
                    {
                        if (mesControle.GetType().GetProperty(RetornaNomeMes(m)).GetValue(mes).ToString().ToInt() > 0)
                        {
                            int temp = (int)DoubleExtensions.Arredonda((float)mesControle.GetType().GetProperty(RetornaNomeMes(m)).GetValue(mesControle).ToString().ToInt() / mes.GetType().GetProperty(RetornaNomeMes(m)).GetValue(mes).ToString().ToInt() * 100, 0);
                            mes.GetType().GetProperty(RetornaNomeMes(m)).SetValue(mes, temp);
                        }
                        else
                        {
                            mesControle.GetType().GetProperty(RetornaNomeMes(m)).SetValue(mes, 0);
                        }


                    }
                    if (mes.Total > 0)
                    {
                        mes.Total = (int)DoubleExtensions.Arredonda((float)mesControle.Total / mes.Total * 100, 0);
                    }
                    else
                    {
                        mes.Total = 0;
                    }
                }
                tempCVT.Add(mes);
            }
            //4 Testes Realizados / Servico Expresso
            if (Locate(meses, "Linha", "4 Testes Realizados", ref mesControle))
            {
                // Row 20 is the express-service share of row 4, taken from row 4.4.
                CvtMes mes = new CvtMes();
                mes.Ind = 20;
                mes.Linha = "% Testes Realizados - Servico Expresso";

                for (int m = 1; m <= 12; m++)
                {

                    mesControle.GetType().GetProperty(RetornaNomeMes(m)).SetValue(mes, mesControle.GetType().GetProperty(RetornaNomeMes(m)).GetValue(mesControle).ToString().ToInt());
                }
                mes.Total = mesControle.Total;

                if (Locate(meses, "Linha", "4.4 Testes Realizados - Servico Expresso", ref mesControle))
                {
                    for (int m = 1; m <= 12; m++)
                    {
                        if (mesControle.GetType().GetProperty(RetornaNomeMes(m)).GetValue(mes).ToString().ToInt() > 0)
                        {
                            int temp = (int)DoubleExtensions.Arredonda((float)mesControle.GetType().GetProperty(RetornaNomeMes(m)).GetValue(mesControle).ToString().ToInt() / mes.GetType().GetProperty(RetornaNomeMes(m)).GetValue(mes).ToString().ToInt() * 100, 0);
                            mes.GetType().GetProperty(RetornaNomeMes(m)).SetValue(mes, temp);
                        }
                        else
                        {
                            mesControle.GetType().GetProperty(RetornaNomeMes(m)).SetValue(mes, 0);
                        }


                    }
                    if (mes.Total > 0)
                    {
                        mes.Total = (int)DoubleExtensions.Arredonda((float)mesControle.Total / mes.Total * 100, 0);
                    }
                    else
                    {
                        mes.Total = 0;
                    }
                }
                tempCVT.Add(mes);
            }
            //4 Testes Realizados / Total
            if (Locate(meses, "Linha", "4 Testes Realizados", ref mesControle))
            {
                // Row 21 divides 4.5 by row 4. Because 4.5 counts category hits, the result can
                // exceed 100: 24 hits over 20 tests gives 120.
                CvtMes mes = new CvtMes();
                mes.Ind = 21;
                mes.Linha = "% Testes Realizados";

                for (int m = 1; m <= 12; m++)
                {

                    mesControle.GetType().GetProperty(RetornaNomeMes(m)).SetValue(mes, mesControle.GetType().GetProperty(RetornaNomeMes(m)).GetValue(mesControle).ToString().ToInt());
                }
                mes.Total = mesControle.Total;

                if (Locate(meses, "Linha", "4.5 Testes Realizados - Total", ref mesControle))
                {
                    for (int m = 1; m <= 12; m++)
                    {
                        if (mesControle.GetType().GetProperty(RetornaNomeMes(m)).GetValue(mes).ToString().ToInt() > 0)
                        {
                            int temp = (int)DoubleExtensions.Arredonda((float)mesControle.GetType().GetProperty(RetornaNomeMes(m)).GetValue(mesControle).ToString().ToInt() / mes.GetType().GetProperty(RetornaNomeMes(m)).GetValue(mes).ToString().ToInt() * 100, 0);
                            mes.GetType().GetProperty(RetornaNomeMes(m)).SetValue(mes, temp);
                        }
                        else
                        {
                            mesControle.GetType().GetProperty(RetornaNomeMes(m)).SetValue(mes, 0);
                        }


                    }
                    if (mes.Total > 0)
                    {
                        mes.Total = (int)DoubleExtensions.Arredonda((float)mesControle.Total / mes.Total * 100, 0);
                    }
                    else
                    {
                        mes.Total = 0;
                    }
                }
                tempCVT.Add(mes);
            }
            //5 Testes Repetidos / mecanica
            if (Locate(meses, "Linha", "5 Testes Repetidos", ref mesControle))
            {
                // Rows 22 to 26 mirror rows 17 to 21, with row 5 (repeated tests) as denominator
                // and rows 5.1 to 5.5 as numerators. A month with no repeated tests gets 0.
                CvtMes mes = new CvtMes();
                mes.Ind = 22;
                mes.Linha = "% Testes Repetidos - Mecanica";

                for (int m = 1; m <= 12; m++)
                {
                    mesControle.GetType().GetProperty(RetornaNomeMes(m)).SetValue(mes, mesControle.GetType().GetProperty(RetornaNomeMes(m)).GetValue(mesControle).ToString().ToInt());
                }
                mes.Total = mesControle.Total;

                if (Locate(meses, "Linha", "5.1 Testes Repetidos - Mecanica", ref mesControle))
                {
                    for (int m = 1; m <= 12; m++)
                    {
                        if (mesControle.GetType().GetProperty(RetornaNomeMes(m)).GetValue(mes).ToString().ToInt() > 0)
                        {
                            int temp = (int)DoubleExtensions.Arredonda((float)mesControle.GetType().GetProperty(RetornaNomeMes(m)).GetValue(mesControle).ToString().ToInt() / mes.GetType().GetProperty(RetornaNomeMes(m)).GetValue(mes).ToString().ToInt() * 100, 0);
                            mes.GetType().GetProperty(RetornaNomeMes(m)).SetValue(mes, temp);
                        }
                        else
                        {
                            mesControle.GetType().GetProperty(RetornaNomeMes(m)).SetValue(mes, 0);
                        }
                    }
                    if (mes.Total > 0)
                    {
                        mes.Total = (int)DoubleExtensions.Arredonda((float)mesControle.Total / mes.Total * 100, 0);
                    }
                    else
                    {
                        mes.Total = 0;
                    }
                }
                tempCVT.Add(mes);
            }
            //5 testes repetidos / eletrica
            if (Locate(meses, "Linha", "5 Testes Repetidos", ref mesControle))
            {
                // Row 23 is the electrical share of row 5, taken from row 5.2.
                CvtMes mes = new CvtMes();
                mes.Ind = 23;
                mes.Linha = "% Testes Repetidos - Eletrica";

                for (int m = 1; m <= 12; m++)
                {
                    mesControle.GetType().GetProperty(RetornaNomeMes(m)).SetValue(mes, mesControle.GetType().GetProperty(RetornaNomeMes(m)).GetValue(mesControle).ToString().ToInt());
                }
                mes.Total = mesControle.Total;

                if (Locate(meses, "Linha", "5.2 Testes Repetidos - Eletrica", ref mesControle))
                {
                    for (int m = 1; m <= 12; m++)
                    {
                        if (mesControle.GetType().GetProperty(RetornaNomeMes(m)).GetValue(mes).ToString().ToInt() > 0)
                        {
                            int temp = (int)DoubleExtensions.Arredonda((float)mesControle.GetType().GetProperty(RetornaNomeMes(m)).GetValue(mesControle).ToString().ToInt() / mes.GetType().GetProperty(RetornaNomeMes(m)).GetValue(mes).ToString().ToInt() * 100, 0);
                            mes.GetType().GetProperty(RetornaNomeMes(m)).SetValue(mes, temp);
                        }
                        else
                        {
                            mesControle.GetType().GetProperty(RetornaNomeMes(m)).SetValue(mes, 0);
                        }
                    }
                    if (mes.Total > 0)
                    {
                        mes.Total = (int)DoubleExtensions.Arredonda((float)mesControle.Total / mes.Total * 100, 0);
                    }
                    else
                    {
                        mes.Total = 0;
                    }
                }
                tempCVT.Add(mes);
            }
            //5 testes repetidos / revisao
            if (Locate(meses, "Linha", "5 Testes Repetidos", ref mesControle))
            {
                // Row 24 is the revision share of row 5, taken from row 5.3.
                CvtMes mes = new CvtMes();
                mes.Ind = 24;
                mes.Linha = "% Testes Repetidos - Revisao";

                for (int m = 1; m <= 12; m++)
                {
                    mesControle.GetType().GetProperty(RetornaNomeMes(m)).SetValue(mes, mesControle.GetType().GetProperty(RetornaNomeMes(m)).GetValue(mesControle).ToString().ToInt());
                }
                mes.Total = mesControle.Total;

                if (Locate(meses, "Linha", "5.3 Testes Repetidos - Revisao", ref mesControle))
                {
                    for (int m = 1; m <= 12; m++)
                    {
                        if (mesControle.GetType().GetProperty(RetornaNomeMes(m)).GetValue(mes).ToString().ToInt() > 0)
                        {
                            int temp = (int)DoubleExtensions.Arredonda((float)mesControle.GetType().GetProperty(RetornaNomeMes(m)).GetValue(mesControle).ToString().ToInt() / mes.GetType().GetProperty(RetornaNomeMes(m)).GetValue(mes).ToString().ToInt() * 100, 0);
                            mes.GetType().GetProperty(RetornaNomeMes(m)).SetValue(mes, temp);
                        }
                        else
                        {
                            mesControle.GetType().GetProperty(RetornaNomeMes(m)).SetValue(mes, 0);
                        }
                    }
                    if (mes.Total > 0)
                    {
                        mes.Total = (int)DoubleExtensions.Arredonda((float)mesControle.Total / mes.Total * 100, 0);
                    }
                    else
                    {
                        mes.Total = 0;
                    }
                }
                tempCVT.Add(mes);
            }
            //5 testes repetidos / servico expresso
            if (Locate(meses, "Linha", "5 Testes Repetidos", ref mesControle))
            {
                // Row 25 is the express-service share of row 5, taken from row 5.4.
                CvtMes mes = new CvtMes();
                mes.Ind = 25;
                mes.Linha = "% Testes Repetidos - Servico Expresso";

                for (int m = 1; m <= 12; m++)
                {
                    mesControle.GetType().GetProperty(RetornaNomeMes(m)).SetValue(mes, mesControle.GetType().GetProperty(RetornaNomeMes(m)).GetValue(mesControle).ToString().ToInt());
                }
                mes.Total = mesControle.Total;

                if (Locate(meses, "Linha", "5.4 Testes Repetidos - Servico Expresso", ref mesControle))
                {
                    for (int m = 1; m <= 12; m++)
                    {
                        if (mesControle.GetType().GetProperty(RetornaNomeMes(m)).GetValue(mes).ToString().ToInt() > 0)
                        {
                            int temp = (int)DoubleExtensions.Arredonda((float)mesControle.GetType().GetProperty(RetornaNomeMes(m)).GetValue(mesControle).ToString().ToInt() / mes.GetType().GetProperty(RetornaNomeMes(m)).GetValue(mes).ToString().ToInt() * 100, 0);
                            mes.GetType().GetProperty(RetornaNomeMes(m)).SetValue(mes, temp);
                        }
                        else
                        {
                            mesControle.GetType().GetProperty(RetornaNomeMes(m)).SetValue(mes, 0);
                        }
                    }
                    if (mes.Total > 0)
                    {
                        mes.Total = (int)DoubleExtensions.Arredonda((float)mesControle.Total / mes.Total * 100, 0);
                    }
                    else
                    {
                        mes.Total = 0;
                    }
                }
                tempCVT.Add(mes);
            }
            //5 testes repetidos / total
            if (Locate(meses, "Linha", "5 Testes Repetidos", ref mesControle))
            {
                // Row 26 uses 5.5, which, like 4.5, counts category hits and can therefore exceed
                // 100.
                CvtMes mes = new CvtMes();
                mes.Ind = 26;
                mes.Linha = "% Testes Repetidos";

                for (int m = 1; m <= 12; m++)
                {
                    mesControle.GetType().GetProperty(RetornaNomeMes(m)).SetValue(mes, mesControle.GetType().GetProperty(RetornaNomeMes(m)).GetValue(mesControle).ToString().ToInt());
                }
                mes.Total = mesControle.Total;

                if (Locate(meses, "Linha", "5.5 Testes Repetidos - Total", ref mesControle))
                {
                    for (int m = 1; m <= 12; m++)
                    {
                        if (mesControle.GetType().GetProperty(RetornaNomeMes(m)).GetValue(mes).ToString().ToInt() > 0)
                        {
                            int temp = (int)DoubleExtensions.Arredonda((float)mesControle.GetType().GetProperty(RetornaNomeMes(m)).GetValue(mesControle).ToString().ToInt() / mes.GetType().GetProperty(RetornaNomeMes(m)).GetValue(mes).ToString().ToInt() * 100, 0);
                            mes.GetType().GetProperty(RetornaNomeMes(m)).SetValue(mes, temp);
                        }
                        else
                        {
                            mesControle.GetType().GetProperty(RetornaNomeMes(m)).SetValue(mes, 0);
                        }
                    }
                    if (mes.Total > 0)
                    {
                        mes.Total = (int)DoubleExtensions.Arredonda((float)mesControle.Total / mes.Total * 100, 0);
                    }
                    else
                    {
                        mes.Total = 0;
                    }
                }
                tempCVT.Add(mes);
            }
        }
        /// <summary>
        /// Merges the percentage rows into the count rows and hands the caller a new list ordered
        /// by Linha. Only meses needs its ref, so that it can receive the new list; tempCVT is
        /// read, not replaced.
        /// </summary>
        public void DesmontaCDSTemp(ref List<CvtMes> meses, ref List<CvtMes> tempCVT)
        {
            //meses := Listas + tempCVT
            meses.AddRange(tempCVT);
            // The sort is by label text, not by Ind, so the display order follows the label
            // prefixes while Ind keeps the value it was given. OrderBy is stable, so rows with
            // equal labels keep their relative order. Reassigning through ref is what makes the
            // caller's ControleMes the sorted list.
            meses = meses.OrderBy(x => x.Linha).ToList();
        }
    } 
}
