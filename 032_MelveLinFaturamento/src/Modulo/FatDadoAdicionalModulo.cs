/*
 * Reads and writes rows of the FAT_DADO_ADICIONAL table, each keyed by EMPRESA, REVENDA, CONTATO
 * and ORIGEM, through the DbContext inherited from BaseModulo. Every method builds a SQL text with
 * colon-prefixed named parameters and passes an object whose property names match them, so
 * renaming a property or a placeholder breaks the binding. Most methods take an optional
 * transaction that is handed straight to the context, so callers can group several of these
 * writes. Read methods return mapped models, a scalar or a sum. Write methods return status text,
 * or nothing. One static helper configures and runs a SelRegistro lookup over
 * GER_OBSERVACAO_PADRAO instead of this table.
 */
using MelveLin.DTO.Interfaces.Faturamento;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Pecas.Compartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;

namespace MelveLin.Faturamento.Modulo
{
    /// <summary>
    /// Each query aliases its columns to PascalCase names such as ValFrete, and the context maps
    /// those onto model properties of the same name. The key tuple EMPRESA, REVENDA, CONTATO,
    /// ORIGEM is the filter used by every single-record method here.
    /// </summary>
    public class FatDadoAdicionalModulo : BaseModulo, IFatDadoAdicionalModulo
    {
        /// <summary>
        /// Chains to the other constructor with default, so base receives a null context. Such an
        /// instance has no DbContext to run queries unless the base supplies one.
        /// </summary>
        public FatDadoAdicionalModulo() : this(default) { }
        public FatDadoAdicionalModulo(IMelveLinDbContext dbContext) : base(dbContext) { }
        /// <summary>
        /// Filters only by empresa and revenda, so the list holds every CONTATO and ORIGEM of that
        /// pair. An empty result comes back from ObterLista, not from any check here.
        /// </summary>
        public List<FatDadoAdicionalModel> ObterListaFatDadoAdicional(int empresa, int revenda, DbTransaction Transaction = null)
        {
            string commandText = @"SELECT EMPRESA Empresa,
					REVENDA Revenda,
					CONTATO Contato,
					ORIGEM Origem,
					VIA_TRANSPORTE ViaTransporte,
					OBSERVACAO_PADRAO ObservacaoPadrao,
					TRANSPORTADOR Transportador,
					PLACA_TRANSPORTADOR PlacaTransportador,
					FRETE_POR_CONTA FretePorConta,
					VAL_FRETE ValFrete,
					OBSERVACAO_ALTERADA ObservacaoAlterada,
					VAL_SEGURO ValSeguro,
					VAL_ENCARGOS_FINANCEIROS ValEncargosFinanceiros,
					OBSERVACAO_CAPA_NOTA ObservacaoCapaNota,
					SINISTRO Sinistro,
					PLACA_SINISTRO PlacaSinistro,
					QTD_VOLUMES QtdVolumes,
					NUMERO Numero,
					PESO_BRUTO PesoBruto,
					PESO_LIQUIDO PesoLiquido,
					ESPECIE_VOLUME EspecieVolume,
					MARCA Marca,
					DTA_VEN_SEGURO DtaVenSeguro,
					DTA_VEN_LICENCIAMENT DtaVenLicenciament,
					PERIODICIDADE_TROCA PeriodicidadeTroca,
					PRAZO_FINANCIAMENTO PrazoFinanciamento,
					DTA_DESPACHO DtaDespacho,
					VAL_EMBALAGEM ValEmbalagem,
					LOCALIZACAO Localizacao,
					UF_EMBARQUE UfEmbarque,
					LOCAL_EMBARQUE LocalEmbarque,
					DTA_B2B_PREVISAO_ENTREGA DtaB2bPrevisaoEntrega,
					OBSERVACAO_DANFE ObservacaoDanfe,
					INDICADOR_PRESENCA IndicadorPresenca,
					CONSUMIDOR_FINAL ConsumidorFinal,
					MOTIVO_DESONERACAO MotivoDesoneracao,
					NOTA_EMPENHO NotaEmpenho,
					CODIGO_DRG CodigoDrg,
					VAL_TOTAL_TAXA_ADICIONAL ValTotalTaxaAdicional,
					PESO_TOTAL_EMBALAGEM PesoTotalEmbalagem,
					JA_GEROU_PRE_NOTA JaGerouPreNota,
					SOLICITACAO_SERVICO SolicitacaoServico,
					COD_LOCAL_ENTREGA CodLocalEntrega,
					COD_LOCAL_RETIRADA CodLocalRetirada,
					TRACKING_CODE TrackingCode,
					COD_DA CodDa,
					NUM_DA NumDa,
					UF_ENTREGA UfEntrega FROM FAT_DADO_ADICIONAL " +
                @" WHERE EMPRESA = :empresa" +
                @" AND REVENDA = :revenda ";

            // The anonymous object's property names empresa and revenda must match :empresa and
            // :revenda in the text above.
            return this.DbContext.ObterLista<FatDadoAdicionalModel>(commandText, new { empresa, revenda }, Transaction);
        }
        /// <summary>
        /// Wraps the four key values in a FatDadoAdicionalBaseModel and delegates to the overload
        /// below, so both entry points run the same query.
        /// </summary>
        public FatDadoAdicionalModel ObterRegistroFatDadoAdicional(int empresa, int revenda, int contato, char origem, IDbTransaction Transaction = null)
        {
            return this.ObterRegistroFatDadoAdicional(new FatDadoAdicionalBaseModel
            {
                Empresa = empresa,
                Revenda = revenda,
                Contato = contato,
                Origem = origem,
            }, Transaction);
        }
        /// <summary>
        /// The identifier's Empresa, Revenda, Contato and Origem properties bind to the :Empresa,
        /// :Revenda, :Contato and :Origem placeholders by name. This select also returns NUM_PROC,
        /// INDICADOR_ORIGEM_PROCESSO and TIPO_ATO_CONCESSORIO, which the list query does not.
        /// </summary>
        public FatDadoAdicionalModel ObterRegistroFatDadoAdicional(FatDadoAdicionalBaseModel identificadorRegistro, IDbTransaction Transaction = null)
        {
            string commandText = @"SELECT EMPRESA Empresa,
								REVENDA Revenda,
								CONTATO Contato,
								ORIGEM Origem,
								VIA_TRANSPORTE ViaTransporte,
								OBSERVACAO_PADRAO ObservacaoPadrao,
								TRANSPORTADOR Transportador,
								PLACA_TRANSPORTADOR PlacaTransportador,
								FRETE_POR_CONTA FretePorConta,
								VAL_FRETE ValFrete,
								OBSERVACAO_ALTERADA ObservacaoAlterada,
								VAL_SEGURO ValSeguro,
								VAL_ENCARGOS_FINANCEIROS ValEncargosFinanceiros,
								OBSERVACAO_CAPA_NOTA ObservacaoCapaNota,
								SINISTRO Sinistro,
								PLACA_SINISTRO PlacaSinistro,
								QTD_VOLUMES QtdVolumes,
								NUMERO Numero,
								PESO_BRUTO PesoBruto,
								PESO_LIQUIDO PesoLiquido,
								ESPECIE_VOLUME EspecieVolume,
								MARCA Marca,
								DTA_VEN_SEGURO DtaVenSeguro,
								DTA_VEN_LICENCIAMENT DtaVenLicenciament,
								PERIODICIDADE_TROCA PeriodicidadeTroca,
								PRAZO_FINANCIAMENTO PrazoFinanciamento,
								DTA_DESPACHO DtaDespacho,
								VAL_EMBALAGEM ValEmbalagem,
								LOCALIZACAO Localizacao,
								UF_EMBARQUE UfEmbarque,
								LOCAL_EMBARQUE LocalEmbarque,
								DTA_B2B_PREVISAO_ENTREGA DtaB2bPrevisaoEntrega,
								OBSERVACAO_DANFE ObservacaoDanfe,
								INDICADOR_PRESENCA IndicadorPresenca,
								CONSUMIDOR_FINAL ConsumidorFinal,
								MOTIVO_DESONERACAO MotivoDesoneracao,
								NOTA_EMPENHO NotaEmpenho,
								CODIGO_DRG CodigoDrg,
								VAL_TOTAL_TAXA_ADICIONAL ValTotalTaxaAdicional,
								PESO_TOTAL_EMBALAGEM PesoTotalEmbalagem,
								JA_GEROU_PRE_NOTA JaGerouPreNota,
								SOLICITACAO_SERVICO SolicitacaoServico,
								COD_LOCAL_ENTREGA CodLocalEntrega,
								COD_LOCAL_RETIRADA CodLocalRetirada,
								TRACKING_CODE TrackingCode,
								COD_DA CodDa,
								NUM_DA NumDa,
								NUM_PROC NumProc,
							    INDICADOR_ORIGEM_PROCESSO IndicadorOrigemProcesso,
							    TIPO_ATO_CONCESSORIO TipoAtoConcessorio,
								UF_ENTREGA UfEntrega
					           FROM FAT_DADO_ADICIONAL 
					          WHERE EMPRESA = :Empresa
						    AND REVENDA = :Revenda
							AND CONTATO = :Contato
							AND ORIGEM = :Origem";
            // Obter maps one row into the model. What it returns when no row matches depends on
            // the context; RetornaValorAdicional below checks that result for null.
            return this.DbContext.Obter<FatDadoAdicionalModel>(commandText, identificadorRegistro, Transaction);
        }
        /// <summary>
        /// Inserts one row with the column list written out below, taking every value from the
        /// matching property of registro.
        /// </summary>
        public string CriaRegistroFatDadoAdicional(FatDadoAdicionalModel registro, IDbTransaction Transaction = null)
        {
            string commandText = @"INSERT INTO FAT_DADO_ADICIONAL (
					EMPRESA,
					REVENDA,
					CONTATO,
					ORIGEM,
					VIA_TRANSPORTE,
					OBSERVACAO_PADRAO,
					TRANSPORTADOR,
					PLACA_TRANSPORTADOR,
					FRETE_POR_CONTA,
					VAL_FRETE,
					OBSERVACAO_ALTERADA,
					VAL_SEGURO,
					VAL_ENCARGOS_FINANCEIROS,
					OBSERVACAO_CAPA_NOTA,
					SINISTRO,
					PLACA_SINISTRO,
					QTD_VOLUMES,
					PESO_BRUTO,
					PESO_LIQUIDO,
					ESPECIE_VOLUME,
					MARCA,
					DTA_VEN_SEGURO,
					DTA_VEN_LICENCIAMENT,
					PERIODICIDADE_TROCA,
					PRAZO_FINANCIAMENTO,
					DTA_DESPACHO,
					VAL_EMBALAGEM,
					LOCALIZACAO,
					UF_EMBARQUE,
					LOCAL_EMBARQUE,
					DTA_B2B_PREVISAO_ENTREGA,
					OBSERVACAO_DANFE,
					INDICADOR_PRESENCA,
					CONSUMIDOR_FINAL,
					MOTIVO_DESONERACAO,
					NOTA_EMPENHO,
					CODIGO_DRG,
					VAL_TOTAL_TAXA_ADICIONAL,
					PESO_TOTAL_EMBALAGEM,
					JA_GEROU_PRE_NOTA,
					SOLICITACAO_SERVICO,
					COD_LOCAL_ENTREGA,
					COD_LOCAL_RETIRADA,
					TRACKING_CODE,
					COD_DA,
					NUM_DA,
					NUM_PROC,
					INDICADOR_ORIGEM_PROCESSO,
					TIPO_ATO_CONCESSORIO,
					UF_ENTREGA,
					OBS_CHMORADIA_CAMPO,
					OBS_CHMORADIA_DESC) VALUES (:Empresa,
					:Revenda,
					:Contato,
					:Origem,
					:ViaTransporte,
					:ObservacaoPadrao,
					:Transportador,
					:PlacaTransportador,
					:FretePorConta,
					:ValFrete,
					:ObservacaoAlterada,
					:ValSeguro,
					:ValEncargosFinanceiros,
					:ObservacaoCapaNota,
					:Sinistro,
					:PlacaSinistro,
					:QtdVolumes,
					:PesoBruto,
					:PesoLiquido,
					:EspecieVolume,
					:Marca,
					:DtaVenSeguro,
					:DtaVenLicenciament,
					:PeriodicidadeTroca,
					:PrazoFinanciamento,
					:DtaDespacho,
					:ValEmbalagem,
					:Localizacao,
					:UfEmbarque,
					:LocalEmbarque,
					:DtaB2bPrevisaoEntrega,
					:ObservacaoDanfe,
					:IndicadorPresenca,
					:ConsumidorFinal,
					:MotivoDesoneracao,
					:NotaEmpenho,
					:CodigoDrg,
					:ValTotalTaxaAdicional,
					:PesoTotalEmbalagem,
					:JaGerouPreNota,
					:SolicitacaoServico,
					:CodLocalEntrega,
					:CodLocalRetirada,
					:TrackingCode,
					:CodDa,
					:NumDa,
					:NumProc,
					:IndicadorOrigemProcesso,
					:TipoAtoConcessorio,
					:UfEntrega,
					:ObsChmoradiaCampo,
					:ObsChmoradiaDesc)";
            // Execute returns the affected-row count. The status text below is built from that
            // count, so a row count of zero is reported as a message instead of an exception.
            int retorno = this.DbContext.Execute(commandText, registro, Transaction, true);

            // A single-row insert normally yields 1 here. Any positive count gives the success
            // text.
            if (retorno > 0)
                return "Registro gravado com sucesso";
            else
                return "Nenhum registro foi gravado";
        }
        /// <summary>
        /// The SET list includes the key columns themselves, so an update can move a row to a new
        /// key. The WHERE clause therefore uses separate Original* parameters, which identify the
        /// row as it stood before the change.
        /// </summary>
        public string AlteraRegistroFatDadoAdicional(FatDadoAdicionalModel registro, FatDadoAdicionalBaseModel identificadorRegistro, IDbTransaction Transaction = null)
        {
            string commandText = @"UPDATE FAT_DADO_ADICIONAL SET EMPRESA = :Empresa,
					REVENDA = :Revenda,
					CONTATO = :Contato,
					ORIGEM = :Origem,
					VIA_TRANSPORTE = :ViaTransporte,
					OBSERVACAO_PADRAO = :ObservacaoPadrao,
					TRANSPORTADOR = :Transportador,
					PLACA_TRANSPORTADOR = :PlacaTransportador,
					FRETE_POR_CONTA = :FretePorConta,
					VAL_FRETE = :ValFrete,
					OBSERVACAO_ALTERADA = :ObservacaoAlterada,
					VAL_SEGURO = :ValSeguro,
					VAL_ENCARGOS_FINANCEIROS = :ValEncargosFinanceiros,
					OBSERVACAO_CAPA_NOTA = :ObservacaoCapaNota,
					SINISTRO = :Sinistro,
					PLACA_SINISTRO = :PlacaSinistro,
					QTD_VOLUMES = :QtdVolumes,
					NUMERO = :Numero,
					PESO_BRUTO = :PesoBruto,
					PESO_LIQUIDO = :PesoLiquido,
					ESPECIE_VOLUME = :EspecieVolume,
					MARCA = :Marca,
					DTA_VEN_SEGURO = :DtaVenSeguro,
					DTA_VEN_LICENCIAMENT = :DtaVenLicenciament,
					PERIODICIDADE_TROCA = :PeriodicidadeTroca,
					PRAZO_FINANCIAMENTO = :PrazoFinanciamento,
					DTA_DESPACHO = :DtaDespacho,
					VAL_EMBALAGEM = :ValEmbalagem,
					LOCALIZACAO = :Localizacao,
					UF_EMBARQUE = :UfEmbarque,
					LOCAL_EMBARQUE = :LocalEmbarque,
					DTA_B2B_PREVISAO_ENTREGA = :DtaB2bPrevisaoEntrega,
					OBSERVACAO_DANFE = :ObservacaoDanfe,
					INDICADOR_PRESENCA = :IndicadorPresenca,
					CONSUMIDOR_FINAL = :ConsumidorFinal,
					MOTIVO_DESONERACAO = :MotivoDesoneracao,
					NOTA_EMPENHO = :NotaEmpenho,
					CODIGO_DRG = :CodigoDrg,
					VAL_TOTAL_TAXA_ADICIONAL = :ValTotalTaxaAdicional,
					PESO_TOTAL_EMBALAGEM = :PesoTotalEmbalagem,
					JA_GEROU_PRE_NOTA = :JaGerouPreNota,
					SOLICITACAO_SERVICO = :SolicitacaoServico,
					COD_LOCAL_ENTREGA = :CodLocalEntrega,
					COD_LOCAL_RETIRADA = :CodLocalRetirada,
					TRACKING_CODE = :TrackingCode,
					COD_DA = :CodDa,
					NUM_DA = :NumDa,
					UF_ENTREGA = :UfEntrega WHERE EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND CONTATO = :OriginalContato
					AND ORIGEM = :OriginalOrigem";
            // FatDadoAdicionalUpdateModel is built from registro and identificadorRegistro
            // together and is the single parameter object for both the new values and the
            // :Original* placeholders.
            int retorno = this.DbContext.Execute(commandText, new FatDadoAdicionalUpdateModel(registro, identificadorRegistro), Transaction, true);

            if (retorno > 0)
                return "Registro atualizado com sucesso";
            else
                return "Nenhum registro foi atualizado";
        }
        /// <summary>
        /// Sums the four charge columns of one record. Every column goes through coalesce, so a
        /// null column counts as 0 instead of nulling the whole sum.
        /// </summary>
        public double RetornaValorAdicional(int Empresa, int Revenda, int Contato, char Origem)
        {
            var commandText = @"select coalesce(VAL_FRETE, 0) ValFrete,
                                  coalesce(VAL_EMBALAGEM, 0) ValEmbalagem,
                                  coalesce(VAL_SEGURO, 0) ValSeguro,
                                  coalesce(VAL_ENCARGOS_FINANCEIROS, 0) ValEncargosFinanceiros
                             from FAT_DADO_ADICIONAL
                            where EMPRESA = :Empresa
                               and REVENDA = :Revenda
                               and CONTATO = :Contato
                               and ORIGEM = :Origem";
            // This call passes no transaction, so it reads through the context's default
            // connection and not inside any caller's open transaction.
            var valores = DbContext.Obter<ValDadosAdicionais>(commandText, new { Empresa, Revenda, Contato, Origem });

            // No matching row gives 0 instead of an error, the same result as a row whose four
            // charges are all null or zero.
            if (valores == null)
            {
                return 0;
            }

            // Example: frete 100, embalagem null (read as 0), seguro 20 and encargos 5 give 100 +
            // 0 + 20 + 5 = 125.
            return valores.ValFrete + valores.ValEmbalagem + valores.ValSeguro + valores.ValEncargosFinanceiros;
        }
        /// <summary>
        /// Removes the additional-fee total from the financial charges and zeroes the total. In a
        /// SQL UPDATE every right-hand side reads the row's values from before the statement, so
        /// the subtraction uses the old VAL_TOTAL_TAXA_ADICIONAL even though the same statement
        /// sets it to 0. Example: encargos 150 and taxa 30 become encargos 120 and taxa 0. The
        /// `&gt; 0` filter skips rows already cleared, so a second call changes nothing.
        /// tipoServicoOs is bound to ORIGEM.
        /// </summary>
        public void AtualizarTotalTaxaAdicional(int empresa, int revenda, long contato, char tipoServicoOs, DbTransaction dbTransaction = null)
        {
            var commandText = @"Update FAT_DADO_ADICIONAL set VAL_TOTAL_TAXA_ADICIONAL = 0,
                                                       VAL_ENCARGOS_FINANCEIROS = coalesce(VAL_ENCARGOS_FINANCEIROS, 0) - coalesce(VAL_TOTAL_TAXA_ADICIONAL, 0)
                          where EMPRESA = :empresa
                            and REVENDA = :revenda
                            and CONTATO = :contato
                            and ORIGEM  = :tipoServicoOs
                            and VAL_TOTAL_TAXA_ADICIONAL > 0";
            DbContext.Execute(commandText, new { empresa, revenda, contato, tipoServicoOs }, dbTransaction);
        }
        /// <summary>
        /// Reads a nullable INDICADOR_PRESENCA for the full key. origem defaults to 'P' when the
        /// caller omits it.
        /// </summary>
        public int? RetornaIndicadorPresencaOrigem(int empresa, int revenda, long? contato, char origem = 'P')
        {
            var commandText = @"select INDICADOR_PRESENCA 
                                                           from FAT_DADO_ADICIONAL 
                                                          where EMPRESA = :empresa
                                                            and REVENDA = :revenda
                                                            and CONTATO = :contato
                                                            and ORIGEM = :origem ";
            // The result is int?, so a null column value can be represented. What comes back when
            // no row matches is up to ExecuteScalar.
            return DbContext.ExecuteScalar<int?>(commandText, new { empresa, revenda, contato, origem });
        }
        /// <summary>
        /// Unlike the method above, this query does not filter on ORIGEM, so more than one row can
        /// match the same empresa, revenda and contato.
        /// </summary>
        public int? RetornaIndicadorPresenca(int empresa, int revenda, long? contato)
        {
            var commandText = @"select INDICADOR_PRESENCA 
                                                           from FAT_DADO_ADICIONAL 
                                                          where EMPRESA = :empresa
                                                            and REVENDA = :revenda
                                                            and CONTATO = :contato ";
            return DbContext.ExecuteScalar<int?>(commandText, new { empresa, revenda, contato });
        }
        /// <summary>
        /// Reads only the transport, volume and observation columns, with ORIGEM fixed to 'V' in
        /// the SQL. Properties of the returned model outside this column list keep their defaults,
        /// including the key fields.
        /// </summary>
        public FatDadoAdicionalModel RetornaInformacoesRecebimentoVeiculos(int empresa, int revenda, long contato)
        {
            var commandText = @" select 
						TRANSPORTADOR Transportador, 
						PLACA_TRANSPORTADOR PlacaTransportador, 
						FRETE_POR_CONTA FretePorConta, 
                        OBSERVACAO_CAPA_NOTA ObservacaoCapaNota, 
						OBSERVACAO_ALTERADA ObservacaoAlterada, 
						OBSERVACAO_PADRAO ObservacaoPadrao, 
                        OBSERVACAO_DANFE ObservacaoDanfe, 
						QTD_VOLUMES QtdVolumes, 
						PESO_LIQUIDO PesoLiquido, 
						NUMERO Numero, 
						PESO_BRUTO PesoBruto, 
						ESPECIE_VOLUME EspecieVolume, 
						MARCA Marca
                        from FAT_DADO_ADICIONAL 
                        where EMPRESA = :empresa
                          and REVENDA = :revenda
                          and ORIGEM  = 'V' 
                          and CONTATO = :contato";
            return DbContext.Obter<FatDadoAdicionalModel>(commandText, new { empresa, revenda, contato });
        }
        /// <summary>
        /// Deletes by the full key and reports the deleted count in the returned text, for example
        /// "1 registro(s) excluído(s) com sucesso".
        /// </summary>
        public string ExcluiRegistroFatDadoAdicional(int Empresa, int Revenda, long Contato, char Origem, IDbTransaction transaction = null)
        {
            string commandText = @"DELETE FROM fat_dado_adicional WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND CONTATO = :Contato
					AND ORIGEM = :Origem";
            try
            {
                // A FatDadoAdicionalModel is used only as a carrier for the four key values. Its
                // other properties are not referenced by the DELETE text.
                int retorno = this.DbContext.Execute(commandText, new FatDadoAdicionalModel { Empresa = Empresa, Revenda = Revenda, Contato = Contato, Origem = Origem }, transaction, true);
                if (retorno > 0)
                    return retorno.ToString() + " registro(s) excluído(s) com sucesso";
                else
                    return "Nenhum registro foi excluído.";
            }
            catch (Exception exc)
            {
                // Any failure is rethrown as BeltaroException with code 412. The message carries
                // the full exc.ToString() text, and the original exception is not passed as a
                // separate argument.
                throw new BeltaroException("Erro ao excluir registro na tabela 'fat_dado_adicional'." + exc.ToString(), null, 412);
            }
        }
        /// <summary>
        /// Configures a SelRegistro lookup over GER_OBSERVACAO_PADRAO, runs it with execute(), and
        /// returns the same object. Only indiceCase 0 sets a key field, columns, SQL and
        /// description. Any other index reaches execute() with only the index, multiple-choice flag
        /// and selections set.
        /// </summary>
        public static SelRegistro SelRegistroChequeMoradia(SelRegistroProcessoRerenciadoModel pFiltro, int indiceCase = 0, bool MutiplaEscolha = false)
        {
            SelRegistro SelRegistro = new();
            if (indiceCase == 0)
            {
                // fCampoChave names the value returned as the selection key. It must match one of
                // the aliases in fCommandText and an entry in Colunas.
                SelRegistro.fCampoChave = "CodigoChequeMoradia";
                SelRegistro.Colunas = new string[] { "CodigoChequeMoradia", "DescricaoAbreviadaChequeMoradia", "ObservacaoChequeMoradia" };
                SelRegistro.fCommandText = @"select OBSERVACAO_PADRAO CodigoChequeMoradia,
														ABREVIADA DescricaoAbreviadaChequeMoradia,
														OBSERVACAO ObservacaoChequeMoradia
												from GER_OBSERVACAO_PADRAO ";
                // The filter is added only when both Empresa and Revenda are present and positive.
                // If either is null or 0, the query lists rows from every EMPRESA and REVENDA.
                if (pFiltro.Empresa != null && pFiltro.Revenda != null && pFiltro.Empresa > 0 && pFiltro.Revenda > 0)
                {
                    // The values are placed directly into the SQL text here instead of being bound
                    // as parameters.
                    SelRegistro.fCommandText += $" where EMPRESA = {pFiltro.Empresa} and REVENDA = {pFiltro.Revenda} ";
                }
                SelRegistro.fCampoDescricao = "DescricaoAbreviadaChequeMoradia";
            }
            // Index 0 matches position 0 of Colunas, which is CodigoChequeMoradia, the key field
            // set above.
            SelRegistro.fIndice = 0; //Colocando o fIndice no campoChave.
            SelRegistro.fMultiplaEscolha = MutiplaEscolha;
            // pFiltro is cast to BuscaSelRegistro to read Selecionados. The cast throws
            // InvalidCastException if the object is not of that type.
            SelRegistro.fSelecionados = ((BuscaSelRegistro)pFiltro).Selecionados;
            SelRegistro.execute();
            return SelRegistro;
        }
        /// <summary>
        /// Returns the CONSUMIDOR_FINAL and INDICADOR_PRESENCA pair for the full key in one query.
        /// The setter below writes the same two columns.
        /// </summary>
        public RetornaIndicadorEConsumidorModel RetornaIndicadorEConsumidorPelaOrigem(int empresa, int revenda, long contato, char origem)
        {
            return DbContext.Obter<RetornaIndicadorEConsumidorModel>(@" select CONSUMIDOR_FINAL ConsumidorFinal, INDICADOR_PRESENCA IndicadorPresenca from FAT_DADO_ADICIONAL
                      where EMPRESA = :empresa
                        and REVENDA = :revenda
                        and CONTATO = :contato
                        and ORIGEM = :origem ", new { empresa, revenda, contato, origem });
        }
        /// <summary>
        /// Updates the two columns for an existing row only. If no row matches, nothing changes and
        /// no error is raised, since Execute's row count is ignored. SetaConsumidorFinal below also
        /// inserts a row when none exists.
        /// </summary>
        public void AtualizaIndicadorEConsumidor(int empresa, int revenda, long contato, char origem, int indicadorPresenca, char consumidorFinal)
        {
            DbContext.Execute(@" update FAT_DADO_ADICIONAL set 
                           CONSUMIDOR_FINAL = :consumidorFinal,
                           INDICADOR_PRESENCA = :indicadorPresenca
                           where EMPRESA = :empresa
                             and REVENDA = :revenda
                             and CONTATO = :contato
                             and ORIGEM = :origem ", new
            {
                empresa,
                revenda,
                contato,
                origem,
                indicadorPresenca,
                consumidorFinal,
            });
        }
        /// <summary>
        /// Moves a record to novoContato, keeping EMPRESA, REVENDA and ORIGEM. The affected-row
        /// count is not returned, so a key with no row passes silently.
        /// </summary>
        public void AtualizarContato(int empresa, int revenda, long contato, char origem, long novoContato, DbTransaction dbTransaction = null)
        {
            var commandText = @"Update FAT_DADO_ADICIONAL 
                               set CONTATO = :novoContato
                             where EMPRESA = :empresa
                               and REVENDA = :revenda
                               and CONTATO = :contato
                               and ORIGEM  = :origem";
            DbContext.Execute(commandText, new { empresa, revenda, contato, origem, novoContato }, dbTransaction);
        }
        /// <summary>
        /// Upserts CONSUMIDOR_FINAL: it counts the rows for the key, then inserts a minimal row if
        /// there are none or updates the existing ones.
        /// </summary>
        public void SetaConsumidorFinal(int empresa, int revenda, long contato, char tipoServicoOs, bool consumidorFinal, IDbTransaction transaction = null)
        {
            string ConsumidorFinal;
            // The bool is stored as the text flag "S" or "N", not as a boolean column value.
            if (consumidorFinal)
                ConsumidorFinal = "S";
            else
                ConsumidorFinal = "N";
            // The IN list holds a single bound value, so it acts the same as ORIGEM =
            // :tipoServicoOs.
            var commandText = @"  select count(0)
							from FAT_DADO_ADICIONAL
					       where EMPRESA = :empresa
							 and REVENDA = :revenda
							 and CONTATO = :contato
							 and ORIGEM in (:tipoServicoOs)";
            // The count runs on the caller's transaction, so it also sees rows that transaction
            // inserted but has not committed. The count is outside the try block below, so its
            // errors are not wrapped in BeltaroException.
            if (DbContext.ObterScalar<int>(commandText, new { empresa, revenda, contato, tipoServicoOs }, transaction) <= 0)
            {
                // A new row gets only the four key columns and CONSUMIDOR_FINAL. Every other
                // column is left to the table's defaults or null.
                commandText = @"insert into FAT_DADO_ADICIONAL (EMPRESA, REVENDA, CONTATO, ORIGEM, CONSUMIDOR_FINAL)
						 values (:empresa, :revenda, :contato, :tipoServicoOs, :sLcConsumidorFinal) ";
            }
            else
            {
                commandText = @"update FAT_DADO_ADICIONAL set CONSUMIDOR_FINAL = :sLcConsumidorFinal 
                                  where EMPRESA = :empresa
                                    and REVENDA = :revenda
                                    and CONTATO = :contato
                                    and ORIGEM  = :tipoServicoOs";
            }
            try
            {
                // The parameter object includes sLcConsumidorFinal for both branches. The insert
                // and the update both reference it, while empresa through tipoServicoOs fill the
                // key.
                DbContext.Execute(commandText, new { empresa, revenda, contato, tipoServicoOs, sLcConsumidorFinal = ConsumidorFinal }, transaction: transaction);
            }
            catch (Exception e)
            {
                // Wraps the failure with the original exception, a fresh stack trace, code 412 and
                // the SQL that failed, which tells a reader whether the insert or the update
                // branch was running.
                throw new BeltaroException(e, "Erro ao atualizar consumidor final", e.Message, new System.Diagnostics.StackTrace(true), 412, commandText);
            }
        }
    }
}
