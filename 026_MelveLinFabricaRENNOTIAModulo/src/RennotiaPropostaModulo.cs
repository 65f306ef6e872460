/*
 * Reads proposals for sending from the sales tables, with every query scoped to one company and
 * store (EMPRESA, REVENDA). ObterQuote returns one header row per proposal with client, seller,
 * manager and delivery texts. ObterDetailQuote and ObterDetailQuoteVendaDireta return price rows
 * whose SmOrderNumber holds the same VP.PROPOSTA value as the header's Proposta. Each method
 * starts from a fixed SQL string, adds optional proposal and emission-period filters, and runs it
 * with one anonymous parameter object, inside the caller's transaction when one is given. ConcatDB
 * gives ObterQuote the concatenation operator for the active database.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.Infra.Extensions;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
    public class RennotiaPropostaModulo : BaseModulo
    {
        public RennotiaPropostaModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Obtém a lista de propostas a serem enviadas
        /// </summary>
        /// <returns></returns>
        public List<QuoteDto> ObterQuote(int empresa, int revenda, long? proposta, DateTime? dataInicial = null, DateTime? dataFinal = null, IDbTransaction transaction = null)
        {
            // Database name handed to CNPUtils.DataHoraPSql so the date bounds below are written
            // as literals in that database's syntax; any context that is not SQL Server is treated
            // as Oracle.
            var dbName = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";
            // Only proposals whose client has IDC_RENNOTIA filled are listed. The manager join is a
            // LEFT JOIN, so a seller with no manager still yields a row with empty manager fields,
            // while every other join drops the proposal when its row is missing.
            var sql = $@" SELECT FC.IDC_RENNOTIA CustomerIdString
                                    , FV.EMAIL Cr093VendedorConcessionariaEmail
                                    , FV.NOME Cr093VendedorConcessionariaNome
                                    , FV.TELEFONE Cr093VendedorConcessionariaTelefone
                                    , GERENTE.EMAIL SmGerenteConcessionariaEmail
                                    , GERENTE.NOME SmGerenteConcessionariaNome
                                    , GERENTE.TELEFONE SmGerenteConcessionariaTelefone
                                    , 'A combinar, conforme disponibilidade do fabricante' SmPrazoEntrega
                                    , GR.CIDADE {ConcatDB()} '/' {ConcatDB()} GR.UF SmLocalEntrega
                                    , 'Por conta da concessão' SmFrete
                                    , 'Para veículo retirado na concessionária' SmValidadePreco
                                    , VP.PROPOSTA Proposta
                                    , VP.PROPOSTA_RENNOTIA QuoteIdString
                                    , VP.SITUACAO SituacaoProposta
                                    , FC.CLIENTE Cliente
                                    , VP.CONTATO Contato
                                    , VP.OBSERVACAO SmProposalDescription
                                FROM VEI_PROPOSTA VP
                                    INNER JOIN CAC_CONTATO CC ON CC.EMPRESA = VP.EMPRESA AND CC.REVENDA = VP.REVENDA AND CC.CONTATO = VP.CONTATO
	                                INNER JOIN FAT_CLIENTE FC ON FC.CLIENTE = CC.CLIENTE 
                                    INNER JOIN FAT_VENDEDOR FV ON FV.EMPRESA = VP.EMPRESA AND FV.REVENDA = VP.REVENDA AND FV.VENDEDOR = VP.VENDEDOR
                                    INNER JOIN GER_REVENDA GR ON GR.EMPRESA = VP.EMPRESA AND GR.REVENDA = VP.REVENDA
                                    INNER JOIN GER_USUARIO USUARIO ON USUARIO.USUARIO = FV.USUARIO
                                    LEFT JOIN GER_USUARIO GERENTE ON GERENTE.USUARIO = USUARIO.GERENTE 
                                WHERE FC.IDC_RENNOTIA IS NOT NULL 
                                    AND VP.EMPRESA = :Empresa
                                    AND VP.REVENDA = :Revenda ";

            //Sem proposta e sem período informados: somente as propostas ainda não enviadas
            if (!proposta.HasValue && !dataInicial.HasValue && !dataFinal.HasValue)
                sql += " AND VP.ENVIO_RENNOTIA = 'N' ";

            // A proposal number adds a filter only when it is positive. With proposta = 0 and no
            // dates, neither this filter nor the unsent-only rule above applies, so every matching
            // proposal of the company and store is returned.
            if (proposta.HasValue && proposta > 0)
                sql += " AND VP.PROPOSTA = :Proposta ";

            // The start date goes through PrimeiraHora and the end date (next filter) through
            // UltimaHora, then both are formatted into the SQL text instead of being bound as
            // parameters. Either bound may be given alone, which leaves the other end of the
            // period open.
            if (dataInicial.HasValue)
                sql += $" AND VP.DTA_EMISSAO >= {CNPUtils.DataHoraPSql(dataInicial.Value.PrimeiraHora(), dbName)} ";

            if (dataFinal.HasValue)
                sql += $" AND VP.DTA_EMISSAO <= {CNPUtils.DataHoraPSql(dataFinal.Value.UltimaHora(), dbName)} ";

            // Proposta is always sent in the parameter object, even when the SQL has no :Proposta
            // placeholder.
            return DbContext.ObterLista<QuoteDto>(sql, new { Empresa = empresa, Revenda = revenda, Proposta = proposta }, transaction);
        }

        /// <summary>
        /// Obtém os veículos das propostas a serem enviadas
        /// </summary>
        /// <returns></returns>
        public List<QuoteDetailDto> ObterDetailQuote(int empresa, int revenda, long? proposta, DateTime? dataInicial = null, DateTime? dataFinal = null, IDbTransaction transaction = null)
        {
            // Each row is one vehicle of a proposal, with Quantity fixed at 1, and CHASSI fills
            // both SmSequentialCode and SmDescricaoVeiculo. Every join is INNER, so a vehicle is
            // left out if it has no matching category, no OFI_FICHA_SEGUIMENTO row for its
            // chassis, or no VEI_NEGOCIACAO row. A proposal with several negotiation rows yields
            // one row per negotiation.
            var sql = @"SELECT VP.PROPOSTA SmOrderNumber
	                            , VN.VAL_VEICULO PricePerUnitDouble
	                            , OFS.COR_VEICULO_RENNOTIA SmColorIdString
	                            , OFS.FAMILIA_VEICULO_RENNOTIA SmFamilyIdString
	                            , 1 Quantity
	                            , VV.QUILOMETRAGEM SmMileage
	                            , OFS.MODELO_VEICULO_RENNOTIA SmModelIdString
	                            , OFS.SERIE_VEICULO_RENNOTIA SmSerieIdString
	                            , VV.CHASSI SmSequentialCode
                                , VV.CHASSI SmDescricaoVeiculo
                                , VV.VEICULO_RENNOTIA QuoteDetailIdString
	                        FROM VEI_PROPOSTA VP
	                            INNER JOIN VEI_VEICULO VV ON VV.EMPRESA = VP.EMPRESA_VEICULO AND VV.VEICULO = VP.VEICULO
	                            INNER JOIN VEI_CATEGORIA_VEICULO CV ON CV.EMPRESA = VV.EMPRESA AND CV.CATEGORIA_VEICULO = VV.CATEGORIA_VEICULO AND CV.ESPECIFICACAO = 1 -- 1: Trucks/Bus
	                            INNER JOIN OFI_FICHA_SEGUIMENTO OFS ON OFS.CHASSI = VV.CHASSI
                                INNER JOIN VEI_NEGOCIACAO VN ON VN.PROPOSTA = VP.PROPOSTA AND VN.EMPRESA = VP.EMPRESA AND VN.REVENDA = VP.REVENDA
	                        WHERE VP.EMPRESA = :Empresa
		                        AND VP.REVENDA = :Revenda ";

            // In this query the unsent-only rule checks the vehicle's ENVIO_RENNOTIA flag, not the
            // proposal's.
            if (!proposta.HasValue && !dataInicial.HasValue && !dataFinal.HasValue)
                sql += " AND VV.ENVIO_RENNOTIA = 'N' ";

            if (proposta.HasValue && proposta > 0)
                sql += " AND VP.PROPOSTA = :Proposta ";

            // Unlike ObterQuote, the date literals here are formatted for the database named in
            // ConexaoDat.BancoDados rather than the one the context reports.
            if (dataInicial.HasValue)
                sql += $" AND VP.DTA_EMISSAO >= {CNPUtils.DataHoraPSql(dataInicial.Value.PrimeiraHora(), ConexaoDat.BancoDados)} ";

            if (dataFinal.HasValue)
                sql += $" AND VP.DTA_EMISSAO <= {CNPUtils.DataHoraPSql(dataFinal.Value.UltimaHora(), ConexaoDat.BancoDados)} ";

            return DbContext.ObterLista<QuoteDetailDto>(sql, new { Empresa = empresa, Revenda = revenda, Proposta = proposta }, transaction);
        }

        /// <summary>
        /// Direct-sale variant: vehicles come from VEI_PROPOSTA_VEICULO by category instead of a
        /// specific VEI_VEICULO. Only order number, price and Quantity 1 are filled, and the color,
        /// model and chassis fields stay unset. No ENVIO_RENNOTIA rule is applied, so with no
        /// proposal and no dates every proposal of the company and store that has a qualifying
        /// category row is returned.
        /// </summary>
        public List<QuoteDetailDto> ObterDetailQuoteVendaDireta(int empresa, int revenda, long? proposta, DateTime? dataInicial = null, DateTime? dataFinal = null, IDbTransaction transaction = null)
        {
            var sql = @"SELECT VP.PROPOSTA SmOrderNumber
	                            , VN.VAL_VEICULO PricePerUnitDouble
	                            , 1 Quantity
	                        FROM VEI_PROPOSTA VP
	                            INNER JOIN VEI_PROPOSTA_VEICULO PV ON PV.EMPRESA = VP.EMPRESA AND PV.REVENDA = VP.REVENDA AND PV.PROPOSTA = VP.PROPOSTA
	                            INNER JOIN VEI_CATEGORIA_VEICULO CV ON CV.EMPRESA = PV.EMPRESA AND CV.CATEGORIA_VEICULO = PV.CATEGORIA_VEICULO AND CV.ESPECIFICACAO = 1 -- 1: Trucks/Bus
                                INNER JOIN VEI_NEGOCIACAO VN ON VN.PROPOSTA = VP.PROPOSTA AND VN.EMPRESA = VP.EMPRESA AND VN.REVENDA = VP.REVENDA
	                        WHERE VP.EMPRESA = :Empresa
		                        AND VP.REVENDA = :Revenda ";

            if (proposta.HasValue && proposta > 0)
                sql += " AND VP.PROPOSTA = :Proposta ";

            if (dataInicial.HasValue)
                sql += $" AND VP.DTA_EMISSAO >= {CNPUtils.DataHoraPSql(dataInicial.Value.PrimeiraHora(), ConexaoDat.BancoDados)} ";

            if (dataFinal.HasValue)
                sql += $" AND VP.DTA_EMISSAO <= {CNPUtils.DataHoraPSql(dataFinal.Value.UltimaHora(), ConexaoDat.BancoDados)} ";

            return DbContext.ObterLista<QuoteDetailDto>(sql, new { Empresa = empresa, Revenda = revenda, Proposta = proposta }, transaction);
        }

        /// <summary>
        /// Returns the SQL string concatenation operator: || on Oracle and + otherwise. For
        /// example, GR.CIDADE 'Curitiba' and GR.UF 'PR' become SmLocalEntrega 'Curitiba/PR'.
        /// </summary>
        private string ConcatDB()
        {
            return DbContext.IsOracle() ? "||" : "+";
        }
    }
}
