/*
 * Builds a report of clients scheduled for workshop Pre-OS, either as an Excel sheet filled from a
 * stored template or as a landscape A4 PDF drawn with iTextSharp. Every public entry point runs
 * the same chain. ValidaFiltros checks the filter object, BuscaDados runs one main SQL query plus
 * per-row lookups to build detail rows and a summary, and GeraPlanilhaExcel or GeraRelatorioPdf
 * lays that data out. The database dialect captured in the constructor is shared by the date
 * literals and the recall query. The template module field serves both the Excel template check
 * and the Excel generation. Both layouts blank repeated client and Pre-OS columns by comparing
 * each row with the previous one, so they depend on the ORDER BY that BuscaDados builds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using MelveLin.Utils.Excel;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using MelveLin.Fabrica.Selrozo.Modulo;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using static MelveLin.DTO.Models.Fabrica.Selrozo.ToyRelatorioClientesAgendadosPreOSModel;
using static MelveLin.Utils.CNPComponentes.CNPUtils;
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.draw;
using System.Net;

namespace MelveLin.Fabrica.Selrozo.Modulos {
    /// <summary>
    /// Report module built on BaseModulo. It reads the connection's dialect from ConexaoDat and
    /// runs every query through base.DbContext.
    /// </summary>
    public class ToyRelatorioClientesAgendadosPreOSModulo : BaseModulo {

        /// <summary>
        /// Dialect name copied once from the connection. It is passed to DataHoraPSql for the date
        /// bounds and switched on in ObterSituacaoRecall to choose the string concatenation syntax.
        /// </summary>
        private string BancoDados { get; set; }

        /// <summary>
        /// One template module per report instance. ValidaFiltros uses it to check that the Excel
        /// template exists, and GeraPlanilhaExcel uses it to load that template, so both ask for
        /// the same Clientes_Agendados_PreOS key.
        /// </summary>
        private readonly ToyArquivoTemplateModulo ArquivoTemplate = new ToyArquivoTemplateModulo();

        /// <summary>
        /// Captures the dialect here so that every query built later by this instance uses the same
        /// syntax.
        /// </summary>
        public ToyRelatorioClientesAgendadosPreOSModulo() {
            this.BancoDados = this.ConexaoDat.BancoDados;
        }

        #region Base64

        #region Métodos Públicos

        /// <summary>
        /// Returns the report as a Base64 string together with a file name, for callers that need
        /// text rather than bytes. Validation runs before any query, so filter errors surface
        /// before the database is touched.
        /// </summary>
        public ToyRelatorioClientesAgendadosPreOSArquivo GeraRelatorioClienteAgendadosPreOSBase64( ToyRelatorioClientesAgendadosPreOSFiltros filtros ) {
            ToyRelatorioClientesAgendadosPreOSArquivo retorno = new ToyRelatorioClientesAgendadosPreOSArquivo();

            ValidaFiltros(filtros);

            var informacoes = this.BuscaDados(filtros);

            // This comparison is case-sensitive. Only exactly "E" produces the spreadsheet, and
            // every other value, including "R", falls through to the PDF branch.
            if( filtros.TipoRelatorio == "E" ) {
                // The Excel path takes its file name from the RetornaPlanilhaExcel result, which
                // GeraPlanilhaExcel fills through RetornaNomeArquivo.
                RetornaPlanilhaExcel planilha = GeraPlanilhaExcel(informacoes, filtros);
                retorno.NomeArquivo = planilha.nomeArquivo;
                retorno.Arquivo = Convert.ToBase64String(planilha.arquivoExcel);
            } else {
                byte[] pdf = GeraRelatorioPdf(filtros, informacoes);
                // The PDF path builds the name here because GeraRelatorioPdf returns only bytes.
                // RetornaNomeArquivo gives the "pdf" extension only when TipoRelatorio is "R".
                retorno.NomeArquivo = RetornaNomeArquivo(filtros);
                retorno.Arquivo = Convert.ToBase64String(pdf);
            }

            return retorno;
        }

        #endregion

        #endregion

        #region Métodos Privados

        /// <summary>
        /// Same validate, fetch and render chain as the Base64 method, but it always produces the
        /// spreadsheet whatever TipoRelatorio holds, and it returns the name and raw bytes
        /// unencoded.
        /// </summary>
        public RetornaPlanilhaExcel GeraRelatorioClienteAgendadosPreOSPlanilha( ToyRelatorioClientesAgendadosPreOSFiltros filtros ) {

            ValidaFiltros(filtros);

            var informacoes = this.BuscaDados(filtros);

            return this.GeraPlanilhaExcel(informacoes, filtros);
        }

        /// <summary>
        /// Always renders the PDF and returns only its bytes, so the caller has to supply its own
        /// file name.
        /// </summary>
        public byte[] GeraRelatorioClienteAgendadosPreOSPdf( ToyRelatorioClientesAgendadosPreOSFiltros filtros ) {

            ValidaFiltros(filtros);

            var informacoes = this.BuscaDados(filtros);

            return this.GeraRelatorioPdf(filtros, informacoes);
        }

        /// <summary>
        /// Collects every filter problem into one ExceptionList instead of stopping at the first.
        /// The list is then handed to RaiseBeltaroException with HTTP 412, so a caller can see all
        /// messages together.
        /// </summary>
        private void ValidaFiltros( ToyRelatorioClientesAgendadosPreOSFiltros filtros ) {

            ExceptionList exceptions = new ExceptionList();

            // Both logged-in company and dealer must be non-zero. CarregaCabecalho and
            // RetornaNomeArquivo use these two values, not the optional Empresa/Revenda filter.
            if( filtros.EmpresaLogada == 0 || filtros.RevendaLogada == 0 ) {
                exceptions.AddMessage("Empresa/Revenda Logada não pode ser zero");
            }

            // Compares full DateTime values, so a start later on the same day than the end also
            // fails. BuscaDados later widens the bounds with PrimeiraHora and UltimaHora.
            if( filtros.DataInicio > filtros.DataFim ) {
                exceptions.AddMessage("Data Inicio não pode ser maior que a Data Fim.");
            }

            // A blank or whitespace-only scheduler list is rejected. ObterParametrosDefault sets
            // Agendadores to a single space, so its defaults must be filled in before generating.
            if( String.IsNullOrWhiteSpace(filtros.Agendadores) ) {
                exceptions.AddMessage("É necessário informar pelo menos um agendador.");
            }

            // The template is only checked for the Excel type, since only GeraPlanilhaExcel reads
            // it. The check upper-cases the code first, unlike the branch in the Base64 method.
            if( filtros.TipoRelatorio.ToUpper() == "E" ) {
                if( !ArquivoTemplate.VerificarArquivo(ToyTemplate.Clientes_Agendados_PreOS.ToString()) ) {
                    exceptions.AddMessage("Não foi encontrado o template [RELCLIENTESAGENDADOSPREOS].\r\nEfetue a inclusão/ajuste em [Peças - Gerenciamento do Estoque - Curva AJ - Template de Arquivos].\r\nInserindo o modelo padrão [RELCLIENTESAGENDADOSPREOS].");
                }
            }

            // Called unconditionally. Whether anything is raised depends on the messages gathered
            // above.
            exceptions.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);
        }

        /// <summary>
        /// Runs the main query for Pre-OS records scheduled in the period, filters rows in memory
        /// by maintenance type, and enriches each kept row with formatted contact data, seller,
        /// recall, pending orders and service descriptions. Each kept row costs up to five extra
        /// queries: maintenance type, seller, recall, orders and services. The summary counts and
        /// percentages are built in the same pass.
        /// </summary>
        private ToyRelatorioClientesAgendadosPreOS BuscaDados( ToyRelatorioClientesAgendadosPreOSFiltros filtros ) {
            var retorno = new ToyRelatorioClientesAgendadosPreOS();
            retorno.Dados = new List<ToyRelatorioClientesAgendadosPreOSDados>();
            ToyRelatorioClientesAgendadosPreOSDados informacoesDados;
            var resumo = new ToyRelatorioClientesAgendadosPreOSResumo();

            // The three correlated subqueries total per contact. ValorMO sums unit price times
            // quantity minus discount over requested services, ValorPecas does the same over
            // requested parts, and TempoEstimado sums service quantities. For example, a service
            // at 100 × 1.5 with discount 10 gives 140, and a part at 35 × 2 with no discount gives
            // 70. COALESCE turns missing CPF, CNPJ, email, plate, chassis and OS number into 0 or
            // an empty string.
            var cmdTextoSQL = $@"select OFA.EMPRESA,
                                   OFA.REVENDA,
                                   CAC.CONTATO,
                                   OFA.DTA_AGENDAMENTO as DataAgenda,
                                   OFA.DTA_PREVISTA as DataPrevisaoEntrega,
                                   CAC.CLIENTE,
                                   FAC.NOME as NomeCliente,
                                   FAC.FISJUR,
                                   COALESCE(FPF.CPF,0) as CPF,
                                   COALESCE(FPJ.CGC,'0') as CNPJ,
                                   COALESCE(FAC.E_MAIL_CASA,'') as Email,
                                   FAC.DDD_TELEFONE as DddTelefone,
                                   FAC.TELEFONE,
                                   FAC.DDD_CELULAR DddCelular,
                                   FAC.CELULAR,
                                   CAC.USUARIO_ABRIU as Agendador,
                                   GEU.NOME AS NomeAgendador,
                                   COALESCE(OFA.PLACA,'') as Placa,
                                   COALESCE(OFA.CHASSI,'') as Chassi,
                                   VEM.DES_MODELO as DesModelo,
                                   COALESCE(OOS.NRO_OS,0) as NroOs,
                                   CAC.MELHOR_TELEFONE as MelhorTelefone,
                                   CAC.DDD_1 as Ddd1,
                                   CAC.TELEFONE_1 as Telefone1,
                                   CAC.DDD_2 as Ddd2,
                                   CAC.TELEFONE_2 as Telefone2,
                                   CAC.DDD_3 as Ddd3,
                                   CAC.TELEFONE_3 as Telefone3,
                                  (Select COALESCE(sum((OSS.VAL_UNITARIO * OSS.QUANTIDADE) - COALESCE(OSS.VAL_DESCONTO, 0)),0)
                                     from OFI_SERVICO_SOLICITADO OSS
                                    where OSS.EMPRESA = OFA.EMPRESA
                                      and OSS.REVENDA = OFA.REVENDA
                                      and OSS.CONTATO = OFA.CONTATO) AS ValorMO,
                                  (Select COALESCE(sum((OPS.VAL_UNITARIO * OPS.QUANTIDADE) - COALESCE(OPS.VAL_DESCONTO, 0)),0)
                                     from OFI_PECA_SOLICITADA OPS
                                    where OPS.EMPRESA = OFA.EMPRESA
                                      and OPS.REVENDA = OFA.REVENDA
                                      and OPS.CONTATO = OFA.CONTATO) AS ValorPecas,
                                  (Select COALESCE(sum(OSS.QUANTIDADE),0)
                                     from OFI_SERVICO_SOLICITADO OSS
                                    where OSS.EMPRESA = OFA.EMPRESA
                                      and OSS.REVENDA = OFA.REVENDA
                                      and OSS.CONTATO = OFA.CONTATO) AS TempoEstimado
                              from OFI_ATENDIMENTO OFA
                             inner join (select CAC.EMPRESA,
                             					CAC.REVENDA,
                                                CAC.CONTATO,
                                                CAC.CLIENTE,
                                                CAC.USUARIO_ABRIU,
                                                CAC.MELHOR_TELEFONE,
                                                CAC.DDD_1,
                                                CAC.TELEFONE_1,
                                                CAC.DDD_2,
                                                CAC.TELEFONE_2,
                                                CAC.DDD_3,
                                                CAC.TELEFONE_3
                                           from CAC_CONTATO CAC) CAC on (OFA.EMPRESA = CAC.EMPRESA and OFA.REVENDA = CAC.REVENDA and OFA.CONTATO = CAC.CONTATO)
                             inner join (select FAC.CLIENTE,
                                                FAC.NOME,
                                                FAC.FISJUR,
                                                FAC.E_MAIL_CASA,
                                                FAC.DDD_TELEFONE,
                                                FAC.TELEFONE,
                                                FAC.DDD_CELULAR,
                                                FAC.CELULAR
                                           from FAT_CLIENTE FAC) FAC on (CAC.CLIENTE = FAC.CLIENTE) 
                             inner join (select GEU.USUARIO,
                                                GEU.NOME
                                           from GER_USUARIO GEU) GEU on (CAC.USUARIO_ABRIU = GEU.USUARIO)
                              left join (select OOS.EMPRESA,
                                                OOS.REVENDA,
                                                OOS.CONTATO,
                                                OOS.NRO_OS
                                           from OFI_ORDEM_SERVICO OOS) OOS on (OFA.EMPRESA = OOS.EMPRESA and OFA.REVENDA = OOS.REVENDA and OFA.CONTATO = OOS.CONTATO)
                              left join (select FPF.CLIENTE,
                                                FPF.CPF
                                           from FAT_PESSOA_FISICA FPF) FPF on (FAC.CLIENTE = FPF.CLIENTE)
                              left join (select FPJ.CLIENTE,
                                                FPJ.CGC
                                           from FAT_PESSOA_JURIDICA FPJ) FPJ on (FAC.CLIENTE = FPJ.CLIENTE)
                              left join (select VEM.EMPRESA,
                                                VEM.MODELO,
                                                VEM.DES_MODELO
                                           from VEI_MODELO VEM) VEM on (OFA.EMPRESA = VEM.EMPRESA and OFA.MODELO = VEM.MODELO)
                             where OFA.DTA_AGENDAMENTO BETWEEN {CNPUtils.DataHoraPSql(filtros.DataInicio.PrimeiraHora(), BancoDados)}
                                                           and {CNPUtils.DataHoraPSql(filtros.DataFim.UltimaHora(), BancoDados)}
                                                           and OFA.ORIGEM = 'O'";

            // When a company is chosen, the dealer is always constrained as well. With Empresa 5
            // and Revenda 0, only dealer 0 of company 5 matches.
            if( filtros.Empresa > 0 ) {
                cmdTextoSQL += $@" and OFA.EMPRESA = {filtros.Empresa}
                           and OFA.REVENDA = {filtros.Revenda}";
            }

            // "T" adds no condition. "S" keeps Pre-OS that have an OS number, and any other code
            // keeps only those without one, using the same COALESCE to 0 as the select list.
            if( filtros.PreOsOrdemServico != "T" ) {
                if( filtros.PreOsOrdemServico == "S" ) {
                    cmdTextoSQL += $@" and COALESCE(OOS.NRO_OS,0) > 0";
                }
                else {
                    cmdTextoSQL += $@" and COALESCE(OOS.NRO_OS,0) = 0";
                }
            }

            // Builds the condition on CAC.USUARIO_ABRIU from the comma-separated scheduler list
            // through AjustaInSelect, passing an "in" condition with a limit of 995.
            if( !String.IsNullOrWhiteSpace(filtros.Agendadores) ) {
                cmdTextoSQL += @" and " + CNPUtils.AjustaInSelect("CAC.USUARIO_ABRIU", filtros.Agendadores, strCondic: "in", limiteIn: 995, vBitEspacoVazio: false);
            }

            // A client filter of 0 or less means every client.
            if( filtros.Cliente > 0 ) {
                cmdTextoSQL += $@" and CAC.CLIENTE = {filtros.Cliente}";
            }

            // "D" sorts by scheduling time before client name, and any other code sorts by name
            // first. Both keep company and dealer outermost, so company banners appear once per
            // block. The layouts' blanking of repeated clients only merges adjacent rows, so under
            // "D" a client whose visits are separated by others is printed again in full.
            if( filtros.OrdenacaoRelatorio == "D" ) {
                cmdTextoSQL += $@" order by OFA.EMPRESA, OFA.REVENDA, OFA.DTA_AGENDAMENTO, FAC.NOME, OFA.CONTATO, OFA.CHASSI";
            }
            else {
                cmdTextoSQL += $@" order by OFA.EMPRESA, OFA.REVENDA, FAC.NOME, OFA.DTA_AGENDAMENTO, OFA.CONTATO, OFA.CHASSI";
            }

            // The query string is evaluated once, when it is passed to ObterLista, so reusing
            // cmdTextoSQL inside the loop for the follow-up queries does not change the rows being
            // iterated.
            foreach( DadosConsulta auxDados in base.DbContext.ObterLista<DadosConsulta>(cmdTextoSQL) ) {
                informacoesDados = new ToyRelatorioClientesAgendadosPreOSDados();
                bool PassaInformacao = false;

                // The maintenance-type filter cannot be written into the main query here. It runs
                // one count query per row instead, and the row is kept only when that count is
                // above zero.
                if( filtros.TipoManutencao != "T" ) {
                    PassaInformacao = TemTipoManutencao(auxDados.Empresa, auxDados.Revenda, auxDados.Contato, filtros.TipoManutencao);
                }
                else {
                    PassaInformacao = true;
                }

                if( PassaInformacao ) {

                    informacoesDados.Empresa = auxDados.Empresa;
                    informacoesDados.Revenda = auxDados.Revenda;
                    informacoesDados.DataAgenda = auxDados.DataAgenda;
                    // The name is checked before the CPF/CNPJ choice because an empty name
                    // replaces both with "NAO CADASTRADO". This also guarantees a non-empty name,
                    // which the layouts rely on to treat the first row as a new client. FisJur "F"
                    // selects the CPF, and every other value selects the CNPJ.
                    if( !String.IsNullOrEmpty(auxDados.NomeCliente) ) {
                        informacoesDados.NomeCliente = auxDados.NomeCliente;
                        informacoesDados.CpfCnpj = auxDados.FisJur == "F" ? auxDados.Cpf : auxDados.Cnpj;
                    }
                    else {
                        informacoesDados.NomeCliente = "NAO CADASTRADO";
                        informacoesDados.CpfCnpj = "NAO CADASTRADO";
                    }
                    // Phone priority: the client's cell number, then the client's landline, then
                    // the contact's preferred phone slot 1 to 3. With no positive number and no
                    // valid slot, a single space is stored.
                    if( auxDados.Celular > 0 ) {
                        informacoesDados.TelefoneCelular = FormataCelular(auxDados.DddCelular.ToString(), auxDados.Celular.ToString());
                    }
                    else if( auxDados.Telefone > 0 ) {
                        informacoesDados.TelefoneCelular = FormataCelular(auxDados.DddTelefone.ToString(), auxDados.Telefone.ToString());
                    }
                    else {
                        // MelhorTelefone picks which of the contact's three numbered phone pairs
                        // to show. Any value outside 1 to 3, including 0, leaves a blank.
                        switch( auxDados.MelhorTelefone ) {
                            case 1:
                                informacoesDados.TelefoneCelular = FormataCelular(auxDados.Ddd1.ToString(), auxDados.Telefone1.ToString());
                                break;
                            case 2:
                                informacoesDados.TelefoneCelular = FormataCelular(auxDados.Ddd2.ToString(), auxDados.Telefone2.ToString());
                                break;
                            case 3:
                                informacoesDados.TelefoneCelular = FormataCelular(auxDados.Ddd3.ToString(), auxDados.Telefone3.ToString());
                                break;
                            default:
                                informacoesDados.TelefoneCelular = " ";
                                break;
                        }
                    }
                    // Empty text fields become a single space or "NAO CADASTRADO". This gives the
                    // PDF and sheet cells non-empty content.
                    informacoesDados.Email = String.IsNullOrEmpty(auxDados.Email) ? " " : auxDados.Email;
                    // The seller is looked up by chassis. Rows with a short or empty chassis get
                    // "SEM VENDEDOR" without a query.
                    informacoesDados.Vendedor = ObterNomeVendedor(auxDados.Empresa, auxDados.Revenda, auxDados.Chassi);
                    informacoesDados.Modelo = String.IsNullOrEmpty(auxDados.DesModelo) ? "NAO CADASTRADO" : auxDados.DesModelo;
                    informacoesDados.Recurso = String.IsNullOrEmpty(auxDados.NomeAgendador) ? "NAO CADASTRADO" : auxDados.NomeAgendador;
                    informacoesDados.TempoEstimado = auxDados.TempoEstimado;
                    informacoesDados.NroPreOS = auxDados.Contato;
                    informacoesDados.NroOS = auxDados.NroOs;
                    informacoesDados.Chassi = String.IsNullOrEmpty(auxDados.Chassi) ? " " : auxDados.Chassi;
                    informacoesDados.Placa = String.IsNullOrEmpty(auxDados.Placa) ? " " : auxDados.Placa;
                    // The predicted arrival is the scheduling timestamp itself, so arrival date
                    // and time always equal the scheduled date and time.
                    informacoesDados.DataPrevisaoChegada = auxDados.DataAgenda;
                    // A null delivery forecast becomes DateTime.MinValue, so the row shows
                    // "01/01/0001" and "00:00" rather than an empty cell.
                    informacoesDados.DataPrevisaoEntrega = auxDados.DataPrevisaoEntrega.GetValueOrDefault().ToString("dd/MM/yyyy");
                    informacoesDados.HoraPrevisaoEntrega = auxDados.DataPrevisaoEntrega.GetValueOrDefault().ToString("HH:mm");
                    // Monetary totals are rounded to two places here, before both layouts print
                    // them. 140.005 becomes 140 under the default banker's rounding of Math.Round.
                    informacoesDados.ValorMO = Math.Round(auxDados.ValorMO, 2);
                    informacoesDados.ValorPecas = Math.Round(auxDados.ValorPecas, 2);
                    informacoesDados.Recall = ObterSituacaoRecall(auxDados.Empresa, auxDados.Revenda, auxDados.Chassi);

                    // Pending part orders for this contact, excluding rows without an order and
                    // those with STATUS_PROVIDENCIA '9'. The public stock code is shown as the
                    // product.
                    cmdTextoSQL = $@"select OPP.PEDIDO as Pedido,
                                PIE.ITEM_ESTOQUE_PUB as Produto
                           from OFI_PECA_PENDENTE OPP 
                          inner join (select PIE.EMPRESA,
                                             PIE.ITEM_ESTOQUE,
                                             PIE.ITEM_ESTOQUE_PUB
                                        from PEC_ITEM_ESTOQUE PIE) PIE on (OPP.EMPRESA = PIE.EMPRESA and OPP.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                          where OPP.EMPRESA = {auxDados.Empresa}
                            and OPP.REVENDA = {auxDados.Revenda}
                            and OPP.CONTATO = {auxDados.Contato}
                            and OPP.PEDIDO IS NOT NULL
                            and OPP.STATUS_PROVIDENCIA <> '9'";

                    informacoesDados.DadosPedidos = base.DbContext.ObterLista<ToyRelatorioClientesAgendadosPreOSPedido>(cmdTextoSQL);

                    // Every service request text for the contact. The layouts print one per line
                    // beside the orders.
                    cmdTextoSQL = $@"select OFS.DES_SOLICITACAO as DescricaoServico
                           from OFI_SOLICITACAO OFS
                          where OFS.EMPRESA = {auxDados.Empresa}
                            and OFS.REVENDA = {auxDados.Revenda}
                            and OFS.CONTATO = {auxDados.Contato}";

                    informacoesDados.DadosServicos = base.DbContext.ObterLista<ToyRelatorioClientesAgendadosPreOSServico>(cmdTextoSQL);

                    retorno.Dados.Add(informacoesDados);

                    // Every kept row counts once as a Pre-OS and once in exactly one of "with OS"
                    // (NroOS > 0) or "without OS" (NroOS == 0).
                    resumo.TotalPreOs += 1;
                    resumo.TotalPreOsComAbertuaOS += informacoesDados.NroOS > 0 ? 1 : 0;
                    resumo.TotalPreOsSemAbertuaOS += informacoesDados.NroOS == 0 ? 1 : 0;
                }
            }
            // The guard keeps TotalPreOs non-zero for the divisions, since it equals the number of
            // kept rows. With 3 Pre-OS of which 2 have an OS, the results are 66.67 and 33.33.
            // With no rows, the count and percentages keep their defaults.
            if( retorno.Dados.Count > 0 ) {
                // Clients are counted by distinct scheduling timestamp plus name. The same client
                // booked at 08:00 and 10:00 counts twice, and two Pre-OS at the same instant count
                // once.
                resumo.TotalClientesAgendados = retorno.Dados.GroupBy(aux => new { aux.DataAgenda, aux.NomeCliente }).Count();
                resumo.PercentualComAbertuaOS = Math.Round((Decimal)resumo.TotalPreOsComAbertuaOS / (Decimal)resumo.TotalPreOs * 100, 2);
                resumo.PercentualSemAbertuaOS = Math.Round((Decimal)resumo.TotalPreOsSemAbertuaOS / (Decimal)resumo.TotalPreOs * 100, 2);
            }
            // Each filter code is mapped back to its code/description pair for the footer and
            // header. FirstOrDefault yields null for a code that is not in the list.
            resumo.TipoManutencao = ObterTipoManutencao().Where(x => x.TipoManutencao == filtros.TipoManutencao).FirstOrDefault();
            resumo.OrdenacaoRelatorio = ObterOrdenacaoRelatorio().Where(x => x.OrdenacaoRelatorio == filtros.OrdenacaoRelatorio).FirstOrDefault();
            resumo.PreOsOrdemServico = ObterPreOSOrdemServico().Where(x => x.PreOsOrdemServico == filtros.PreOsOrdemServico).FirstOrDefault();
            retorno.Resumo = resumo;

            return retorno;
        }

        /// <summary>
        /// Returns whether the contact has at least one service request matching the maintenance
        /// code, using a count query on OFI_SOLICITACAO.
        /// </summary>
        private bool TemTipoManutencao( int empresa, int revenda, int contato, string tipoManutencao ) {
            string cmdTextoSQL = "";

            // Code "V" is not matched against the service type table. It is matched on the
            // request's express-revision flag, with null treated as 'N'.
            if( tipoManutencao == "V" ) {
                cmdTextoSQL = $@"select count(*)
                           from OFI_SOLICITACAO OFS
                          where OFS.EMPRESA = {empresa}
                            and OFS.REVENDA = {revenda}
                            and OFS.CONTATO = {contato}
                            and COALESCE(OFS.REVISAO_EXPRESSA,'N') = 'S'";
            }
            else {
                // Every other code is compared with the service type's TIPO_MANUTENCAO through a
                // left join. The WHERE condition on OTS still excludes requests without a matching
                // type. Single quotes are doubled so the code stays inside its SQL literal.
                cmdTextoSQL = $@"select count(*)
                           from OFI_SOLICITACAO OFS
                           left join (select OTS.EMPRESA, 
                                             OTS.REVENDA,
                                             OTS.TIPO_SERVICO,
                                             OTS.TIPO_MANUTENCAO
                                        from OFI_TIPO_SERVICO OTS) OTS on (OTS.EMPRESA = OFS.EMPRESA and OTS.REVENDA = OFS.REVENDA and OTS.TIPO_SERVICO = OFS.TIPO_SERVICO)
                          where OFS.EMPRESA = {empresa}
                            and OFS.REVENDA = {revenda}
                            and OFS.CONTATO = {contato}
                            and OTS.TIPO_MANUTENCAO = '{tipoManutencao?.Replace("'", "''")}'";
            }


            var count = base.DbContext.ObterScalar<int>(cmdTextoSQL);

            return count > 0;
        }

        /// <summary>
        /// Formats a DDD and number as "DDD-prefix.suffix". "912345678" with "11" gives
        /// "11-91234.5678", and "12345678" gives "11-1234.5678". Any other length is appended
        /// whole, as in "11-1234567". The DDD is used as given, so 0 prints as "0-".
        /// </summary>
        private string FormataCelular( string ddd, string telefone ) {
            string retorno;

            if( telefone.Length == 9 ) {
                retorno = String.Format("{0}-{1}.{2}", ddd, telefone.Substring(0, 5), telefone.Substring(5, 4));
            }
            else if( telefone.Length == 8 ) {
                retorno = String.Format("{0}-{1}.{2}", ddd, telefone.Substring(0, 4), telefone.Substring(4, 4));
            }
            else {
                retorno = String.Format("{0}-{1}", ddd, telefone);
            }

            return retorno;
        }

        /// <summary>
        /// Finds the seller from a sales proposal whose vehicle has this chassis, within the same
        /// company and dealer and in situation '7' or '9'. The name is taken from the user the
        /// proposal contact was forwarded to. Inactive users show as "VENDEDOR INATIVO", and no
        /// result shows "SEM VENDEDOR".
        /// </summary>
        private string ObterNomeVendedor( int empresa, int revenda, string chassi ) {
            string NomeVendedor = "";

            if( !String.IsNullOrWhiteSpace(chassi) ) {

                // Only chassis strings longer than 10 characters are searched. Shorter ones skip
                // the query and fall through to "SEM VENDEDOR".
                if( chassi.Length > 10 ) {

                    // The CASE expression returns the literal 'VENDEDOR INATIVO' when the user's
                    // ATIVO flag is anything but 'S'. Single quotes in the chassis are doubled for
                    // the SQL literal.
                    var cmdTextoSQL = $@"select case when GEU.ATIVO = 'S' then GEU.NOME else 'VENDEDOR INATIVO' end
                                  from CAC_CONTATO CAC
                                 inner join (select VEP.EMPRESA,
                                                    VEP.REVENDA,
                                                    VEP.CONTATO,
                                                    VEP.VEICULO,
                                                    VEP.SITUACAO
                                               from VEI_PROPOSTA VEP) VEP on (VEP.EMPRESA = CAC.EMPRESA and VEP.REVENDA = CAC.REVENDA and VEP.CONTATO = CAC.CONTATO)
                                 inner join (select VEV.EMPRESA,
                                                    VEV.VEICULO,
                                                    VEV.CHASSI
                                               from VEI_VEICULO VEV) VEV on (VEV.EMPRESA = VEP.EMPRESA and VEV.VEICULO = VEP.VEICULO)
                                 inner join (select GEU.USUARIO,
                                                    GEU.ATIVO,
                                                    GEU.NOME
                                               from GER_USUARIO GEU) GEU on (GEU.USUARIO = CAC.USUARIO_ENCAMINHADO)
                                 where CAC.EMPRESA = {empresa}
                                   and CAC.REVENDA = {revenda}
                                   and VEV.CHASSI = '{chassi.Replace("'", "''")}'
                                   and VEP.SITUACAO in ('7', '9')";

                    NomeVendedor = base.DbContext.ObterScalar<string>(cmdTextoSQL);
                }
            }
            // Covers all three empty outcomes: blank chassis, short chassis, and a query that
            // returns null or an empty string.
            if( String.IsNullOrEmpty(NomeVendedor) ) {
                NomeVendedor = "SEM VENDEDOR";
            }
            return NomeVendedor;
        }

        /// <summary>
        /// Returns "CAMPAIGN:DESCRIPTION" for an open recall on this chassis, or a single space
        /// when there is no chassis or no result.
        /// </summary>
        private string ObterSituacaoRecall( int empresa, int revenda, string chassi ) {
            if( String.IsNullOrEmpty(chassi) ) {
                return " ";
            }
            string concat = "";

            // The concatenation syntax differs per dialect. DB2 uses || with RTRIM to drop
            // trailing padding, Oracle uses || alone, and SQL Server uses concat().
            switch( BancoDados ) {
                case "DB2":
                    concat = "RTRIM(ORC.CAMPANHA)||':'||RTRIM(ORC.DES_RECALL)";
                    break;
                case "ORACLE":
                    concat = "ORC.CAMPANHA||':'||ORC.DES_RECALL";
                    break;
                case "SQLSERVER":
                    concat = "concat(ORC.CAMPANHA,':',ORC.DES_RECALL)";
                    break;
            }

            // A recall counts as open when the vehicle's recall row has no DATA and the campaign
            // row has no EXCLUIDO mark.
            var cmdTextoSQL = $@"select {concat}
                              from OFI_RECALL_VEICULO ORV
                             inner join (select ORC.EMPRESA,
                                                ORC.CAMPANHA,
                                                ORC.DES_RECALL,
                                                ORC.EXCLUIDO
                                           from OFI_RECALL ORC) ORC on (ORV.EMPRESA = ORC.EMPRESA and ORV.CAMPANHA = ORC.CAMPANHA)
                             where ORV.EMPRESA = {empresa}
                               and ORV.REVENDA = {revenda}
                               and ORV.CHASSI = '{chassi.Replace("'", "''")}'
                               and ORV.DATA IS NULL 
                               and ORC.EXCLUIDO IS NULL";

            var retorno = base.DbContext.ObterScalar<string>(cmdTextoSQL);

            if( !String.IsNullOrEmpty(retorno) ) {
                return retorno;
            }
            else {
                return " ";
            }
        }

        #region Dos Filtros

        /// <summary>
        /// Supplies the initial filter screen values plus every option list. The zero logged-in
        /// company and dealer and the single-space Agendadores would all be rejected by
        /// ValidaFiltros unless the caller replaces them.
        /// </summary>
        public ToyRelatorioClientesAgendadosPreOsParametrosDefault ObterParametrosDefault() {
            ToyRelatorioClientesAgendadosPreOsParametrosDefault toyRelatorioClientesAgendadosPreOsFiltros = new ToyRelatorioClientesAgendadosPreOsParametrosDefault();
            toyRelatorioClientesAgendadosPreOsFiltros.Empresa = 0;
            toyRelatorioClientesAgendadosPreOsFiltros.Revenda = 0;
            // Both dates use UltimaHora of today, so the default period is a single day.
            toyRelatorioClientesAgendadosPreOsFiltros.DataInicio = DateTime.Now.UltimaHora();
            toyRelatorioClientesAgendadosPreOsFiltros.DataFim = DateTime.Now.UltimaHora();
            toyRelatorioClientesAgendadosPreOsFiltros.Cliente = 0;
            toyRelatorioClientesAgendadosPreOsFiltros.TipoManutencao = "T";
            toyRelatorioClientesAgendadosPreOsFiltros.OrdenacaoRelatorio = "D";
            toyRelatorioClientesAgendadosPreOsFiltros.PreOsOrdemServico = "T";
            toyRelatorioClientesAgendadosPreOsFiltros.TipoRelatorio = "E";
            toyRelatorioClientesAgendadosPreOsFiltros.Agendadores = " ";
            toyRelatorioClientesAgendadosPreOsFiltros.EmpresaLogada = 0;
            toyRelatorioClientesAgendadosPreOsFiltros.RevendaLogada = 0;
            toyRelatorioClientesAgendadosPreOsFiltros.ListaTipoManutencao = ObterTipoManutencao();
            toyRelatorioClientesAgendadosPreOsFiltros.ListaOrdenacaoRelatorio = ObterOrdenacaoRelatorio();
            toyRelatorioClientesAgendadosPreOsFiltros.ListaPreOsOrdemServico = ObterPreOSOrdemServico();
            toyRelatorioClientesAgendadosPreOsFiltros.ListaTipoRelatorio = ObterTipoRelatorio();

            return toyRelatorioClientesAgendadosPreOsFiltros;
        }

        /// <summary>
        /// Maintenance type codes with their labels. "T" means no filter in BuscaDados, and "V"
        /// takes the express-revision query in TemTipoManutencao.
        /// </summary>
        private List<ToyRelatorioClientesAgendadosPreOSTipoManutencao> ObterTipoManutencao() {
            return new List<ToyRelatorioClientesAgendadosPreOSTipoManutencao>
                {
                    new ToyRelatorioClientesAgendadosPreOSTipoManutencao("T", "Todos os Tipos"),
                    new ToyRelatorioClientesAgendadosPreOSTipoManutencao("A", "Avaria"),
                    new ToyRelatorioClientesAgendadosPreOSTipoManutencao("C", "Corretiva"),
                    new ToyRelatorioClientesAgendadosPreOSTipoManutencao("E", "Preparação"),
                    new ToyRelatorioClientesAgendadosPreOSTipoManutencao("I", "Instalac. Acessórios"),
                    new ToyRelatorioClientesAgendadosPreOSTipoManutencao("O", "Outros"),
                    new ToyRelatorioClientesAgendadosPreOSTipoManutencao("P", "Periódica"),
                    new ToyRelatorioClientesAgendadosPreOSTipoManutencao("R", "Retrabalho"),
                    new ToyRelatorioClientesAgendadosPreOSTipoManutencao("S", "Revisão sem Agenda"),
                    new ToyRelatorioClientesAgendadosPreOSTipoManutencao("V", "Serviço Rápido")
                };
        }

        /// <summary>
        /// Sort codes checked in BuscaDados. Only "D" is tested explicitly, and anything else sorts
        /// by client name.
        /// </summary>
        private List<ToyRelatorioClientesAgendadosPreOSOrdenacao> ObterOrdenacaoRelatorio() {
            return new List<ToyRelatorioClientesAgendadosPreOSOrdenacao>
                {
                    new ToyRelatorioClientesAgendadosPreOSOrdenacao("D", "Data/Hora do Agendamento"),
                    new ToyRelatorioClientesAgendadosPreOSOrdenacao("C", "Nome do Cliente")
                };
        }

        /// <summary>
        /// Pre-OS/OS codes. BuscaDados adds no condition for "T", requires an OS for "S" and
        /// excludes OS otherwise.
        /// </summary>
        private List<ToyRelatorioClientesAgendadosPreOSPreOSOrdemServico> ObterPreOSOrdemServico() {
            return new List<ToyRelatorioClientesAgendadosPreOSPreOSOrdemServico>
                {
                    new ToyRelatorioClientesAgendadosPreOSPreOSOrdemServico("S", "Apenas Pre-OS que geraram OS"),
                    new ToyRelatorioClientesAgendadosPreOSPreOSOrdemServico("N", "Apenas Pre-OS que não geraram OS"),
                    new ToyRelatorioClientesAgendadosPreOSPreOSOrdemServico("T", "Todas")
                };
        }

        /// <summary>
        /// Output type codes. The Base64 method treats only "E" as Excel, and RetornaNomeArquivo
        /// treats only "R" as PDF.
        /// </summary>
        private List<ToyRelatorioClientesAgendadosPreOSTipoRelatorio> ObterTipoRelatorio() {
            return new List<ToyRelatorioClientesAgendadosPreOSTipoRelatorio>
                {
                    new ToyRelatorioClientesAgendadosPreOSTipoRelatorio("R", "Relatório PDF"),
                    new ToyRelatorioClientesAgendadosPreOSTipoRelatorio("E", "Planilha Excel")
                };
        }

        /// <summary>
        /// Builds the active-user selector with the requested multiple-choice flag, executes it,
        /// and returns it already executed.
        /// </summary>
        public SelRegistro SelecionaUsuariosAtivos( bool permiteSelecaoMultipla ) {
            var busca = new UsuarioBuscaSelRegistro { MultiplaEscolha = permiteSelecaoMultipla };

            var selRegistro = UsuariosModulo.SelRegistroBuscaUsuariosAtivos(busca);
            selRegistro.execute();

            return selRegistro;
        }

        #endregion

        #region Relatório PDF e Planilha Excel

        /// <summary>
        /// Lays the report out as a list of (row, column, value) cells that CarregaPlanilhaExcel
        /// writes into the stored template. Row 1 holds the headings and data starts at row 2. Each
        /// record can take several rows when it has many orders or services, and a summary footer
        /// follows the data.
        /// </summary>
        private RetornaPlanilhaExcel GeraPlanilhaExcel( ToyRelatorioClientesAgendadosPreOS informacoes, ToyRelatorioClientesAgendadosPreOSFiltros filtros ) {
            CarregaPlanilhaExcel GeraArquivo = new CarregaPlanilhaExcel();
            List<InformacaoPlanilha> listaInformacaoPlanilha = new List<InformacaoPlanilha>();

            RetornaPlanilhaExcel retorno = new RetornaPlanilhaExcel();

            int lin = 1;

            // Column order here must match the values written below: 1 branch, 2–11 client data,
            // 12–21 Pre-OS data, 22–23 orders and 24 services.
            listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 1, "FILIAL"));
            listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 2, "DATA AGENDA"));
            listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 3, "HORA AGENDA"));
            listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 4, "NOME DO CLIENTE"));
            listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 5, "CPF/CNPJ"));
            listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 6, "TELEFONE/CEL"));
            listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 7, "EMAIL"));
            listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 8, "NOME VENDEDOR"));
            listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 9, "MODELO"));
            listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 10, "RECURSO(AGE/CON/TEC)"));
            listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 11, "TEMPO EST"));
            listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 12, "NR0.PREOS"));
            listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 13, "CHASSIS"));
            listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 14, "PLACA"));
            listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 15, "DATA PREV."));
            listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 16, "HORA PREV."));
            listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 17, "DATA PREV.ENTREGA"));
            listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 18, "HORA PREV.ENTREGA"));
            listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 19, "VALOR MO"));
            listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 20, "VALOR PECAS"));
            listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 21, "RECALL"));
            listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 22, "NR.PEDIDO"));
            listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 23, "PRODUTO"));
            listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 24, "DESCRICAO DO SERVICO"));

            // The previous-row trackers start at 0 and an empty name. The first record therefore
            // always prints its branch, client and Pre-OS columns, because BuscaDados never leaves
            // a name empty.
            lin = 2;
            int emp = 0;
            int rev = 0;
            string nome = "";

            int Pre_Os = 0;

            foreach( var item in informacoes.Dados ) {

                // The "company.revenda" label, for example "1.2", is written only on the first row
                // of each company/dealer block.
                if( emp != item.Empresa || rev != item.Revenda ) {
                    listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 1, item.Empresa.ToString() + "." + item.Revenda.ToString()));
                }
                // Client columns are written only when the name differs from the previous row.
                // Consecutive Pre-OS for one client leave columns 2–11 empty on the later rows.
                if( nome != item.NomeCliente ) {
                    listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 2, item.DataAgenda.ToString("dd/MM/yyyy")));
                    listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 3, item.DataAgenda.ToString("HH:mm")));
                    listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 4, item.NomeCliente));
                    listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 5, item.CpfCnpj));
                    listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 6, item.TelefoneCelular));
                    listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 7, item.Email));
                    listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 8, item.Vendedor));
                    listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 9, item.Modelo));
                    listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 10, item.Recurso));
                    // Numeric cells here and below pass the extra true argument, while text cells
                    // do not.
                    listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 11, item.TempoEstimado, true));
                }
                // Pre-OS columns are written only when the contact number changes, so duplicate
                // result rows for one contact show these values once.
                if( Pre_Os != item.NroPreOS ) {
                    listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 12, item.NroPreOS, true));
                    listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 13, item.Chassi));
                    listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 14, item.Placa));
                    listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 15, item.DataPrevisaoChegada.ToString("dd/MM/yyyy")));
                    listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 16, item.DataPrevisaoChegada.ToString("HH:mm")));
                    listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 17, item.DataPrevisaoEntrega));
                    listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 18, item.HoraPrevisaoEntrega));
                    listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 19, item.ValorMO, true));
                    listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 20, item.ValorPecas, true));
                    listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 21, item.Recall));
                }

                // Orders fill column 22–23 downward from the current row, one per row. auxLin ends
                // one past the last order row.
                int auxLin = lin;
                foreach( var ped in item.DadosPedidos ) {
                    listaInformacaoPlanilha.Add(new InformacaoPlanilha(auxLin, 22, ped.Pedido));
                    listaInformacaoPlanilha.Add(new InformacaoPlanilha(auxLin, 23, ped.Produto));
                    auxLin++;
                }
                // With no orders, a "0" is written in the order column at the record's first row,
                // and auxLin stays on that row.
                if( item.DadosPedidos.Count == 0 ) {
                    listaInformacaoPlanilha.Add(new InformacaoPlanilha(auxLin, 22, "0"));
                }

                // Services fill column 24 downward from the same starting row, independently of
                // the orders.
                int auxLin2 = lin;
                foreach( var serv in item.DadosServicos ) {
                    listaInformacaoPlanilha.Add(new InformacaoPlanilha(auxLin2, 24, serv.DescricaoServico));
                    auxLin2++;
                }

                // The next record starts below the longer of the two lists. Starting at row 2,
                // three orders and one service give auxLin 5 and auxLin2 3, so the next record
                // starts at row 5. With neither list it moves one row down.
                if( auxLin > lin || auxLin2 > lin ) {
                    lin = Math.Max(auxLin, auxLin2);
                }
                else {
                    lin++;
                }

                // These trackers drive the column blanking above, so they must be updated after
                // each record is written.
                emp = item.Empresa;
                rev = item.Revenda;
                nome = item.NomeCliente;
                Pre_Os = item.NroPreOS;
            }

            #region Rodapé

            // The footer starts two rows after the last data row, leaving one blank row, with
            // labels in column 1 and values in column 2.
            lin = lin + 2;

            listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 1, "TOTAL DE CLIENTES AGENDADOS NO PERÍODO:"));
            listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 2, informacoes.Resumo.TotalClientesAgendados, true));
            lin = lin + 2;

            listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 1, "RESUMO GERAL"));
            lin++;

            listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 1, "TOTAL DE PRE-OS:"));
            listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 2, informacoes.Resumo.TotalPreOs, true));
            lin++;

            listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 1, "TOTAL DE PRE-OS COM OS ABERTA:"));
            listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 2, informacoes.Resumo.TotalPreOsComAbertuaOS, true));
            lin++;

            listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 1, "TOTAL DE PRE-OS SEM OS ABERTA:"));
            listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 2, informacoes.Resumo.TotalPreOsSemAbertuaOS, true));
            lin++;

            listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 1, "PERCENTUAL DE ABERTURA DE OS:"));
            listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 2, informacoes.Resumo.PercentualComAbertuaOS, true));
            lin++;

            listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 1, "PERCENTUAL DE NÃO ABERTURA DE OS:"));
            listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 2, informacoes.Resumo.PercentualSemAbertuaOS, true));
            lin = lin + 2;

            listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 1, "PERÍODO:"));
            // The period text goes in column 3, with the dates formatted as dd/MM/yyyy.
            listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 3, filtros.DataInicio.ToString("dd/MM/yyyy") + " até " + filtros.DataFim.ToString("dd/MM/yyyy")));
            lin++;

            listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 1, "TIPO DE MANUTENÇÃO:"));
            // The footer reads the code and description of each filter option resolved in
            // BuscaDados.
            listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 2, informacoes.Resumo.TipoManutencao.TipoManutencao));
            listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 3, informacoes.Resumo.TipoManutencao.Descricao));
            lin++;

            listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 1, "ORDEM DO RELATÓRIO:"));
            listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 2, informacoes.Resumo.OrdenacaoRelatorio.OrdenacaoRelatorio));
            listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 3, informacoes.Resumo.OrdenacaoRelatorio.Descricao));
            lin++;

            listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 1, "PRE-OS/ORDEM DE SERVIÇO:"));
            listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 2, informacoes.Resumo.PreOsOrdemServico.PreOsOrdemServico));
            listaInformacaoPlanilha.Add(new InformacaoPlanilha(lin, 3, informacoes.Resumo.PreOsOrdemServico.Descricao));

            #endregion

            // Loads the template by the same key that ValidaFiltros checked and fills it with the
            // collected cells.
            retorno.nomeArquivo = RetornaNomeArquivo(filtros);
            retorno.arquivoExcel = GeraArquivo.GerarArquivo(ArquivoTemplate.GetToyArquivoTemplate(ToyTemplate.Clientes_Agendados_PreOS.ToString()), listaInformacaoPlanilha);
            return retorno;
        }

        /// <summary>
        /// Builds "RelClientesAgendadosPreOS_Emp{logged company}_Rev{logged
        /// dealer}_{ddMMyy_HHmmss}" from the current local time. The extension is "pdf" only for
        /// type "R" and "xls" for anything else.
        /// </summary>
        private string RetornaNomeArquivo( ToyRelatorioClientesAgendadosPreOSFiltros filtros ) {
            return $"RelClientesAgendadosPreOS_Emp{filtros.EmpresaLogada.ToString()}_Rev{filtros.RevendaLogada.ToString()}_{DateTime.Now.ToString("ddMMyy_HHmmss")}.{(filtros.TipoRelatorio == "R" ? "pdf" : "xls")}";
        }

        /// <summary>
        /// Gathers the page header data: dealership and company name from the logged-in company and
        /// dealer, the period, and the resolved filter options from the summary.
        /// </summary>
        private ToyRelatorioClientesAgendadosPreOSCabecalho CarregaCabecalho( ToyRelatorioClientesAgendadosPreOSFiltros filtros, ToyRelatorioClientesAgendadosPreOSResumo resumo ) {
            var dadosRevendaModulo = new DadosRevendaModulo();
            var dadosRevenda = dadosRevendaModulo.Get(filtros.EmpresaLogada, filtros.RevendaLogada);

            return new ToyRelatorioClientesAgendadosPreOSCabecalho {
                Concessionaria = dadosRevenda.Concessionaria,
                RazaoSocial = dadosRevenda.RazaoSocial,
                DataInicio = filtros.DataInicio,
                DataFim = filtros.DataFim,
                TipoManutencao = resumo.TipoManutencao,
                OrdenacaoRelatorio = resumo.OrdenacaoRelatorio,
                PreOsOrdemServico = resumo.PreOsOrdemServico
            };
        }

        /// <summary>
        /// Draws the report with iTextSharp on landscape A4 with margins of 10 left, 10 right, 130
        /// top and 40 bottom. Each record takes one 18-cell row of client and Pre-OS data plus one
        /// or more 18-column rows of email, recall, orders and services, followed by a separator.
        /// The summary rows come after all records.
        /// </summary>
        private byte[] GeraRelatorioPdf( ToyRelatorioClientesAgendadosPreOSFiltros filtros, ToyRelatorioClientesAgendadosPreOS informacoes ) {
            var cabecalho = CarregaCabecalho(filtros, informacoes.Resumo);

            using MemoryStream memoryStream = new MemoryStream();
            using Document document = new Document(PageSize.A4.Rotate(), 10, 10, 130, 40);

            try {

                // The page event object receives the header data and is attached to the writer
                // before Open, so it is in place for the first page.
                ToyRelatorioClientesAgendadosPreOSITextEvents page = new ToyRelatorioClientesAgendadosPreOSITextEvents(cabecalho);
                PdfWriter.GetInstance(document, memoryStream).PageEvent = page;
                document.Open();

                // Landscape A4 is 842 points wide, and minus the two 10-point margins that leaves
                // exactly 822. The 18 relative widths sum to 505, so, for example, the chassis
                // column gets 50/505 × 822 ≈ 81.4 points.
                PdfPTable table = new PdfPTable(18);
                table.HorizontalAlignment = Element.ALIGN_LEFT;
                table.LockedWidth = true;
                table.TotalWidth = 822f;
                table.SetWidths(new float[] {
                    25,//Data Agenda
                    15,//Hora Agenda
                    50,//NomeCliente
                    35,//CpfCnpj
                    35,//Telefone/Celular
                    40,//NomeVendedor
                    45,//Modelo
                    30,//Recurso
                    15,//TempoEstimado
                    20,//NroPreOs
                    50,//Chassi
                    25,//Placa
                    25,//DataPrevChegada
                    15,//HoraPrevChegada
                    25,//Data Prev Entrega
                    15,//Hora Prev Entrega
                    20,//ValorMO
                    20 //ValorPecas
                });

                // The size 7 font is used for every value cell, and the size 10 font for the
                // banner and summary.
                Font SegundaFonteValores = new Font
                {
                    Size = 7
                };

                Font fonteSecundaria = new Font
                {
                    Size = 8
                };

                Font fonteNormal = new Font
                {
                    Size = 10
                };

                // A borderless 15-point placeholder. It stands in for every column that is blanked
                // because the client or Pre-OS repeats the previous row.
                PdfPCell celulaVazia = new PdfPCell(new Paragraph())
                {
                    Border = 0,
                    FixedHeight = 15f
                };

                // A full-width 18-column row with border value 1, which in iTextSharp is the top
                // border, plus a drawn line. It is added after each company banner and after each
                // record.
                PdfPCell celulaSeparadora = new PdfPCell(new Paragraph(new Chunk(new LineSeparator(0.0F, 100.0F, BaseColor.BLACK, Element.ALIGN_CENTER, 6))))
                {
                    Border = 1,
                    Colspan = 18,
                    FixedHeight = 5f
                };

                // A full-width empty 15-point row, used as spacing before the summary block.
                PdfPCell celulaVaziaGrandeComSeparador = new PdfPCell(new Paragraph())
                {
                    Border = 0,
                    Colspan = 18,
                    FixedHeight = 15f
                };

                // Same previous-row trackers as the spreadsheet. Initial zeros and an empty name
                // force the first record to print in full.
                int emp = 0;
                int rev = 0;
                string nome = "";

                int Pre_Os = 0;

                // These two variables are declared outside the loop because the summary block
                // reuses them after it.
                PdfPCell celulaFilial = celulaVazia;
                PdfPCell celulaDataAgenda = celulaVazia;

                foreach( var item in informacoes.Dados ) {

                    // Every column is reset to the placeholder so that only changed groups get
                    // real content on this record.
                    celulaDataAgenda = celulaVazia;
                    PdfPCell celulaHoraAgenda = celulaVazia;
                    PdfPCell celulaNomeCliente = celulaVazia;
                    PdfPCell celulaCpfCnpj = celulaVazia;
                    PdfPCell celulaTelefoneCelular = celulaVazia;
                    PdfPCell celulaNomeVendedor = celulaVazia;
                    PdfPCell celulaModelo = celulaVazia;
                    PdfPCell celulaRecurso = celulaVazia;
                    PdfPCell celulaTempoEstimado = celulaVazia;
                    PdfPCell celulaNroPreOs = celulaVazia;
                    PdfPCell celulaChassi = celulaVazia;
                    PdfPCell celulaPlaca = celulaVazia;
                    PdfPCell celulaDataPrevChegada = celulaVazia;
                    PdfPCell celulaHoraPrevChegada = celulaVazia;
                    PdfPCell celulaDataPrevEntrega = celulaVazia;
                    PdfPCell celulaHoraPrevEntrega = celulaVazia;
                    PdfPCell celulaValorMO = celulaVazia;
                    PdfPCell celulaValorPecas = celulaVazia;

                    // On a company/dealer change, a centered banner row and a separator are added
                    // before the record. The variable is then reset to the placeholder.
                    if( emp != item.Empresa || rev != item.Revenda ) {
                        celulaFilial = new PdfPCell(new Paragraph("Empresa: " + item.Empresa.ToString() + " - Revenda: " + item.Revenda.ToString(), fonteNormal))
                        {
                            Border = 0,
                            Colspan = 18,
                            FixedHeight = 15f,
                            HorizontalAlignment = Element.ALIGN_CENTER
                        };
                        table.AddCell(celulaFilial);
                        table.AddCell(celulaSeparadora);
                        celulaFilial = celulaVazia;
                    }
                    // Columns 1–9 get real cells only for a new client name. For the same client
                    // they stay as placeholders.
                    if( nome != item.NomeCliente ) {
                        celulaDataAgenda = new PdfPCell(new Paragraph(item.DataAgenda.ToString("dd/MM/yyyy"), SegundaFonteValores))
                        {
                            Border = 0,
                            Colspan = 1,
                            FixedHeight = 15f,
                        };

                        celulaHoraAgenda = new PdfPCell(new Paragraph(item.DataAgenda.ToString("HH:mm"), SegundaFonteValores))
                        {
                            Border = 0,
                            Colspan = 1,
                            FixedHeight = 15f,
                        };

                        celulaNomeCliente = new PdfPCell(new Paragraph(item.NomeCliente, SegundaFonteValores))
                        {
                            Border = 0,
                            Colspan = 1,
                            FixedHeight = 15f,
                        };

                        celulaCpfCnpj = new PdfPCell(new Paragraph(item.CpfCnpj, SegundaFonteValores))
                        {
                            Border = 0,
                            Colspan = 1,
                            FixedHeight = 15f,
                        };

                        celulaTelefoneCelular = new PdfPCell(new Paragraph(item.TelefoneCelular, SegundaFonteValores))
                        {
                            Border = 0,
                            Colspan = 1,
                            FixedHeight = 15f,
                        };

                        celulaNomeVendedor = new PdfPCell(new Paragraph(item.Vendedor, SegundaFonteValores))
                        {
                            Border = 0,
                            Colspan = 1,
                            FixedHeight = 15f,
                        };

                        celulaModelo = new PdfPCell(new Paragraph(item.Modelo, SegundaFonteValores))
                        {
                            Border = 0,
                            Colspan = 1,
                            FixedHeight = 15f,
                        };

                        celulaRecurso = new PdfPCell(new Paragraph(item.Recurso, SegundaFonteValores))
                        {
                            Border = 0,
                            Colspan = 1,
                            FixedHeight = 15f,
                        };

                        celulaTempoEstimado = new PdfPCell(new Paragraph(item.TempoEstimado.ToString(), SegundaFonteValores))
                        {
                            Border = 0,
                            Colspan = 1,
                            FixedHeight = 15f,
                        };
                    }
                    // Columns 10–18 get real cells only when the contact number changes. The two
                    // monetary values are right-aligned.
                    if( Pre_Os != item.NroPreOS ) {

                        celulaNroPreOs = new PdfPCell(new Paragraph(item.NroPreOS.ToString(), SegundaFonteValores))
                        {
                            Border = 0,
                            Colspan = 1,
                            FixedHeight = 15f,
                        };

                        celulaChassi = new PdfPCell(new Paragraph(item.Chassi, SegundaFonteValores))
                        {
                            Border = 0,
                            Colspan = 1,
                            FixedHeight = 15f,
                        };

                        celulaPlaca = new PdfPCell(new Paragraph(item.Placa, SegundaFonteValores))
                        {
                            Border = 0,
                            Colspan = 1,
                            FixedHeight = 15f,
                        };

                        celulaDataPrevChegada = new PdfPCell(new Paragraph(item.DataPrevisaoChegada.ToString("dd/MM/yyyy"), SegundaFonteValores))
                        {
                            Border = 0,
                            Colspan = 1,
                            FixedHeight = 15f,
                        };

                        celulaHoraPrevChegada = new PdfPCell(new Paragraph(item.DataPrevisaoChegada.ToString("HH:mm"), SegundaFonteValores))
                        {
                            Border = 0,
                            Colspan = 1,
                            FixedHeight = 15f,
                        };

                        celulaDataPrevEntrega = new PdfPCell(new Paragraph(item.DataPrevisaoEntrega, SegundaFonteValores))
                        {
                            Border = 0,
                            Colspan = 1,
                            FixedHeight = 15f,
                        };

                        celulaHoraPrevEntrega = new PdfPCell(new Paragraph(item.HoraPrevisaoEntrega, SegundaFonteValores))
                        {
                            Border = 0,
                            Colspan = 1,
                            FixedHeight = 15f,
                        };

                        celulaValorMO = new PdfPCell(new Paragraph(item.ValorMO.ToString(), SegundaFonteValores))
                        {
                            Border = 0,
                            Colspan = 1,
                            FixedHeight = 15f,
                            HorizontalAlignment = Element.ALIGN_RIGHT
                        };

                        celulaValorPecas = new PdfPCell(new Paragraph(item.ValorPecas.ToString(), SegundaFonteValores))
                        {
                            Border = 0,
                            Colspan = 1,
                            FixedHeight = 15f,
                            HorizontalAlignment = Element.ALIGN_RIGHT
                        };
                    }

                    // Always exactly 18 cells, so the first line of each record fills one full
                    // table row whatever was blanked.
                    table.AddCell(celulaDataAgenda);
                    table.AddCell(celulaHoraAgenda);
                    table.AddCell(celulaNomeCliente);
                    table.AddCell(celulaCpfCnpj);
                    table.AddCell(celulaTelefoneCelular);
                    table.AddCell(celulaNomeVendedor);
                    table.AddCell(celulaModelo);
                    table.AddCell(celulaRecurso);
                    table.AddCell(celulaTempoEstimado);
                    table.AddCell(celulaNroPreOs);
                    table.AddCell(celulaChassi);
                    table.AddCell(celulaPlaca);
                    table.AddCell(celulaDataPrevChegada);
                    table.AddCell(celulaHoraPrevChegada);
                    table.AddCell(celulaDataPrevEntrega);
                    table.AddCell(celulaHoraPrevEntrega);
                    table.AddCell(celulaValorMO);
                    table.AddCell(celulaValorPecas);


                    // The email spans 4 columns on the second line and is shown only for a new
                    // client.
                    PdfPCell celulaEmail;
                    if( nome != item.NomeCliente ) {
                        celulaEmail = new PdfPCell(new Paragraph(item.Email, SegundaFonteValores))
                        {
                            Border = 0,
                            Colspan = 4,
                            FixedHeight = 15f,
                        };
                    }
                    else {
                        celulaEmail = new PdfPCell(new Paragraph())
                        {
                            Border = 0,
                            Colspan = 4,
                            FixedHeight = 15f,
                        };
                    }
                    // The recall spans 4 columns beside the email and is shown only for a new
                    // Pre-OS.
                    PdfPCell celulaRecall;
                    if( Pre_Os != item.NroPreOS ) {
                        celulaRecall = new PdfPCell(new Paragraph(item.Recall, SegundaFonteValores))
                        {
                            Border = 0,
                            Colspan = 4,
                            FixedHeight = 15f,
                        };
                    }
                    else {
                        celulaRecall = new PdfPCell(new Paragraph())
                        {
                            Border = 0,
                            Colspan = 4,
                            FixedHeight = 15f,
                        };
                    }

                    // The number of extra lines is the longer of the two lists. Two orders and
                    // three services give three lines: order 1 with service 1, order 2 with
                    // service 2, then service 3 alone.
                    int maior = Math.Max(item.DadosPedidos.Count(), item.DadosServicos.Count());

                    if( maior > 0 ) {
                        for( int i = 0; i <= maior - 1; i++ ) {
                            // Email and recall appear only on the first extra line, and later
                            // lines repeat blanks of the same spans so each line still totals 18
                            // columns: 4 + 4 + 2 + 2 + 6.
                            if( i > 0 ) {
                                celulaEmail = new PdfPCell(new Paragraph())
                                {
                                    Border = 0,
                                    Colspan = 4,
                                    FixedHeight = 15f,
                                };
                                celulaRecall = new PdfPCell(new Paragraph())
                                {
                                    Border = 0,
                                    Colspan = 4,
                                    FixedHeight = 15f,
                                };
                            }
                            PdfPCell celulaPedido = new PdfPCell(new Paragraph())
                            {
                                Border = 0,
                                Colspan = 2,
                                FixedHeight = 15f,
                            };
                            PdfPCell celulaProduto = new PdfPCell(new Paragraph())
                            {
                                Border = 0,
                                Colspan = 2,
                                FixedHeight = 15f,
                            };
                            PdfPCell celulaServico = new PdfPCell(new Paragraph())
                            {
                                Border = 0,
                                Colspan = 6,
                                FixedHeight = 15f,
                            };
                            // Order number and product are filled while orders remain for index i.
                            if( i <= item.DadosPedidos.Count - 1 ) {
                                celulaPedido = new PdfPCell(new Paragraph(item.DadosPedidos[i].Pedido, SegundaFonteValores))
                                {
                                    Border = 0,
                                    Colspan = 2,
                                    FixedHeight = 15f,
                                };

                                celulaProduto = new PdfPCell(new Paragraph(item.DadosPedidos[i].Produto, SegundaFonteValores))
                                {
                                    Border = 0,
                                    Colspan = 2,
                                    FixedHeight = 15f,
                                };
                            }
                            else if( i == 0 ) {
                                // When there are no orders but there are services, the first line
                                // shows "0" as the order number, matching the spreadsheet.
                                celulaPedido = new PdfPCell(new Paragraph("0", SegundaFonteValores))
                                {
                                    Border = 0,
                                    Colspan = 2,
                                    FixedHeight = 15f,
                                };
                            }
                            // Services are filled while they remain for index i. Past the end, the
                            // 6-column blank keeps the row width at 18.
                            if( i <= item.DadosServicos.Count - 1 ) {
                                celulaServico = new PdfPCell(new Paragraph(item.DadosServicos[i].DescricaoServico, SegundaFonteValores))
                                {
                                    Border = 0,
                                    Colspan = 6,
                                    FixedHeight = 15f,
                                };
                            }

                            table.AddCell(celulaEmail);
                            table.AddCell(celulaRecall);
                            table.AddCell(celulaPedido);
                            table.AddCell(celulaProduto);
                            table.AddCell(celulaServico);
                        }
                    }
                    else {
                        // With neither orders nor services, a single line with "0" as the order
                        // number is still written, so every record has a second line.
                        PdfPCell celulaPedido = new PdfPCell(new Paragraph("0", SegundaFonteValores))
                        {
                            Border = 0,
                            Colspan = 2,
                            FixedHeight = 15f,
                        };

                        PdfPCell celulaProduto = new PdfPCell(new Paragraph())
                        {
                            Border = 0,
                            Colspan = 2,
                            FixedHeight = 15f,
                        };

                        PdfPCell celulaServico = new PdfPCell(new Paragraph())
                        {
                            Border = 0,
                            Colspan = 6,
                            FixedHeight = 15f,
                        };

                        table.AddCell(celulaEmail);
                        table.AddCell(celulaRecall);
                        table.AddCell(celulaPedido);
                        table.AddCell(celulaProduto);
                        table.AddCell(celulaServico);
                    }

                    // The separator closes every record, and the trackers are then updated for the
                    // next comparison.
                    table.AddCell(celulaSeparadora);
                    emp = item.Empresa;
                    rev = item.Revenda;
                    nome = item.NomeCliente;
                    Pre_Os = item.NroPreOS;
                }

                // The summary block follows all records. Each summary row is a 4-column label plus
                // a 14-column value, filling the 18 columns.
                table.AddCell(celulaVaziaGrandeComSeparador);

                PdfPCell celulaTotalAgendados = new PdfPCell(new Paragraph("Total de Clientes Agendados no Período:", fonteNormal))
                {
                    Border = 0,
                    Colspan = 4,
                    FixedHeight = 15f
                };
                // celulaFilial and celulaDataAgenda are reused as the label and value holders for
                // each summary row. The cell is always assigned just before it is added.
                celulaFilial = celulaTotalAgendados;
                PdfPCell celulaRetornoAgendados = new PdfPCell(new Paragraph(informacoes.Resumo.TotalClientesAgendados.ToString(), fonteNormal))
                {
                    Border = 0,
                    Colspan = 14,
                    FixedHeight = 15f,
                };
                celulaDataAgenda = celulaRetornoAgendados;

                table.AddCell(celulaFilial);
                table.AddCell(celulaDataAgenda);
                table.AddCell(celulaVaziaGrandeComSeparador);

                PdfPCell celulaResumoGeral = new PdfPCell(new Paragraph("Resumo Geral", fonteNormal))
                {
                    Border = 0,
                    Colspan = 18,
                    FixedHeight = 15f
                };
                celulaFilial = celulaResumoGeral;

                table.AddCell(celulaFilial);

                PdfPCell celulaTotalPreOs = new PdfPCell(new Paragraph("Total de Pre-OS:", fonteNormal))
                {
                    Border = 0,
                    Colspan = 4,
                    FixedHeight = 15f,
                };
                celulaFilial = celulaTotalPreOs;
                PdfPCell celulaRetornoPreOs = new PdfPCell(new Paragraph(informacoes.Resumo.TotalPreOs.ToString(), fonteNormal))
                {
                    Border = 0,
                    Colspan = 14,
                    FixedHeight = 15f,
                };
                celulaDataAgenda = celulaRetornoPreOs;

                table.AddCell(celulaFilial);
                table.AddCell(celulaDataAgenda);
                PdfPCell celulaTotalPreOsComOs = new PdfPCell(new Paragraph("Total de Pre-OS com OS Aberta:", fonteNormal))
                {
                    Border = 0,
                    Colspan = 4,
                    FixedHeight = 15f,
                };
                celulaFilial = celulaTotalPreOsComOs;
                PdfPCell celulaRetornoPreOsComOs = new PdfPCell(new Paragraph(informacoes.Resumo.TotalPreOsComAbertuaOS.ToString(), fonteNormal))
                {
                    Border = 0,
                    Colspan = 14,
                    FixedHeight = 15f,
                };
                celulaDataAgenda = celulaRetornoPreOsComOs;

                table.AddCell(celulaFilial);
                table.AddCell(celulaDataAgenda);

                PdfPCell celulaTotalPreOsSemOs = new PdfPCell(new Paragraph("Total de Pre-OS sem OS Aberta:", fonteNormal))
                {
                    Border = 0,
                    Colspan = 4,
                    FixedHeight = 15f,
                };
                celulaFilial = celulaTotalPreOsSemOs;
                PdfPCell celulaRetornoPreOsSemOs = new PdfPCell(new Paragraph(informacoes.Resumo.TotalPreOsSemAbertuaOS.ToString(), fonteNormal))
                {
                    Border = 0,
                    Colspan = 14,
                    FixedHeight = 15f,
                };
                celulaDataAgenda = celulaRetornoPreOsSemOs;

                table.AddCell(celulaFilial);
                table.AddCell(celulaDataAgenda);

                PdfPCell celulaPercentualComOs = new PdfPCell(new Paragraph("Percentual de Abertura de OS:", fonteNormal))
                {
                    Border = 0,
                    Colspan = 4,
                    FixedHeight = 15f,
                };
                celulaFilial = celulaPercentualComOs;
                // The percentages print with decimal.ToString, so the decimal separator follows
                // the current culture.
                PdfPCell celulaRetornoPercentualComOs = new PdfPCell(new Paragraph(informacoes.Resumo.PercentualComAbertuaOS.ToString(), fonteNormal))
                {
                    Border = 0,
                    Colspan = 14,
                    FixedHeight = 15f,
                };
                celulaDataAgenda = celulaRetornoPercentualComOs;

                table.AddCell(celulaFilial);
                table.AddCell(celulaDataAgenda);

                PdfPCell celulaPercentualSemOs = new PdfPCell(new Paragraph("Percentual de não Abertura de OS:", fonteNormal))
                {
                    Border = 0,
                    Colspan = 4,
                    FixedHeight = 15f,
                };
                celulaFilial = celulaPercentualSemOs;
                PdfPCell celulaRetornoPercentualSemOs = new PdfPCell(new Paragraph(informacoes.Resumo.PercentualSemAbertuaOS.ToString(), fonteNormal))
                {
                    Border = 0,
                    Colspan = 14,
                    FixedHeight = 15f,
                };
                celulaDataAgenda = celulaRetornoPercentualSemOs;

                table.AddCell(celulaFilial);
                table.AddCell(celulaDataAgenda);

                // The table is added once, complete, and iTextSharp splits it across pages.
                document.Add(table);
                // The document is closed before the stream is read so that the writer finishes the
                // PDF.
                document.Close();

                // ToArray still works after the writer has finished with the stream, and it
                // returns the complete file.
                return memoryStream.ToArray();
            }
            catch( Exception ex ) {
                // Any failure is rethrown as a plain Exception that carries only the original
                // message, not the original type or inner exception.
                throw new Exception(ex.Message);
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// Row shape for the main query. Property names mirror the column aliases in BuscaDados'
        /// select list, such as DataAgenda, NomeCliente and NroOs.
        /// </summary>
        private class DadosConsulta {
            public int Empresa { get; set; }
            public int Revenda { get; set; }
            public int Contato { get; set; }
            public DateTime DataAgenda { get; set; }
            /// <summary>
            /// Nullable because the delivery forecast may be missing. BuscaDados turns null into
            /// DateTime.MinValue when formatting.
            /// </summary>
            public DateTime? DataPrevisaoEntrega { get; set; }
            public int Cliente { get; set; }
            public string NomeCliente { get; set; }
            public string FisJur { get; set; }
            public string Cpf { get; set; }
            public string Cnpj { get; set; }
            public string Email { get; set; }
            public int DddTelefone { get; set; }
            /// <summary>
            /// Telefone and Celular are numeric. BuscaDados tests them for &gt; 0 and converts them
            /// to text with ToString before FormataCelular measures their length.
            /// </summary>
            public long Telefone { get; set; }
            public int DddCelular { get; set; }
            public decimal Celular { get; set; }
            public int Agendador { get; set; }
            public string NomeAgendador { get; set; }
            public string Placa { get; set; }
            public string Chassi { get; set; }
            public string DesModelo { get; set; }
            public int NroOs { get; set; }
            public int MelhorTelefone { get; set; }
            public int Ddd1 { get; set; }
            public int Telefone1 { get; set; }
            public int Ddd2 { get; set; }
            public int Telefone2 { get; set; }
            public int Ddd3 { get; set; }
            public int Telefone3 { get; set; }
            public decimal ValorMO { get; set; }
            public decimal ValorPecas { get; set; }
            public decimal TempoEstimado { get; set; }
        }
    }
}
