/*
 * Reads and writes the RENNOTIA data for lost-sale reasons: the per-company URLs in
 * RENNOTIA_PARAMETRO, the reason records in RENNOTIA_MOT_VENDA_PERDIDA, and the lost-sale contacts
 * in CAC_CONTATO. Each method runs one SQL statement through the inherited DbContext and binds the
 * :Name placeholders from the model or anonymous object it passes. GetVendaPerdidaRennotiaPendente
 * and AtualizarEnvioRennotia share the ENVIO_VENDA_PERD_RENNOTIA flag. The first lists contacts
 * still marked 'N'; the second sets a contact to 'S', so that contact drops out of later
 * unfiltered listings.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
    public class RennotiaMotVendaPerdidaModulo : BaseModulo
    {
        public RennotiaMotVendaPerdidaModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Returns the lost-sale-reason URL for the request's Empresa and Revenda, taken from the
        /// single scalar that ExecuteScalar reads.
        /// </summary>
        public string ObterUrl(RennotiaParametroAgendamentoMotVendaPerdidaModel request)
        {
            var query = "SELECT P.URL_MOT_VENDA_PERDIDA FROM RENNOTIA_PARAMETRO P WHERE P.EMPRESA = :Empresa AND P.REVENDA = :Revenda";

            return DbContext.ExecuteScalar<string>(query, request);
        }

        /// <summary>
        /// Same lookup as ObterUrl, but it reads the URL_VENDA_PERDIDA column and takes the
        /// lost-sale scheduling model.
        /// </summary>
        public string ObterUrlVendaPerdida(RennotiaParametroAgendamentoVendaPerdidaModel request)
        {
            var query = "SELECT P.URL_VENDA_PERDIDA FROM RENNOTIA_PARAMETRO P WHERE P.EMPRESA = :Empresa AND P.REVENDA = :Revenda";

            return DbContext.ExecuteScalar<string>(query, request);
        }

        /// <summary>
        /// Returns true when the record is null or its id is blank, without touching the database.
        /// Otherwise it returns true only when a row with that id already exists; when no row is
        /// found, the scalar is null and the result is false.
        /// </summary>
        public bool RemoverRegistro(RennotiaMotVendaPerdidaModel registro)
        {
            if (registro == null || string.IsNullOrWhiteSpace(registro.IdMotVendaPerdida))
            {
                return true;
            }

            var query = "SELECT 1 FROM RENNOTIA_MOT_VENDA_PERDIDA M WHERE M.ID_MOT_VENDA_PERDIDA = :IdMotVendaPerdida";

            var retorno = DbContext.ExecuteScalar<int?>(query, registro);

            return retorno == 1;
        }

        /// <summary>
        /// Inserts one reason row within the caller's transaction and reports the outcome as a
        /// Portuguese message, not as a flag. A null record or a blank id writes nothing.
        /// </summary>
        public string CriarRegistro(RennotiaMotVendaPerdidaModel registro, IDbTransaction transaction)
        {
            if (registro == null || string.IsNullOrWhiteSpace(registro.IdMotVendaPerdida))
            {
                return "Nenhum registro foi gravado, parâmetros inválidos.";
            }

            var query = @"INSERT INTO RENNOTIA_MOT_VENDA_PERDIDA (
							ID_MOT_VENDA_PERDIDA,
							EMPRESA,
							REVENDA,
							SITUACAO,
							DESCRICAO,
							DATA_CRIACAO,
							DATA_IMPORTACAO)
						VALUES (
							:IdMotVendaPerdida,
							:Empresa,
							:Revenda,
							:Situacao,
							:Descricao,
							:DataCriacao,
							:DataImportacao)";

            var retorno = DbContext.Execute(query, registro, transaction);
            return retorno > 0
                ? "Registro gravado com sucesso."
                : "Nenhum registro foi gravado.";
        }

        /// <summary>
        /// Lists the active reasons for one company and dealer as code/description pairs, ordered
        /// by description. A null SITUACAO counts as 'ATIVO', and the match ignores case, so values
        /// such as "ativo" or "Ativo" are included.
        /// </summary>
        public List<TipoGenericoModel> GetMotivoVendaPerdidaRennotia(int Empresa, int Revenda)
        {
            string Sql = @"SELECT M.ID_MOT_VENDA_PERDIDA Codigo 
	                        ,M.DESCRICAO Descricao
                        FROM RENNOTIA_MOT_VENDA_PERDIDA M 
                        WHERE UPPER ( COALESCE( M.SITUACAO, 'ATIVO' ) ) LIKE 'ATIVO%'
	                        AND M.EMPRESA = :Empresa
	                        AND M.REVENDA = :Revenda
                        ORDER BY M.DESCRICAO ";

            return DbContext.ObterLista<TipoGenericoModel>(Sql, new { Empresa, Revenda });
        }

        public List<RennotiaVendaPerdidaDto> GetVendaPerdidaRennotiaPendente(RennotiaParametroAgendamentoVendaPerdidaModel request)
        {
            // Holds the dialect name, "SQLSERVER" or "ORACLE", that is passed to
            // CNPUtils.DataHoraPSql so the date literals match the database.
            string Oracle = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";

            // The LEFT JOIN keeps contacts that have no vehicle proposal, and VeiculoPropostaId
            // comes back null for them.
            string Sql = @"SELECT C.CONTATO ContatoId
                            ,CLI.IDC_RENNOTIA ContaId
							,C.ID_MOT_VENDA_PERDIDA MotivodeVendaPerdidaId
                            ,P.PROPOSTA_RENNOTIA VeiculoPropostaId
                        FROM CAC_CONTATO C
                        	INNER JOIN FAT_CLIENTE CLI ON CLI.CLIENTE = C.CLIENTE 
                        	LEFT JOIN VEI_PROPOSTA P ON P.EMPRESA = C.EMPRESA AND P.REVENDA = C.REVENDA AND P.CONTATO = C.CONTATO
                        WHERE C.ID_MOT_VENDA_PERDIDA IS NOT NULL
                            AND C.VENDA_PERDIDA = 'S'
                            AND CLI.IDC_RENNOTIA IS NOT NULL
	                        AND C.EMPRESA = :Empresa
	                        AND C.REVENDA = :Revenda ";

            // The unsent flag is applied only when Proposta, DataI and DataF are all null. If any
            // filter is given, contacts that were already sent are returned as well. With Proposta
            // = 0 and no dates, neither this filter nor the proposal filter applies.
            if (request.Proposta == null && request.DataI == null && request.DataF == null)
            {
                Sql += " AND C.ENVIO_VENDA_PERD_RENNOTIA  = 'N' ";
            }

            // Filtering on P.PROPOSTA also drops contacts that have no joined proposal.
            if (request.Proposta != null && request.Proposta > 0)
            {
                Sql += " AND P.PROPOSTA = :Proposta ";
            }

            if (request.DataI != null)
            {
                // The date bounds go into the SQL as literals, not as parameters. The lower bound
                // uses DataI after PrimeiraHora() and the upper bound uses DataF after
                // UltimaHora().
                Sql += " AND C.DTA_FECHAMENTO >= " + CNPUtils.DataHoraPSql(request.DataI.Value.PrimeiraHora(), Oracle) + " ";
            }

            if (request.DataF != null)
            {
                Sql += " AND C.DTA_FECHAMENTO <= " + CNPUtils.DataHoraPSql(request.DataF.Value.UltimaHora(), Oracle) + " ";
            }

            return DbContext.ObterLista<RennotiaVendaPerdidaDto>(Sql, request);
        }

        /// <summary>
        /// Sets the sent flag to 'S' for one contact, so GetVendaPerdidaRennotiaPendente skips it
        /// when it is called without filters.
        /// </summary>
        public void AtualizarEnvioRennotia(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            var query = @" UPDATE CAC_CONTATO
                            SET ENVIO_VENDA_PERD_RENNOTIA = 'S'
                            WHERE EMPRESA = :Empresa
                                AND REVENDA = :Revenda
                                AND CONTATO = :Contato ";


            DbContext.Execute(query, new { empresa, revenda, contato }, transaction);

        }
    }
}
