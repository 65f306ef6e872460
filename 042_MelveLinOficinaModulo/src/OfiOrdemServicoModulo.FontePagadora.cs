/*
 * Manages service orders in OFI_ORDEM_SERVICO for a company (empresa) and dealership (revenda). It
 * decides whether an order may still be changed, writes the warranty closing, inspection, pickup
 * and paying-source (fonte pagadora) columns, and checks requests to issue or return parts. Paying
 * sources are kept in one column per service type (E, I, G and R): GravaFontePagadoraVw clears all
 * four with LimpaFontePagadora, then writes one value per query row through AtualizaFontePagadora.
 * The part checks load the available items, reject an empty list with status 412, run permission
 * and lock checks on each item, and end with a check on the invoice status of the requests. The
 * write methods take an optional IDbTransaction and pass it to DbContext, so a caller can group
 * several updates in one transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Model;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiOrdemServicoModulo : BaseModulo, IOfiOrdemServicoModulo
    {
        /// <summary>
        /// Retorna se a OS pode ser manutenida
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="nroOs"></param>
        /// <returns></returns>
        public bool LiberaManutencao(int empresa, int revenda, int nroOs, string tipoServicoOs)
        {
            // Loads the order without a transaction. When nothing is found, every check below is
            // skipped and the method returns true, so an unknown order number counts as
            // maintainable.
            var ordemServicoModel = ObterOrdemServicoSimplificado(empresa, revenda, nroOs, null);

            // The dealership module is built before the null check. Its Marca is read only by the
            // rule for service type "C".
            GerRevendaModulo gerRevenda = new GerRevendaModulo(empresa, revenda);

            if (ordemServicoModel != null)
            {
                // Any order status above 6 blocks maintenance whatever the service type. For
                // example, status 7 returns false at once.
                if (ordemServicoModel.SituacaoOS > 6)
                {
                    return false;
                }

                // Each service type is checked only against its own status column, and a value of
                // 1 or less keeps that type open. For example, tipoServicoOs "E" with
                // ServicoExterno 2 returns false, while ServicoInterno 2 has no effect on an "E"
                // request. The string comparison is case-sensitive.
                if (tipoServicoOs == "E" && ordemServicoModel.ServicoExterno > 1)
                {
                    return false;
                }

                if (tipoServicoOs == "I" && ordemServicoModel.ServicoInterno > 1)
                {
                    return false;
                }

                if (tipoServicoOs == "R" && ordemServicoModel.ServicoRevisao > 1)
                {
                    return false;
                }

                if (tipoServicoOs == "G" && ordemServicoModel.ServicoGarantia > 1)
                {
                    return false;
                }

                // Type "C" is checked only when the dealership brand is "SCA". For any other
                // brand, a "C" request skips this test and goes on to the SituacaoLancamento test.
                if (gerRevenda.Marca == "SCA" && tipoServicoOs == "C")
                {
                    if (ordemServicoModel.ServicoPmsScania > 1)
                    {
                        return false;
                    }
                }

                // Because of the nullable cast, a null SituacaoLancamento compares unequal and
                // passes. Only a value equal to the character 'F' blocks.
                if ((int?)ordemServicoModel.SituacaoLancamento == 'F')
                {
                    return false;
                }
            }
            

            // Reached when the order exists and no rule matched, or when no order was found.
            return true;
        }

        /// <summary>
        /// Atualiza o Servico Garantia para 8 e seta o usuario e a data de fechamento Gar.
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="nroOs"></param>
        /// <param name="transaction"></param>
        public void AtualizaLivreDebito(int empresa, int revenda, int nroOs, int usuario, string transacaoNfGar, DateTime dtaFechamentoGar, IDbTransaction transaction = null)
        {
            // Writes SERVICO_GARANTIA = 8, the closing user, the closing date and the invoice
            // transaction in one statement, so the four columns change together. The row is
            // matched by the full key: empresa, revenda and NRO_OS.
            var sql = @"UPDATE OFI_ORDEM_SERVICO set SERVICO_GARANTIA = 8,
                                                             USU_FECHAMENTO_GAR = :usuario,
                                                             DTA_FECHAMENTO_GAR = :dtaFechamentoGar,
                                                             TRANSACAO_GARANTIA = :transacaoNfGar
                                 where EMPRESA = :empresa
                                   and REVENDA = :revenda
                                   and NRO_OS = :nroOs";

            // The property names of the anonymous object must match the :placeholders in the SQL.
            // Renaming a local variable here breaks the binding.
            DbContext.Execute(sql,
                   new
                   {
                       empresa,
                       revenda,
                       nroOs,
                       usuario,
                       dtaFechamentoGar,
                       transacaoNfGar
                   }, transaction);
        }

        /// <summary>
        /// Retorna todos os servicos da OS para os tipos: externo, interno, revisao e garantia
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="nroOs"></param>
        /// <param name="transaction"></param>
        /// <returns></returns>
        public OfiOrdemServicoSolicitacaoAux RetornaServicosPorOs(int empresa, int revenda, int nroOs, IDbTransaction transaction = null)
        {
            // The aliases map the columns onto OfiOrdemServicoSolicitacaoAux properties by name.
            // CONTATO is returned along with the four service status columns, so callers also get
            // the request contact.
            var sql = @"Select SERVICO_EXTERNO ServicoExterno,
                                   SERVICO_INTERNO ServicoInterno,
                                   SERVICO_REVISAO ServicoRevisao,
                                   SERVICO_GARANTIA ServicoGarantia,
                                   CONTATO Contato
                              from OFI_ORDEM_SERVICO
                             where EMPRESA  = :empresa
                               and REVENDA  = :revenda
                               and NRO_OS   = :nroOs";

            // The row mapped by Obter is returned as it comes, with no checks.
            var osServico = DbContext.Obter<OfiOrdemServicoSolicitacaoAux>(sql,
                                                  new
                                                  {
                                                      empresa,
                                                      revenda,
                                                      nroOs,
                                                  }, transaction);

            return osServico;
        }

        /// <summary>
        /// AtualizaDadosFontePagadoraAutoservice
        /// </summary>
        /// <param name="request"></param>
        /// <param name="transaction"></param>
        public void AtualizaDadosFontePagadoraAutoservice(AtualizaDadosFontePagadoraAutoservice request, string tipoOs, IDbTransaction transaction = null)
        {
            // RetiradoEntregue and KmSaida are always written. A paying-source column is appended
            // only when one applies.
            var sql = @"UPDATE OFI_ORDEM_SERVICO SET RETIRADO_ENTREGUE = :RetiradoEntregue,
                                                     KM_SAIDA = :KmSaida";

            // If FontePagadora is null, or tipoOs is not E, I, G or R, no paying-source column is
            // added and the stored value stays. For example, tipoOs "C" updates only the two
            // pickup columns.
            if (request.FontePagadora != null)
            {
                if (tipoOs == "E")
                {
                    sql += " ,FONTE_PAGADORA_EXT = :FontePagadora";
                }

                if (tipoOs == "I")
                {
                    sql += " ,FONTE_PAGADORA_INT = :FontePagadora";
                }

                if (tipoOs == "G")
                {
                    sql += " ,FONTE_PAGADORA_GAR = :FontePagadora";
                }

                if (tipoOs == "R")
                {
                    sql += " ,FONTE_PAGADORA_REV = :FontePagadora";
                }
            }
            
            // The WHERE clause is appended last so it follows whatever SET items were added. Its
            // leading whitespace keeps it separate from the previous column.
            sql += @" where EMPRESA = :Empresa
                        and REVENDA = :Revenda
                        and NRO_OS = :NroOs";

            // The request object itself supplies the parameters. It must expose RetiradoEntregue,
            // KmSaida, Empresa, Revenda, NroOs and, when used, FontePagadora under exactly those
            // names.
            DbContext.Execute(
                sql,
                request,
                transaction);
        }

        /// <summary>
        /// Atualiza Inspecao Finalizada
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="nroOs"></param>
        /// <param name="inspecaoFinalizada"></param>
        /// <param name="transaction"></param>
        public void AtualizaInspecaoFinalizada(int empresa, int revenda, int nroOs, char? inspecaoFinalizada, IDbTransaction transaction = null)
        {
            // The nullable flag is written as given, so passing null stores NULL in
            // INSPECAO_FINALIZADA.
            var sql = @"UPDATE OFI_ORDEM_SERVICO
                                    SET INSPECAO_FINALIZADA = :inspecaoFinalizada
                                WHERE EMPRESA = :empresa
                                AND REVENDA = :revenda
                                AND NRO_OS = :nroOs";

            DbContext.Execute(sql,
                new
                {
                    empresa,
                    revenda,
                    nroOs,
                    inspecaoFinalizada
                }, transaction);

        }

        /// <summary>
        /// Zera o valor do Servico da OS depois de finalizar a solicitacao no frente de caixa.
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="contato"></param>
        /// <param name="sql"></param>
        /// <param name="transaction"></param>
        public void AtualizaParaZeroServicoOs(int empresa, int revenda, long contato, int nroOs, string sql, IDbTransaction transaction = null)
        {
            // The caller's text goes straight after SET and becomes the list of columns to update,
            // so it must be a complete SET list. Filtering also by CONTATO means nothing changes
            // when the contact does not belong to that order number.
            var sqlAtu = "UPDATE OFI_ORDEM_SERVICO SET " + sql + @" where EMPRESA = :empresa
                                  and REVENDA = :revenda
                                  and CONTATO = :contato
                                  and NRO_OS = :nroOs";

            // Only empresa, revenda, contato and nroOs are bound. The caller's fragment cannot use
            // any other placeholder.
            DbContext.Execute(sqlAtu,
                new
                {
                    empresa,
                    revenda,
                    contato,
                    nroOs,
                }, transaction);
        }

        /// <summary>
        /// Busca os dados da OS para gravar a fonte pagadora nos servicos da OS
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="nroOs"></param>
        /// <param name="transaction"></param>
        public void GravaFontePagadoraVw(int empresa, int revenda, int nroOs, IDbTransaction transaction = null)
        {
            int? fonteAux = null;
            char? tipoServicoOs = null;

            // All four columns are cleared first. A service type whose rows give no positive
            // source therefore ends as NULL instead of keeping an older value.
            LimpaFontePagadora(empresa, revenda, nroOs, transaction);


            // The query gives at least one row per matching request of the order. When several
            // rows share a service type, each write overwrites the same column, so the last row
            // with a positive source wins.
            foreach (var result in RetornaServicoOsFontePagadoraVw(empresa, revenda, nroOs, transaction))
            {
                tipoServicoOs = result.TipoServicoOs;

                // The source is chosen in this order. If the client category is an insurer or a
                // fleet, or has its own source, the category source is used. Otherwise the visit's
                // insurer source is tried, then the service type source, then the category source
                // again. Example: category 0 and neither flag set, insurer source 5, gives 5; with
                // insurer source null or 0 and type source 3, it gives 3.
                if (result.SeguradoraCategoria == 'S' || result.Frotista == 'S' || result.FonteCategoria > 0)
                {
                    fonteAux = result.FonteCategoria;
                }
                else
                {
                    // FonteSeguradoraAtendimento comes from a subquery and can be null. A null
                    // compares false with > 0, so the code falls through to the service type
                    // source.
                    if (result.FonteSeguradoraAtendimento > 0)
                    {
                        fonteAux = result.FonteSeguradoraAtendimento;
                    }
                    else
                    {
                        if (result.FonteTipoServico > 0)
                        {
                            fonteAux = (int)result.FonteTipoServico;
                        }
                        else
                        {
                            // Reached when no source is positive. FonteCategoria is coalesced to 0
                            // in the query, so fonteAux becomes 0 here and the row is skipped
                            // below.
                            fonteAux = result.FonteCategoria;
                        }
                    }
                }

                // Only positive sources are written. An insurer or fleet category whose source is
                // 0 writes nothing, even though it won the priority test above.
                if (fonteAux > 0)
                {
                    // The row's service type picks the target column. Types other than E, I, G and
                    // R are ignored inside AtualizaFontePagadora.
                    AtualizaFontePagadora(empresa, revenda, nroOs, (int)fonteAux, (char)tipoServicoOs, transaction);
                }
            }
        }

        /// <summary>
        /// Zera o valor de Fonte Pagadora.
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="nroOs"></param>
        /// <param name="transaction"></param>
        public void LimpaFontePagadora(int empresa, int revenda, int nroOs, IDbTransaction transaction = null)
        {
            // Sets all four per-type columns to NULL in one statement for the order key.
            // GravaFontePagadoraVw relies on this before it writes new values.
            var sql = @"UPDATE OFI_ORDEM_SERVICO set FONTE_PAGADORA_EXT = NULL,
                                                              FONTE_PAGADORA_INT = NULL,
                                                              FONTE_PAGADORA_GAR = NULL,
                                                              FONTE_PAGADORA_REV = NULL
                                  where EMPRESA = :empresa
                                    and REVENDA = :revenda
                                    and NRO_OS = :nroOs";

            DbContext.Execute(sql,
                new
                {
                    empresa,
                    revenda,
                    nroOs,
                }, transaction);
        }

        /// <summary>
        /// Atualiza tabela de servico da os com a fonte pagadora.
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="nroOs"></param>
        /// <param name="fontePagadora"></param>
        /// <param name="tipoOs"></param>
        /// <param name="transaction"></param>
        public void AtualizaFontePagadora(int empresa, int revenda, int nroOs, int fontePagadora, char tipoOs, IDbTransaction transaction = null)
        {
            // The column name keeps its surrounding spaces so it can be joined straight into the
            // statement text.
            string campo = ""; 

            // Only E, I, G and R map to a column. For any other tipoOs, no column is updated.
            switch (tipoOs)
            {
                case 'E':
                    campo = " FONTE_PAGADORA_EXT ";
                    break;
                case 'I':
                    campo = " FONTE_PAGADORA_INT ";
                    break;
                case 'G':
                    campo = " FONTE_PAGADORA_GAR ";
                    break;
                case 'R':
                    campo = " FONTE_PAGADORA_REV ";
                    break;
                default:
                    return;
            }

            // The column name comes only from the fixed cases of the switch, and the value itself
            // is bound as :fontePagadora.
            var sql = "UPDATE OFI_ORDEM_SERVICO set " + campo + @" = :fontePagadora
                                  where EMPRESA = :empresa
                                    and REVENDA = :revenda
                                    and NRO_OS = :nroOs";
            
            DbContext.Execute(sql,
                new
                {
                    empresa,
                    revenda,
                    nroOs,
                    fontePagadora
                }, transaction);
        }

        /// <summary>
        /// Busca os dados para calcular a Font Pagadora (VW).
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="nroOs"></param>
        /// <param name="transaction"></param>
        /// <returns></returns>
        private List<ServicoOsFontePagadoraVw> RetornaServicoOsFontePagadoraVw(int empresa, int revenda, int nroOs, IDbTransaction transaction = null)
        {
            // Links the order to its requests by contact, then to the service type, contact,
            // client, client category and service visit. Inner joins drop any request missing one
            // of these rows, so such a request gives no source. Requests with SITUACAO 8 are left
            // out. Coalesce gives defaults of 0 or 'N' everywhere except the insurer subquery,
            // which can return null.
            var sql = @"SELECT SOL.TIPO_SERVICO_OS TipoServicoOs,
                                             coalesce(OTS.FONTE_PAGADORA_AUTOSERVICE, 0) FonteTipoServico,
                                             (select FCC1.FONTE_PAGADORA_AUTOSERVICE
                                                from FAT_CATEGORIA_CLIENTE FCC1,
                                                     FAT_CLIENTE FCL1
                                               where FCL1.CLIENTE = OAT.SEGURADORA
                                                 and FCL1.CATEGORIA = FCC1.CATEGORIA) FonteSeguradoraAtendimento,
                                             coalesce(FCC.INDICA_SEGURADORA, 'N') SeguradoraCategoria,
                                             coalesce(FCC.FROTISTA, 'N') Frotista,
                                             coalesce(FCC.FONTE_PAGADORA_AUTOSERVICE, 0) FonteCategoria
                                        from OFI_ORDEM_SERVICO OOS
                                       inner join OFI_SOLICITACAO SOL ON (SOL.EMPRESA = OOS.EMPRESA
                                                                     and SOL.REVENDA = OOS.REVENDA
                                                                     and SOL.CONTATO = OOS.CONTATO)
                                       inner join OFI_TIPO_SERVICO OTS ON (SOL.EMPRESA = OTS.EMPRESA
                                                                      and SOL.REVENDA = OTS.REVENDA
                                                                      and SOL.TIPO_SERVICO = OTS.TIPO_SERVICO)
                                       inner join CAC_CONTATO CCO ON (SOL.EMPRESA = CCO.EMPRESA
                                                                 and SOL.REVENDA = CCO.REVENDA
                                                                 and SOL.CONTATO = CCO.CONTATO)
                                       inner join FAT_CLIENTE FCL ON (FCL.CLIENTE = CCO.CLIENTE)
                                       inner join FAT_CATEGORIA_CLIENTE FCC ON (FCL.CATEGORIA = FCC.CATEGORIA)
                                       inner join OFI_ATENDIMENTO OAT ON (SOL.EMPRESA = OAT.EMPRESA
                                                                     and SOL.REVENDA = OAT.REVENDA
                                                                     and SOL.CONTATO = OAT.CONTATO)
                                       where OOS.EMPRESA = :empresa
                                         and OOS.REVENDA = :revenda
                                         and OOS.NRO_OS = :nroOs
                                         and SOL.SITUACAO <> 8";

            // The mapped list is returned unchanged, and GravaFontePagadoraVw iterates over it
            // directly.
            var result = DbContext.ObterLista<ServicoOsFontePagadoraVw>(sql,
                        new
                        {
                            empresa,
                            revenda,
                            nroOs,
                        }, transaction);

            return result;
        }

        /// <summary>
        /// Busca o NroOs da OfiOrdemServico pela chave
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        public static SelRegistro SelRegistroNroOsOrdemServico(BuscaSelRegistro pFiltro, int empresa, int revenda, int situacaoOs, bool multiplaEscolha = false)
        {
            // Builds a lookup that lists the order numbers of one company and dealership in a
            // given status, in ascending order.
            SelRegistro pSelRegistro = new SelRegistro();
            pSelRegistro.fIndice = 0;
            pSelRegistro.fChaveTipoString = false;
            pSelRegistro.fCampoChave = "Ordem de Serviço";
            // The query's :Empresa, :Revenda and :SituacaoOs are bound by name from the anonymous
            // object set below.
            pSelRegistro.fCommandText = @"   SELECT
                                        NRO_OS
                                    FROM
                                        OFI_ORDEM_SERVICO
                                    WHERE
                                        EMPRESA = :Empresa
                                        AND REVENDA = :Revenda
                                        AND SITUACAO_OS = :SituacaoOs
                                    ORDER BY
                                        NRO_OS";

            pSelRegistro.Parameters = new { Empresa = empresa, Revenda = revenda, SituacaoOs = situacaoOs };
            // The single column header matches fCampoChave, so the only column shown is the key
            // column.
            pSelRegistro.Colunas = new string[] { "Ordem de Serviço" };
            pSelRegistro.fMultiplaEscolha = multiplaEscolha;
            // Passes the filter's current selection into the lookup, together with the
            // multiple-choice flag set just above.
            pSelRegistro.fSelecionados = pFiltro.Selecionados;
            // execute runs the query before the object is returned, so callers receive a lookup
            // that is already filled.
            pSelRegistro.execute();
            return pSelRegistro;
        }

        public bool ValidarSelecionarPecas(ParamSelecionaPecasModel request,
           IDbTransaction transaction = null)
        {
            // Loads the workshop parameters for the company and dealership once. The quantity,
            // warranty and mechanic checks reuse them for every item.
            var paramBase = new OfiParametroBaseModel
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda
            };

            var ofiParametroModulo = new OfiParametroModulo();

            var parametro = ofiParametroModulo.ObterRegistroOfiParametro(paramBase, null);
            List<OfiPecaDisponivelPorOs> dtsPecasDisponiveisList;

            // The whole order is loaded when all records are requested or the Selrozo board flag
            // is set. Otherwise only the items named in the request are loaded.
            if (request.TodosRegistros || request.QuadroSelrozo)
                dtsPecasDisponiveisList = ofiPecaOSModulo.ObterListaPecasDisponiveisPorOs(request.Empresa, request.Revenda, request.NroOs, request.Situacao, transaction);
            else
                dtsPecasDisponiveisList = ofiPecaOSModulo.ObterListaPecasDisponiveisPorItem(request, transaction);

            // Client and service status data for the order is read once and shared by the lock
            // check of every item.
            var dtsConClientePorOS = ObterDadosClientePorOs(request.Empresa, request.Revenda, request.NroOs, null);

            // An empty item list ends the request with status 412 before any check runs. This also
            // means the closing check below never receives an empty list from this path.
            if (dtsPecasDisponiveisList.Count == 0)
            {
                throw new BeltaroException(
                                message: $"Não exite item disponível",
                                statusCode: 412
                );
            }

            foreach (var dtsPecasDisponiveis in dtsPecasDisponiveisList)
            {
                // Situacao 'A' selects the issue checks: permission, quantity and warranty block.
                // Any other value is treated as a return and runs the return checks.
                if (request.Situacao == 'A')
                {
                    ValidaRequisicaoPecas(dtsPecasDisponiveis, request.Empresa, request.Revenda, request.Usuario);
                    ValidaQuantidadeRequisicao(dtsPecasDisponiveis, parametro, request.Empresa, request.Revenda, request.Mecanico);
                    ValidaBloquearPecaGar(dtsPecasDisponiveis, parametro, request.Empresa, request.Revenda);
                }
                else
                {
                    ValidaDevolucaoPecas(dtsPecasDisponiveis, request.Empresa, request.Revenda, request.Usuario);
                    ValidaDevolucaoPecaMecanico(dtsPecasDisponiveis, parametro, request.Empresa, request.Revenda, request.Mecanico);
                }

                // The order lock check runs for both issue and return, and the first locked item
                // throws.
                ValidaBloqueio(dtsPecasDisponiveis, dtsConClientePorOS, request.Empresa, request.Revenda);
            }

            // Runs after all item checks, so a permission or lock error is reported before the
            // invoice status error. Failures surface only as exceptions; the method returns true
            // or throws, never false.
            ValidaEncerramenteOsPorSolicitacao(dtsPecasDisponiveisList, request.Empresa, request.Revenda, request.EncerrarOSPorSolicitacao, request.TodosRegistros);
            return true;
        }

        public bool ValidarRemoverPecas(ParamSelecionaPecasModel request,
          IDbTransaction transaction = null)
        {
            List<OfiPecaDisponivelPorOs> dtsPecasDisponiveisList;

            // Unlike the issue path, the Selrozo board flag does not load the whole order here.
            if (request.TodosRegistros)
                dtsPecasDisponiveisList = ofiPecaOSModulo.ObterListaPecasDisponiveisPorOs(request.Empresa, request.Revenda, request.NroOs, request.Situacao, transaction);
            else
                dtsPecasDisponiveisList = ofiPecaOSModulo.ObterListaPecasDisponiveisPorItem(request, transaction);

            // Client status data is read once and shared by every item's lock check.
            var dtsConClientePorOS = ObterDadosClientePorOs(request.Empresa, request.Revenda, request.NroOs, null);

            // An empty item list is rejected with status 412, the same as in the issue path.
            if (dtsPecasDisponiveisList.Count == 0)
            {
                throw new BeltaroException(
                                message: $"Não exite item disponível",
                                statusCode: 412
                );
            }

            foreach (var dtsPecasDisponiveis in dtsPecasDisponiveisList)
            {
                // Removal skips the permission and quantity checks and applies only the order lock
                // rule to each item.
                ValidaBloqueioRemover(dtsPecasDisponiveis, dtsConClientePorOS, request.Empresa, request.Revenda);
            }

            // Uses the removal variant of the closing check, which differs only in its error
            // message.
            ValidaEncerramenteOsPorSolicitacaoRemover(dtsPecasDisponiveisList, request.Empresa, request.Revenda, request.EncerrarOSPorSolicitacao, request.TodosRegistros);

            return true;
        }

        /// <summary>
        /// Valida se o usuario possui bloquear liberar peca.
        /// </summary>
        /// <param name="dtsPecasDisponiveis"></param>
        private void ValidaRequisicaoPecas(OfiPecaDisponivelPorOs dtsPecasDisponiveis, int empresa, int revenda, int usuario)
        {
            // Internal items are handled apart from every other type, and inside the else an item
            // can match at most one of E, G or SCA "C", and R. Types that match none, such as "C"
            // under another brand, need no permission here.
            if (dtsPecasDisponiveis.TipoServicoOs == 'I')
            {
                if (!new FuncoesGerais().PermissaoFuncao(usuario, (int)EFuncoes.BloquearLiberarPecaInterna))
                {
                    throw new BeltaroParametrosRequestInvalidos(
                        $"O usuário não possui permissão na função [{(int)EFuncoes.BloquearLiberarPecaInterna}]. ");
                }
            }
            else
            {
                if (dtsPecasDisponiveis.TipoServicoOs == 'E')
                {
                    // External items need BloquearLiberarPecaExterna. The error message carries
                    // the numeric code of the missing function.
                    if (!funcoesGerais.PermissaoFuncao(usuario, (int)EFuncoes.BloquearLiberarPecaExterna))
                    {
                        throw new BeltaroParametrosRequestInvalidos(
                            $"O usuário não possui permissão na função [{(int)EFuncoes.BloquearLiberarPecaExterna}]. ");
                    }
                }

                // Warranty items, and "C" items when the brand is SCA, need the warranty
                // permission. Because of the short-circuit ||, ObterMarca is called only for types
                // other than 'G'.
                if ((dtsPecasDisponiveis.TipoServicoOs == 'G') || (GerMarcaModulo.ObterMarca(empresa, revenda) == "SCA" && dtsPecasDisponiveis.TipoServicoOs == 'C'))
                {
                    if (!funcoesGerais.PermissaoFuncao(usuario, (int)EFuncoes.BloquearLiberarPecaGarantia))
                    {
                        throw new BeltaroParametrosRequestInvalidos(
                            $"O usuário não possui permissão na função [{(int)EFuncoes.BloquearLiberarPecaGarantia}]. ");
                    }
                }
                // Revision items need their own permission. A denied check throws, so later checks
                // for the same item do not run.
                if (dtsPecasDisponiveis.TipoServicoOs == 'R')
                {
                    if (!funcoesGerais.PermissaoFuncao(usuario, (int)EFuncoes.BloquearLiberarPecaRevisao))
                    {
                        throw new BeltaroParametrosRequestInvalidos(
                            $"O usuário não possui permissão na função [{(int)EFuncoes.BloquearLiberarPecaRevisao}]. ");
                    }
                }
            }
        }


        /// <summary>
        /// Valida se o usuario possui bloquear liberar peca.
        /// </summary>
        /// <param name="dtsPecasDisponiveis"></param>
        private void ValidaDevolucaoPecas(OfiPecaDisponivelPorOs dtsPecasDisponiveis, int empresa, int revenda, int usuario)
        {
            // Same structure as ValidaRequisicaoPecas, but it checks the functions for returning
            // parts instead of the ones for issuing them.
            if (dtsPecasDisponiveis.TipoServicoOs == 'I')
            {
                if (!funcoesGerais.PermissaoFuncao(usuario, (int)EFuncoes.BloquearDevPecaInterna))
                {
                    throw new BeltaroParametrosRequestInvalidos(
                        $"O usuário não possui permissão na função [{(int)EFuncoes.BloquearDevPecaInterna}]. ");
                }
            }
            else
            {
                if (dtsPecasDisponiveis.TipoServicoOs == 'E')
                {
                    if (!funcoesGerais.PermissaoFuncao(usuario, (int)EFuncoes.BloquearDevPecaExterna))
                    {
                        throw new BeltaroParametrosRequestInvalidos(
                            $"O usuário não possui permissão na função [{(int)EFuncoes.BloquearDevPecaExterna}]. ");
                    }
                }

                // The type test and the permission test are combined in one condition. The brand
                // is looked up only for types other than 'G', and the permission only when the
                // type qualifies.
                if (((dtsPecasDisponiveis.TipoServicoOs == 'G') || (GerMarcaModulo.ObterMarca(empresa, revenda) == "SCA" && dtsPecasDisponiveis.TipoServicoOs == 'C')) && !funcoesGerais.PermissaoFuncao(usuario, (int)EFuncoes.BloquearDevPecaGarantia))
                {
                    throw new BeltaroParametrosRequestInvalidos(
                        $"O usuário não possui permissão na função [{(int)EFuncoes.BloquearDevPecaGarantia}]. ");
                }
                // Revision items need BloquearDevPecaRevisao. Any other type gets no permission
                // check here.
                if (dtsPecasDisponiveis.TipoServicoOs == 'R')
                {
                    if (!funcoesGerais.PermissaoFuncao(usuario, (int)EFuncoes.BloquearDevPecaRevisao))
                    {
                        throw new BeltaroParametrosRequestInvalidos(
                            $"O usuário não possui permissão na função [{(int)EFuncoes.BloquearDevPecaRevisao}]. ");
                    }
                }
            }
        }

        private void ValidaBloqueio(OfiPecaDisponivelPorOs dtsPecasDisponiveis, OfiOrdemServicoDadosClientePorOs dtsConClientePorOS, int empresa, int revenda)
        {
            // bloqueia collects the result of every rule, so at most one exception is thrown,
            // always with the same message.
            var bloqueia = false;

            // A status above 1 in the column for the item's own type marks the order as sent to
            // the cashier (frente de caixa). For example, a 'G' item with ServicoGarantia 2
            // throws, while ServicoExterno 2 has no effect on a 'G' item.
            if (dtsPecasDisponiveis.TipoServicoOs == 'E' && dtsConClientePorOS.ServicoExterno > 1)
            {
                bloqueia = true;
            }

            if (dtsPecasDisponiveis.TipoServicoOs == 'I' && dtsConClientePorOS.ServicoInterno > 1)
            {
                bloqueia = true;
            }

            if (dtsPecasDisponiveis.TipoServicoOs == 'G' && dtsConClientePorOS.ServicoGarantia > 1)
            {
                bloqueia = true;
            }

            if (dtsPecasDisponiveis.TipoServicoOs == 'R' && dtsConClientePorOS.ServicoRevisao > 1)
            {
                bloqueia = true;
            }

            // The brand is looked up for every item, even when the item's type is not 'C'.
            if (GerMarcaModulo.ObterMarca(empresa, revenda) == "SCA")
            {
                if (dtsPecasDisponiveis.TipoServicoOs == 'C')
                {
                    if (dtsConClientePorOS.ServicoPmsScania > 1)
                    {
                        bloqueia = true;
                    }
                }
            }

            if (bloqueia)
            {
                throw new BeltaroParametrosRequestInvalidos(
                    "Ordem de Serviço enviada para o frente de caixa");
            }
        }

        private void ValidaBloqueioRemover(OfiPecaDisponivelPorOs dtsPecasRequisitadas, OfiOrdemServicoDadosClientePorOs dtsConClientePorOS, int empresa, int revenda)
        {
            var bloqueia = false;

            // The same rules as ValidaBloqueio, with the type compared as a string. A null
            // nullable char gives an empty string, so it matches no rule.
            if (dtsPecasRequisitadas.TipoServicoOs.ToString() == "E" && dtsConClientePorOS.ServicoExterno > 1)
            {
                bloqueia = true;
            }

            if (dtsPecasRequisitadas.TipoServicoOs.ToString() == "I" && dtsConClientePorOS.ServicoInterno > 1)
            {
                bloqueia = true;
            }

            if (dtsPecasRequisitadas.TipoServicoOs.ToString() == "G" && dtsConClientePorOS.ServicoGarantia > 1)
            {
                bloqueia = true;
            }

            if (dtsPecasRequisitadas.TipoServicoOs.ToString() == "R" && dtsConClientePorOS.ServicoRevisao > 1)
            {
                bloqueia = true;
            }

            // SCA orders also lock "C" items when ServicoPmsScania is above 1, as in the issue
            // check.
            if (GerMarcaModulo.ObterMarca(empresa, revenda) == "SCA")
            {
                if (dtsPecasRequisitadas.TipoServicoOs.ToString() == "C")
                {
                    if (dtsConClientePorOS.ServicoPmsScania > 1)
                    {
                        bloqueia = true;
                    }
                }
            }

            if (bloqueia)
            {
                throw new BeltaroParametrosRequestInvalidos(
                    "Ordem de Serviço enviada para o frente de caixa");
            }
        }

        /// <summary>
        /// Valida se ficou solicitacao pendente para encerrar OS por Sollicitacao
        /// </summary>
        /// <param name="dtsPecasDisponiveisList"></param>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="encerrarOSPorSolicitacao"></param>
        /// <param name="todosRegistros"></param>
        private void ValidaEncerramenteOsPorSolicitacao(List<OfiPecaDisponivelPorOs> dtsPecasDisponiveisList, 
                                                       int empresa, 
                                                       int revenda, 
                                                       bool encerrarOSPorSolicitacao,
                                                       bool todosRegistros)
        {

            // Applies only when closing by request is asked for. Otherwise the method does
            // nothing.
            if (encerrarOSPorSolicitacao)
            {
                 var situacaoNota = string.Empty;

                // For all records, the loop checks each item's request and stops at the first
                // status other than "A". If every status is "A", the last value stays "A" and the
                // check passes.
                if (todosRegistros)
                {
                    foreach (var dtsPecasDisponiveis in dtsPecasDisponiveisList)
                    {
                        situacaoNota = RetornaSituacaoNfSolicitacaoScania(empresa, revenda, dtsPecasDisponiveis.Contato, dtsPecasDisponiveis.NroSolicitacao);

                        if (situacaoNota != "A")
                            break;
                    }
                }
                else
                {
                    // Otherwise only the first item's request is checked. The ?? 0 defaults matter
                    // only for an empty list, which the caller has already rejected.
                    situacaoNota = RetornaSituacaoNfSolicitacaoScania(empresa, 
                                                                      revenda,
                                                                      dtsPecasDisponiveisList.FirstOrDefault()?.Contato ?? 0,
                                                                      dtsPecasDisponiveisList.FirstOrDefault()?.NroSolicitacao ?? 0);
                }


                // Any status other than "A" throws, including one left empty by an empty list.
                if (situacaoNota != "A")
                {
                    throw new BeltaroParametrosRequestInvalidos("Solicitação já está no Frente de Caixa ou Faturada. Não pode manipular");
                }
            }
           
        }

        /// <summary>
        /// Valida se ficou solicitacao pendente para encerrar OS por Sollicitacao na Remocao
        /// </summary>
        /// <param name="dtsPecasDisponiveisList"></param>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="encerrarOSPorSolicitacao"></param>
        /// <param name="todosRegistros"></param>
        private void ValidaEncerramenteOsPorSolicitacaoRemover(List<OfiPecaDisponivelPorOs> dtsPecasDisponiveisList,
                                                               int empresa,
                                                               int revenda,
                                                               bool encerrarOSPorSolicitacao,
                                                               bool todosRegistros)
        {
            // Applies only when closing by request is asked for. The logic matches the issue
            // variant, with a message that names reversal of the sale as the only option left.
            if (encerrarOSPorSolicitacao)
            {
                var situacaoNota = string.Empty;

                if (todosRegistros)
                {
                    // Stops at the first request whose status is not "A". If every request is "A",
                    // the check passes.
                    foreach (var dtsPecasDisponiveis in dtsPecasDisponiveisList)
                    {
                        situacaoNota = RetornaSituacaoNfSolicitacaoScania(empresa, revenda, dtsPecasDisponiveis.Contato, dtsPecasDisponiveis.NroSolicitacao);

                        if (situacaoNota != "A")
                            break;
                    }
                }
                else
                {
                    situacaoNota = RetornaSituacaoNfSolicitacaoScania(empresa,
                                                                      revenda,
                                                                      dtsPecasDisponiveisList.FirstOrDefault()?.Contato ?? 0,
                                                                      dtsPecasDisponiveisList.FirstOrDefault()?.NroSolicitacao ?? 0);
                }

                // Any status other than "A" throws here, for the single-item case and the
                // all-records case alike.
                if (situacaoNota != "A")
                {
                    throw new BeltaroParametrosRequestInvalidos("Não é possível dar baixa em OS ou Solicitação que encontra-se no Frente de Caixa ou Faturada. A única operação possível é o estorno da venda.");
                }
            }
        }
    }
}
