/*
 * Data access for the OFI_IND_REF table, whose rows are keyed by company, reseller and transaction
 * type. All SQL runs through the DbContext inherited from BaseModulo, with values bound by named
 * parameters taken from models or anonymous objects. Reads cover a list per company and reseller,
 * one row by key, and two single-column lookups. Writes cover insert, update and delete; they
 * report success as message strings and report failure as BeltaroException. Delete first asks
 * three other modules whether dependent rows exist, and refuses if any do.
 */
using System.Collections.Generic;
using MelveLin.ExceptionManager;
using System;
using System.Data;
using System.Data.Common;
using MelveLin.Utils;
using MelveLin.Infra.Interfaces;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Oficina.Modulo;

namespace MelveLin.Oficina.Modulos
{   
    /// <summary>
    /// Has no fields of its own; every query goes through the DbContext that the chosen constructor
    /// hands to BaseModulo.
    /// </summary>
    public class OfiIndRefModulo : BaseModulo
    {
    	/// <summary>
    	/// Chains to the other constructor with a null context, so BaseModulo decides which
    	/// DbContext is used.
    	/// </summary>
    	public OfiIndRefModulo() : this(null)
		{
		}
		
		/// <summary>
		/// Takes a context from the caller, which lets these calls share that caller's connection.
		/// </summary>
		public OfiIndRefModulo(IMelveLinDbContext dbContext) : base(dbContext)
		{
		}
	
		/// <summary>
		/// Returns every configuration row for one company and reseller, each enriched with the
		/// description of its transaction type.
		/// </summary>
		public List<OfiIndRefModel> ObterListaOfiIndRef(int empresa, int revenda){
			// The inner join to FAT_TIPO_TRANSACAO drops any row whose TIPO_TRANSACAO has no match
			// there, so this list can be shorter than the table contents for the same company and
			// reseller. Column aliases are the property names the rows are mapped onto.
			string commandText = @" select oir.EMPRESA Empresa,
                                   oir.REVENDA Revenda,
                                   oir.TIPO_TRANSACAO TipoTransacao,
                                   oir.TIPO_INDUSTRIALIZACAO TipoIndustrializacao,
                                   oir.CATEGORIA_OS CategoriaOs,
                                   oir.CONDICAO_PAGTO_OS CondicaoPagtoOs,
                                   oir.TIPO_PRODUTO TipoProduto,
                                   oir.TIPO_VEICULO TipoVeiculo,
                                   oir.CONTA_CRE_LCTO_MP ContaCreLctoMp,
                                   oir.CONTA_DEB_LCTO_MP ContaDebLctoMp,
                                   oir.HISTORICO_PADRAO_LCTO_MP HistoricoPadraoLctoMp,
                                   oir.CONTA_CRE_FEC_MP ContaCreFecMp,
                                   oir.CONTA_DEB_FEC_MP ContaDebFecMp,
                                   oir.HISTORICO_PADRAO_FEC_MP HistoricoPadraoFecMp,
                                   oir.CONTA_CRE_LCTO_MO ContaCreLctoMo,
                                   oir.CONTA_DEB_LCTO_MO ContaDebLctoMo,
                                   oir.HISTORICO_PADRAO_LCTO_MO HistoricoPadraoLctoMo,
                                   oir.CONTA_CRE_FEC_MO ContaCreFecMo,
                                   oir.CONTA_DEB_FEC_MO ContaDebFecMo,
                                   oir.HISTORICO_PADRAO_FEC_MO HistoricoPadraoFecMo,
                                   oir.SERVICO_LCTO_MO ServicoLctoMo,
                                   oir.CONTA_CRE_LCTO_TER ContaCreLctoTer,
                                   oir.CONTA_DEB_LCTO_TER ContaDebLctoTer,
                                   oir.HISTORICO_PADRAO_LCTO_TER HistoricoPadraoLctoTer,
                                   oir.CONTA_CRE_FEC_TER ContaCreFecTer,
                                   oir.CONTA_DEB_FEC_TER ContaDebFecTer,
                                   oir.HISTORICO_PADRAO_FEC_TER HistoricoPadraoFecTer,
                                   oir.CONTA_CRE_ENC ContaCreEnc,
                                   oir.CONTA_DEB_ENC ContaDebEnc,
                                   oir.HISTORICO_PADRAO_ENC HistoricoPadraoEnc,
                                   oir.TIPO_TRANSACAO_NF_ENT TipoTransacaoNfEnt,
                                   oir.CONDICAO_NF_ENT CondicaoNfEnt,
                                   oir.VIA_TRANSPORTE_NF_ENT ViaTransporteNfEnt,
                                   oir.MODELO_NF_ENT ModeloNfEnt,
                                   oir.SERIE_NF_ENT SerieNfEnt,
                                   oir.CODIGO_TRIBUTACAO_NF_ENT CodigoTributacaoNfEnt,
                                   fft.DES_TIPO_TRANSACAO DesTipoTransacao
                              from OFI_IND_REF oir join FAT_TIPO_TRANSACAO fft on fft.TIPO_TRANSACAO = oir.TIPO_TRANSACAO
                             where oir.EMPRESA = :empresa
                               and oir.REVENDA = :revenda ";
                               
			// The anonymous property names must match the lowercase :empresa and :revenda
			// placeholders in the SQL above.
			var parameters = new { empresa = empresa, revenda = revenda };
			var result = DbContext.ObterLista<OfiIndRefModel>(commandText, parameters);
			return result;
		}
		
		/// <summary>
		/// Reads one row by its full key, which is taken from the Empresa, Revenda and
		/// TipoTransacao properties of the identifier model.
		/// </summary>
		public OfiIndRefModel ObterRegistroOfiIndRef(OfiIndRefBaseModel identificadorRegistro){			
			// Unlike the list query, this one has no join, so DesTipoTransacao is not selected and
			// stays unfilled on the returned model.
			var commandText = @"SELECT EMPRESA Empresa,
					REVENDA Revenda,
					TIPO_TRANSACAO TipoTransacao,
					TIPO_INDUSTRIALIZACAO TipoIndustrializacao,
					CATEGORIA_OS CategoriaOs,
					CONDICAO_PAGTO_OS CondicaoPagtoOs,
					TIPO_PRODUTO TipoProduto,
					TIPO_VEICULO TipoVeiculo,
					CONTA_CRE_LCTO_MP ContaCreLctoMp,
					CONTA_DEB_LCTO_MP ContaDebLctoMp,
					HISTORICO_PADRAO_LCTO_MP HistoricoPadraoLctoMp,
					CONTA_CRE_FEC_MP ContaCreFecMp,
					CONTA_DEB_FEC_MP ContaDebFecMp,
					HISTORICO_PADRAO_FEC_MP HistoricoPadraoFecMp,
					CONTA_CRE_LCTO_MO ContaCreLctoMo,
					CONTA_DEB_LCTO_MO ContaDebLctoMo,
					HISTORICO_PADRAO_LCTO_MO HistoricoPadraoLctoMo,
					CONTA_CRE_FEC_MO ContaCreFecMo,
					CONTA_DEB_FEC_MO ContaDebFecMo,
					HISTORICO_PADRAO_FEC_MO HistoricoPadraoFecMo,
					SERVICO_LCTO_MO ServicoLctoMo,
					CONTA_CRE_LCTO_TER ContaCreLctoTer,
					CONTA_DEB_LCTO_TER ContaDebLctoTer,
					HISTORICO_PADRAO_LCTO_TER HistoricoPadraoLctoTer,
					CONTA_CRE_FEC_TER ContaCreFecTer,
					CONTA_DEB_FEC_TER ContaDebFecTer,
					HISTORICO_PADRAO_FEC_TER HistoricoPadraoFecTer,
					CONTA_CRE_ENC ContaCreEnc,
					CONTA_DEB_ENC ContaDebEnc,
					HISTORICO_PADRAO_ENC HistoricoPadraoEnc,
					TIPO_TRANSACAO_NF_ENT TipoTransacaoNfEnt,
					CONDICAO_NF_ENT CondicaoNfEnt,
					VIA_TRANSPORTE_NF_ENT ViaTransporteNfEnt,
					MODELO_NF_ENT ModeloNfEnt,
					SERIE_NF_ENT SerieNfEnt,
					CODIGO_TRIBUTACAO_NF_ENT CodigoTributacaoNfEnt FROM OFI_IND_REF WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND TIPO_TRANSACAO = :TipoTransacao";			
			// The identifier object is passed as the parameter source, so its property names
			// supply :Empresa, :Revenda and :TipoTransacao.
			var ofiIndRef = DbContext.Obter<OfiIndRefModel>(commandText, identificadorRegistro);
			return ofiIndRef;
		}
		
		/// <summary>
		/// Inserts one row from the model and returns a status message; duplicate keys and other
		/// database errors come back as BeltaroException.
		/// </summary>
		public string CriaRegistroOfiIndRef(OfiIndRefModel registro){			
			// Each :Name placeholder is bound from the property of the same name on the model, so
			// renaming a model property breaks this statement.
			var commandText = @" insert into OFI_IND_REF ( EMPRESA,
                                                      REVENDA,
                                                      TIPO_TRANSACAO,
                                                      TIPO_INDUSTRIALIZACAO,
                                                      CATEGORIA_OS,
                                                      CONDICAO_PAGTO_OS,
                                                      TIPO_PRODUTO,
                                                      TIPO_VEICULO,
                                                      CONTA_CRE_LCTO_MP,
                                                      CONTA_DEB_LCTO_MP,
                                                      HISTORICO_PADRAO_LCTO_MP,
                                                      CONTA_CRE_FEC_MP,
                                                      CONTA_DEB_FEC_MP,
                                                      HISTORICO_PADRAO_FEC_MP,
                                                      CONTA_CRE_LCTO_MO,
                                                      CONTA_DEB_LCTO_MO,
                                                      HISTORICO_PADRAO_LCTO_MO,
                                                      CONTA_CRE_FEC_MO,
                                                      CONTA_DEB_FEC_MO,
                                                      HISTORICO_PADRAO_FEC_MO,
                                                      SERVICO_LCTO_MO,
                                                      CONTA_CRE_LCTO_TER,
                                                      CONTA_DEB_LCTO_TER,
                                                      HISTORICO_PADRAO_LCTO_TER,
                                                      CONTA_CRE_FEC_TER,
                                                      CONTA_DEB_FEC_TER,
                                                      HISTORICO_PADRAO_FEC_TER,
                                                      CONTA_CRE_ENC,
                                                      CONTA_DEB_ENC,
                                                      HISTORICO_PADRAO_ENC,
                                                      TIPO_TRANSACAO_NF_ENT,
                                                      CONDICAO_NF_ENT,
                                                      VIA_TRANSPORTE_NF_ENT,
                                                      MODELO_NF_ENT,
                                                      SERIE_NF_ENT,
                                                      CODIGO_TRIBUTACAO_NF_ENT)
                                             values (:Empresa,
                                                     :Revenda,
                                                     :TipoTransacao,
                                                     :TipoIndustrializacao,
                                                     :CategoriaOs,
                                                     :CondicaoPagtoOs,
                                                     :TipoProduto,
                                                     :TipoVeiculo,
                                                     :ContaCreLctoMp,
                                                     :ContaDebLctoMp,
                                                     :HistoricoPadraoLctoMp,
                                                     :ContaCreFecMp,
                                                     :ContaDebFecMp,
                                                     :HistoricoPadraoFecMp,
                                                     :ContaCreLctoMo,
                                                     :ContaDebLctoMo,
                                                     :HistoricoPadraoLctoMo,
                                                     :ContaCreFecMo,
                                                     :ContaDebFecMo,
                                                     :HistoricoPadraoFecMo,
                                                     :ServicoLctoMo,
                                                     :ContaCreLctoTer,
                                                     :ContaDebLctoTer,
                                                     :HistoricoPadraoLctoTer,
                                                     :ContaCreFecTer,
                                                     :ContaDebFecTer,
                                                     :HistoricoPadraoFecTer,
                                                     :ContaCreEnc,
                                                     :ContaDebEnc,
                                                     :HistoricoPadraoEnc,
                                                     :TipoTransacaoNfEnt,
                                                     :CondicaoNfEnt,
                                                     :ViaTransporteNfEnt,
                                                     :ModeloNfEnt,
                                                     :SerieNfEnt,
                                                     :CodigoTributacaoNfEnt) ";
                                                     
			// Only the Execute call can throw inside this block, so the catch below deals only
			// with database errors.
			try
	        {
				var linhasAfetadas = DbContext.Execute(commandText, registro);
	            if (linhasAfetadas > 0)
	            {
					return "Registro gravado com sucesso";
	            }
	            // Reached when Execute reports zero affected rows; this case returns a message and
	            // does not throw.
	            return "Nenhum registro foi gravado";
	        }
	        catch (Exception e)
	        {
				// Detects a key violation by text only: the message is upper-cased and searched
				// for either phrase. For example, a driver message containing "primary key"
				// becomes the short "Registro já inserido!" error without details.
				if (e.Message.ToUpper().Contains("PRIMARY KEY") || e.Message.ToUpper().Contains("DUPLICATE KEY")) {
					throw new BeltaroException("Registro já inserido!", "");
				}
	            // Any other failure is wrapped, and the full exception text, including its stack
	            // trace, is appended to the user-facing message.
	            throw new BeltaroException("Erro ao atualizar registro na tabela 'OFI_IND_REF'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), "");
	        }
		}

		/// <summary>
		/// Updates the row found by the old key, registro supplying the new values, so the key
		/// columns themselves can be changed.
		/// </summary>
		public string AlteraRegistroOfiIndRef(OfiIndRefModel registro, OfiIndRefBaseModel identificadorRegistro){			
			// Every column is rewritten, key columns included. The WHERE clause binds
			// :OriginalEmpresa, :OriginalRevenda and :OriginalTipoTransacao, while SET binds the
			// plain names. The parameter object must expose both sets.
			var commandText = @" update OFI_IND_REF 
                            set EMPRESA = :Empresa,
                                REVENDA = :Revenda,
                                TIPO_TRANSACAO = :TipoTransacao,
                                TIPO_INDUSTRIALIZACAO = :TipoIndustrializacao,
                                CATEGORIA_OS = :CategoriaOs,
                                CONDICAO_PAGTO_OS = :CondicaoPagtoOs,
                                TIPO_PRODUTO = :TipoProduto,
                                TIPO_VEICULO = :TipoVeiculo,
                                CONTA_CRE_LCTO_MP = :ContaCreLctoMp,
                                CONTA_DEB_LCTO_MP = :ContaDebLctoMp,
                                HISTORICO_PADRAO_LCTO_MP = :HistoricoPadraoLctoMp,
                                CONTA_CRE_FEC_MP = :ContaCreFecMp,
                                CONTA_DEB_FEC_MP = :ContaDebFecMp,
                                HISTORICO_PADRAO_FEC_MP = :HistoricoPadraoFecMp,
                                CONTA_CRE_LCTO_MO = :ContaCreLctoMo,
                                CONTA_DEB_LCTO_MO = :ContaDebLctoMo,
                                HISTORICO_PADRAO_LCTO_MO = :HistoricoPadraoLctoMo,
                                CONTA_CRE_FEC_MO = :ContaCreFecMo,
                                CONTA_DEB_FEC_MO = :ContaDebFecMo,
                                HISTORICO_PADRAO_FEC_MO = :HistoricoPadraoFecMo,
                                SERVICO_LCTO_MO = :ServicoLctoMo,
                                CONTA_CRE_LCTO_TER = :ContaCreLctoTer,
                                CONTA_DEB_LCTO_TER = :ContaDebLctoTer,
                                HISTORICO_PADRAO_LCTO_TER = :HistoricoPadraoLctoTer,
                                CONTA_CRE_FEC_TER = :ContaCreFecTer,
                                CONTA_DEB_FEC_TER = :ContaDebFecTer,
                                HISTORICO_PADRAO_FEC_TER = :HistoricoPadraoFecTer,
                                CONTA_CRE_ENC = :ContaCreEnc,
                                CONTA_DEB_ENC = :ContaDebEnc,
                                HISTORICO_PADRAO_ENC = :HistoricoPadraoEnc,
                                TIPO_TRANSACAO_NF_ENT = :TipoTransacaoNfEnt,
                                CONDICAO_NF_ENT = :CondicaoNfEnt,
                                VIA_TRANSPORTE_NF_ENT = :ViaTransporteNfEnt,
                                MODELO_NF_ENT = :ModeloNfEnt,
                                SERIE_NF_ENT = :SerieNfEnt,
                                CODIGO_TRIBUTACAO_NF_ENT = :CodigoTributacaoNfEnt
                          where EMPRESA = :OriginalEmpresa
                            and REVENDA = :OriginalRevenda
                            and TIPO_TRANSACAO = :OriginalTipoTransacao ";                                                     

			try
	        {				
				// The combined update model is the single parameter source, so both the new values
				// and the Original* key values must be readable from it.
				OfiIndRefUpdateModel ofiIndRefUpdateModel = new OfiIndRefUpdateModel(registro, identificadorRegistro);
				// Without a transaction argument, this runs outside any transaction the caller may
				// hold.
				var linhasAfetadas = DbContext.Execute(commandText, ofiIndRefUpdateModel);
	            if (linhasAfetadas > 0)
	            {
					return "Registro atualizado com sucesso!";
	            }
	            // This exception is raised inside the try, so the catch below also catches it. A
	            // zero-row update therefore reaches the caller as the generic error, with this
	            // message embedded in the appended exception text.
	            throw new BeltaroException("Nenhum registro foi atualizado!");
	        }
	        catch (Exception e)
	        {
	            // Covers both database failures and the zero-row case above, in every case adding
	            // e.ToString() to the message.
	            throw new BeltaroException("Erro ao atualizar registro na tabela 'OFI_IND_REF'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), "");
	        }
		}

		/// <summary>
		/// Reads CONDICAO_PAGTO_OS for one key; the optional transaction lets the read see changes
		/// not yet committed by the caller.
		/// </summary>
		public int BuscaCondicaoPagto(int Empresa, int Revenda, string TipoTransacao, DbTransaction Transaction = null) {
			var commandText = @"Select CONDICAO_PAGTO_OS
                             from OFI_IND_REF
                            where EMPRESA = :Empresa
                              and REVENDA = :Revenda
                              and TIPO_TRANSACAO = :TipoTransacao ";
        	var parameters = new { Empresa = Empresa, Revenda = Revenda, TipoTransacao = TipoTransacao };
			// The result is typed as a non-nullable int, unlike BuscaTipoIndustrializacao, so
			// there is no null to signal an empty column.
			var result = DbContext.ObterScalar<int>(commandText, parameters, transaction: Transaction);
			return result;
		}

		/// <summary>
		/// Same key lookup as BuscaCondicaoPagto, but for TIPO_INDUSTRIALIZACAO.
		/// </summary>
		public int? BuscaTipoIndustrializacao(int Empresa, int Revenda, string TipoTransacao, DbTransaction Transaction = null) {
			var commandText = @"Select TIPO_INDUSTRIALIZACAO
                             from OFI_IND_REF
                            where EMPRESA = :Empresa
                              and REVENDA = :Revenda
                              and TIPO_TRANSACAO = :TipoTransacao ";
        	var parameters = new { Empresa = Empresa, Revenda = Revenda, TipoTransacao = TipoTransacao };
			// Requesting int? lets the scalar carry a null for this column back to the caller.
			var result = DbContext.ObterScalar<int?>(commandText, parameters, transaction: Transaction);
			return result;
		}
        
        
		/// <summary>
		/// Deletes one row by key, but only after three dependency checks. Each failed check throws
		/// before any SQL delete is issued.
		/// </summary>
		public string ExcluiRegistroOfiIndRef(int Empresa, int Revenda, string TipoTransacao, IDbTransaction transaction = null) {
			// The checks sit outside the try below, so their BeltaroExceptions reach the caller
			// unwrapped. They run in order: custo-ind, then nf-transf, then industrialização, and
			// the first match stops the method.
			if (this.OfiIndRefPossuiVinculoComOfiIndRefCustoInd(Empresa, Revenda, TipoTransacao, transaction)) {
				throw new BeltaroException("Transação não pode ser excluída porque possui vínculos com a tabela 'OFI_IND_REF_CUSTO_IND'");
			}

			if (this.OfiIndRefPossuiVinculoComOfiIndRefNfTransf(Empresa, Revenda, TipoTransacao, transaction)) {
				throw new BeltaroException("Transação não pode ser excluída porque possui vínculos com a tabela 'OFI_IND_REF_NF_TRANSF'");
			}

			// This check takes no transaction argument and always reads with a null transaction,
			// even when the caller passed one.
			if (this.OfiIndRefPossuiVinculoComOfiIndustrializacao(Empresa, Revenda, TipoTransacao)) {
				throw new BeltaroException("Transação não pode ser excluída porque possui vínculos com a tabela 'OFI_INDUSTRIALIZACAO'");
			}
			
			// The key fully identifies a row, so a successful delete normally affects one row; the
			// count is still reported as returned.
			var commandText = @" delete from OFI_IND_REF
                                  where EMPRESA = :Empresa
                                    and REVENDA = :Revenda
                                    and TIPO_TRANSACAO = :TipoTransacao ";
			try
	        {
				// A full model is built with only the three key properties set. The other
				// properties keep their defaults and are not referenced by the SQL.
				var identificadorRegistro = new OfiIndRefModel { Empresa = Empresa, Revenda = Revenda, TipoTransacao = TipoTransacao };
				// Runs on the caller's transaction when one is given, so the delete is committed
				// or rolled back with it.
				var linhasAfetadas = DbContext.Execute(commandText, identificadorRegistro, transaction: transaction);
	            if (linhasAfetadas > 0)
	            {					
					return linhasAfetadas.ToString() + " registro(s) excluído(s) com sucesso";
	            }
	            return "Nenhum registro foi excluído.";
	        }
	        catch (Exception e)
	        {
	            // Wraps database failures, such as constraint violations, and appends the complete
	            // exception text to the message.
	            throw new BeltaroException("Erro ao excluir registro na tabela 'OFI_IND_REF'." + e.ToString());
	        }
		}
		
		/// <summary>
		/// Builds and runs a selection-list component over all transaction types, ordered by code.
		/// The returned object carries the loaded result.
		/// </summary>
		public SelRegistro SelRegistroTipoTransacao(int Empresa, int Revenda) {
			SelRegistro selRegistro  = new SelRegistro();
			selRegistro.fChaveTipoString = false;
            selRegistro.fSeparadorCampo = ".";
            selRegistro.fSeparadorRegistro = ",";
            // The key and description field names match entries of Colunas below, so changing one
            // set without the other breaks that match.
            selRegistro.fCampoChave = "Código";
            selRegistro.fCampoDescricao = "Descrição";
            selRegistro.Colunas = new string[] {"Código", "Descrição"};            
            // Aliases TipoTransacao and DesTipoTransacao are the fields produced for the two
            // columns. The query has no WHERE, so it lists every transaction type.
            selRegistro.fCommandText = @" select TIPO_TRANSACAO TipoTransacao,
                                                  DES_TIPO_TRANSACAO DesTipoTransacao
                                             from FAT_TIPO_TRANSACAO
                                         order by TIPO_TRANSACAO ";            
            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = false;
            // Runs only after every setting above is assigned, so any new setting must be placed
            // before this call.
            selRegistro.execute();
            return selRegistro;
        }

        /// <summary>
        /// Reports whether any OFI_IND_REF_CUSTO_IND row uses this transaction type for the given
        /// company and reseller.
        /// </summary>
        public bool OfiIndRefPossuiVinculoComOfiIndRefCustoInd(int empresa, int revenda, string tipoTransacao, IDbTransaction transaction = null)
        {
            // A new module is created with the parameterless constructor, so it does not share
            // this instance's DbContext; only the transaction argument is forwarded.
            var ofiIndRefCustoIndModulo = new OfiIndRefCustoIndModulo();
            List<OfiIndRefCustoIndModel> ofiIndRefCustoIndModelList = ofiIndRefCustoIndModulo.ObterListaOfiIndRefCustoInd(empresa, revenda, transaction: transaction);
            // Loads the full list for the company and reseller, then filters in memory with a
            // string comparison that is ordinal and case-sensitive. For example, "V1" does not
            // match "v1".
            return ofiIndRefCustoIndModelList.FindAll(item => item.TipoTransacao == tipoTransacao).Count > 0;
        }

        /// <summary>
        /// Same pattern as the custo-ind check, applied to OFI_IND_REF_NF_TRANSF rows.
        /// </summary>
        public bool OfiIndRefPossuiVinculoComOfiIndRefNfTransf(int empresa, int revenda, string tipoTransacao, IDbTransaction transaction = null)
        {
            var ofiIndRefNfTransfModulo = new OfiIndRefNfTransfModulo();
            List<OfiIndRefNfTransfModel> ofiIndRefNfTransfModelList = ofiIndRefNfTransfModulo.ObterListaOfiIndRefNfTransf(empresa, revenda, transaction: transaction);
            // Any single row with an equal TipoTransacao makes the result true and blocks the
            // delete in ExcluiRegistroOfiIndRef.
            return ofiIndRefNfTransfModelList.FindAll(item => item.TipoTransacao == tipoTransacao).Count > 0;
        }

        /// <summary>
        /// Same pattern for OFI_INDUSTRIALIZACAO, but this check has no transaction parameter.
        /// </summary>
        public bool OfiIndRefPossuiVinculoComOfiIndustrializacao(int empresa, int revenda, string tipoTransacao)
        {
            var ofiIndustrializacaoModulo = new OfiIndustrializacaoModulo();
            // Passes a null transaction explicitly, so this read runs independently of any
            // transaction the caller has open.
            List<OfiIndustrializacaoModel> ofiIndRefNfTransfModelList = ofiIndustrializacaoModulo.ObterListaOfiIndustrializacao(empresa, revenda, transaction: null);
            // Returns true on the first kind of match as the other checks do; Count > 0 is
            // equivalent to asking whether any item matches.
            return ofiIndRefNfTransfModelList.FindAll(item => item.TipoTransacao == tipoTransacao).Count > 0;
        }
        
    }	
}
