/*
 * Reads the data behind a vehicle proposal's negotiation screen. It loads a contact's proposal
 * with its negotiations and their summed payments, lookup lists of categories and colours, option
 * prices and contents per model, the evaluations linked to a proposal, the bonuses that apply, and
 * full negotiation rows. Each method builds SQL with named colon parameters and passes it to
 * DbContext. Obter is used for a single row, ObterLista for lists and ExecuteScalar for single
 * values. ObterPropostaNegociacao chains two queries, feeding the proposal number from the first
 * into the second. GetBonus runs two date lookups and a permission check before it builds its main
 * query.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.VeiculoCompartilhado.Modulo
{
    public partial class PropostaGeralModulo : BaseModulo
    {
        /// <summary>
        /// Returns the proposal found for the given company, resale and contact, plus its
        /// negotiations. When no proposal is found, Proposta is null and Negociacao is an empty
        /// list, so callers never receive a null list.
        /// </summary>
        public ReturnPropostaNegociacao ObterPropostaNegociacao(ObterPropostaNegociacaoModel dados)
        {
            // The proposal is matched by company, resale and contact alone, with no ORDER BY. The
            // CASE turns the situation code into a label, and any code not listed leaves Situacao
            // null while CodigoSituacao keeps the raw value. The subquery reads the managerial
            // approval date from the negotiation marked as final. The model comes from the linked
            // vehicle when there is one, and otherwise from the proposal-vehicle row through
            // COALESCE, so a proposal with no vehicle assigned can still show a model.
            var sql = @"select
						PROP.NEGOCIACAO_FINAL NegociacaoFinal,
						PROP.VEICULO Veiculo,
						PROP.DTA_EMISSAO DtaEmissao,
						PROP.SITUACAO CodigoSituacao,
						case
							PROP.SITUACAO when '0' then 'Aberta'
							when '1' then 'Pendente'
							when '2' then 'Aprovada (Gerencial)'
							when '5' then 'Aprovada (Financeiro)'
							when '7' then 'Nota Emitida'
							when '8' then 'Cancelada'
							when '9' then 'Encerrada'
							when 'I' then 'Interna'
						end Situacao,
						(
						select
							NEG.DTA_APR_GERENCIAL
						from
							VEI_NEGOCIACAO NEG
						where
							NEG.EMPRESA = PROP.EMPRESA
							and NEG.REVENDA = PROP.REVENDA
							and NEG.PROPOSTA = PROP.PROPOSTA
							and NEG.NEGOCIACAO = PROP.NEGOCIACAO_FINAL) DtaAprovacaoGerente,
						PROP.DTA_APROVACAO_FINANCEIRO DtaAprovacaoFinanceira,
						PROP.PROPOSTA Proposta,
						PROP.REVENDA Revenda,
						MOD.MODELO Modelo,
						VEI.CHASSI Chassi,
						MOD.DES_MODELO DesModelo,
						PROP.PEDIDO Pedido,
						VPV.COR CodCor
					from
						VEI_PROPOSTA PROP
					left join VEI_VEICULO VEI on
						(PROP.EMPRESA = VEI.EMPRESA
							and PROP.VEICULO = VEI.VEICULO)
                    left join VEI_PROPOSTA_VEICULO VPV on
						(PROP.EMPRESA = VPV.EMPRESA
						and PROP.REVENDA = VPV.REVENDA
							and PROP.PROPOSTA = VPV.PROPOSTA)
					left join VEI_MODELO MOD on
	                 	(COALESCE(VEI.EMPRESA, VPV.EMPRESA)  = MOD.EMPRESA
							and COALESCE(VEI.MODELO, VPV.MODELO) = MOD.MODELO)
					where
						PROP.EMPRESA = :Empresa
						and PROP.REVENDA = :Revenda
						and PROP.CONTATO = :Contato";

            // The anonymous object's property names bind to the :Empresa, :Revenda and :Contato
            // placeholders.
            var resultado = this.DbContext.Obter<ObterPropostaModel>(sql, new {
                dados.Empresa,
                dados.Revenda,
                dados.Contato
            });
            // Starts as an empty list so the returned object always carries a list, even when the
            // second query is skipped.
            var listNegociacao = new List<ObterNegociacao>();
            // The negotiation query needs resultado.Proposta, so it runs only when the first query
            // returned a proposal.
            if (resultado != null)
            {
                // Valor is the sum of the payments for each negotiation. SQL SUM over no rows
                // yields null, so a negotiation without payments comes back with a null Valor.
                // Rows are ordered by negotiation number.
                sql = $@"select
					NEG.NEGOCIACAO Negociacao,
					NEG.DTA_NEGOCIACAO DtaNegociacao,
					(
					select
						SUM(PGTO.VAL_PAGAMENTO)
					from
						VEI_PAGAMENTO PGTO
					where
						PGTO.EMPRESA = NEG.EMPRESA
						and PGTO.REVENDA = NEG.REVENDA
						and PGTO.PROPOSTA = NEG.PROPOSTA
						and PGTO.NEGOCIACAO = NEG.NEGOCIACAO) Valor
				from
					VEI_NEGOCIACAO NEG
				where
					NEG.EMPRESA = :Empresa
					and NEG.REVENDA = :Revenda
					and NEG.PROPOSTA = :Proposta
				order by
					NEG.NEGOCIACAO";

                // Company and resale come from the request, but the proposal number comes from the
                // row just read, bound to :Proposta by the property name.
                listNegociacao = this.DbContext.ObterLista<ObterNegociacao>(sql, new
                {
                    dados.Empresa,
                    dados.Revenda,
                    resultado.Proposta
                });
            }

            return new ReturnPropostaNegociacao()
            {
                Proposta = resultado,
                Negociacao = listNegociacao
            };
        }

        /// <summary>
        /// Lists a company's vehicle categories ordered by category code. Inactive ones are
        /// included, and InativoConsultas carries the flag for the caller to filter on.
        /// </summary>
        public List<GetCategoriaModel> GetCategoria(int empresa)
        {
            var sql = $@"select EMPRESA Empresa,
                        CATEGORIA_VEICULO CategoriaVeiculo,
                        DES_CATEGORIA_VEICULO DesCategoriaVeiculo,
                        INATIVO_CONSULTAS InativoConsultas
                        from VEI_CATEGORIA_VEICULO where EMPRESA = :empresa order by CATEGORIA_VEICULO";

            return DbContext.ObterLista<GetCategoriaModel>(sql, new { empresa });
        }

        /// <summary>
        /// Lists a company's colours ordered by description, including rows marked as hidden, whose
        /// flag comes back in OcultarRegistro.
        /// </summary>
        public List<GetCorModel> GetCor(int empresa)
        {
            var sql = $@"select EMPRESA Empresa,
                        COR Cor,
                        DES_COR DesCor,
                        OCULTAR_REGISTRO OcultarRegistro,
                        CODIGO_ESTOQUEVEIC_MMC CodigoEstoqueveicMmc,
                        COR_DENATRAN CorDetran,
                        ID_ICARROS IdIcarros,
                        TIPO_PINTURA TipoPintura,
                        COR_CLARA CorClara
                        from VEI_COR where EMPRESA = :empresa order by DES_COR";

            return DbContext.ObterLista<GetCorModel>(sql, new { empresa });
        }

        /// <summary>
        /// Returns one price and description entry per option code in request.Codigo, in input
        /// order. Several codes may be separated by ';'. A null Codigo throws at Contains.
        /// </summary>
        public List<ReturnCodigoDescricaoModel> RetornaCodigoDescricao(RequestCodigoDescricao request)
        {
            var retorno = new List<ReturnCodigoDescricaoModel>();
            var arrOpcionaisPub = new List<string>();
            // A string such as "A;B" becomes ["A","B"], while "A;" becomes ["A",""], and the empty
            // element is still queried like any other code.
            if (request.Codigo.Contains(';'))
            {
                foreach (var opcional in request.Codigo.Substring(0).Split(';'))
                {
                    arrOpcionaisPub.Add(opcional);
                }
            }
            else
            {
                arrOpcionaisPub.Add(request.Codigo);
            }

            // Both branches add at least one entry, so the loop below runs at least once.
            if (arrOpcionaisPub.Count > 0)
            {
                // Each code costs one database round trip, so the number of queries grows with the
                // number of codes.
                foreach (var opcionalPub in arrOpcionaisPub)
                {
                    // busca o preço do opcional caso tem essas informações
                    var queryConsultaPreco = $@"select m.OPCIONAL_PUB as OpcionalPub, 
						       o.DES_OPCIONAL as DesOpcional,
							   m.EMPRESA as Empresa, 
							   m.MODELO as Modelo, 
							   m.OPCIONAL as Opcional, 
						       coalesce(e.VAL_OPCIONAL, m.VAL_OPCIONAL) ValOpcional
						  from vei_opcional_modelo m 
						       inner join vei_opcional o 
				                  on (o.opcional = m.opcional)
				                left outer join vei_opcional_modelo_edicao e 
				                  on (e.empresa  = m.empresa and 
					        e.modelo = m.modelo and 
					      e.opcional = m.opcional and 
					    e.ano_modelo = :anoMod and 
					        e.edicao = :edicao)
				     where m.EMPRESA = :empresa
				        and m.MODELO = :modelo
				  and m.OPCIONAL_PUB = :opcional
				order by m.OPCIONAL_PUB, o.DES_OPCIONAL";
                    // The price prefers the edition-specific value for the model year and edition,
                    // then falls back to the model's default value. The year is sent as the string
                    // "0" followed by AnoMod, so an AnoMod of 2024 is sent as "02024" to match
                    // ano_modelo.
                    var objQueryConsultaPreco = DbContext.Obter<ReturnCodigoDescricaoModel>(queryConsultaPreco,
                        new
                        {
                            request.Edicao,
                            empresa = request.EmpresaContato,
                            modelo = request.CodModelo,
                            opcional = opcionalPub,
                            anoMod = "0" + request.AnoMod,
                        });

                    // The result is added once per code, whatever Obter returns for it, so the
                    // output keeps one entry per input code.
                    retorno.Add(objQueryConsultaPreco);
                }
            }

            return retorno;
        }

        /// <summary>
        /// Lists the options recorded on a chassis's record with their prices. dadosOrigem is bound
        /// directly, so it must expose Empresa, Revenda, Proposta and Chassi.
        /// </summary>
        public List<ReturnCodigoDescricaoModel> GetCodigoDescricao(InputCodigoDescricaoModel dadosOrigem)
        {
            // The COALESCE sets the price priority. The proposal's own option value comes first,
            // then the value on the chassis record, then the edition value for the chassis's model
            // year and edition, and last the model default. The proposal join is an outer join, so
            // options still appear when the proposal has no override or no proposal matches.
            var sql = $@"select m.EMPRESA Empresa, f.modelo Modelo, f.opcional Opcional, m.opcional_pub OpcionalPub, 
                         o.des_opcional DesOpcional, coalesce(p.val_opcional, f.val_opcional, e.val_opcional, m.val_opcional) ValOpcional
                         from ofi_ficha_opcional f 
                         inner join ofi_ficha_seguimento s 
                         on(s.chassi = f.chassi) 
                         inner join vei_opcional_modelo m 
                         on(m.empresa = f.empresa 
                         and m.modelo = f.modelo 
                         and m.opcional = f.opcional) 
                         inner join vei_opcional o 
                         on(o.opcional = m.opcional) 
                         left outer join vei_opcional_modelo_edicao e 
                         on(e.empresa = f.empresa 
                         and e.modelo = f.modelo 
                         and e.opcional = f.opcional 
                         and e.ano_modelo = s.ano_modelo 
                         and e.edicao = s.edicao) 
                         left outer join vei_proposta_opcional p 
                         on(p.empresa = :Empresa
                         and p.revenda = :Revenda
                         and p.proposta = :Proposta
                         and p.opcional = f.opcional) 
                         where f.empresa = s.empresa 
                         and f.chassi = :Chassi";

            return DbContext.ObterLista<ReturnCodigoDescricaoModel>(sql, dadosOrigem);
        }

        /// <summary>
        /// Lists the contents of one option for one model, ordered by content code, with each
        /// description taken from VEI_CONTEUDO.
        /// </summary>
        public List<ReturnConteudoModel> GetConteudo(int Empresa, string  Modelo, int Opcional)
        {
            var sql = @"SELECT 
								VOC.EMPRESA Empresa, 
								VOC.MODELO Modelo,
								VOC.OPCIONAL Opcional,
								VOC.CONTEUDO Conteudo,
								VC.DES_CONTEUDO DesConteudo
                from VEI_OPCIONAL_CONTEUDO VOC
			  inner join VEI_CONTEUDO VC ON (VC.CONTEUDO = VOC.CONTEUDO)
			  where EMPRESA = :Empresa AND
                    MODELO = :Modelo AND 
                    OPCIONAL = :Opcional ORDER BY CONTEUDO";
            return DbContext.ObterLista<ReturnConteudoModel>(sql, new {Empresa, Modelo, Opcional});
        }

        /// <summary>
        /// Lists the vehicle evaluations linked to a proposal. The link table and the evaluation
        /// table are joined on company and evaluation number.
        /// </summary>
        public List<PropostaAvaliacaoModel> GetAvaliacao(int empresa, int revenda, long proposta)
        {
            var sql = @"select a.avaliacao Avaliacao, a.veiculo Veiculo, a.placa Placa, a.dta_avaliacao DataAvaliacao, a.dta_validade DataValidade, a.avaliador Avaliador, a.val_avaliacao ValAvaliacao 
						 from vei_avaliacao_proposta p, vei_avaliacao a 
						 where p.empresa = a.empresa 
						 and p.avaliacao = a.avaliacao 
						 and p.empresa = :empresa
						 and p.revenda = :revenda
						 and p.proposta = :proposta";
            return DbContext.ObterLista<PropostaAvaliacaoModel>(sql,new {empresa, revenda, proposta});
        }

        /// <summary>
        /// Returns the bonuses for a model that fit the vehicle's factory billing date, its
        /// production date and today's date.
        /// </summary>
        public List<ReturnBonusModel> GetBonus(InputBonusModel dados, int usuario)
        {
            // Today's date at midnight is used for the sale-window check. The between is
            // inclusive, so a bonus whose sale window ends today at midnight still matches.
            var agora = DateTime.Now.Date;
            // This is null when the vehicle has no row or no billing date.
            var dtaFatFabrica = DbContext.ExecuteScalar<DateTime?>(@"
                select DTA_FAT_FABRICA DtaFatFabrica
                from VEI_VEICULO 
                where EMPRESA = :Empresa and 
                VEICULO = :Veiculo
            ", new
            {
                dados.Empresa,
                dados.Veiculo
            });

            // The production date is looked up by chassis only, and it is null when none is
            // recorded.
            var dtaProducao = DbContext.ExecuteScalar<DateTime?>(@"select DTA_PRODUCAO DtaProducao
                                                        from ofi_ficha_seguimento
                                                        where chassi = :Chassi",
                new
                {
                    dados.Chassi
                });

            // When this permission check returns true, the per-user filter below is left out and
            // bonuses assigned to any user are listed.
            var usuarioAlterado = new FuncoesGerais().PermissaoFuncao(usuario, 562, null);
            // DISTINCT matters because the join to VEI_BONUS_USUARIO yields one row per assigned
            // user. Without the user filter, a bonus assigned to three users would otherwise
            // appear three times.
            var sql = @"select distinct                  
                         VB.EMPRESA Empresa,               
                         VB.BONUS Bonus,                 
                         VB.NRO_COMUNICADO NroComunicado,        
                         VB.MODELO Modelo,                
                         VB.ANO_MODELO AnoModelo,            
                         VB.ANO_FABRICACAO AnoFabricacao,       
                         VB.DTA_VENDA_INICIO DtaVendaInicio,      
                         VB.DTA_VENDA_FIM DtaVendaFim,         
                         VB.DTA_EMPLACADO_INICIO DtaEmplacadoInicio,  
                         VB.DTA_EMPLACADO_FIM DtaEmplacadoFim,     
                         VB.VAL_BONUS ValBonus             
                         from VEI_BONUS VB              
                         inner join VEI_BONUS_USUARIO VBU on (VBU.EMPRESA = VB.EMPRESA 
                         and VBU.BONUS = VB.BONUS)    
                         where VB.EMPRESA = :Empresa
                         and VB.MODELO  = :Modelo ";

            if (!usuarioAlterado)
            {
                sql += @" and VBU.USUARIO = :usuario ";
            }

            // Each window passes if the date falls inside it or if the window's start is null. A
            // null lookup date makes between unknown in SQL, so with no production date only
            // bonuses without a production start pass. A window with a start but a null end never
            // matches.
            sql += @" and ((( :dtaFatFabrica between VB.DTA_COMPRA_INICIO and VB.DTA_COMPRA_FIM) 
                    or   (VB.DTA_COMPRA_INICIO IS NULL)) 
                    and  (( :DtaProducao between VB.DTA_PRODUCAO_INICIO and VB.DTA_PRODUCAO_FIM)  
                    or   (VB.DTA_PRODUCAO_INICIO IS NULL)) 
                    and  (( :agora between VB.DTA_VENDA_INICIO and VB.DTA_VENDA_FIM)  
                    or   (VB.DTA_VENDA_INICIO IS NULL))) 
                    order by VB.BONUS";

            return DbContext.ObterLista<ReturnBonusModel>(sql, new {
                dados.Empresa,
                dados.Modelo,
                dtaProducao,
                usuario,
                dtaFatFabrica,
                agora
            });
        }

        /// <summary>
        /// Lists the options tied to a bonus. Without a bonus number it returns an empty list and
        /// runs no query.
        /// </summary>
        public List<ReturnBonusOpcionaisModel> GetBonusOpcionais(InputBonusOpcionaisModel dados)
        {
            if (!dados.Bonus.HasValue)
                return new List<ReturnBonusOpcionaisModel>();

            var sql = @"select VBO.EMPRESA Empresa,    
                    VBO.BONUS Bonus,      
                    VBO.MODELO Modelos,     
                    VBO.OPCIONAL Opcional,   
                    VO.DES_OPCIONAL DesOpcional
                    from VEI_BONUS_OPCIONAL  VBO 
                    inner join VEI_OPCIONAL VO on (VO.OPCIONAL = VBO.OPCIONAL) 
                    where VBO.EMPRESA = :Empresa
                    and VBO.BONUS = :Bonus ";

            // dados is bound directly, so its Empresa and Bonus properties supply the
            // placeholders.
            return DbContext.ObterLista<ReturnBonusOpcionaisModel>(sql, dados);
        }

        /// <summary>
        /// Returns full negotiation rows for a proposal, with no ORDER BY. A negociacao of 0 or
        /// less returns every negotiation of the proposal, while a positive value restricts the
        /// result to that one.
        /// </summary>
        public List<VeiNegociacaoModel> GetNegociacao(int empresa, int revenda, long proposta, int negociacao = 0)
        {
            var sql = @"SELECT EMPRESA Empresa,
					REVENDA Revenda,
					PROPOSTA Proposta,
					NEGOCIACAO Negociacao,
					FINANCEIRA Financeira,
					USU_FINANCIAMENTO UsuFinanciamento,
					USU_GERENCIAL UsuGerencial,
					VAL_VEICULO ValVeiculo,
					APR_FINANCIAMENTO AprFinanciamento,
					APR_GERENCIAL AprGerencial,
					APR_FINANCEIRA AprFinanceira,
					STATUS Status,
					DTA_NEGOCIACAO DtaNegociacao,
					VAL_FRETE ValFrete,
					VAL_SEGURO ValSeguro,
					QTD_PARCELAS QtdParcelas,
					VAL_FINANCIADO ValFinanciado,
					VAL_PARCELAS ValParcelas,
					DTA_APR_FINANCIAMENTO DtaAprFinanciamento,
					DTA_APR_GERENCIAL DtaAprGerencial,
					DTA_APR_FINANCEIRA DtaAprFinanceira,
					ACEITE_CLIENTE AceiteCliente,
					VAL_DESCONTO ValDesconto,
					VAL_BONUS ValBonus,
					VAL_ENCARGOS_FINANCEIROS ValEncargosFinanceiros,
					ALIENACAO Alienacao,
					VAL_IPI ValIpi,
					PER_DESCONTO PerDesconto,
					VAL_CORTESIA ValCortesia,
					BASE_SUBST_TRIBUT BaseSubstTribut,
					VALOR_SUBST_TRIBUT ValorSubstTribut,
					CODFISCAL_OPERACAO_VEI CodfiscalOperacaoVei,
					CODIGO_TRIBUTACAO_VEI CodigoTributacaoVei,
					VAL_RETORNO_FINANC ValRetornoFinanc,
					VAL_OUTROS_RET_FIN ValOutrosRetFin,
					VAL_COMISSAO_FIN ValComissaoFin,
					VAL_RET_TAC_FIN ValRetTacFin,
					VAL_PLUS_FIN ValPlusFin,
					VAL_SEGURO_FIN ValSeguroFin,
					TABELA_RETORNO TabelaRetorno,
					TAXA_FINANC TaxaFinanc,
					FATOR_PARCELA FatorParcela,
					VAL_OPERACAO_PROPRIA ValOperacaoPropria,
					VAL_BASE_IPI ValBaseIpi,
					CODIGO Codigo,
					COD_TABELA_FIN CodTabelaFin,
					TAXA_RETORNO TaxaRetorno,
					SOMA_ICMS_RETIDO_NOTA SomaIcmsRetidoNota,
					MOTIVO_ESCOLHA_BANCO MotivoEscolhaBanco,
					TIPO_VENDA_CONJUGADA TipoVendaConjugada,
					MOTIVO_ESCOLHA_OUTRO_BANCO MotivoEscolhaOutroBanco,
					ADMINISTRADORA_CONSORCIO AdministradoraConsorcio,
					QTD_PARCELA_CONSORCIO QtdParcelaConsorcio,
					MOTIVO_ESCOLHA_CONSORCIO MotivoEscolhaConsorcio,
					PLANO_CONSORCIO PlanoConsorcio,
					TAXA_ADM_CONSORCIO TaxaAdmConsorcio,
					TIPO_QUOTA_CONSORCIO TipoQuotaConsorcio,
					EXPECTATICA_CONSORCIO ExpectaticaConsorcio,
					MOTIVO_DESISTENCIA_FINANC MotivoDesistenciaFinanc,
					SEGURADORA_SUGERIDA SeguradoraSugerida,
					MOTIVO_NAOCOMPROU_SHB MotivoNaocomprouShb,
					VAL_BASE_ICMS ValBaseIcms,
					VAL_ICMS ValIcms,
					GERENTE Gerente,
					DTA_ENVIO_ANALISE DtaEnvioAnalise,
					VAL_BASE_PIS_SUBTRIBUTA ValBasePisSubtributa,
					VAL_BASE_COFINS_SUBTRIBUTA ValBaseCofinsSubtributa,
					VAL_PIS_SUBST_TRIBUTARIA ValPisSubstTributaria,
					VAL_COFINS_SUBST_TRIBUTA ValCofinsSubstTributa,
					SOMA_PIS_COFINS_SUBST SomaPisCofinsSubst,
					CLIENTE_AVALISTA ClienteAvalista,
					ICMS_DESONERADO IcmsDesonerado,
					MOTIVO_DESONERACAO MotivoDesoneracao,
					FIB_INTEGRADO FibIntegrado,
					VAL_BASE_PCC ValBasePcc,
					VAL_CSLL ValCsll,
					VAL_DESCONTO_IRRF ValDescontoIrrf,
					SOMA_IPI_BASE_ICMS SomaIpiBaseIcms,
					VAL_BCFCP_ST ValBcfcpSt,
					ALIQ_FCP_ST AliqFcpSt,
					VAL_FCP_ST ValFcpSt,
					ID_BANCOVW IdBancovw,
					COD_SPF_BANCOVW CodSpfBancovw,
					ICMSDESONERADO_DESCONTADONOTA IcmsdesoneradoDescontadonota,
					GRUPO_CONSORCIO_NEGOC GrupoConsorcioNegoc,
					COTA_CONSORCIO_NEGOC CotaConsorcioNegoc,
					ADMINISTRADORA_CONSORCIO_NEGOC AdministradoraConsorcioNegoc 
                    FROM VEI_NEGOCIACAO  
                    WHERE 
                    EMPRESA = :empresa 
                    AND REVENDA = :revenda 
                    AND PROPOSTA = :proposta " + (negociacao > 0 ? "AND NEGOCIACAO = :negociacao" : "");
            // negociacao is always passed, even when the filter text was not appended and the SQL
            // has no :negociacao placeholder.
            return DbContext.ObterLista<VeiNegociacaoModel>(sql, new { empresa, revenda, proposta, negociacao });
        }
    }
}
