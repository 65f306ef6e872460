/*
 * Reads and writes the FAT_PARAMETRO row selected by an Empresa and Revenda pair, answering flag
 * questions where 'S' counts as set, and loading or saving the whole row as a FatParametroModel.
 * Several reads build their SQL with the values interpolated and run it through the Conexao
 * singleton. The remaining reads and all writes go through the inherited DbContext, with named
 * :parameters bound from anonymous objects or from the model. SalvaFatParametro checks two path
 * rules, then asks VerificaFatParametro whether the row exists and picks the update or the insert.
 * GetInformacao delivers its message by throwing a BeltaroException that carries a confirmation
 * dialog, not by returning it.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Fabrica.Ralretor.Modulo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;

namespace MelveLin.Faturamento.Modulo
{
    /// <summary>
    /// The DbContext used by the named-parameter methods comes from BaseModulo, filled from
    /// whatever the constructor passed in.
    /// </summary>
    public class FatParametroModulo : BaseModulo 
    {
        /// <summary>
        /// Chains to the context constructor with null; what DbContext then holds is decided by
        /// BaseModulo.
        /// </summary>
        public FatParametroModulo() : this(null)
        { }

        public FatParametroModulo(IMelveLinDbContext dbContext) : base(dbContext)
        { }

        /// <summary>
        /// The flag test sits in the WHERE clause, so only a row holding exactly 'S' comes back:
        /// 'N', NULL or no row for the pair all give zero rows and false.
        /// </summary>
        public bool ObrigarInfCodMunicipioVal(int Empresa, int Revenda)
        {
            string sql = $@"Select OBRIGAR_INF_COD_MUNICIPIO_VAL from FAT_PARAMETRO 
                                    where EMPRESA = {Empresa}
                                    and REVENDA = {Revenda}
                                    and OBRIGAR_INF_COD_MUNICIPIO_VAL = 'S'";

            // Runs on the Conexao singleton, not on this instance's DbContext, so it takes part in
            // no transaction the caller may hold.
            var ds = MelveLin.Utils.Conexao.GetInstance().GetData(sql);

            // Any returned row proves the flag, because rows without 'S' were filtered out; the
            // column value itself is never read.
            if (ds.Tables[0].Rows.Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same pattern as ObrigarInfCodMunicipioVal: true only when the pair's row exists and
        /// UTILIZA_INTEGRACAO_GETCEP is 'S'.
        /// </summary>
        public bool UtilizaIntegracaoGetCep(int Empresa, int Revenda)
        {
            string sql = $@"Select UTILIZA_INTEGRACAO_GETCEP from FAT_PARAMETRO 
                                    where EMPRESA = {Empresa}
                                    and REVENDA = {Revenda}
                                    and UTILIZA_INTEGRACAO_GETCEP = 'S'";
            var ds = MelveLin.Utils.Conexao.GetInstance().GetData(sql);

            if (ds.Tables[0].Rows.Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The column aliases must match the property names of ParametrosClienteSimplificado for
        /// the mapping to fill them; these names differ from the aliases in GetSelectString, which
        /// serve FatParametroModel.
        /// </summary>
        public ParametrosClienteSimplificado ObterParametrosClienteSimplificado(int Empresa, int Revenda, IDbTransaction dbTransaction = null)
        {
            try
            {
                string sql = $@"select BLOQUEIO_CREDITO as BloqueioCredito,
                                       MARCAR_INCIDE_PIS_ST as MarcarIndicePISST,
                                       MARCAR_INCIDE_COFINS_ST as MarcarIndiceCofinsST,
                                       MARCAR_INCIDE_CSLL as MarcarIndiceCSLL,
                                       MARCAR_TRIBUTA_PCC_PECAS as MarcarTributaPCCPecas,
                                       VALOR_INICIAL_BASE_PCC as ValorInicialBasePCC
                                  from FAT_PARAMETRO
                                 where EMPRESA = {Empresa}
                                   and REVENDA = {Revenda}";

                // With a transaction the read goes through DbContext so it runs inside the
                // caller's transaction; without one it falls back to the Conexao singleton.
                if (dbTransaction != null)
                {
                    return this.DbContext.Obter<ParametrosClienteSimplificado>(sql, dbTransaction: dbTransaction);
                }
                else
                {
                    return MelveLin.Utils.Conexao.GetInstance().Obter<ParametrosClienteSimplificado>(sql);
                }
            }
            catch (Exception e)
            {
                // Any failure is rethrown as a plain Exception with a prefix; only the original
                // message text is carried over, not its type or inner exception.
                throw new Exception("Falha ao parâmetros de faturamento. " + e.Message);
            }
        }

        /// <summary>
        /// Picks one of the seven OBRIGA_CAMPOS_CLI_* columns by TipoCliente and returns true only
        /// when that column reads "S". For example, 'N' with OBRIGA_CAMPOS_CLI_NORMAL = 'S' gives
        /// true; 'M', 'O', any unlisted character or a missing row gives false.
        /// </summary>
        public bool VerificaTipoClienteObr(int Empresa, int Revenda, char TipoCliente)
        {
            try 
            {
                // Stays false unless a matched case finds "S", so every path that skips the switch
                // returns false.
                bool ret = false; 
                string strSql = $@"select OBRIGA_CAMPOS_CLI_ESPECIAL,
                                       OBRIGA_CAMPOS_CLI_NORMAL,
                                       OBRIGA_CAMPOS_CLI_PROSPECCAO,
                                       OBRIGA_CAMPOS_CLI_LISTA_NEGRA,
                                       OBRIGA_CAMPOS_CLI_OURO,
                                       OBRIGA_CAMPOS_CLI_PRATA,
                                       OBRIGA_CAMPOS_CLI_BRONZE
                                  from FAT_PARAMETRO
                                 where EMPRESA = {Empresa}
                                   and REVENDA = {Revenda}";

                var ds = MelveLin.Utils.Conexao.GetInstance().GetData(strSql);
                // Only the first row is read; with no row for the pair the switch is skipped.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    switch (TipoCliente)
                    {
                        // 'M' and 'O' have no column of their own and fall straight to break,
                        // leaving the result false.
                        case 'M':
                        case 'O':
                            break;
                        case 'E':
                            // A NULL column reaches here as DBNull, whose ToString is empty, so it
                            // leaves ret false.
                            if (!string.IsNullOrEmpty(ds.Tables[0].Rows[0]["OBRIGA_CAMPOS_CLI_ESPECIAL"].ToString()))
                                ret = ds.Tables[0].Rows[0]["OBRIGA_CAMPOS_CLI_ESPECIAL"].ToString() == "S";
                            break;
                        case 'N':
                            if (!string.IsNullOrEmpty(ds.Tables[0].Rows[0]["OBRIGA_CAMPOS_CLI_NORMAL"].ToString()))
                                ret = ds.Tables[0].Rows[0]["OBRIGA_CAMPOS_CLI_NORMAL"].ToString() == "S";
                            break;
                        case 'P':
                            if (!string.IsNullOrEmpty(ds.Tables[0].Rows[0]["OBRIGA_CAMPOS_CLI_PROSPECCAO"].ToString()))
                                ret = ds.Tables[0].Rows[0]["OBRIGA_CAMPOS_CLI_PROSPECCAO"].ToString() == "S";
                            break;
                        case 'L':
                            if (!string.IsNullOrEmpty(ds.Tables[0].Rows[0]["OBRIGA_CAMPOS_CLI_LISTA_NEGRA"].ToString()))
                                ret = ds.Tables[0].Rows[0]["OBRIGA_CAMPOS_CLI_LISTA_NEGRA"].ToString() == "S";
                            break;
                        // The digits '1', '2' and '3' select the OURO, PRATA and BRONZE columns in
                        // that order.
                        case '1':
                            if (!string.IsNullOrEmpty(ds.Tables[0].Rows[0]["OBRIGA_CAMPOS_CLI_OURO"].ToString()))
                                ret = ds.Tables[0].Rows[0]["OBRIGA_CAMPOS_CLI_OURO"].ToString() == "S";
                            break;
                        case '2':
                            if (!string.IsNullOrEmpty(ds.Tables[0].Rows[0]["OBRIGA_CAMPOS_CLI_PRATA"].ToString()))
                                ret = ds.Tables[0].Rows[0]["OBRIGA_CAMPOS_CLI_PRATA"].ToString() == "S";
                            break;
                        case '3':
                            if (!string.IsNullOrEmpty(ds.Tables[0].Rows[0]["OBRIGA_CAMPOS_CLI_BRONZE"].ToString()))
                                ret = ds.Tables[0].Rows[0]["OBRIGA_CAMPOS_CLI_BRONZE"].ToString() == "S";
                            break;
                    }
                }

                return ret;
            }
            catch (Exception e)
            {
                // As in ObterParametrosClienteSimplificado, only the message text of the failure
                // survives the rethrow.
                throw new Exception("Falha ao verificar se tipo cliente obrigatório. " + e.Message);
            }
        }

        /// <summary>
        /// Existence test: true when Obter returns an object for the pair. SalvaFatParametro relies
        /// on it to choose between update and insert.
        /// </summary>
        public bool VerificaFatParametro(int Empresa, int Revenda)
        {

            // Reuses the full column list so the query maps onto FatParametroModel; the values
            // bind to :Empresa and :Revenda by name from the anonymous object.
            string sql = FatParametroModulo.GetSelectString() + " where EMPRESA = :Empresa and REVENDA = :Revenda";
            return this.DbContext.Obter<FatParametroModel>(sql, new { Empresa, Revenda }) is not null;
        }
        /// <summary>
        /// Each alias matches a FatParametroModel property so Obter can fill it; callers append
        /// their own WHERE. A column added here also has to be added to the update in
        /// PutFatParametro and the insert in PostFatParametro for saving to carry it.
        /// </summary>
        private static string GetSelectString()
        {
            return @"select 
                                EMPRESA as Empresa,
                                REVENDA as Revenda,
                                OBRIGA_CAMPOS_CLI_ESPECIAL as ObrigaCamposCliEspecial,
                                OBRIGA_CAMPOS_CLI_NORMAL as ObrigaCamposCliNormal,
                                OBRIGA_CAMPOS_CLI_PROSPECCAO as ObrigaCamposCliProspeccao,
                                OBRIGA_CAMPOS_CLI_LISTA_NEGRA as ObrigaCamposCliListaNegra,
                                OBRIGA_CAMPOS_CLI_OURO as ObrigaCamposCliOuro,
                                OBRIGA_CAMPOS_CLI_PRATA as ObrigaCamposCliPrata,
                                OBRIGA_CAMPOS_CLI_BRONZE as ObrigaCamposCliBronze,
                                UTIL_REF_CTCFOP as UtilRefCtcfop,
                                DESC_DESP_LANC_CONTABIL as DescDespLancContabil,
                                OBRIGAR_INF_COD_MUNICIPIO_VAL as ObrigarInfCodMunicipioVal,
                                DIAS_NOTIFICACAO as DiasNotificacao,
                                DASH_PERCENT_1 as DashPercent1,
                                DASH_PERCENT_2 as DashPercent2,
                                DASH_PERCENT_3 as DashPercent3,
                                BLOQUEIO_CREDITO as BloqueioCredito,
                                MARCAR_INCIDE_PIS_ST as MarcarIncidePisSt,
                                MARCAR_INCIDE_COFINS_ST as MarcarIncideCofinsSt,
                                MARCAR_INCIDE_CSLL as MarcarIncideCsll,
                                MARCAR_TRIBUTA_PCC_PECAS as MarcarTributaPccPecas,
                                VALOR_INICIAL_BASE_PCC as ValorInicialBasePcc,
                                APROVA_DESPESAS_MAIS_USUARIOS as AprovaDespesasMaisUsuarios,
                                DIR_PASTA_HIST_CLI as DirPastaHistCli,
                                MARCAR_IMPRIMIR_LIQUIDO_NF as MarcarImprimirLiquidoNF,
                                CONHECIMENTO_FRETE_AUTOMATICO as ConhecimentoFreteAutomatico,
                                DIR_ARQUIVO_DOCCOB as DirArquivoDoccob,
                                DIR_PASTA_DOC_DESPESAS as DirPastaDocDespesas,
                                USA_CONTROLE_DOC_DESPESAS as UsaControleDocDespesas,
                                BLOQUEAR_DTA_ENTRADA as BloquearDtaEntrada,
                                HABILITA_TIMER_FC as HabilitaTimerFC,
                                INTEGRA_NOTAFISCAL_API as IntegraNotafiscalApi, 
                                UTILIZA_INTEGRACAO_GETCEP as UtilizaIntegracaoGetCep,
                                DIR_NOTA_FISCAL as DirNotaFiscal,
                                TIPO_ARMAZENAMENTO as TipoArmazenamento,
                                UTILIZA_INTEGRACAO_ZEEV as UtilizaIntegracaoZeev
                           from FAT_PARAMETRO";
        }

        /// <summary>
        /// Loads the whole parameter row for the pair; when there is no row it returns whatever
        /// Obter yields for no match.
        /// </summary>
        public FatParametroModel GetFatParametro(int Empresa, int Revenda)
        {
            string sql = FatParametroModulo.GetSelectString() + " where EMPRESA = :Empresa and REVENDA = :Revenda";
            return this.DbContext.Obter<FatParametroModel>(sql, new { Empresa, Revenda });
        }

        /// <summary>
        /// Overwrites every non-key column with the model's values, so a property left null in the
        /// model writes NULL. Empresa and Revenda only pick the row, and if none exists the update
        /// changes zero rows.
        /// </summary>
        public void PutFatParametro(FatParametroModel model)
        {
            string sql = @"update FAT_PARAMETRO set
                                OBRIGA_CAMPOS_CLI_ESPECIAL = :ObrigaCamposCliEspecial,
                                OBRIGA_CAMPOS_CLI_NORMAL = :ObrigaCamposCliNormal,
                                OBRIGA_CAMPOS_CLI_PROSPECCAO = :ObrigaCamposCliProspeccao,
                                OBRIGA_CAMPOS_CLI_LISTA_NEGRA = :ObrigaCamposCliListaNegra,
                                OBRIGA_CAMPOS_CLI_OURO = :ObrigaCamposCliOuro,
                                OBRIGA_CAMPOS_CLI_PRATA = :ObrigaCamposCliPrata,
                                OBRIGA_CAMPOS_CLI_BRONZE = :ObrigaCamposCliBronze,
                                UTIL_REF_CTCFOP = :UtilRefCtcfop,
                                DESC_DESP_LANC_CONTABIL = :DescDespLancContabil,
                                OBRIGAR_INF_COD_MUNICIPIO_VAL = :ObrigarInfCodMunicipioVal,
                                DIAS_NOTIFICACAO = :DiasNotificacao,
                                DASH_PERCENT_1 = :DashPercent1,
                                DASH_PERCENT_2 = :DashPercent2,
                                DASH_PERCENT_3 = :DashPercent3,
                                BLOQUEIO_CREDITO = :BloqueioCredito,
                                MARCAR_INCIDE_PIS_ST = :MarcarIncidePisSt,
                                MARCAR_INCIDE_COFINS_ST = :MarcarIncideCofinsSt,
                                MARCAR_INCIDE_CSLL = :MarcarIncideCsll,
                                MARCAR_TRIBUTA_PCC_PECAS = :MarcarTributaPccPecas,
                                VALOR_INICIAL_BASE_PCC = :ValorInicialBasePcc,
                                APROVA_DESPESAS_MAIS_USUARIOS = :AprovaDespesasMaisUsuarios,
                                DIR_PASTA_HIST_CLI = :DirPastaHistCli,
                                MARCAR_IMPRIMIR_LIQUIDO_NF = :MarcarImprimirLiquidoNF,
                                CONHECIMENTO_FRETE_AUTOMATICO = :ConhecimentoFreteAutomatico,
                                DIR_ARQUIVO_DOCCOB = :DirArquivoDoccob,
                                DIR_PASTA_DOC_DESPESAS = :DirPastaDocDespesas,
                                USA_CONTROLE_DOC_DESPESAS = :UsaControleDocDespesas,
                                BLOQUEAR_DTA_ENTRADA = :BloquearDtaEntrada,
                                HABILITA_TIMER_FC = :HabilitaTimerFC,
                                INTEGRA_NOTAFISCAL_API = :IntegraNotafiscalApi, 
                                UTILIZA_INTEGRACAO_GETCEP = :UtilizaIntegracaoGetCep,
                                DIR_NOTA_FISCAL = :DirNotaFiscal,
                                TIPO_ARMAZENAMENTO = :TipoArmazenamento,
                                UTILIZA_INTEGRACAO_ZEEV = :UtilizaIntegracaoZeev
                             where EMPRESA = :Empresa and REVENDA = :Revenda";
            // Execute binds each :Name placeholder to the model property of the same name.
            base.DbContext.Execute(sql, model);
        }

        /// <summary>
        /// Inserts a full row including the key pair; SalvaFatParametro calls it only after
        /// VerificaFatParametro found no row.
        /// </summary>
        public void PostFatParametro(FatParametroModel model)
        {
            string sql = @"Insert into FAT_PARAMETRO(
                                EMPRESA,
                                REVENDA,
                                OBRIGA_CAMPOS_CLI_ESPECIAL,
                                OBRIGA_CAMPOS_CLI_NORMAL,
                                OBRIGA_CAMPOS_CLI_PROSPECCAO,
                                OBRIGA_CAMPOS_CLI_LISTA_NEGRA,
                                OBRIGA_CAMPOS_CLI_OURO,
                                OBRIGA_CAMPOS_CLI_PRATA,
                                OBRIGA_CAMPOS_CLI_BRONZE,
                                UTIL_REF_CTCFOP,
                                DESC_DESP_LANC_CONTABIL,
                                OBRIGAR_INF_COD_MUNICIPIO_VAL,
                                DIAS_NOTIFICACAO,
                                DASH_PERCENT_1,
                                DASH_PERCENT_2,
                                DASH_PERCENT_3,
                                BLOQUEIO_CREDITO,
                                MARCAR_INCIDE_PIS_ST,
                                MARCAR_INCIDE_COFINS_ST,
                                MARCAR_INCIDE_CSLL,
                                MARCAR_TRIBUTA_PCC_PECAS,
                                VALOR_INICIAL_BASE_PCC,
                                APROVA_DESPESAS_MAIS_USUARIOS,
                                DIR_PASTA_HIST_CLI,
                                MARCAR_IMPRIMIR_LIQUIDO_NF,
                                CONHECIMENTO_FRETE_AUTOMATICO,
                                DIR_ARQUIVO_DOCCOB,
                                DIR_PASTA_DOC_DESPESAS,
                                USA_CONTROLE_DOC_DESPESAS,
                                BLOQUEAR_DTA_ENTRADA,
                                HABILITA_TIMER_FC,
                                INTEGRA_NOTAFISCAL_API, 
                                UTILIZA_INTEGRACAO_GETCEP,
                                DIR_NOTA_FISCAL,
                                TIPO_ARMAZENAMENTO,
                                UTILIZA_INTEGRACAO_ZEEV)
                            Values (:Empresa,
                                    :Revenda,
                                    :ObrigaCamposCliEspecial,
                                    :ObrigaCamposCliNormal,
                                    :ObrigaCamposCliProspeccao,
                                    :ObrigaCamposCliListaNegra,
                                    :ObrigaCamposCliOuro,
                                    :ObrigaCamposCliPrata, 
                                    :ObrigaCamposCliBronze, 
                                    :UtilRefCtcfop,
                                    :DescDespLancContabil, 
                                    :ObrigarInfCodMunicipioVal, 
                                    :DiasNotificacao, 
                                    :DashPercent1, 
                                    :DashPercent2, 
                                    :DashPercent3, 
                                    :BloqueioCredito, 
                                    :MarcarIncidePisSt, 
                                    :MarcarIncideCofinsSt, 
                                    :MarcarIncideCsll, 
                                    :MarcarTributaPccPecas, 
                                    :ValorInicialBasePcc, 
                                    :AprovaDespesasMaisUsuarios, 
                                    :DirPastaHistCli, 
                                    :MarcarImprimirLiquidoNF, 
                                    :ConhecimentoFreteAutomatico, 
                                    :DirArquivoDoccob, 
                                    :DirPastaDocDespesas, 
                                    :UsaControleDocDespesas,
                                    :BloquearDtaEntrada, 
                                    :HabilitaTimerFC,
                                    :IntegraNotafiscalApi,
                                    :UtilizaIntegracaoGetCep,
                                    :DirNotaFiscal,
                                    :TipoArmazenamento,
                                    :UtilizaIntegracaoZeev)";
            // Binds the model's properties by name to the :Name placeholders, the same way as the
            // update.
            base.DbContext.Execute(sql, model);
        }

        /// <summary>
        /// Validation runs before any database access. For example, ConhecimentoFreteAutomatico "S"
        /// with an empty DirArquivoDoccob throws with code 412 and nothing is written.
        /// </summary>
        public void SalvaFatParametro(FatParametroModel model)
        {
            if (model.ConhecimentoFreteAutomatico == "S" && string.IsNullOrEmpty(model.DirArquivoDoccob))
                throw new BeltaroException("Caminho para o arquivo DOCCOB.TXT não informado", null, 412);
            // Same rule for documents: UsaControleDocDespesas "S" requires a non-empty
            // DirPastaDocDespesas.
            if (model.UsaControleDocDespesas == "S" && string.IsNullOrEmpty(model.DirPastaDocDespesas))
                throw new BeltaroException("Caminho para gravar os documentos vinculados do Processo de Despesas não informado", null, 412);

            // The existence check and the write are two separate statements run through DbContext.
            if (this.VerificaFatParametro(model.Empresa, model.Revenda))
                this.PutFatParametro(model);
            else
                this.PostFatParametro(model);
        }

        /// <summary>
        /// Returns true when GerRevendaModulo reports "S". Otherwise it writes 'N' into
        /// APROVA_DESPESAS_MAIS_USUARIOS before returning false, so a call with a null or "N"
        /// answer changes the stored row.
        /// </summary>
        public bool VerificaCheckBoxAprovaDespesas(int Empresa, int Revenda)
        {
            string usaConvenioDespesas = new GerRevendaModulo(Empresa, Revenda).UsaConvenioDespesas(Empresa, Revenda);

            if (!string.IsNullOrEmpty(usaConvenioDespesas) && usaConvenioDespesas == "S")
                return true;
            string sql = "Update FAT_PARAMETRO set APROVA_DESPESAS_MAIS_USUARIOS = 'N' " +
                           " where EMPRESA = :Empresa and REVENDA = :Revenda";
            // Runs through this instance's DbContext with named parameters, independent of the
            // GerRevendaModulo lookup above.
            this.DbContext.Execute(sql, new { Empresa, Revenda });

            return false;
        }

        /// <summary>
        /// Returns normally only when Marca matches neither listed code and UtilizaWCD is false.
        /// Every other path ends in a BeltaroException, so callers have to catch it to show the
        /// message.
        /// </summary>
        public void GetInformacao(int Empresa, int Revenda)
        {
            GerRevendaModulo genModulo = new GerRevendaModulo(Empresa, Revenda);
            bool utilizaWCD = new LanreriaParametroModulo().UtilizaWCD(Empresa, Revenda);

            // Both Marca comparisons are exact and case-sensitive, so any other value, null
            // included, leads to the return unless UtilizaWCD is true.
            if (genModulo.Marca != "RENA" && genModulo.Marca != "NISS" && !utilizaWCD)
                return;

            string mensagem = null;
            // UtilizaWCD takes precedence: when it is true this fixed text is used even if Marca
            // also matches.
            if (utilizaWCD)
            {
                mensagem = @"Para a LANRERIA os campos listados abaixo devem ficar obrigatóriosautomaticamente em razão de definição da montadora.
Campos:
Celular - Endereço 1
CEP - Endereço 1
DDD Celular - Endereço 1
E-mail de Casa
Data de Nascimento
CPF";
            }
            else
            {
                // The brand text is interpolated from genModulo.Marca, so the message names
                // whichever of the two codes matched.
                mensagem = $@"Para a {genModulo.Marca} os campos listados abaixo devem ficar obrigatóriosautomaticamente em razão do processo de Envio do XML de Cadastro de Clientes para a montadora.
Campos:
Bairro - Endereço 1
Celular - Endereço 1
CEP - Endereço 1
Complemento - Endereço 1
DDD - Endereço 1
DDD Celular - Endereço 1
E-mail de Casa
Endereço - Endereço 1
Nome do País
Telefone - Endereço 1
Tipo Via - Endereço 1
CPF
CNPJ";
            }

            // The dialog offers a single OK button.
            List<BeltaroButtonConfirmationModel> botoesConfirmacao = new List<BeltaroButtonConfirmationModel>();
            botoesConfirmacao.Add(new BeltaroButtonConfirmationModel { IdentificadorIcone = 'U', PosicaoDoIcone = 'L', TextoDoBotao = "OK" });

            BeltaroDialogConfirmationModel dialogConfirmacao = new BeltaroDialogConfirmationModel
            {
                IdentificadorIcone = '!',
                TextoDeConfirmacao = mensagem,
                ListaDeBotoes = botoesConfirmacao
            };
            // Code 208 and the attached dialog model, not a return value, carry the message to the
            // caller.
            throw new BeltaroException("Operação necessita de confirmação", "", (StackTrace)null, 208, "", dialogConfirmacao);
        }

        /// <summary>
        /// Builds a new list on every call; the first entry, with null Valor and Descricao,
        /// supplies a blank choice ahead of the codes "0" to "5".
        /// </summary>
        public List<SituacaoBloqueioCredito> ListaSelecaoCredito()
        {
            return new List<SituacaoBloqueioCredito>
            {
                new SituacaoBloqueioCredito(){ Valor = null, Descricao = null},
                new SituacaoBloqueioCredito(){Valor = "0", Descricao = "Sem bloqueio"},
                new SituacaoBloqueioCredito(){Valor = "1", Descricao = "Crédito normal"},
                new SituacaoBloqueioCredito(){Valor = "2", Descricao = "Consultar antes"},
                new SituacaoBloqueioCredito(){Valor = "3", Descricao = "Crédito suspenso"},
                new SituacaoBloqueioCredito(){Valor = "4", Descricao = "Advogado"},
                new SituacaoBloqueioCredito(){Valor = "5", Descricao = "Venda suspensa"}
            };
        }

        /// <summary>
        /// Returns one row joining DIAS_NOTIFICACAO for the pair with the client's
        /// DTA_ULTIMA_ALTERACAO from a scalar subquery. The subquery filters by CLIENTE alone, so a
        /// client with no FAT_CLIENTE row yields a null date, and more than one matching row makes
        /// the query fail.
        /// </summary>
        public FatParametroUltimaAtualizacaoModel ObterParametroUltimaNotificacao(int empresa, int cliente, int revenda, IDbTransaction transaction = null)
        {
            var sql = @"SELECT DIAS_NOTIFICACAO DiasNotificacao, 
                         (SELECT DTA_ULTIMA_ALTERACAO FROM FAT_CLIENTE 
                          WHERE CLIENTE= :cliente) DataUltimaAlteracao 
                        FROM  FAT_PARAMETRO 
                        WHERE EMPRESA= :empresa AND REVENDA= :revenda";

            // Parameters bind by name, so the order of properties in the anonymous object does not
            // matter; the optional transaction is passed on to Obter.
            return this.DbContext.Obter<FatParametroUltimaAtualizacaoModel>(sql, new { cliente, empresa, revenda }, transaction);

        }

        /// <summary>
        /// Sets only DIAS_NOTIFICACAO for the pair; with no row for the pair nothing changes.
        /// </summary>
        public void AtualizarDiasNotificacao(int empresa, int revenda, int dias)
        {
            var sql = $@" UPDATE FAT_PARAMETRO 
                                 SET DIAS_NOTIFICACAO = :dias 
                                 WHERE EMPRESA = :empresa 
                                 AND REVENDA = :revenda ";
            base.DbContext.Execute(sql, new { dias, empresa, revenda });
        }

        /// <summary>
        /// Zero is rejected for either key with code 412 before the query runs. The single column
        /// value is returned as a char through ExecuteScalar.
        /// </summary>
        public char GetBloquearDtaEntrada(int empresa, int revenda, IDbTransaction transaction = null)
        {
            if (empresa == 0)
            {
                throw new BeltaroException("Nenhuma empresa informada!", null, 412);
            }

            if (revenda == 0)
            {
                throw new BeltaroException("Nenhuma revenda informada!", null, 412);
            }

            var sql = $@"SELECT BLOQUEAR_DTA_ENTRADA
                            FROM FAT_PARAMETRO
                            WHERE EMPRESA = :empresa
	                            AND REVENDA = :revenda";

            // Runs inside the caller's transaction when one is given.
            return base.DbContext.ExecuteScalar<char>(sql, new { empresa, revenda }, transaction);
        }
    }
}
