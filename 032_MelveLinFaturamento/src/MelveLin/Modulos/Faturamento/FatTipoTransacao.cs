/*
 * Reads, inserts, updates and deletes rows of the FAT_TIPO_TRANSACAO table, and rewrites its links
 * in FAT_TIPO_TRANSACAO_VINCULADA. The static SelRegistroFatTipoTransacao builds a SelRegistro
 * picker setup: a code/description query with a filter chosen by a case number. The instance
 * methods run SQL either through Conexao.GetInstance() or through DbContext. GetSelectString
 * supplies one shared column list whose aliases match FatTipoTransacaoModel, and the insert and
 * update statements list the same columns in the same order. Keys come in two ways: some
 * statements bind them as colon parameters, others splice the caller's string into a quoted
 * literal after doubling its single quotes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Modulos.Faturamento
{
	/// <summary>
	/// Derives from BuscaSelRegistro, which supplies the Selecionados string read by
	/// SelRegistroFatTipoTransacao and UpdateTransacoes, and the DbContext used by several queries.
	/// </summary>
	public class FatTipoTransacao : BuscaSelRegistro
	{
		/// <summary>
		/// Builds the setup for a code/description picker without touching the database. IndiceCase
		/// picks the filter; status picks whether the key is the code alone or code plus
		/// description; pFiltro supplies the values already selected. pFiltro must not be null,
		/// because its Selecionados is read at the end. Any IndiceCase outside 1 to 9 leaves the
		/// filter empty, so the query returns every row with no order and multiple choice stays on.
		/// </summary>
		public static SelRegistro SelRegistroFatTipoTransacao(FatTipoTransacao pFiltro, int IndiceCase, bool status = false)
		{
			// Starts empty so the query text stays valid when no case matches; it is appended
			// straight after the table name.
			String StrWhereMenu = "";
            var vSelRegistro = new SelRegistro();
            // Default for every case that does not set it, including 9 and any unknown index. Only
            // cases 2 and 6 switch it to true.
            vSelRegistro.fChaveTipoString = false;

			switch (IndiceCase)
			{
				case 1:
					// Case 1 has no ORDER BY, so rows come back in whatever order the database
					// yields. Example result: "... from FAT_TIPO_TRANSACAO  where TIPO = 'E'
					// and SUBTIPO_TRANSACAO = 'D' ".
					StrWhereMenu = " where TIPO = 'E'    and SUBTIPO_TRANSACAO = 'D' ";
					break;
				case 2:
                    vSelRegistro.fChaveTipoString = true;
					StrWhereMenu = " where SUBTIPO_TRANSACAO = 'I' ";
					break;
				case 3:
                    vSelRegistro.fChaveTipoString = false;
					StrWhereMenu = " where TIPO = 'E' ";
					break;
				case 4:
                    vSelRegistro.fChaveTipoString = false;
					// Excludes rows flagged inactive while keeping rows whose flag is NULL,
					// because NULL <> 'S' is not true in SQL. A value such as 'X' passes this test
					// but fails the stricter NULL-or-'N' test in GetTipoTransacao.
					StrWhereMenu = " where UTILIZA_OFICINA = 'S'" + @"
                                                    and(INATIVO_CONSULTAS <> 'S' or INATIVO_CONSULTAS is null)
                                                    order by TIPO_TRANSACAO";
					break;
				case 5:
                    vSelRegistro.fChaveTipoString = false;
					// Each fragment carries its own leading space, because it is joined to the
					// table name with no separator.
					StrWhereMenu = @" where TIPO_TRANSACAO IS NOT NULL
                                 and TIPO = 'S' order by TIPO_TRANSACAO";
					break;
				case 6:
                    vSelRegistro.fChaveTipoString = true;
					// Case 6 has no WHERE and only orders, like case 9. The two differ only in the
					// key-type flag (true here) and in multiple choice (left on here, turned off
					// for 9).
					StrWhereMenu = " order by TIPO_TRANSACAO ";
					break;
				case 7:
                    vSelRegistro.fChaveTipoString = false;
					StrWhereMenu = @" where TIPO = 'S'
                                  and SUBTIPO_TRANSACAO = 'T' order by TIPO_TRANSACAO ";
					break;
				case 8:
                    vSelRegistro.fChaveTipoString = false;
					StrWhereMenu = @" where TIPO = 'E'
                                  and SUBTIPO_TRANSACAO = 'T' order by TIPO_TRANSACAO";
					break;
                case 9:
                    StrWhereMenu = " order by TIPO_TRANSACAO ";
                    break;
            }

			// With status false the key is the code column only; with status true it is both
			// column captions joined by a semicolon. The captions must match the entries in
			// Colunas exactly.
			if (!status)
			{
                vSelRegistro.fCampoChave = "Código";
            }
			else
			{
                vSelRegistro.fCampoChave = "Código;Descrição";
			}


            // Field and record separators for the selection string. The record separator ',' is
            // the same character that UpdateTransacoes splits Selecionados on.
            vSelRegistro.fSeparadorCampo = ".";
            vSelRegistro.fSeparadorRegistro = ",";

            // Only two columns are selected, in the same order as the Colunas captions, so caption
            // 0 belongs to TIPO_TRANSACAO and caption 1 to DES_TIPO_TRANSACAO.
            vSelRegistro.fCommandText = @" select TIPO_TRANSACAO,          
                                            DES_TIPO_TRANSACAO       
                                       from FAT_TIPO_TRANSACAO " + StrWhereMenu;

            vSelRegistro.Colunas = new string[] { "Código", "Descrição" };
            vSelRegistro.fIndice = 0;
            // Multiple choice defaults to on. The check below turns it off only for cases 5, 7, 8
            // and 9, so cases 1, 2, 3, 4 and 6 allow several picks.
            vSelRegistro.fMultiplaEscolha = true;
            if (IndiceCase == 7 || IndiceCase == 8 || IndiceCase == 5 || IndiceCase == 9)
            {
                vSelRegistro.fMultiplaEscolha = false;
            }
            // Passes the caller's current selection through unchanged, so the picker opens with
            // those entries already chosen.
            vSelRegistro.fSelecionados = pFiltro.Selecionados;

            return vSelRegistro;
        }

        /// <summary>
        /// Returns every row with a non-null key, ordered by key, with all columns mapped onto
        /// FatTipoTransacaoModel through the aliases in GetSelectString.
        /// </summary>
        public List<FatTipoTransacaoModel> GetFatTipoTransacao()
        {
            // The WHERE is appended directly, which works because GetSelectString ends with the
            // table name followed by a space.
            var sqlSelect = GetSelectString() +
                " where TIPO_TRANSACAO is not null order by TIPO_TRANSACAO";

            var request = Conexao.GetInstance().ObterLista<FatTipoTransacaoModel>(sqlSelect);

            return request;

        }

        /// <summary>
        /// Returns the code and description of rows with SUBTIPO_TRANSACAO 'A' and the TIPO given
        /// in pFiltro. The :Tipo placeholder is filled from the request model, so that model needs
        /// a member named Tipo.
        /// </summary>
        public List<GetFatTipoTransacaoResponseModel> GetFatTipoTransacao(GetFatTipoTransacaoRequestModel pFiltro)
        {
            var sqlSelect = @"SELECT TIPO_TRANSACAO AS TipoTransacao
                                        ,DES_TIPO_TRANSACAO AS DesTipoTransacao
                                    FROM FAT_TIPO_TRANSACAO
                                    WHERE SUBTIPO_TRANSACAO = 'A'
	                                    AND TIPO = :Tipo";
            var response = DbContext.ObterLista<GetFatTipoTransacaoResponseModel>(sqlSelect, pFiltro);
            return response;
        }

        /// <summary>
        /// Shared column list for the full-row queries. Each column is aliased to its property name
        /// so rows map onto FatTipoTransacaoModel. Adding a column here without adding it to the
        /// insert and update lists lets it be read but never written by PostFatTipoTransacao or
        /// PutFatTipoTransacao.
        /// </summary>
        private static string GetSelectString()
        {
            return @"select 
                        TIPO_TRANSACAO as TipoTransacao,
                        DES_TIPO_TRANSACAO as DesTipoTransacao,
                        TIPO as Tipo,                          
                        SUBTIPO_TRANSACAO as SubtipoTransacao,             
                        ATUALIZA_DEMANDA as AtualizaDemanda,               
                        VALORIZACAO as Valorizacao,                    
                        PCT_ACRESC_CUSTO_MED  as PctAcrescCustoMed,          
                        CALCULA_PIS_COFINS as CalculaPisCofins,             
                        PEDIR_DADOS_NFGARANTIA as PedirDadosNfgarantia,        
                        APLICA_PCT_ACRESC_CUSTOMED as AplicaPctAcrescCustomed,    
                        UTILIZA_PECAS as UtilizaPecas,
                        UTILIZA_VEICULOS as UtilizaVeiculos,               
                        UTILIZA_OFICINA as UtilizaOficina,               
                        UTILIZA_DESPESAS as UtilizaDespesas,               
                        UTILIZA_DESCLIVRE as UtilizaDesclivre,             
                        COD_OPERACAO_ANP as CodOperacaoAnp,              
                        IMPRIME_FATURA_NFE as ImprimeFaturaNfe,            
                        GERAR_FICHA_INDIVIDUAL as GerarFichaIndividual,        
                        ARMAZENAGEM as Armazenagem,                 
                        IPI_VENDA as IpiVenda,                     
                        UTILIZA_VEICULOS_NOVOS as UtilizaVeiculosNovos,       
                        UTILIZA_VEICULOS_USADOS as UtilizaVeiculosUsados,       
                        INATIVO_CONSULTAS as InativoConsultas,           
                        COD_VEICULO_OBRIGATORIO as CodVeiculoObrigatorio,       
                        IMPRIME_VENDEDOR as ImprimeVendedor,              
                        ATUALIZA_DEMANDA_TRANSF as AtualizaDemandaTransf,       
                        IMP_DESC_TTRANSA_NATOPER_DANFE as ImpDescTtransaNatoperDanfe,
                        MOV_MERCADORIA as MovMercadoria,                 
                        COD_FIN_NFE as CodFinNfe,                   
                        CALCULA_RETENCAO_PIS_COFINS as CalculaRetencaoPisCofins,    
                        ENTRADA_INDUSTRIALIZACAO as EntradaIndustrializacao,      
                        VENDA_A_ORDEM as VendaAOrdem,                 
                        DEPARTAMENTO_VEICULO as DepartamentoVeiculo,          
                        COMPLPRECO_ATUALIZA_CUSTO_PECA as ComplprecoAtualizaCustoPeca,
                        PERTENCE_TERCEIROS_PODE_SAIR as PertenceTerceirosPodeSair,  
                        SOMAR_IPI_PIS_COFINS_DEV_SAI as SomarIpiPisCofinsDevSai,  
                        PRC_VENDA_EH_BASE_ICMS_DENTRO as PrcVendaEhBaseIcmsDentro, 
                        SOMA_ICMS_NORMAL_CUSTO as SomaIcmsNormalCusto,        
                        ORIGEM_CNAE as OrigemCnae,                   
                        ISENTO_PIS_COFINS_PECAS as IsentoPisCofinsPecas,     
                        MARCAR_ITENS_CONFERE as MarcarItensConfere,          
                        ESPERA_RETORNO as EsperaRetorno,               
                        DESPESA_DE_OS as DespesaDeOs,                
                        DESPESA_DE_VEICULO as DespesaDeVeiculo,            
                        CALC_AUTOMATICO_PIS_COFINS as CalcAutomaticoPisCofins,   
                        MARCA_CALCULAR_LIQUIDO as MarcaCalcularLiquido,       
                        NOTA_ORDEM as NotaOrdem,                    
                        CHAMAR_VENDA_A_ORDEM as ChamarVendaAOrdem,          
                        USA_PCT_ACRESC_DESC_TRAN as UsaPctAcrescDescTran,      
                        AUTO_SOMA_ICMS_TOT_NOTA as AutoSomaIcmsTotNota,       
                        AUTO_SOMA_ICMS_CUSTO_MEDIO as AutoSomaIcmsCustoMedio,    
                        EXCLUIR_ICMS_BASE_PIS_COFINS as ExcluirIcmsBasePisCofins, 
                        PERGUNTA_IMPORTA_ICMS_RETIDO as PerguntaImportaIcmsRetido,  
                        CALCULA_RENTABILIDADE as CalculaRentabilidade,         
                        DEPARTAMENTO_PECAS as DepartamentoPecas,            
                        FAZER_PERGUNTA_I0499 as FazerPerguntaI0499,          
                        FAZER_PERGUNTA_I0599 as FazerPerguntaI0599,         
                        FAZER_PERGUNTA_I0600 as FazerPerguntaI0600,          
                        IMP_ICMSRET_DESCRICAO as ImpIcmsretDescricao,          
                        BLOQUEAR_ENTRADA_SEMICMST as BloquearEntradaSemicmst,     
                        IMPRIME_CPF_VENDEDOR as ImprimeCpfVendedor,          
                        APLICA_ACRESC_CUSTMED_PISCOF as AplicaAcrescCustmedPiscof,  
                        PCT_ACRE_CUSMED_PISCOF as PctAcreCusmedPiscof,        
                        GERA_NF_DL_ICMSST as GeraNfDlIcmsst,
                        EXCLUIR_FCP_BASE_PIS_COFINS as ExcluirFcpBasePisCofins
                      from FAT_TIPO_TRANSACAO ";
        }

        /// <summary>
        /// Inserts one row from model. Before the insert it fills a few defaults on the caller's
        /// own object, so the caller sees those values after the call returns.
        /// </summary>
        public void PostFatTipoTransacao(FatTipoTransacaoModel model)
        {
            string Sql;

            // When the print flag is left unset, it is stored as 'S' rather than NULL.
            if (model.ImprimeFaturaNfe == null)
            {
                model.ImprimeFaturaNfe = 'S';
            }

            // The three question flags default to 'S' only when UtilizaPecas is 'S' and the flag
            // is unset. For example, UtilizaPecas 'N' with FazerPerguntaI0499 null stores NULL,
            // while UtilizaPecas 'S' stores 'S'. A value already set is never overwritten.
            if (model.UtilizaPecas == 'S')
            {
                if (model.FazerPerguntaI0499 == null)
                {
                    model.FazerPerguntaI0499 = 'S';
                }
            }

            if (model.UtilizaPecas == 'S')
            {
                if (model.FazerPerguntaI0599 == null)
                {
                    model.FazerPerguntaI0599 = 'S';
                }
            }

            if (model.UtilizaPecas == 'S')
            {
                if (model.FazerPerguntaI0600 == null)
                {
                    model.FazerPerguntaI0600 = 'S';
                }
            }

            // Column list and values list must stay in the same order and count. Each :Name
            // placeholder is filled from the model property of the same name, so renaming a
            // property breaks the binding.
            Sql = @"insert into FAT_TIPO_TRANSACAO 
                                    ( TIPO_TRANSACAO , 
                                      DES_TIPO_TRANSACAO , 
                                      TIPO , 
                                      SUBTIPO_TRANSACAO , 
                                      ATUALIZA_DEMANDA , 
                                      VALORIZACAO , 
                                      PCT_ACRESC_CUSTO_MED , 
                                      CALCULA_PIS_COFINS , 
                                      PEDIR_DADOS_NFGARANTIA ,
                                      APLICA_PCT_ACRESC_CUSTOMED ,
                                      UTILIZA_PECAS , 
                                      UTILIZA_VEICULOS , 
                                      UTILIZA_OFICINA , 
                                      UTILIZA_DESPESAS , 
                                      UTILIZA_DESCLIVRE , 
                                      COD_OPERACAO_ANP , 
                                      IMPRIME_FATURA_NFE , 
                                      GERAR_FICHA_INDIVIDUAL , 
                                      ARMAZENAGEM , 
                                      IPI_VENDA , 
                                      UTILIZA_VEICULOS_NOVOS , 
                                      UTILIZA_VEICULOS_USADOS , 
                                      INATIVO_CONSULTAS,
                                      COD_VEICULO_OBRIGATORIO , 
                                      IMPRIME_VENDEDOR , 
                                      ATUALIZA_DEMANDA_TRANSF , 
                                      IMP_DESC_TTRANSA_NATOPER_DANFE , 
                                      MOV_MERCADORIA , 
                                      COD_FIN_NFE , 
                                      CALCULA_RETENCAO_PIS_COFINS , 
                                      ENTRADA_INDUSTRIALIZACAO , 
                                      VENDA_A_ORDEM , 
                                      DEPARTAMENTO_VEICULO , 
                                      COMPLPRECO_ATUALIZA_CUSTO_PECA ,
                                      PERTENCE_TERCEIROS_PODE_SAIR , 
                                      SOMAR_IPI_PIS_COFINS_DEV_SAI , 
                                      PRC_VENDA_EH_BASE_ICMS_DENTRO ,
                                      SOMA_ICMS_NORMAL_CUSTO , 
                                      ORIGEM_CNAE , 
                                      ISENTO_PIS_COFINS_PECAS ,
                                      MARCAR_ITENS_CONFERE,
                                      ESPERA_RETORNO,
                                      DESPESA_DE_OS,
                                      DESPESA_DE_VEICULO,
                                      CALC_AUTOMATICO_PIS_COFINS,
                                      MARCA_CALCULAR_LIQUIDO , 
                                      NOTA_ORDEM,
                                      CHAMAR_VENDA_A_ORDEM , 
                                      USA_PCT_ACRESC_DESC_TRAN , 
                                      AUTO_SOMA_ICMS_TOT_NOTA,
                                      AUTO_SOMA_ICMS_CUSTO_MEDIO,
                                      EXCLUIR_ICMS_BASE_PIS_COFINS ,
                                      PERGUNTA_IMPORTA_ICMS_RETIDO,
                                      CALCULA_RENTABILIDADE , 
                                      DEPARTAMENTO_PECAS , 
                                      FAZER_PERGUNTA_I0499 , 
                                      FAZER_PERGUNTA_I0599 , 
                                      FAZER_PERGUNTA_I0600 , 
                                      IMP_ICMSRET_DESCRICAO , 
                                      BLOQUEAR_ENTRADA_SEMICMST , 
                                      IMPRIME_CPF_VENDEDOR , 
                                      APLICA_ACRESC_CUSTMED_PISCOF,
                                      PCT_ACRE_CUSMED_PISCOF,
                                      GERA_NF_DL_ICMSST,
                                      EXCLUIR_FCP_BASE_PIS_COFINS)
                                values
                                      (:TipoTransacao, 
                                       :DesTipoTransacao, 
                                       :Tipo, 
                                       :SubtipoTransacao,
                                       :AtualizaDemanda, 
                                       :Valorizacao, 
                                       :PctAcrescCustoMed, 
                                       :CalculaPisCofins, 
                                       :PedirDadosNfgarantia, 
                                       :AplicaPctAcrescCustomed, 
                                       :UtilizaPecas, 
                                       :UtilizaVeiculos, 
                                       :UtilizaOficina, 
                                       :UtilizaDespesas, 
                                       :UtilizaDesclivre, 
                                       :CodOperacaoAnp, 
                                       :ImprimeFaturaNfe, 
                                       :GerarFichaIndividual, 
                                       :Armazenagem, 
                                       :IpiVenda, 
                                       :UtilizaVeiculosNovos, 
                                       :UtilizaVeiculosUsados, 
                                       :InativoConsultas, 
                                       :CodVeiculoObrigatorio, 
                                       :ImprimeVendedor, 
                                       :AtualizaDemandaTransf, 
                                       :ImpDescTtransaNatoperDanfe, 
                                       :MovMercadoria, 
                                       :CodFinNfe, 
                                       :CalculaRetencaoPisCofins, 
                                       :EntradaIndustrializacao, 
                                       :VendaAOrdem, 
                                       :DepartamentoVeiculo, 
                                       :ComplprecoAtualizaCustoPeca, 
                                       :PertenceTerceirosPodeSair, 
                                       :SomarIpiPisCofinsDevSai, 
                                       :PrcVendaEhBaseIcmsDentro, 
                                       :SomaIcmsNormalCusto, 
                                       :OrigemCnae, 
                                       :IsentoPisCofinsPecas, 
                                       :MarcarItensConfere, 
                                       :EsperaRetorno, 
                                       :DespesaDeOs, 
                                       :DespesaDeVeiculo, 
                                       :CalcAutomaticoPisCofins,
                                       :MarcaCalcularLiquido,
                                       :NotaOrdem,                                
                                       :ChamarVendaAOrdem, 
                                       :UsaPctAcrescDescTran, 
                                       :AutoSomaIcmsTotNota, 
                                       :AutoSomaIcmsCustoMedio, 
                                       :ExcluirIcmsBasePisCofins,
                                       :PerguntaImportaIcmsRetido,
                                       :CalculaRentabilidade,
                                       :DepartamentoPecas,
                                       :FazerPerguntaI0499,
                                       :FazerPerguntaI0599,
                                       :FazerPerguntaI0600,
                                       :ImpIcmsretDescricao,
                                       :BloquearEntradaSemicmst,
                                       :ImprimeCpfVendedor,
                                       :AplicaAcrescCustmedPiscof,
                                       :PctAcreCusmedPiscof,
                                       :GeraNfDlIcmsst,
                                       :ExcluirFcpBasePisCofins)";

            Conexao.GetInstance().Execute(Sql, model);
        }

        /// <summary>
        /// Overwrites every column of the row whose current key equals TipoTransacao, taking the
        /// new values from model. Because the key in the WHERE comes from the separate argument,
        /// while the SET list also writes TIPO_TRANSACAO from model.TipoTransacao, one call can
        /// rename a key. Unlike PostFatTipoTransacao, this method fills no defaults, so null flags
        /// are written as NULL.
        /// </summary>
        public void PutFatTipoTransacao(FatTipoTransacaoModel model, string TipoTransacao)
        {
            string Sql;

            // SET list mirrors the insert columns. Values are bound by name from model, but the
            // WHERE key is spliced in as text.
            Sql = @"update FAT_TIPO_TRANSACAO set
                                    TIPO_TRANSACAO = :TipoTransacao,
                                    DES_TIPO_TRANSACAO = :DesTipoTransacao,
                                    TIPO = :Tipo,                          
                                    SUBTIPO_TRANSACAO = :SubtipoTransacao,             
                                    ATUALIZA_DEMANDA = :AtualizaDemanda,               
                                    VALORIZACAO = :Valorizacao,                    
                                    PCT_ACRESC_CUSTO_MED = :PctAcrescCustoMed,          
                                    CALCULA_PIS_COFINS = :CalculaPisCofins,             
                                    PEDIR_DADOS_NFGARANTIA = :PedirDadosNfgarantia,        
                                    APLICA_PCT_ACRESC_CUSTOMED = :AplicaPctAcrescCustomed,    
                                    UTILIZA_PECAS = :UtilizaPecas,
                                    UTILIZA_VEICULOS = :UtilizaVeiculos,               
                                    UTILIZA_OFICINA = :UtilizaOficina,               
                                    UTILIZA_DESPESAS = :UtilizaDespesas,               
                                    UTILIZA_DESCLIVRE = :UtilizaDesclivre,             
                                    COD_OPERACAO_ANP = :CodOperacaoAnp,              
                                    IMPRIME_FATURA_NFE = :ImprimeFaturaNfe,            
                                    GERAR_FICHA_INDIVIDUAL = :GerarFichaIndividual,        
                                    ARMAZENAGEM = :Armazenagem,                 
                                    IPI_VENDA = :IpiVenda,                     
                                    UTILIZA_VEICULOS_NOVOS = :UtilizaVeiculosNovos,       
                                    UTILIZA_VEICULOS_USADOS = :UtilizaVeiculosUsados,       
                                    INATIVO_CONSULTAS = :InativoConsultas,           
                                    COD_VEICULO_OBRIGATORIO = :CodVeiculoObrigatorio,       
                                    IMPRIME_VENDEDOR = :ImprimeVendedor,              
                                    ATUALIZA_DEMANDA_TRANSF = :AtualizaDemandaTransf,       
                                    IMP_DESC_TTRANSA_NATOPER_DANFE = :ImpDescTtransaNatoperDanfe,
                                    MOV_MERCADORIA = :MovMercadoria,                 
                                    COD_FIN_NFE = :CodFinNfe,                   
                                    CALCULA_RETENCAO_PIS_COFINS = :CalculaRetencaoPisCofins,    
                                    ENTRADA_INDUSTRIALIZACAO = :EntradaIndustrializacao,      
                                    VENDA_A_ORDEM = :VendaAOrdem,                 
                                    DEPARTAMENTO_VEICULO = :DepartamentoVeiculo,          
                                    COMPLPRECO_ATUALIZA_CUSTO_PECA = :ComplprecoAtualizaCustoPeca,
                                    PERTENCE_TERCEIROS_PODE_SAIR = :PertenceTerceirosPodeSair,  
                                    SOMAR_IPI_PIS_COFINS_DEV_SAI = :SomarIpiPisCofinsDevSai,  
                                    PRC_VENDA_EH_BASE_ICMS_DENTRO = :PrcVendaEhBaseIcmsDentro, 
                                    SOMA_ICMS_NORMAL_CUSTO = :SomaIcmsNormalCusto,        
                                    ORIGEM_CNAE = :OrigemCnae,                   
                                    ISENTO_PIS_COFINS_PECAS = :IsentoPisCofinsPecas,     
                                    MARCAR_ITENS_CONFERE = :MarcarItensConfere,          
                                    ESPERA_RETORNO = :EsperaRetorno,               
                                    DESPESA_DE_OS = :DespesaDeOs,                
                                    DESPESA_DE_VEICULO = :DespesaDeVeiculo,            
                                    CALC_AUTOMATICO_PIS_COFINS = :CalcAutomaticoPisCofins,   
                                    MARCA_CALCULAR_LIQUIDO = :MarcaCalcularLiquido,       
                                    NOTA_ORDEM = :NotaOrdem,                    
                                    CHAMAR_VENDA_A_ORDEM = :ChamarVendaAOrdem,          
                                    USA_PCT_ACRESC_DESC_TRAN = :UsaPctAcrescDescTran,      
                                    AUTO_SOMA_ICMS_TOT_NOTA = :AutoSomaIcmsTotNota,       
                                    AUTO_SOMA_ICMS_CUSTO_MEDIO = :AutoSomaIcmsCustoMedio,    
                                    EXCLUIR_ICMS_BASE_PIS_COFINS = :ExcluirIcmsBasePisCofins, 
                                    PERGUNTA_IMPORTA_ICMS_RETIDO = :PerguntaImportaIcmsRetido,  
                                    CALCULA_RENTABILIDADE = :CalculaRentabilidade,         
                                    DEPARTAMENTO_PECAS = :DepartamentoPecas,            
                                    FAZER_PERGUNTA_I0499 = :FazerPerguntaI0499,          
                                    FAZER_PERGUNTA_I0599 = :FazerPerguntaI0599,         
                                    FAZER_PERGUNTA_I0600 = :FazerPerguntaI0600,          
                                    IMP_ICMSRET_DESCRICAO = :ImpIcmsretDescricao,          
                                    BLOQUEAR_ENTRADA_SEMICMST = :BloquearEntradaSemicmst,     
                                    IMPRIME_CPF_VENDEDOR = :ImprimeCpfVendedor,          
                                    APLICA_ACRESC_CUSTMED_PISCOF = :AplicaAcrescCustmedPiscof,  
                                    PCT_ACRE_CUSMED_PISCOF = :PctAcreCusmedPiscof,        
                                    GERA_NF_DL_ICMSST = :GeraNfDlIcmsst,
                                    EXCLUIR_FCP_BASE_PIS_COFINS = :ExcluirFcpBasePisCofins
                               where
                                   TIPO_TRANSACAO = '" + TipoTransacao?.Replace("'", "''") + "'";

            Conexao.GetInstance().Execute(Sql, model);
        }

        /// <summary>
        /// Removes the row whose key matches. Rows in FAT_TIPO_TRANSACAO_VINCULADA that point to it
        /// are not touched here.
        /// </summary>
        public void DeleteFatTipoTransacao(string TipoTransacao)
        {
            string Sql;

            // Doubling single quotes keeps a value such as O'X inside the literal as 'O''X'. A
            // null key makes the ?. yield null, and the concatenation then produces an empty
            // literal ''.
            Sql = @"delete from FAT_TIPO_TRANSACAO 
                                where
                                        TIPO_TRANSACAO = '" + TipoTransacao?.Replace("'", "''") + "'";


            Conexao.GetInstance().ManipulasiData(Sql);

        }

        /// <summary>
        /// Função para verificar se já existe no BD.
        /// </summary>
        public bool VerificaBanco(string TipoTransacao)
        {
            var sql = GetSelectString() + " where TIPO_TRANSACAO = '" + TipoTransacao?.Replace("'", "''") + "'";

            var consultaBanco = Conexao.GetInstance().Obter<FatTipoTransacaoModel>(sql);
            return consultaBanco != null;

        }

        /// <summary>
        /// Lists the links stored for TipoTransacao, joining each linked key back to the main table
        /// to get its description. A linked key with no matching row in FAT_TIPO_TRANSACAO is left
        /// out by the inner join.
        /// </summary>
        public List<TipoTransacaoVinculadas> GetTipoTransacaoVinculadas(string TipoTransacao)
        {
            var sql = @"select V.TIPO_TRANSACAO as TipoTransacao,
                                       V.TIPO_TRANSACAO_VINCULADA as TipoTransacaoVinculada, 
                                       T.DES_TIPO_TRANSACAO as DesTipoTransacao
                                from FAT_TIPO_TRANSACAO_VINCULADA V,
                                    FAT_TIPO_TRANSACAO T
                                where V.TIPO_TRANSACAO_VINCULADA = T.TIPO_TRANSACAO
                                    and V.TIPO_TRANSACAO = '" + TipoTransacao?.Replace("'", "''") + @"'";

            var response = Conexao.GetInstance().ObterLista<TipoTransacaoVinculadas>(sql);
            return response;
        }

        /// <summary>
        /// Replaces all links of TipoTransacao with the comma-separated keys in
        /// pFiltro.Selecionados. It deletes first and then inserts, so the order matters: the
        /// existing links are gone before any new one is written.
        /// </summary>
        public void UpdateTransacoes(FatTipoTransacao pFiltro, string TipoTransacao)
        {

            string Sql;
            // Deletes every existing link for this key first, so links that are no longer selected
            // disappear and those still selected are written again below.
            Sql = "Delete from FAT_TIPO_TRANSACAO_VINCULADA where TIPO_TRANSACAO = '" + TipoTransacao?.Replace("'", "''") + "'";
            Conexao.GetInstance().ManipulasiData(Sql);

            // Split(',') matches the fSeparadorRegistro set in SelRegistroFatTipoTransacao. "A,B"
            // gives two inserts. An empty string gives one empty element, so one row with an empty
            // linked key is inserted. Repeated keys are inserted once each. A null Selecionados
            // throws here, after the delete has already run.
            var vSepara = pFiltro.Selecionados.Split(',');
            for (var i = 0; i < vSepara.Length; i++)
            {

                // One insert per element, each value quote-doubled and spliced into the text.
                // Elements are not trimmed, so "A, B" stores " B" with its leading space.
                Sql = "Insert into FAT_TIPO_TRANSACAO_VINCULADA(TIPO_TRANSACAO,TIPO_TRANSACAO_VINCULADA)" +
                    $" values ('{TipoTransacao?.Replace("'", "''")}','{vSepara[i].Replace("'", "''")}')";

                Conexao.GetInstance().ManipulasiData(Sql);

            }

        }

        /// <summary>
        /// Returns a few flags and the description for one row, matched on both TIPO and key, with
        /// both bound by name from pFiltro. A key that exists under a different TIPO does not
        /// match.
        /// </summary>
        public BuscaTipoTransacaoResponse BuscaTipoTransacao(BuscaTipoTransacaoRequestModel pFiltro)
        {
            var sqlSelect = @"SELECT BLOQUEAR_ENTRADA_SEMICMST BloquearEntradaSemicmst
	                            ,CALCULA_PIS_COFINS CalculaPisCofins
	                            ,DES_TIPO_TRANSACAO DesTipoTransacao
	                            ,TIPO_TRANSACAO TipoTransacao
	                            ,TIPO Tipo
	                            ,SUBTIPO_TRANSACAO SubtipoTransacao
                                ,UTILIZA_DESPESAS UtilizaDespesas
                                ,VENDA_A_ORDEM VendaAOrdem
                            FROM FAT_TIPO_TRANSACAO
                            WHERE TIPO = :Tipo
                            AND TIPO_TRANSACAO = :TipoTransacao";
            var response = DbContext.Obter<BuscaTipoTransacaoResponse>(sqlSelect, pFiltro);
            return response;
        }

        /// <summary>
        /// Filters only on TIPO = 'E' with no key, so several rows can match, yet Obter returns
        /// just one object built from the result.
        /// </summary>
        public BuscaTipoTransacaoEntradaResponse BuscaTipoTransacaoEntrada()
        {
            var sqlSelect = @"SELECT BLOQUEAR_ENTRADA_SEMICMST BloquearEntradaSemicmst
	                            ,CALCULA_PIS_COFINS CalculaPisCofins
	                            ,DES_TIPO_TRANSACAO DesTipoTransacao
	                            ,TIPO_TRANSACAO TipoTransacao
	                            ,TIPO Tipo
	                            ,SUBTIPO_TRANSACAO SubtipoTransacao
                                ,UTILIZA_DESPESAS UtilizaDespesas
                                ,VENDA_A_ORDEM VendaAOrdem
                            FROM FAT_TIPO_TRANSACAO
                            WHERE TIPO = 'E'";
            var response = DbContext.Obter<BuscaTipoTransacaoEntradaResponse>(sqlSelect);
            return response;
        }

        /// <summary>
        /// Looks up the TIPO and subtype of one key. The anonymous object supplies the
        /// :tipoTransacao placeholder through a property of the same name.
        /// </summary>
        public TipoSubTipoTransacaoModel ObterTipoESubTipoTransacao(string tipoTransacao)
        {
            var sqlSelect = @"SELECT TIPO_TRANSACAO TipoTransacao
	                            ,DES_TIPO_TRANSACAO DesTipoTransacao
	                            ,TIPO Tipo
	                            ,SUBTIPO_TRANSACAO SubtipoTransacao
                            FROM FAT_TIPO_TRANSACAO
                            WHERE TIPO_TRANSACAO = :tipoTransacao";
            var response = DbContext.Obter<TipoSubTipoTransacaoModel>(sqlSelect, new { tipoTransacao });
            return response;
        }

        /// <summary>
        /// Full-row query for rows that allow a free discount and are not inactive, returned as a
        /// single model. Inactive here means anything other than NULL or 'N', which is narrower
        /// than the &lt;&gt; 'S' test in case 4 of SelRegistroFatTipoTransacao.
        /// </summary>
        public FatTipoTransacaoModel GetTipoTransacao()
        {
            var sqlSelect = GetSelectString() +
                    @" WHERE TIPO_TRANSACAO IS NOT NULL
	                                                    AND (UTILIZA_DESCLIVRE = 'S')
	                                                    AND (
		                                                    (INATIVO_CONSULTAS IS NULL)
		                                                    OR (INATIVO_CONSULTAS = 'N'))";

            var result = DbContext.Obter<FatTipoTransacaoModel>(sqlSelect);
            return result;
        }

        /// <summary>
        /// Checks the key first and raises BeltaroException with code 412 when it is null or empty,
        /// so no query runs without a key. A null pFiltro itself throws before that check can run.
        /// </summary>
        public GetSubTipoTransacaoResponseModel GetSubTipoTransacao(GetSubTipoTransacaoRequestModel pFiltro)
        {
            if (string.IsNullOrEmpty(pFiltro.TipoTransacao))
                throw new BeltaroException("Nenhum tipo transação informado!", null, 412, "", null);

            // Only TIPO and SUBTIPO_TRANSACAO are selected. The response model is filled through
            // the Tipo and SubtipoTransacao aliases.
            var sqlSelect = @"SELECT TIPO Tipo
	                            ,SUBTIPO_TRANSACAO SubtipoTransacao
                            FROM FAT_TIPO_TRANSACAO
                            WHERE TIPO_TRANSACAO = :TipoTransacao";

            var result = DbContext.Obter<GetSubTipoTransacaoResponseModel>(sqlSelect, pFiltro);
            return result;
        }
    }
}
