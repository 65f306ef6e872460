/*
 * Reads and inserts rows of the PEC_ARMAZENAGEM_DEVOLUCAO table through the shared DbContext,
 * using SQL with named parameters taken from anonymous objects or model properties.
 * VerificaArmazenagem ties the rest together: it looks up the items of a referenced origin note,
 * counts the rows each item already has through GetNroDevolucaoPecArmazenagem, and writes one new
 * row per item through CriaRegistroPecArmazenagemDevolucao. The read methods accept an optional
 * transaction, which they pass straight on to DbContext.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Dapper;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Data access module for the table above; every query goes through the DbContext held by
    /// BaseModulo.
    /// </summary>
    public class PecArmazenagemDevolucaoModulo : BaseModulo, IPecArmazenagemDevolucaoModulo
    {
        /// <summary>
        /// Passes a null context on to the BaseModulo constructor.
        /// </summary>
        public PecArmazenagemDevolucaoModulo() : this(null) { }
        
        public PecArmazenagemDevolucaoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }
        
        /// <summary>
        /// Returns every row for one empresa and revenda pair, with columns aliased to the model's
        /// property names so the mapper can fill them.
        /// </summary>
        public List<PecArmazenagemDevolucaoModel> ObterListaPecArmazenagemDevolucao(int empresa, int revenda, IDbTransaction transaction = null)
        {
            var sql = 
				@"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NUMERO_NOTA_FISCAL NumeroNotaFiscal,
						SERIE_NOTA_FISCAL SerieNotaFiscal,
						TIPO_TRANSACAO TipoTransacao,
						CONTADOR Contador,
						ORDEM Ordem,
						ITEM_ESTOQUE ItemEstoque,
						NRO_DEVOLUCAO NroDevolucao,
						CONTADOR_DEVOLUCAO ContadorDevolucao,
						QTDE_DEVOLUCAO QtdeDevolucao,
						DTA_DEVOLUCAO DtaDevolucao,
						VALOR_DEVOLUCAO ValorDevolucao,
						NF_DEVOLUCAO NfDevolucao,
						SERIE_DEVOLUCAO SerieDevolucao,
						TRANSACAO_DEVOLUCAO TransacaoDevolucao,
						USU_DEVOLUCAO UsuDevolucao,
						ITEM_ESTOQUE_PUB ItemEstoquePub,
						DEVOLUCAO_VALOR DevolucaoValor,
						CONTATO_DEVOLUCAO ContatoDevolucao
					FROM PEC_ARMAZENAGEM_DEVOLUCAO
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";


            return DbContext.ObterLista<PecArmazenagemDevolucaoModel>(sql,
                new
                {
                   empresa = empresa,
                   revenda = revenda,
                },
                transaction);
        }
        
        /// <summary>
        /// The WHERE clause uses all nine key columns, and their values are read by name from the
        /// matching properties of identificadorRegistro.
        /// </summary>
        public PecArmazenagemDevolucaoModel ObterRegistroPecArmazenagemDevolucao(PecArmazenagemDevolucaoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var sql = 
				@"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NUMERO_NOTA_FISCAL NumeroNotaFiscal,
						SERIE_NOTA_FISCAL SerieNotaFiscal,
						TIPO_TRANSACAO TipoTransacao,
						CONTADOR Contador,
						ORDEM Ordem,
						ITEM_ESTOQUE ItemEstoque,
						NRO_DEVOLUCAO NroDevolucao,
						CONTADOR_DEVOLUCAO ContadorDevolucao,
						QTDE_DEVOLUCAO QtdeDevolucao,
						DTA_DEVOLUCAO DtaDevolucao,
						VALOR_DEVOLUCAO ValorDevolucao,
						NF_DEVOLUCAO NfDevolucao,
						SERIE_DEVOLUCAO SerieDevolucao,
						TRANSACAO_DEVOLUCAO TransacaoDevolucao,
						USU_DEVOLUCAO UsuDevolucao,
						ITEM_ESTOQUE_PUB ItemEstoquePub,
						DEVOLUCAO_VALOR DevolucaoValor,
						CONTATO_DEVOLUCAO ContatoDevolucao
					FROM PEC_ARMAZENAGEM_DEVOLUCAO 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
					AND SERIE_NOTA_FISCAL = :SerieNotaFiscal
					AND TIPO_TRANSACAO = :TipoTransacao
					AND CONTADOR = :Contador
					AND ORDEM = :Ordem
					AND ITEM_ESTOQUE = :ItemEstoque
					AND NRO_DEVOLUCAO = :NroDevolucao";

            return DbContext.Obter<PecArmazenagemDevolucaoModel>(sql, identificadorRegistro, transaction);
        }
        
		
		/// <summary>
		/// Turns the affected-row count into a message string rather than a boolean or exception,
		/// so callers must compare text to learn whether the insert ran.
		/// </summary>
		public string CriaRegistroPecArmazenagemDevolucao(PecArmazenagemDevolucaoModel registro, IDbTransaction transaction = null)
		{
			var sql = 
				@"INSERT INTO PEC_ARMAZENAGEM_DEVOLUCAO (
					EMPRESA,
					REVENDA,
					NUMERO_NOTA_FISCAL,
					SERIE_NOTA_FISCAL,
					TIPO_TRANSACAO,
					CONTADOR,
					ORDEM,
					ITEM_ESTOQUE,
					NRO_DEVOLUCAO,
					CONTADOR_DEVOLUCAO,
					QTDE_DEVOLUCAO,
					DTA_DEVOLUCAO,
					VALOR_DEVOLUCAO,
					NF_DEVOLUCAO,
					SERIE_DEVOLUCAO,
					TRANSACAO_DEVOLUCAO,
					USU_DEVOLUCAO,
					ITEM_ESTOQUE_PUB,
					DEVOLUCAO_VALOR,
					CONTATO_DEVOLUCAO)
					VALUES (
					:Empresa,
					:Revenda,
					:NumeroNotaFiscal,
					:SerieNotaFiscal,
					:TipoTransacao,
					:Contador,
					:Ordem,
					:ItemEstoque,
					:NroDevolucao,
					:ContadorDevolucao,
					:QtdeDevolucao,
					:DtaDevolucao,
					:ValorDevolucao,
					:NfDevolucao,
					:SerieDevolucao,
					:TransacaoDevolucao,
					:UsuDevolucao,
					:ItemEstoquePub,
					:DevolucaoValor,
					:ContatoDevolucao)";

			

            // Any count above zero counts as success; zero selects the "Nenhum registro" message.
            var sucesso = DbContext.Execute(sql, registro, transaction) > 0;
			
			if (!sucesso)
			{
				return "Nenhum registro foi gravado";
			}
			
			return "Registro gravado com sucesso";
		}
        
        
        /// <summary>
        /// Returns true on every path that does not throw: a null origin list raises
        /// BeltaroException with code 412, while an empty list falls through to the nroDev == 0
        /// check.
        /// </summary>
        public Boolean	VerificaArmazenagem(int empresa, int revenda, int numeroReferenciada, string serieReferenciada, string transReferenciada, int usuario, long contato)
        {
            var nroDev = 0;
            var sucesso = false;
            decimal valorItem;

            // The server name is only used to format the current date for DtaDevolucao.
            var tipoServidor = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";

            var localizaNotaOrigemArmazenagem = new FatMovimentoCapaModulo().LocalizaNotaOrigemArmazenagem(empresa, revenda, numeroReferenciada, serieReferenciada, transReferenciada);
            
            if(localizaNotaOrigemArmazenagem == null)
                throw new BeltaroException("Nota de Origem não localizada", null, 412, "");

            foreach (var item in localizaNotaOrigemArmazenagem)
            {
                // Marks success as soon as at least one origin item exists.
                if(!sucesso)
                    sucesso = true;

                // The count of existing rows for this note, series and counter becomes the next
                // sequence number. For example, a count of 0 gives NroDevolucao 1, and a count of
                // 2 gives 3.
                nroDev = GetNroDevolucaoPecArmazenagem(empresa, revenda, item.NumeroNotaFiscal, item.SerieNotaFiscal, item.Contador);

                // A count of exactly 1 ends the whole method at once, so no row is written for
                // this item or for any item after it.
                if (nroDev == 1)
                    return true;
                else
                    nroDev++;

                valorItem = item.ValTotalNotaItem;
                // Multiplies the item total by its quantity; the division by one leaves the value
                // as it is before RoundToCNPDecimal(-2). For example, 10.50 times 3 gives 31.50.
                valorItem = (valorItem * (decimal)item.Quantidade / decimal.One).RoundToCNPDecimal(-2);

                var registro = new PecArmazenagemDevolucaoModel
                {
                    Empresa              = empresa,
                    Revenda              = revenda,
                    NumeroNotaFiscal     = item.NumeroNotaFiscal,
                    SerieNotaFiscal      = item.SerieNotaFiscal,
                    TipoTransacao        = item.TipoTransacao,
                    Contador             = item.Contador,
                    Ordem                = item.Ordem,
                    NroDevolucao         = nroDev,
                    ItemEstoque          = Int32.Parse(item.ItemEstoque.ToString().Substring(2, 5)),
                    QtdeDevolucao        = (double) item.Quantidade,
                    DtaDevolucao         = CNPUtils.DataPSql(DateTime.Now, tipoServidor).ToDateTime(),
                    ValorDevolucao       = (double) valorItem,
                    UsuDevolucao         = usuario,
                    NfDevolucao          = contato,
                    SerieDevolucao       = "XXX",
                    TransacaoDevolucao   = "SAI",
                    DevolucaoValor       = 'S',
                    ContadorDevolucao    = 0,
                    ItemEstoquePub       = item.ItemEstoquePub,
                    ContatoDevolucao     = 0

                };
                // Called without the optional transaction argument, and its result message is
                // discarded.
                CriaRegistroPecArmazenagemDevolucao(registro);
            }

            // Only reachable with nroDev still 0 when the origin list had no items.
            if (nroDev == 0)
                sucesso = true;

			return sucesso;
        }
		
		/// <summary>
		/// Counts the existing rows for one note item with a COUNT over NRO_DEVOLUCAO. The COALESCE
		/// makes an empty match read as 0.
		/// </summary>
		public int GetNroDevolucaoPecArmazenagem(int empresa, int revenda, int numeroReferenciada, string serieReferenciada, int contador)
		{            
            var sql = @" Select COALESCE(count(NRO_DEVOLUCAO), 0) NRO_DEV from PEC_ARMAZENAGEM_DEVOLUCAO 
                       where EMPRESA            = :empresa
                        and REVENDA             = :revenda
                        and NUMERO_NOTA_FISCAL = :numeroNotaFiscal
                        and SERIE_NOTA_FISCAL  = :serieNotaFiscal
                        and TIPO_TRANSACAO     = :tipoTransacao
                        and CONTADOR           = :contador ";
                        
			// Binds the parameters by name from the anonymous object. The numeroReferenciada and
			// serieReferenciada arguments fill the nota fiscal parameters.
			return DbContext.ObterScalar<int>(sql, new
            {
                empresa           = empresa,
                revenda           = revenda,
                numeroNotaFiscal  = numeroReferenciada,
                serieNotaFiscal   = serieReferenciada,
                contador          = contador
            });
        }
    }
}
