/*
 * Belongs to the same OS module and covers reading parts, checks run before closing an OS, and
 * writing observation, status, rework and franquia data. The checks throw
 * BeltaroParametrosRequestInvalidos to stop the caller's flow: one for a parts invoice left behind
 * after a service invoice was cancelled, and one for services without a description.
 * EdtPerFranquia loads the OS franquia data and the parts and services totals for all OS of the
 * contact, then checks and completes the split the user entered between parts and services.
 * AtualizaRetrabalhoOS and AtualizaDadosFranquia write without a transaction and then update the
 * OS change date through moduloFuncoesGeraisOficina.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Oficina.OrdemServico;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiOrdemServicoModulo : BaseModulo, IOfiOrdemServicoModulo
    {
        /// <summary>
        /// Builds one of two SQL texts depending on the database. The Oracle text uses (+) for the
        /// mechanic outer join, casts the real discount to NUMERIC(11,2) and also returns
        /// TIPO.TIPO_SERVICO. In both, a part with no mechanic still appears, while a part missing
        /// its stock item, store item, service type or solicitation is dropped. VAL_DESCONTO_REAL
        /// treats a null franquia discount as 0; for example 50 minus null gives 50.
        /// </summary>
        public IList<IDictionary<string, object>> ObterConPecaOs(int empresa, int revenda, int nroOs, IDbTransaction transaction = null)
        {
            var sqlComando = string.Empty;
            if (DbContext.IsOracle())
            {
                sqlComando = @"SELECT PECAOS.*   	
                                    ,IE.ITEM_ESTOQUE_PUB  
                                    ,IE.DES_ITEM_ESTOQUE    
                                    ,TIPO.TIPO_SERVICO_OS
                                    ,TIPO.TIPO_SERVICO
                                    ,MEC.NOME       
                                    ,SOL.NRO_ORCAMENTO
                                    ,SOL.POLITICA_PRECO_PECA
                                    ,IR.PCT_MARGEM_LUCRO
                                    ,CAST((PECAOS.VAL_DESCONTO - COALESCE(PECAOS.VAL_DESCONTO_FRANQUIA, 0)) AS NUMERIC(11, 2)) VAL_DESCONTO_REAL    FROM   OFI_PECA_OS PECAOS    
                                    ,PEC_ITEM_ESTOQUE IE    
                                    ,OFI_TIPO_SERVICO TIPO  
                                    ,OFI_MECANICO MEC
                                    ,PEC_ITEM_REVENDA IR
                                    ,OFI_SOLICITACAO SOL   
                            WHERE PECAOS.EMPRESA =  :empresa 
                            	AND PECAOS.REVENDA = :revenda 
                            	AND PECAOS.NRO_OS =  :nroOs  
                            	AND IE.EMPRESA = PECAOS.EMPRESA   
                            	AND IE.ITEM_ESTOQUE = PECAOS.ITEM_ESTOQUE  
                            	AND IR.EMPRESA = PECAOS.EMPRESA   
                            	AND IR.REVENDA = PECAOS.REVENDA   
                            	AND IR.ITEM_ESTOQUE = PECAOS.ITEM_ESTOQUE  
                            	AND TIPO.EMPRESA = PECAOS.EMPRESA   
                            	AND TIPO.REVENDA = PECAOS.REVENDA   
                            	AND TIPO.TIPO_SERVICO = PECAOS.TIPO_SERVICO   
                            	AND SOL.EMPRESA = PECAOS.EMPRESA    
                            	AND SOL.REVENDA = PECAOS.REVENDA    
                            	AND SOL.CONTATO = PECAOS.CONTATO    
                            	AND SOL.NRO_SOLICITACAO = PECAOS.NRO_SOLICITACAO  
                            	AND MEC.EMPRESA(+) = PECAOS.EMPRESA    
                            	AND MEC.REVENDA(+) = PECAOS.REVENDA    
                            	AND MEC.MECANICO(+) = PECAOS.MECANICO  
                            ORDER BY PECAOS.NRO_LANCAMENTO    ";
            }
            else
            {
                sqlComando = @"SELECT PECAOS.*    
                            	,IE.ITEM_ESTOQUE_PUB   
                            	,IE.DES_ITEM_ESTOQUE   
                            	,TIPO.TIPO_SERVICO_OS  
                            	,MEC.NOME   
                            	,(PECAOS.VAL_DESCONTO - COALESCE(PECAOS.VAL_DESCONTO_FRANQUIA, 0)) VAL_DESCONTO_REAL  
                            	,SOL.NRO_ORCAMENTO   
                            	,SOL.POLITICA_PRECO_PECA 
                            	,IR.PCT_MARGEM_LUCRO    FROM OFI_PECA_OS PECAOS    
                            LEFT OUTER JOIN OFI_MECANICO MEC ON MEC.EMPRESA = PECAOS.EMPRESA   
                            	AND MEC.REVENDA = PECAOS.REVENDA    
                            	AND MEC.MECANICO = PECAOS.MECANICO  
                            	,PEC_ITEM_ESTOQUE IE   
                            	,PEC_ITEM_REVENDA IR   
                            	,OFI_TIPO_SERVICO TIPO 
                            	,OFI_SOLICITACAO SOL   
                            WHERE PECAOS.EMPRESA =  :empresa  
                            	AND PECAOS.REVENDA = :revenda 
                            	AND PECAOS.NRO_OS =  :nroOs  
                            	AND IE.EMPRESA = PECAOS.EMPRESA    
                            	AND IE.ITEM_ESTOQUE = PECAOS.ITEM_ESTOQUE   
                            	AND IR.EMPRESA = PECAOS.EMPRESA    
                            	AND IR.REVENDA = PECAOS.REVENDA    
                            	AND IR.ITEM_ESTOQUE = PECAOS.ITEM_ESTOQUE   
                            	AND TIPO.EMPRESA = PECAOS.EMPRESA    
                            	AND TIPO.REVENDA = PECAOS.REVENDA    
                            	AND TIPO.TIPO_SERVICO = PECAOS.TIPO_SERVICO 
                            	AND SOL.EMPRESA = PECAOS.EMPRESA    
                            	AND SOL.REVENDA = PECAOS.REVENDA    
                            	AND SOL.CONTATO = PECAOS.CONTATO    
                            	AND SOL.NRO_SOLICITACAO = PECAOS.NRO_SOLICITACAO
                            ORDER BY PECAOS.NRO_LANCAMENTO    ";
            }

            // Rows come back as dictionaries keyed by column name, because PECAOS.* has no fixed
            // model here.
            return DbContext.ToListDictionary(sqlComando, new { empresa, revenda, nroOs }, transaction);
        }


        /// <summary>
        /// Throws when the contact has a cancelled service invoice (STATUS 'C') and an issued parts
        /// invoice (STATUS 'F') for the same OS type, and no issued note takes the parts invoice
        /// operation as FATOPERACAO_ORIGINAL.
        /// </summary>
        public void FaltaNotaDevolucaoPecas(int empresa, int revenda, long contato
                                            , string tipoOS
                                            , DbTransaction Transaction = null)
        {
            var parametros = new
            {
                empresa,
                revenda,
                contato,
                tipoOS
            };

            #region Valida se tem nota de peças emitida e sem a nota de serviços, o que implica na obrigatoriedade de fazer a devolução das peças.
            // The two invoice sets are cross-joined, so a set with no rows empties the whole
            // result. Both counts are therefore above zero only when both kinds of invoice exist,
            // and DISTINCT keeps the product from inflating them.
            var sqlComando = @"SELECT COUNT(DISTINCT FMC.NUMERO_NOTA_FISCAL) QTD_NOTA_SERVICO
       , COUNT(DISTINCT FMC2.NUMERO_NOTA_FISCAL) QTD_NOTA_PECA
  FROM FAT_MOVIMENTO_CAPA FMC
       INNER JOIN FAT_MOVIMENTO_SERVICO FMS
                 ON (FMS.EMPRESA = FMC.EMPRESA
                AND FMS.REVENDA = FMC.REVENDA
                AND FMS.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
                AND FMS.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
                AND FMS.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
                AND FMS.CONTADOR = FMC.CONTADOR
                 ),
      FAT_MOVIMENTO_CAPA FMC2
       INNER JOIN FAT_MOVIMENTO_ITEM FMI
                 ON (FMI.EMPRESA = FMC2.EMPRESA
                AND FMI.REVENDA = FMC2.REVENDA
                AND FMI.NUMERO_NOTA_FISCAL = FMC2.NUMERO_NOTA_FISCAL
                AND FMI.TIPO_TRANSACAO = FMC2.TIPO_TRANSACAO
                AND FMI.SERIE_NOTA_FISCAL = FMC2.SERIE_NOTA_FISCAL
                AND FMI.CONTADOR = FMC2.CONTADOR
                 )
 where FMC.EMPRESA   = :empresa
   AND FMC.REVENDA   = :revenda
   AND FMC.CONTATO   = :contato
   AND FMC.STATUS    = 'C'
   AND FMC.TIPO_OS   = :tipoOS

   AND FMC2.EMPRESA  = :empresa
   AND FMC2.REVENDA  = :revenda
   AND FMC2.CONTATO  = :contato
   AND FMC2.STATUS   = 'F'
   AND FMC2.TIPO_OS  = :tipoOS
   AND FMC2.TIPO_OS = FMC.TIPO_OS
";

            var qtdNotas = DbContext.ToDictionary(sqlComando, parametros
                                                 , transaction: Transaction);
            var qtdNotaServico = 0;
            var qtdNotaPeca = 0;
            // A missing row or an unparsable value leaves the counts at 0, and the check ends
            // without error.
            if (qtdNotas != null)
            {
                int.TryParse(qtdNotas["QTD_NOTA_SERVICO"].ToString(), out qtdNotaServico);
                int.TryParse(qtdNotas["QTD_NOTA_PECA"].ToString(), out qtdNotaPeca);
            }

            if (qtdNotaServico > 0 && qtdNotaPeca > 0)
            {
                // Fetches the issued parts invoice; only the row that ToDictionary returns is
                // checked.
                sqlComando = @" SELECT DISTINCT FMC.FATOPERACAO, FMC.NUMERO_NOTA_FISCAL
       , FMC.SERIE_NOTA_FISCAL, FMC.DTA_ENTRADA_SAIDA, FMC.TIPO_TRANSACAO
   FROM FAT_MOVIMENTO_CAPA FMC
        INNER JOIN FAT_MOVIMENTO_ITEM FMI
                 ON (FMI.EMPRESA = FMC.EMPRESA
                AND FMI.REVENDA = FMC.REVENDA
                AND FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
                AND FMI.TIPO_TRANSACAO     = FMC.TIPO_TRANSACAO
                AND FMI.SERIE_NOTA_FISCAL  = FMC.SERIE_NOTA_FISCAL
                AND FMI.CONTADOR = FMC.CONTADOR
                )
  WHERE FMC.EMPRESA  = :empresa
    AND FMC.REVENDA  = :revenda
    AND FMC.CONTATO  = :contato
    AND FMC.STATUS   = 'F'
    AND FMC.TIPO_OS  = :tipoOS
  ";

                var infMovimento = DbContext.ToDictionary(sqlComando, parametros
                                                          , transaction: Transaction);
                int FatOperacao = 0;
                if (infMovimento != null)
                {
                    FatOperacao = (int)infMovimento["FATOPERACAO"];
                }

                // A zero or missing operation number skips the return-note lookup.
                if (FatOperacao > 0)
                {
                    var numNota = (string)infMovimento["NUMERO_NOTA_FISCAL"];
                    var serieNota = (string)infMovimento["SERIE_NOTA_FISCAL"];
                    var dtaEntradaSaida = infMovimento["DTA_ENTRADA_SAIDA"]?.ToString();
                    var tipoTransacao = (string)infMovimento["TIPO_TRANSACAO"];

                    // Counts issued notes whose FATOPERACAO_ORIGINAL points at the parts invoice
                    // operation; at least one must exist for closing to go on.
                    sqlComando = @" select count(NUMERO_NOTA_FISCAL) QTD_NOTA 
 from FAT_MOVIMENTO_CAPA
 where EMPRESA  =  :empresa
   and REVENDA  =  :revenda
   and FATOPERACAO_ORIGINAL = :iLcFatOperacao
   and STATUS = 'F' 
 ";

                    var qtdNota = DbContext
                       .ObterScalar<int?>(sqlComando
                            , new { empresa, revenda, iLcFatOperacao = FatOperacao }
                            ,Transaction);
                    // A null count is handled the same as zero, and the message shows the invoice
                    // number, series, date and transaction type.
                    if ((qtdNota == 0 || qtdNota == null))
                        throw new BeltaroParametrosRequestInvalidos($"Atenção! Houve o cancelamento só da nota de serviços desta O.S.\nSerá necessário fazer a devolução total da nota de peças \nNota [{numNota}] \nSérie [{serieNota}] \nData [{dtaEntradaSaida}] \nTipo de Transação [{tipoTransacao}] \nAntes de encerrar novamente esta O.S.");
                }
            }
            #endregion
        }

        /// <summary>
        /// Throws when the OS has a service outside situation 'B' whose description is null, empty
        /// or only spaces, since LTRIM(RTRIM) reduces spaces to ''.
        /// </summary>
        public void TemServicoSemDescricao(int empresa, int revenda, int nroOS
                                        , DbTransaction Transaction = null)
        {
            var parametros = new
            {
                empresa,
                revenda,
                nroOS
            };

            #region Valida se tem serviço sem descrição.
            var sqlComando = $@"SELECT COUNT(1) 
 FROM OFI_SERVICO_OS 
 WHERE EMPRESA = :empresa 
 AND REVENDA = :revenda 
 AND NRO_OS  = :nroOS 
 AND SITUACAO <> 'B' 
 AND (DESCRICAO IS NULL OR LTRIM(RTRIM(DESCRICAO)) = '')";

            var qtd = DbContext.ObterScalar<int?>(sqlComando, parametros, Transaction);
            // A null count makes the lifted comparison false, so the method returns without error.
            if (qtd > 0)
            {
                throw new BeltaroParametrosRequestInvalidos("Existem serviços sem descrição incluídos na OS. É necessário incluir uma descrição para seguir com o processo.");
            }
            #endregion
        }

        /// <summary>
        /// Looks for additional-data rows for the origins listed in sLcOfiOrigemIndicador. If none
        /// is found, it falls back to origin 'P', deletes those rows when they exist, and throws
        /// error 2631 when neither lookup finds anything.
        /// </summary>
        private void TemIndicaPresenca()
        {
            var empresa = 0;
            var revenda = 0;
            var contato = 0;

            string sqlComando;

            string sLcClienteNF = null;
            string sLcOfiOrigemIndicador = null;

            // The state is taken from the delivery address when ENDERECO_MALA = 1 and from the
            // billing address otherwise.
            var sLcClisiUFMG = "SELECT  CASE WHEN FC.ENDERECO_MALA = 1 THEN FC.UF_ENTREGA ELSE FC.UF_COBRANCA END  UF FROM FAT_CLIENTE FC, FAT_CATEGORIA_CLIENTE FCC WHERE FC.CLIENTE = :sLcClienteNF AND FCC.CATEGORIA = FC.CATEGORIA";
            var uf = DbContext.ObterScalar<string>(sLcClisiUFMG, new { sLcClienteNF });      

            #region Verifica Indica Presença.
            var bLcIndicadorPresenca = false;
            //Indica Presença conforme a ORIGEM.                  
            /*' Ordem em que as Informações terão que aparecer na tela de Informações Adicionais : */
            /*' Primeiro vai na Solicitação, pega o valor, caso não isso, não existe e vai pegar outra se tiver digitada : */
            /*' Na O.S., digitada em faturamento, ou digitada no Pátio. Se não isso não existe e ficará em branco.*/

            sqlComando = @"SELECT CONSUMIDOR_FINAL, INDICADOR_PRESENCA
from FAT_DADO_ADICIONAL 
 where EMPRESA = :empresa
   and REVENDA = :revenda
   and CONTATO = :contato
   and ORIGEM in ( " + sLcOfiOrigemIndicador + ")";
            var dadoAdicional = DbContext.ToDictionary(sqlComando, new { empresa, revenda, contato });
            if (dadoAdicional != null)
            {
                bLcIndicadorPresenca = true;
            }

            // The 'P' lookup runs only when the first lookup found nothing.
            if (!bLcIndicadorPresenca)
            {
                sqlComando = $@"SELECT CONSUMIDOR_FINAL, INDICADOR_PRESENCA
   FROM FAT_DADO_ADICIONAL 
  WHERE EMPRESA = :empresa
    AND REVENDA = :revenda
    AND CONTATO = :contato
    AND ORIGEM in ( 'P')";
                dadoAdicional = DbContext.ToDictionary(sqlComando, new { empresa, revenda, contato });
                if (dadoAdicional == null)
                {
                    bLcIndicadorPresenca = false;
                }
                else
                {
                    bLcIndicadorPresenca = true;

                    // The 'P' rows are deleted only after they have been found and the flag has
                    // been set.
                    sqlComando = $@" DELETE FAT_DADO_ADICIONAL 
   WHERE EMPRESA = :empresa 
    AND  REVENDA = :revenda  
    AND  CONTATO = :contato  
    AND  ORIGEM = 'P' ";
                    DbContext.Execute(sqlComando, new { empresa, revenda, contato });
                }
                if (!bLcIndicadorPresenca)
                    throw new BeltaroParametrosRequestInvalidos("[Erro 2631] Ocorreu um erro na atualização do indicador de presença desta O.S.! Verifique se o Indicador de presença está correto, clicando no botão < Inf. Adicionais>!");
            }
            #endregion
        }

        /// <summary>
        /// Static builder for the OS picker of a client, listing number, emission and closing
        /// dates, plate and model, newest OS first. The filter values are written straight into the
        /// SQL text, not bound. Colunas lists the same five captions as the default campoChave, in
        /// the same order as the SELECT columns.
        /// </summary>
        public static SelRegistro SelRegistroOSQuestionarioAgenda(OfiOrdemServicoSelRegistro pFiltro
            , bool multiplaEscolha = false, string campoChave = "Código;DataEmissao;DataFechamento;Placa;Modelo", int indice = 2)
        {
            var selRegistro = new SelRegistro();

            selRegistro.fChaveTipoString = false;
            selRegistro.fCampoChave = campoChave;
            selRegistro.fCommandText = $" Select OOS.NRO_OS, OOS.DTA_EMISSAO, OOS.DTA_ENCERRAMENTO, OAT.PLACA, VMO.DES_MODELO \n " +
                $"                            from OFI_ORDEM_SERVICO OOS, CAC_CONTATO CCO, OFI_ATENDIMENTO OAT, VEI_MODELO VMO \n " +
                $"                            where CCO.EMPRESA = {pFiltro.Empresa} and CCO.REVENDA = {pFiltro.Revenda} and CCO.CLIENTE = {pFiltro.Cliente}\n " +
                $"                            and OOS.EMPRESA = CCO.EMPRESA and OOS.REVENDA = CCO.REVENDA and OOS.CONTATO = CCO.CONTATO \n " +
                $"                            and OAT.EMPRESA = OOS.EMPRESA and OAT.REVENDA = OOS.REVENDA and OAT.CONTATO = OOS.CONTATO and \n" +
                $"                            VMO.EMPRESA = OAT.EMPRESA and VMO.MODELO = OAT.MODELO order by OOS.NRO_OS desc ";
            selRegistro.Colunas = new[] { "Código", "DataEmissao", "DataFechamento", "Placa", "Modelo" };
            selRegistro.fIndice = indice;
            selRegistro.fMultiplaEscolha = multiplaEscolha;
            selRegistro.fSelecionados = pFiltro.Selecionados;
            return selRegistro;
        }
        /// <summary>
        /// Sets SITUACAO_OS for one OS and nothing else.
        /// </summary>
        public void AtualizaSituacaoOrdemServico(
            int Empresa,
            int Revenda,
            int NroOS,
            int Situacao,
            DbTransaction transaction = null)
        {
            string sql = @"UPDATE OFI_ORDEM_SERVICO SET SITUACAO_OS = :Situacao
                                    WHERE EMPRESA = :Empresa
                                      AND REVENDA = :Revenda
                                      AND NRO_OS  = :NroOS";

            DbContext.Execute(sql, new { Empresa, Revenda, NroOS, Situacao }, transaction);

        }
        /// <summary>
        /// Binds Observacao, Empresa, Revenda and NroOS from the model's properties by name.
        /// </summary>
        public void AtualizarObservacaoOsAutoShop(OrdemServicoAtendimentoObsModel model, DbTransaction transaction = null)
        {
            var sql = @"UPDATE OFI_ORDEM_SERVICO SET OBSERVACAO = :Observacao
                        WHERE EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND NRO_OS  = :NroOS";

            DbContext.Execute(sql, model, transaction);
        }

        /// <summary>
        /// Uses the same model as the method above but writes OBSERVACAO_OFICINA instead of
        /// OBSERVACAO.
        /// </summary>
        public void AtualizarObservacaoOSOficina(OrdemServicoAtendimentoObsModel request, DbTransaction transaction = null)
        {
            var sql = @"UPDATE OFI_ORDEM_SERVICO
                           SET OBSERVACAO_OFICINA = :Observacao
                         WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda
                           AND NRO_OS  = :NroOS";

            DbContext.Execute(sql, request, transaction);
        }

        /// <summary>
        /// Also filters by contact, so a contact that does not match the OS returns no observation.
        /// </summary>
        public string RetornarObservacaoOsAutoShop(int Empresa, int Revenda, long Contato, int NroOS, IDbTransaction transaction = null)
        {
            var query = @"SELECT OBSERVACAO Observacao
                    FROM OFI_ORDEM_SERVICO
                    WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND NRO_OS = :NroOS AND CONTATO = :Contato ";

            return DbContext.Obter<string>(query, new
            {
                Empresa,
                Revenda,
                Contato,
                NroOS
            }, transaction);
        }

        /// <summary>
        /// An OS number is required. When OsRetrabalho is 'S', both origin fields must be filled,
        /// and when it is 'N' or null, they are cleared before the update. Any other value is saved
        /// with its origin fields unchecked, and the change date is updated after the write.
        /// </summary>
        public void AtualizaRetrabalhoOS(AtualizaRetrabalhoOSRequest model)
        {
            if (!model.NroOS.HasValue)
            {
                throw new BeltaroException("Não é possivel registrar o retrabalho. Atendimento selecionado não possui OS registrada.");
            }

            if (model.OsRetrabalho.GetValueOrDefault('N') == 'S')
            {
                if (string.IsNullOrEmpty(model.OsOrigem) || string.IsNullOrEmpty(model.ServicoOrigem))
                {
                    throw new BeltaroException($"[Erro 2385] É necessário preencher o(s) campo(s) {"O.S de Origem e Serviço de Origem"}.");
                }
            }
            if (model.OsRetrabalho.GetValueOrDefault('N') == 'N')
            {
                model.OsOrigem = null;
                model.ServicoOrigem = null;
            }
            string sql = @"UPDATE OFI_ORDEM_SERVICO SET OS_RETRABALHO = :OsRetrabalho, OS_ORIGEM = :OsOrigem, SERVICO_ORIGEM = :ServicoOrigem
                                    WHERE EMPRESA = :Empresa
                                      AND REVENDA = :Revenda
                                      AND NRO_OS  = :NroOS";

            DbContext.Execute(sql, model);

            moduloFuncoesGeraisOficina.AtualizaDataAlteracaoOS(model.Empresa.ToString(), model.Revenda.ToString(), model.NroOS.ToString());
        }

        /// <summary>
        /// Empresa, revenda and OS must be positive. The attendance row gets the franquia value and
        /// insurer only when Seguradora is above zero, and only then is a positive contact
        /// required. The OS row is always updated, followed by its change date.
        /// </summary>
        public void AtualizaDadosFranquia(DadosFranquiaModel model)
        {
            if (model.NroOs <= 0)
            {
                throw new BeltaroException("Número da OS inválido.");
            }

            if (model.Empresa <= 0)
            {
                throw new BeltaroException("Número da empresa inválido.");
            }

            if (model.Revenda <= 0)
            {
                throw new BeltaroException("Número da revenda inválido.");
            }

            if (model.Seguradora > 0)
            {
                if (model.Contato <= 0)
                {
                    throw new BeltaroException("Número do Contato inválido.");
                }

                var sql = @"UPDATE OFI_ATENDIMENTO SET VAL_FRANQUIA = :ValFranquia, SEGURADORA = :Seguradora
                                WHERE EMPRESA = :Empresa
                                  AND REVENDA = :Revenda
                                  AND CONTATO  = :Contato ";

                DbContext.Execute(sql, model);
            }

            var sqlOS = @"UPDATE OFI_ORDEM_SERVICO SET VAL_FRANQUIA = :ValFranquia, SITUACAO_FRANQUIA = :SituacaoFranquia
                            WHERE EMPRESA = :Empresa
                              AND REVENDA = :Revenda
                              AND NRO_OS  = :NroOs";

            DbContext.Execute(sqlOS, model);

            moduloFuncoesGeraisOficina.AtualizaDataAlteracaoOS(model.Empresa.ToString(), model.Revenda.ToString(), model.NroOs.ToString());
        }

        /// <summary>
        /// Tipo "PEÇA" means the user entered the parts side and the service side is derived; any
        /// other value works the other way round. TipoRateio 0 reads the values as percentages, and
        /// any other value reads them as amounts. The franquia share of each side may not exceed
        /// that side's gross total, and the completed model is returned.
        /// </summary>
        public EdtPerFranquiaModel EdtPerFranquia(EdtPerFranquiaModel model)
        {
            var DadosOS = ObterDadosFranquia(model.Empresa, model.Revenda, model.NroOs);

            // Totals are summed over every OS of the contact, using the list joined by
            // ConcatToString.
            var contratoContatos = RetornaListaOSPorContato(model.Empresa, model.Revenda, model.Contato).ConcatToString();

            var totalPeca = ofiPecaOSModulo.ValorTotalPecasOS(model.Empresa, model.Revenda, contratoContatos);
            var totalServico = ofiServicoOSModulo.ValorTotalServicosOS(model.Empresa, model.Revenda, contratoContatos);

            // When the franquia is to be used and neither the OS nor the request has a split yet,
            // the default split from CalculaValoresDaFranquia is returned without further checks.
            if (model.UtilizarValorFranquia == "S" && DadosOS.ValFranquiaPecas + DadosOS.ValFranquiaServicos == 0 && model.ValorPeca + model.ValorServico == 0)
            {
                return CalculaValoresDaFranquia(DadosOS);
            }

            if (model.Tipo == "PEÇA")
            {

                // Percentage mode. Example: ValFranquia 1000 and ValorPeca 30 give 300 for parts,
                // which must not exceed totalPeca; ValorServico becomes 70, giving 700, which must
                // not exceed totalServico.
                if (model.TipoRateio == 0)
                {
                    if (model.ValorPeca > 100)
                    {
                        throw new BeltaroParametrosRequestInvalidos("Valor informado maior que 100%.");
                    }

                    if (((DadosOS.ValFranquia * model.ValorPeca / 100)) > totalPeca)
                    {
                        throw new BeltaroParametrosRequestInvalidos($"O percentual informado [{model.ValorPeca}] irá resultar em um valor MAIOR que o valor total de peças [{totalPeca}]. [Valor Franquia * (Percentual Rateio Franquia Peças / 100)] é maior que [Valor Total Bruto de Peças].");
                    }

                    model.ValorServico = 100 - model.ValorPeca;

                    if (((DadosOS.ValFranquia * model.ValorServico) / 100) > totalServico)
                    {
                        throw new BeltaroParametrosRequestInvalidos($"O percentual informado [{model.ValorServico}] irá resultar em um valor MAIOR que o valor total de serviços [{totalServico}]. [Valor Franquia * (Percentual Rateio Franquia Serviços / 100)] é maior que [Valor Total Bruto de Serviços].");
                    }

                    // The clamp to zero comes after the checks, so it only changes the value that
                    // is returned.
                    if (model.ValorPeca < 0)
                    {
                        model.ValorPeca = 0;
                    }

                }
                else
                {
                    // Amount mode. Example: ValFranquia 1000 and parts 400 give services 600.
                    // Parts must fit both totalPeca and the franquia, and the derived services
                    // amount must fit totalServico.
                    var valorPeca = model.ValorPeca;
                    if (valorPeca > totalPeca)
                    {
                        throw new BeltaroParametrosRequestInvalidos($"O valor informado [{model.ValorPeca}] é MAIOR que o valor total de Peças [{totalPeca}].");
                    }

                    if (valorPeca > DadosOS.ValFranquia)
                    {
                        throw new BeltaroParametrosRequestInvalidos($"O valor informado [{model.ValorPeca}] é MAIOR que o valor total da Franquia [{DadosOS.ValFranquia}].");
                    }

                    model.ValorServico = DadosOS.ValFranquia - valorPeca;

                    if (model.ValorServico > totalServico)
                    {
                        throw new BeltaroParametrosRequestInvalidos($"O valor informado [{model.ValorServico}] é MAIOR que o valor total de Serviços [{totalServico}].");
                    }

                    if (model.ValorPeca < 0)
                    {
                        model.ValorPeca = 0;
                    }
                }
            }
            else
            {
                // Mirror of the parts branch: the service percentage is checked against 100 and
                // totalServico, and the parts side becomes 100 minus it.
                if (model.TipoRateio == 0)
                {
                    if (model.ValorServico > 100)
                    {
                        throw new BeltaroParametrosRequestInvalidos($"Valor informado maior que 100%.");
                    }

                    if (((DadosOS.ValFranquia * model.ValorServico) / 100) > totalServico)
                    {
                        throw new BeltaroParametrosRequestInvalidos($"O percentual informado [{model.ValorServico}] irá resultar em um valor MAIOR que o valor total de serviços [{totalServico}]. [Valor Franquia * (Percentual Rateio Franquia Serviços / 100)] é maior que [Valor Total Bruto de Serviços].");
                    }

                    model.ValorPeca = 100 - model.ValorServico;

                    if (((DadosOS.ValFranquia * model.ValorPeca / 100)) > totalPeca)
                    {
                        throw new BeltaroParametrosRequestInvalidos($"O percentual informado [{model.ValorPeca}] irá resultar em um valor MAIOR que o valor total de peças [{totalPeca}]. [Valor Franquia * (Percentual Rateio Franquia Peças / 100)] é maior que [Valor Total Bruto de Peças].");
                    }

                    if (model.ValorPeca < 0)
                    {
                        model.ValorPeca = 0;
                    }
                }
                else
                {
                    // Amount mode on the service side. Services must fit the franquia and
                    // totalServico, and parts get the remainder, which must fit totalPeca.
                    if (model.ValorServico > DadosOS.ValFranquia)
                    {
                        throw new BeltaroParametrosRequestInvalidos($"O valor informado [{model.ValorServico}] é MAIOR que o valor total da Franquia [{DadosOS.ValFranquia}].");
                    }

                    var valorServico = model.ValorServico;

                    if (valorServico > totalServico)
                    {
                        throw new BeltaroParametrosRequestInvalidos($"O valor informado [{model.ValorServico}] é MAIOR que o valor total de Serviços [{totalServico}].");
                    }

                    model.ValorPeca = DadosOS.ValFranquia - valorServico;

                    if (model.ValorPeca > totalPeca)
                    {
                        throw new BeltaroParametrosRequestInvalidos($"O valor informado [{model.ValorPeca}] é MAIOR que o valor total de Peças [{totalPeca}].");
                    }

                    if (model.ValorServico < 0)
                    {
                        model.ValorServico = 0;
                    }
                }
            }

            return model;
        }
    }
}
