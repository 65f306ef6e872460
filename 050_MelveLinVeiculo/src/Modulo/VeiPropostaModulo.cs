/*
 * Reads and writes proposal records in the VEI_PROPOSTA table, each identified by the trio
 * Empresa, Revenda and Proposta, and also answers related questions from billing, activity and
 * vehicle tables. Two database paths are used: DbContext, inherited from BaseModulo, which accepts
 * an optional IDbTransaction, and the shared Conexao.GetInstance() connection, which these methods
 * call without a transaction. Many reads build their WHERE clause by formatting
 * SQL_WHERE_PK_VEI_PROPOSTA with the key values; others bind named ":param" placeholders from
 * anonymous objects. Updates and inserts record a before/after entry through
 * FuncoesGerais.GravaLogAlteracao. Most methods catch any exception and throw a new Exception
 * whose message is a Portuguese prefix followed by the original message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Veiculo.Atendimento;
using Newtonsoft.Json;
using RestSharp;
using MelveLin.Utils;
using MelveLin.Utils.Model;
using System.Linq;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Fabrica.Ford;

namespace MelveLin.Veiculo.Modulo
{
    public partial class VeiPropostaModulo : BaseModulo
    {
        /// <summary>
        /// Built with VeiVeiculoModulo's parameterless constructor, so it does not receive the
        /// context passed to this module's constructor.
        /// </summary>
        private readonly VeiVeiculoModulo _veiVeiculoModulo = new VeiVeiculoModulo();

        #region SQL

        /// <summary>
        /// SQL base para adaptador eleve
        /// </summary>
        private const string SQL_FROM_VEI_PROPOSTA = @"select VP.EMPRESA as Empresa,
                                                      VP.REVENDA as Revenda,
                                                      VP.PROPOSTA as Proposta,
                                                      VP.VENDEDOR as Vendedor,
                                                      VP.NEGOCIACAO_FINAL as NegociacaoFinal,
                                                      VP.EMPRESA_VEICULO as EmpresaVeiculo,
                                                      VP.VEICULO as Veiculo,
                                                      VP.CONTATO as Contato,
                                                      VP.DTA_EMISSAO as DtaEmissao,
                                                      VP.SITUACAO as Situacao,
                                                      VP.DTA_APROVACAO_GERENTE as DtaAprovacaoGerente,
                                                      VP.DTA_APROVACAO_FINANCEIRO as DtaAprovacaoFinanceiro,
                                                      VP.OBSERVACAO_INTERNA as ObservacaoInterna,
                                                      VP.PEDIDO as Pedido,
                                                      VP.TIPO_VENDA as TipoVenda,
                                                      VP.VD_PAGA_FABRICA as VdPagaFabrica,
                                                      VP.PRIMEIRA_MOTO as PrimeiraMoto,
                                                      VP.MARCA_PRIMEIRA_MOTO as MarcaPrimeiraMoto,
                                                      VP.MODELO_MOTO_ANTERIOR as ModeloMotoAnterior,
                                                      VP.PEDIDO_FORD as pedidoFord,
                                                      VP.DESC_ARRENDATARIO as DescArrendatario,
                                                      VP.PROPOSTA_FIB as PropostaFIB,
                                                      VP.LOG_RENAULT as LogRenault,
                                                      VP.CODTRIBUTACAO_VEICULO as CodTributacaoVeiculo,
                                                      VP.BANCO_PEDIDO as BancoPedido,
                                                      VP.OBSERVACAO as Observacao,
                                                      VP.PEDIDO_FABRICA as PedidoFabrica,
                                                      VP.COMENTARIOS as Comentarios,
                                                      VP.VEICULO_PREMIACAO as VeiculoPremiacao,
                                                      VP.USU_LIBERACAO_PORTARIA as UsuLiberacaoPortaria,
                                                      VP.DTA_LIBERACAO_PORTARIA as DtaLiberacaoPortaria,
                                                      VP.CLIENTE_USUARIO as ClienteUsuario,
                                                      VP.COD_RELAC_PROPRIETARIO as CodRelacProprietario,
                                                      VP.ORDEM_COMPRA_CLIENTE as OrdemCompraCliente,
                                                      VP.COD_ITEM_PEDIDO_COMPRA as CodItemPedidoCompra,
                                                      VP.VAL_PRESENTE_VENDA as ValPresenteVenda,
                                                      VP.DTA_CALCULO_CUSTEIO as DtaCalculoCusteio,
                                                      VP.PRC_PUBLICO_VD as PrcPublicoVd,
                                                      VP.VLR_DESCONTO_VD as VlrDescontoVd,
                                                      VP.PER_DESCONTO_VD as PerDescontoVd,
                                                      VP.VLR_COMISSAO_VD as VlrComissaoVd,
                                                      VP.PER_COMISSAO_VD as PerComissaoVd,
                                                      VP.VLR_CORTESIA_VD as VlrCortesiaVd,
                                                      VP.NRO_PROCESSO_VD as NroProcessoVd,
                                                      VP.SEGMENTO_VD as SeguimentoVd,
                                                      VP.NRO_NOTA_VD as NroNotaVd,
                                                      VP.DTA_BAIXA_VD as DtaBaixaVd,
                                                      VP.DTA_CHEGADA_FAB_VD as DtaChegadaFabVd,
                                                      VP.DTA_ENTREGA_VD as DtaEntregaVd,
                                                      VP.DTA_CREDITO_VD as DtaCreditoVd,
                                                      VP.OBSERVACAO_1_VD as Observacao1Vd,
                                                      VP.OBSERVACAO_2_VD as Observacao2Vd,
                                                      VP.DTA_ENTRADA_SAIDA_NFE as DtaEntradaSaidaNFE,
                                                      VP.MOTIVO_COMPRA as MotivoCompra,
                                                      VP.ID_CREDLINE as IdCredLine,
                                                      VP.TRANSFERENCIA_AUTOMATICA as TransferenciaAutomatica,
                                                      VP.TIPO_INTEGRACAO_FI as TipoIntegracaoFi,
                                                      VP.ENVIADO_DATAMART as EnviadoDataMart,
                                                      VP.FIRM_ORDER as FirmOrder,
                                                      VP.CLIENTE_PROPRIETARIO as ClienteProprietario,
                                                      VP.CLIENTE_RESPONSAVEL as ClienteResponsavel,
                                                      VP.DOCTOS_ECOMMERCE_VALIDADOS DoctosEcommerceValidados,
						                              VP.PRIRALOR_RETAIL_ORDER_NO PriralorRetailOrderNo,
						                              VP.PRIRALOR_STATUS_INTEGRACAO PriralorStatusIntegracao
                                                 from VEI_PROPOSTA VP";

        /// <summary>
        /// SQL para capturar primary key de vei_proposta no adaptador eleve
        /// </summary>
        private const string SQL_WHERE_PK_VEI_PROPOSTA = @" where VP.EMPRESA = {0}
                                                      and VP.REVENDA = {1}
                                                      and VP.PROPOSTA = {2}";
        #endregion

        #region Construtor
        /// <summary>
        /// Chains to the context constructor with null; what BaseModulo does with a null context is
        /// decided there.
        /// </summary>
        public VeiPropostaModulo() : this(null)
        {
        }

        /// <summary>
        /// The context given here becomes the DbContext that the transaction-aware methods below
        /// use.
        /// </summary>
        public VeiPropostaModulo(IMelveLinDbContext _dbContext) : base(_dbContext)
        {
        }
        #endregion
        #region Obter Descrição de Status da Proposta

        /// <summary>
        /// Função que retorna a descrição de uma situação da proposta
        /// </summary>
        public string ObterDescricaoPropostaSituacao(string Situacao)
        {
            // Stays empty for any code not listed below, including null, because a null string
            // matches no case label in a C# switch.
            string Resultado = "";
            // Codes are compared as exact, case-sensitive strings, so "i" or " 0" fall through to
            // the empty result.
            switch (Situacao)
            {
                case "0":
                    Resultado = "Aberta";
                    break;
                case "1":
                    Resultado = "Pendente";
                    break;
                case "2":
                    Resultado = "Aprovada(Ger)";
                    break;
                case "5":
                    Resultado = "Aprovada(Fin)";
                    break;
                case "7":
                    Resultado = "NF Emitida";
                    break;
                case "8":
                    Resultado = "Cancelada";
                    break;
                case "9":
                    Resultado = "Encerrada";
                    break;
                case "I":
                    Resultado = "Interna";
                    break;
                // "*" gets the same label as "0", so the two codes cannot be told apart from the
                // returned text.
                case "*":
                    Resultado = "Aberta";
                    break;
                // "F" and "I" have labels here but are absent from
                // ObterListaDescricaoPropostaSituacao and, for "F", from the CASE in
                // AtualizaDadosProposta.
                case "F":
                    Resultado = "Frente Caixa";
                    break;
            }
            // Example: "5" returns "Aprovada(Fin)", while an unknown "3" returns "".
            return Resultado;
        }  
        
        /// <summary>
        /// Função que retorna a lista de descrições das situações da proposta
        /// </summary>
        public List<ListaSelectAux> ObterListaDescricaoPropostaSituacao()
        {
            // Returns a new list on each call with seven codes and longer labels than
            // ObterDescricaoPropostaSituacao; "I", "*" and "F" are not offered, so a selection
            // list built from this never shows them.
            return new List<ListaSelectAux>()
                {
                    new ListaSelectAux("0", "Aberta"),
                    new ListaSelectAux("1", "Pendente Aprovação"),
                    new ListaSelectAux("2", "Aprovada (Gerencial)"),
                    new ListaSelectAux("5", "Aprovada (Financeiro)"),
                    new ListaSelectAux("7", "Nota Fiscal Emitida"),
                    new ListaSelectAux("8", "Rejeitada/Cancelada"),
                    new ListaSelectAux("9", "Encerrada")
                };
        }

        #endregion
        #region Get VeiProposta

        /// <summary>
        /// Retorna o registro da tabela VEI_PROPOSTA correspondente ao id passado como parâmetro.
        /// </summary>
        public VeiPropostaModel GetVeiProposta(int Empresa, int Revenda, int Proposta, IDbTransaction transaction = null)
        {
            try
            {
                // The key values are written straight into the SQL text; for Empresa 1, Revenda 2,
                // Proposta 300 the tail reads "where VP.EMPRESA = 1 and VP.REVENDA = 2 and
                // VP.PROPOSTA = 300".
                string strSQL = SQL_FROM_VEI_PROPOSTA + string.Format(SQL_WHERE_PK_VEI_PROPOSTA, Empresa, Revenda, Proposta);

                // The column aliases in SQL_FROM_VEI_PROPOSTA are what let Obter fill the matching
                // VeiPropostaModel properties; passing a transaction makes the read run inside the
                // caller's transaction.
                return DbContext.Obter<VeiPropostaModel>(strSQL, 
                    new
                    {
                        Empresa = Empresa,
                        Revenda = Revenda,
                        Proposta = Proposta
                    }, transaction);
            }
            catch (Exception E)
            {
                // Only the inner message survives in the new exception's text; callers see the
                // prefix plus that message.
                throw new Exception("Falha ao buscar dados da proposta. " + E.Message);
            }
        }

        #endregion
        #region Verificar se proposta é FIRM-ORDER
        public bool VeiPropostaFrimOrder(int Empresa, int Revenda, int Proposta)
        {
            try
            {
                // count(VP.FIRM_ORDER) counts only non-null values and the extra filter keeps only
                // 'S', so the count is above zero only when the proposal with this key exists and
                // carries 'S'.
                string strSQL = @"select count(VP.FIRM_ORDER) from VEI_PROPOSTA VP " + string.Format(SQL_WHERE_PK_VEI_PROPOSTA, Empresa, Revenda, Proposta) + @" and VP.FIRM_ORDER = 'S'";
                // Takes the first cell of the first result table as text and parses it; this read
                // goes through the shared Conexao, outside any DbContext transaction.
                return int.Parse(Conexao.GetInstance().GetData(strSQL).Tables[0].Rows[0][0].ToString()) > 0;
            }
            catch (Exception E)
            {
                // Any failure, including a parse error or a missing table, surfaces as this
                // wrapped exception.
                throw new Exception("Falha ao verificar se proposta é firm-order. " + E.Message);
            }
        }
        #endregion

        #region Obter Nro. Proposta de uma Ficha

        /// <summary>
        /// Retorna o numero da proposta associada ao contato.
        /// </summary>
        public int ObterPropostaFicha(int Empresa, int Revenda, long Contato)
        {
            try
            {
                // max picks the highest proposal number for the contact and coalesce turns "no
                // rows" into 0; e.g. a contact with proposals 10 and 12 yields 12, and a contact
                // with none yields 0.
                string strSQL = @"select coalesce(max(VP.PROPOSTA),0) from VEI_PROPOSTA VP where VP.EMPRESA = " + Empresa + @" and VP.REVENDA = " + Revenda + @" and VP.CONTATO = " + Contato;

                //retorna dataset com o resultado da pesquisa    
                return int.Parse(Conexao.GetInstance().GetData(strSQL).Tables[0].Rows[0][0].ToString());
            }
            catch (Exception E)
            {
                throw new Exception("Falha ao buscar o proposta pelo contato. " + E.Message);
            }
        }

        /// <summary>
        /// Unlike ObterPropostaFicha there is no max or coalesce here, so what comes back for zero
        /// or several matching rows depends on ObterScalar; values are bound to the named
        /// placeholders rather than written into the text.
        /// </summary>
        public int ObterProposta(int empresa, int revenda, long contato)
        {
            return DbContext.ObterScalar<int>(
                "SELECT PROPOSTA FROM VEI_PROPOSTA WHERE EMPRESA = :empresa AND REVENDA = :revenda AND CONTATO = :contato", 
                new
                {
                    empresa = empresa,
                    revenda = revenda,
                    contato = contato
                });
        }

        #endregion

        #region Obter Nro. Contato de uma Ficha

        /// <summary>
        /// Retorna o Nro. Contato de uma proposta associada a um contato
        /// </summary>
        public int ObterContatoDaProposta(int Empresa, int Revenda, int Proposta)
        {
            try
            {
                // coalesce(max(...),0) returns 0 both when the proposal does not exist and when
                // its CONTATO is null, so callers cannot distinguish the two.
                string strSQL = @"select coalesce(max(VP.CONTATO),0) from VEI_PROPOSTA VP where VP.EMPRESA = " + Empresa + @" and VP.REVENDA = " + Revenda + @" and VP.PROPOSTA = " + Proposta;

                //retorna dataset com o resultado da pesquisa    
                return int.Parse(Conexao.GetInstance().GetData(strSQL).Tables[0].Rows[0][0].ToString());
            }
            catch (Exception E)
            {
                throw new Exception("Falha ao buscar o contato da proposta. " + E.Message);
            }
        }

        #endregion

        #region Obter Nro. Pedido de uma Proposta

        /// <summary>
        /// Retorna o Nro. de Pedido de uma proposta
        /// </summary>
        public int ObterPedidoDaProposta(int Empresa, int Revenda, int Proposta)
        {
            try
            {
                // Same pattern as ObterContatoDaProposta: 0 stands for a missing proposal or a
                // null PEDIDO.
                string strSQL = @"select coalesce(max(VP.PEDIDO),0) from VEI_PROPOSTA VP where VP.EMPRESA = " + Empresa + @" and VP.REVENDA = " + Revenda + @" and VP.PROPOSTA = " + Proposta;

                //retorna dataset com o resultado da pesquisa    
                return int.Parse(Conexao.GetInstance().GetData(strSQL).Tables[0].Rows[0][0].ToString());
            }
            catch (Exception E)
            {
                throw new Exception("Falha ao buscar o contato da proposta. " + E.Message);
            }
        }
        #endregion

        #region Verificar se Proposta está aprovada
        public bool VeiPropostaAprovada(int Empresa, int Revenda, int Proposta)
        {
            try
            {
                // Codes 2, 5, 7 and 9 are the ones ObterDescricaoPropostaSituacao labels as
                // manager-approved, finance-approved, invoice issued and closed; 0, 1, 8, I, * and
                // F count as not approved.
                string strSQL = @"select count(0) from VEI_PROPOSTA VP " + string.Format(SQL_WHERE_PK_VEI_PROPOSTA, Empresa, Revenda, Proposta) + @" and VP.SITUACAO in ('2', '5', '7', '9')";
                // Result is true only when the keyed row exists and its SITUACAO is one of those
                // four codes.
                return int.Parse(Conexao.GetInstance().GetData(strSQL).Tables[0].Rows[0][0].ToString()) > 0;
            }
            catch (Exception E)
            {
                throw new Exception("Falha ao verificar se a proposta está aprovada. " + E.Message);
            }
        }
        #endregion

        #region VeiPropostaSituacao
        public string VeiPropostaSituacao(int Empresa, int Revenda, int Proposta, IDbTransaction transaction = null)
        {
            try
            {
                // Returns the raw situation code, which can be fed to
                // ObterDescricaoPropostaSituacao for a label.
                string strSQL = @"select VP.SITUACAO from VEI_PROPOSTA VP " + string.Format(SQL_WHERE_PK_VEI_PROPOSTA, Empresa, Revenda, Proposta);

                // Without a transaction the shared Conexao connection answers; with one, DbContext
                // runs the query inside it, so changes the caller has not yet committed are
                // visible.
                if (transaction == null)
                {
                    return Conexao.GetInstance().GetScalar<string>(strSQL);
                }

                return DbContext.ExecuteScalar<string>(strSQL, transaction: transaction);
            }
            catch (Exception E)
            {
                throw new Exception("Falha ao buscar situação da Proposta. " + E.Message);
            }
        }

        #endregion

        #region Verifica se Proposta está com NF devolução
        
        /// <summary>
        /// Função que informa se tem o contato em questão temn devolução de NF, utilizado para liberar a edição da proposta.
        /// </summary>
        public bool PropostaComNfDevolucao(int Empresa, int Revenda, long Contato)
        {
            // Counts finalized ('F') billing records of the contact that have at least one other
            // finalized record pointing back to them through FATOPERACAO_ORIGINAL; the values are
            // interpolated into the text and no exception wrapping is applied.
            string strSQL = $@"select count(0) as QtdDev
							  from FAT_MOVIMENTO_CAPA ORI
							 inner join FAT_MOVIMENTO_CAPA FMC on (FMC.EMPRESA = ORI.EMPRESA and FMC.REVENDA = ORI.REVENDA and FMC.FATOPERACAO_ORIGINAL = ORI.FATOPERACAO)
							 where ORI.STATUS = 'F'
							   and FMC.STATUS = 'F'
							   and ORI.EMPRESA = {Empresa}
							   and ORI.REVENDA = {Revenda}
							   and ORI.CONTATO = {Contato} ";

            // Any positive count means the contact has such a linked record.
            return Conexao.GetInstance().GetScalar<int>(strSQL) > 0;
        }

        public bool PropostaComNfDevolucaoPelaFicha(int empresa, int revenda, long ficha)
        {
            // Goes from the ficha to its CONTATO_PRINCIPAL and, unlike PropostaComNfDevolucao,
            // only counts a linked finalized record whose transaction type has TIPO 'E' and
            // SUBTIPO_TRANSACAO 'D'.
            string strSQL = $@"select count(0) as QtdDev
                              from FAT_MOVIMENTO_CAPA FMC
                             inner join CAC_FICHA CF on (CF.EMPRESA = FMC.EMPRESA and CF.REVENDA = FMC.REVENDA and CF.CONTATO_PRINCIPAL = FMC.CONTATO)
                             where FMC.STATUS = 'F'
                               and exists (SELECT FMCD.DTA_PROCESSAMENTO as DtaDevolucao
                                                 FROM FAT_MOVIMENTO_CAPA FMCD
                                                INNER JOIN FAT_TIPO_TRANSACAO FTT ON (FTT.TIPO_TRANSACAO = FMCD.TIPO_TRANSACAO)
                                                WHERE FMCD.EMPRESA = FMC.EMPRESA 
                                                  and FMCD.REVENDA = FMC.REVENDA 
                                                  and FMCD.FATOPERACAO_ORIGINAL = FMC.FATOPERACAO
                                                  AND FMCD.STATUS = 'F'
                                                  AND FTT.TIPO = 'E'
                                                  AND FTT.SUBTIPO_TRANSACAO = 'D')     
                               and CF.EMPRESA = {empresa}
                               and CF.REVENDA = {revenda}
                               and CF.FICHA = {ficha} ";

            // Returns true when at least one billing record of that contact matches the EXISTS
            // condition.
            return Conexao.GetInstance().GetScalar<int>(strSQL) > 0;
        }
        #endregion

        #region Existe Proposta
        public bool ExisteProposta(int Empresa, int Revenda, int Proposta, IDbTransaction transaction = null)
        {
            // Counts rows for the key; the count is compared with zero below, so it answers
            // existence only.
            string strSql = "SELECT count(0) as Qtd FROM VEI_PROPOSTA VP " + string.Format(SQL_WHERE_PK_VEI_PROPOSTA, Empresa, Revenda, Proposta);

            // The optional transaction lets a caller check for a row it inserted earlier in the
            // same transaction.
            return DbContext.ExecuteScalar<int>(strSql, transaction: transaction) > 0;
        }
        #endregion

        #region Obter Negociação Final
        public int ObterNegociacaoFinal(int Empresa, int Revenda, int Proposta, IDbTransaction transaction = null)
        {
            // A proposal whose NEGOCIACAO_FINAL is null reports negotiation 1 instead of null.
            string strSql = "SELECT coalesce(NEGOCIACAO_FINAL,1) as NegociacaoFinal FROM VEI_PROPOSTA VP " + string.Format(SQL_WHERE_PK_VEI_PROPOSTA, Empresa, Revenda, Proposta);

            return DbContext.ExecuteScalar<int>(strSql, transaction: transaction);
        }
        #endregion

        #region Obter Veiculo da Proposta
        public string ObterVeiculo(int Empresa, int Revenda, int Proposta, IDbTransaction transaction = null)
        {
            // Returns the VEICULO column as text for the keyed proposal, read through DbContext so
            // it can join the caller's transaction.
            string strSql = "select VP.VEICULO from VEI_PROPOSTA VP " + string.Format(SQL_WHERE_PK_VEI_PROPOSTA, Empresa, Revenda, Proposta);

            return DbContext.ExecuteScalar<string>(strSql, transaction: transaction);
        }
        #endregion

        #region Obter Vendedor da Proposta

        public int ObterVendedor(int Empresa, int Revenda, int Proposta, IDbTransaction transaction = null)
        {
            // Same shape as ObterVeiculo, but converting VENDEDOR to int.
            string strSql = "select VP.VENDEDOR from VEI_PROPOSTA VP " + string.Format(SQL_WHERE_PK_VEI_PROPOSTA, Empresa, Revenda, Proposta);

            return DbContext.ExecuteScalar<int>(strSql, transaction: transaction);
        }

        #endregion

        #region Atualiza Status Proposta VeiProposta
        /// <summary>
        /// ObjAnterior is used only for the change log; the update itself takes every value from
        /// ObjAtual.
        /// </summary>
        public void AtualizarSituacao(VeiPropostaSituacao ObjAnterior, VeiPropostaSituacao ObjAtual, IDbTransaction transaction = null)
        {
            try
            {
                #region SQL Comando

                // The named placeholders are bound from ObjAtual's Situacao, Empresa, Revenda and
                // Proposta properties.
                string strSQL = @" update VEI_PROPOSTA set SITUACAO = :Situacao
                                 where EMPRESA = :Empresa
                                   and REVENDA = :Revenda
                                   and PROPOSTA = :Proposta";

                #endregion

                // Runs before the log call, so a failing update means no log entry is written for
                // it.
                DbContext.Execute(strSQL, ObjAtual, transaction);

                // FuncoesGerais gets this module's DbContext and the same transaction, and the log
                // key takes the form "Empresa-Revenda-Proposta", e.g. "1-2-300", with action "A".
                new FuncoesGerais(DbContext).GravaLogAlteracao(ObjAtual.Empresa, ObjAtual.Revenda, "A", "VEI_PROPOSTA", $"{ObjAtual.Empresa}-{ObjAtual.Revenda}-{ObjAtual.Proposta}", ObjAnterior, ObjAtual, transaction);
            }
            catch (Exception E)
            {
                throw new Exception("Falha ao atualizar situação VEI_PROPOSTA. " + E.Message);
            }
        }

        public void GravarIDIntegracao(VeiPropostaIntegraAPI objAnterior, VeiPropostaIntegraAPI objAtual)
        {
            try
            {
                #region SQL Comando

                // Only ID_INTEGRACAO changes; the key placeholders are bound from objAtual.
                string strSQL = @" update VEI_PROPOSTA set ID_INTEGRACAO = :IdIntegracao
                                 where EMPRESA = :Empresa
                                   and REVENDA = :Revenda
                                   and PROPOSTA = :Proposta";

                #endregion

                // Runs without a transaction, so the update and the log entry below are separate
                // operations.
                DbContext.Execute(strSQL, objAtual);

                // Here FuncoesGerais is built with no context argument, unlike in
                // AtualizarSituacao.
                new FuncoesGerais().GravaLogAlteracao(objAtual.Empresa, objAtual.Revenda, "A", "VEI_PROPOSTA", $"{objAtual.Empresa}-{objAtual.Revenda}-{objAtual.Proposta}", objAnterior, objAtual);
            }
            catch (Exception E)
            {
                throw new Exception("Falha ao atualizar situação VEI_PROPOSTA. " + E.Message);
            }
        }

        #endregion

        #region Post VeiProposta

        /// <summary>
        /// Inseri um registro na tabela VEI_PROPOSTA.
        /// </summary>
        public int PostVeiProposta(VeiPropostaModel Obj, int Usuario)
        {
            // Steps run in a fixed order: get the next number, stamp it on Obj, log, then insert;
            // the log key and the insert both depend on Obj.Proposta being set first.
            try
            {
                //Obtém o proximo codigo gerador
                Obj.Proposta = new FuncoesGerais().BuscaProximoNumero(Obj.Empresa, Obj.Revenda, "VEI_PROPOSTA", "PROPOSTA", 1,"", 0);
                // The insert is logged with action "I" and the same object as both the previous
                // and current state, since there is no prior row.
                new FuncoesGerais().GravaLogAlteracao(Obj.Empresa, Obj.Revenda, "I", "VEI_PROPOSTA", $"{Obj.Empresa}-{Obj.Revenda}-{Obj.Proposta}", Obj, Obj);
                // MontaSQLInsert builds the INSERT from the model's properties, so the number set
                // above is part of the inserted row.
                string strSQL = CNPUtils.MontaSQLInsert(Obj, "VEI_PROPOSTA", true);
                // The insert goes through the shared Conexao connection, not DbContext, so it does
                // not join any DbContext transaction.
                Conexao.GetInstance().GravaDefault<VeiPropostaModel>(strSQL, Obj);
                // Returns the number generated above, which callers use as the new proposal's key.
                return Obj.Proposta;
            }
            catch (Exception E)
            {
                throw new Exception("Falha ao gravar VEI_PROPOSTA. " + E.Message);
            }
        }

        #endregion

        #region Put VeiProposta

        /// <summary>
        /// Atualiza um registro na tabela VeiProposta.
        /// </summary>
        public void PutVeiProposta(VeiPropostaModel ObjAnterior, VeiPropostaModel ObjAtual, int Usuario)
        {
            try
            {
                // The log entry is written before the UPDATE runs, comparing ObjAnterior with
                // ObjAtual.
                new FuncoesGerais().GravaLogAlteracao(ObjAtual.Empresa, ObjAtual.Revenda, "A", "VEI_PROPOSTA", $"{ObjAtual.Empresa}-{ObjAtual.Revenda}-{ObjAtual.Proposta}", ObjAnterior, ObjAtual);
                // MontaSQLUpdate returns the SET part only; the WHERE clause is appended next.
                string strSQL = CNPUtils.MontaSQLUpdate(ObjAtual, "VEI_PROPOSTA", true);

                // When MontaSQLUpdate returns an empty string, no statement is executed.
                if (!string.IsNullOrEmpty(strSQL))
                {
                    // Restricts the update to the single key read from ObjAtual's Empresa, Revenda
                    // and Proposta properties.
                    strSQL += @" where EMPRESA = :Empresa
                                 and REVENDA = :Revenda
                                 and PROPOSTA = :Proposta ";
                    Conexao.GetInstance().GravaDefault<VeiPropostaModel>(strSQL, ObjAtual);
                }
            }
            catch (Exception E)
            {
                throw new Exception("Falha ao atualizar VEI_PROPOSTA. " + E.Message);
            }
        }

        #endregion

        #region Verificar se a Proposta Possui atendimento pendente de tipo de atividade "CNP"
        public bool PropostaComEventoCNP(int Empresa, int Revenda, int NroProposta)
        {
            // Follows the proposal's contact to its activities and their event list, counting
            // activities with COD_ATIVIDADE 'CNP' and STATUS 'R' whose event has STATUS 'O'.
            string strSQL = @"select count(0) as Qtd
                              from VEI_PROPOSTA VP
                             inner join CAC_ATIVIDADE CA on (CA.EMPRESA = VP.EMPRESA and CA.REVENDA = VP.REVENDA and CA.CONTATO = VP.CONTATO)
                             inner join TOY_LISTA_EVENTOS TLE on (TLE.EMPRESA = CA.EMPRESA and TLE.REVENDA = CA.REVENDA and TLE.CONTATO = CA.CONTATO and TLE.FICHA = CA.FICHA and TLE.ID_ATIVIDADE = CA.ID_ATIVIDADE)
                             where VP.EMPRESA = :Empresa
                               and VP.REVENDA = :Revenda
                               and VP.PROPOSTA = :NroProposta
                               and CA.COD_ATIVIDADE = 'CNP'
                               and CA.STATUS = 'R'
                               and TLE.STATUS = 'O' ";

            // The property name NroProposta must match the :NroProposta placeholder for binding to
            // work.
            return DbContext.ExecuteScalar<int>(strSQL, new {
                Empresa = Empresa,
                Revenda = Revenda,
                NroProposta = NroProposta
            }) > 0;
        }
        #endregion

        #region Atualizar Dados da Proposta
        public DadosPropostaVeiculo AtualizaDadosProposta(int Empresa, int Revenda, int Contato)
        {
            // Looks the proposal up by contact, not by proposal number; the CASE has no branch for
            // '*' or 'F', so those rows get a null SITUACAO while SituacaoCodigo still holds the
            // raw code.
            string strSQL = @"select PROP.NEGOCIACAO_FINAL,
                                         PROP.VEICULO,
                                         PROP.DTA_EMISSAO,
                                         PROP.SITUACAO SituacaoCodigo,
                                         case PROP.SITUACAO
                                           when'0' then'Aberta'
                                           when'1' then'Pendente'
                                           when'2' then'Aprovada (Gerencial)'
                                           when'5' then'Aprovada (Financeiro)'
                                           when'7' then'Nota emitida'
                                           when'8' then'Rejeitada'
                                           when'9' then'Encerrada'
                                           when'I' then'Interna'
                                         end SITUACAO,
                                         (select NEG.DTA_APR_GERENCIAL
                                            from VEI_NEGOCIACAO NEG
                                           where NEG.EMPRESA = PROP.EMPRESA
                                             and NEG.REVENDA = PROP.REVENDA
                                             and NEG.PROPOSTA = PROP.PROPOSTA
                                             and NEG.NEGOCIACAO = PROP.NEGOCIACAO_FINAL) DTA_APROVACAO_GERENTE,
                                         PROP.DTA_APROVACAO_FINANCEIRO,
                                         PROP.PROPOSTA,
                                         PROP.REVENDA,
                                         VEI.MODELO,
                                         VEI.CHASSI, 
                                         MOD.DES_MODELO,
                                         PROP.PEDIDO
                                   from VEI_PROPOSTA PROP
                                     left join VEI_VEICULO VEI
                                      on (PROP.EMPRESA = VEI.EMPRESA
                                      and PROP.VEICULO = VEI.VEICULO)
                                     left join VEI_MODELO MOD
                                      on (VEI.EMPRESA = MOD.EMPRESA
                                      and VEI.MODELO = MOD.MODELO)
                                  where PROP.EMPRESA = :Empresa
                                    and PROP.REVENDA = :Revenda
                                    and PROP.CONTATO = :Contato";
            
            // The left joins keep a proposal that has no vehicle or model, leaving MODELO, CHASSI
            // and DES_MODELO null in the result.
            return DbContext.Obter<DadosPropostaVeiculo>(strSQL, new { Empresa = Empresa, Revenda = Revenda, Contato = Contato });
        }
        #endregion

        #region Obter marca do veiculo 
        public string ObterMarcaVeiculo(int empresa, string veiculo = "", string modelo = "")
        {
            // MAX returns one brand even when several vehicles match; with no filters it is the
            // highest MARCA among every vehicle of the company.
            var strSQL = @"SELECT MAX(VF.MARCA) MARCA
                                    FROM
                                               VEI_MODELO M,
                                               VEI_FAMILIA VF,
                                               VEI_VEICULO V
                                   WHERE
                                                V.EMPRESA = M.EMPRESA
                                        AND V.MODELO = M.MODELO
                                        AND V.EMPRESA = :empresa                                                               
                                        AND M.EMPRESA = VF.EMPRESA
                                        AND M.FAMILIA = VF.FAMILIA";
            // Each filter is appended only when its argument is non-empty; e.g. veiculo "ABC" with
            // an empty modelo filters by vehicle alone.
            if (!string.IsNullOrEmpty(veiculo))
            {
                strSQL += " AND V.VEICULO = :veiculo";
            }
            if (!string.IsNullOrEmpty(modelo))
            {
                strSQL += " AND M.MODELO = :modelo";
            }

            // Both veiculo and modelo are always passed as parameters, even when their
            // placeholders were not added to the SQL.
            return DbContext.ExecuteScalar<string>(strSQL, new
            {
                empresa = empresa,
                veiculo = veiculo,
                modelo = modelo
            });
        }
        #endregion
    }
}
