/*
 * Searches vehicle follow-up records and returns each vehicle's current owner, licensing and IPVA
 * dates, insurance data, fines and colour; it also offers a vehicle-situation selector. Pesquisar
 * rejects a request with no filters, starts from a fixed SELECT, and lets AppendConditionsToQuery
 * and the date helpers append AND clauses. It fills one ParametrosPesquisarModel whose properties
 * match the :named placeholders. Query text and parameters are built side by side, so every
 * placeholder that is appended needs its property set on that same object before
 * DbContext.ObterLista runs. SelRegistroSituacaoVeiculo stands apart and only delegates to
 * VeiSituacaoModulo.
 */
using MelveLin.DTO.Models.Oficina.FichaSeguimento.ConsultaLicenciamento;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using System.Text;

namespace MelveLin.Oficina.Modulo.FichaSeguimento
{
    public class ConsultaLicenciamentoModulo : BaseModulo
    {
        /// <summary>
        /// The optional context goes to BaseModulo, which supplies the DbContext that Pesquisar
        /// queries.
        /// </summary>
        public ConsultaLicenciamentoModulo(IMelveLinDbContext dbContext = null) : base(dbContext) { }

        /// <summary>
        /// selecionados and multiplaEscolha are passed through unchanged, and the company goes into
        /// the request object.
        /// </summary>
        public SelRegistro SelRegistroSituacaoVeiculo(int empresa, string selecionados = "", bool multiplaEscolha = true)
        {
            // The helper module is built with a null context, not with this module's DbContext.
            VeiSituacaoModulo modulo = new(null);

            SelRegistroVeiSituacaoRequest request = new SelRegistroVeiSituacaoRequest
            {
                Empresa = empresa,
                Selecionados = selecionados,
            };
            return modulo.SelRegistroSituacao(request, multiplaEscolha: multiplaEscolha, indice: 2);
        }

        /// <summary>
        /// Pesquisar must run its steps in order: validate, build the base SELECT, then append
        /// conditions while filling parameters. Skipping validation would let an unfiltered query
        /// run against every follow-up record.
        /// </summary>
        public IEnumerable<ResponsePesquisaModel> Pesquisar(RequestPesquisarModel model)
        {
            ValidarParametrosPesquisa(model);

            StringBuilder query = BuildBaseQuery();

            ParametrosPesquisarModel parameters = new();
            // The same parameters instance must reach ObterLista, because the appended clauses
            // refer to its property names.
            AppendConditionsToQuery(query, model, parameters);

            return DbContext.ObterLista<ResponsePesquisaModel>(query.ToString(), parameters);
        }

        private void ValidarParametrosPesquisa(RequestPesquisarModel model)
        {
            // The request passes as soon as any one of these fields is set. A false boolean or an
            // empty situation list counts as not set.
            if (model.Cliente is null &&
               string.IsNullOrEmpty(model.Chassi) &&
               model.DataInicioVencimento is null &&
               model.DataFimVencimento is null &&
               model.DataInicioProximoIpva is null &&
               model.DataFimProximoIpva is null &&
               model.DataInicioInicioSeguro is null &&
               model.DataFimInicioSeguro is null &&
               model.DataInicioTerminoSeguro is null &&
               model.DataFimTerminoSeguro is null &&
               model.VeiculoSemSeguro == false &&
               string.IsNullOrEmpty(model.Placa) &&
               model.MultasPagas == false &&
               model.MultasNaoPagas == false &&
               model.Condutor is null &&
               model.SituacaoEstoqueVeiculo.IsAny() == false)
            {
                // The message and the code 412 travel in BeltaroException to whoever handles it.
                throw new BeltaroException("É necessário preencher ao menos um filtro", null, 412);
            }
        }

        /// <summary>
        /// The base WHERE already holds one condition, so each appended clause can start with AND.
        /// The LEFT JOINs on insurance and fines can give several rows per chassis, one for each
        /// insurance and fine pairing. DISTINCT drops only rows that match in every selected
        /// column.
        /// </summary>
        private StringBuilder BuildBaseQuery() =>
            new StringBuilder(@"SELECT DISTINCT OFP.CLIENTE Cliente,
                                                   FC.NOME NomeCliente,
                                                   OFS.CHASSI Chassi,
                                                   OFP.DTA_VEN_LICENCIAMENT DataVencLicenciamento,
                                                   OFP.DTA_PROXIMO_IPVA DataProximoIpva,
                                                   OFS.PLACA Placa,
                                                   OFG.DTA_INICIAL DataInicioSeguro,
                                                   OFG.DTA_TERMINO DataFimSeguro,
                                                   OFM.SERIE_MULTA SerieMulta,
                                                   OFM.DTA_VENCIMENTO DataVencMulta,
                                                   OFM.VAL_MULTA ValorMulta,
                                                   CASE OFM.MULTA_PAGA
                                                        WHEN 'S' then 'Paga'
                                                        WHEN 'N' then 'Não paga'
                                                        ELSE ''
                                                   END SituacaoMulta,
                                                   VC.DES_COR CorVeiculo,
                                                   OFG.NRO_APOLICE NroApolice,
                                                   OFG.VLR_FRANQUIA ValorFranquia,
                                                   OFG.SEGURADORA Seguradora,
                                                   FC1.NOME NomeSeguradora
                                              FROM OFI_FICHA_SEGUIMENTO OFS
                                                   INNER JOIN OFI_FICHA_PROPRIETARIO OFP ON 
                                                        (OFP.CHASSI = OFS.CHASSI AND OFP.PROPRIETARIO_ATUAL = 'S')
                                                   INNER JOIN FAT_CLIENTE FC ON (FC.CLIENTE = OFP.CLIENTE)
                                                   LEFT JOIN OFI_FICHA_SEGURO OFG ON (OFG.CHASSI = OFS.CHASSI)
                                                   LEFT OUTER JOIN FAT_CLIENTE FC1 ON (FC1.CLIENTE = OFG.SEGURADORA)
                                                   LEFT JOIN OFI_FICHA_MULTA OFM ON (OFM.CHASSI = OFS.CHASSI)
                                                   LEFT JOIN VEI_VEICULO VV ON (VV.CHASSI = OFS.CHASSI)
                                                   LEFT JOIN VEI_COR VC ON (VV.COR = VC.COR)
                                             WHERE OFS.CHASSI IS NOT NULL ");

        /// <summary>
        /// Appends queryCondition only when the predicate holds for the model. It does not touch
        /// parameters, so callers set those themselves.
        /// </summary>
        private void CheckCondition(StringBuilder query, RequestPesquisarModel model, Predicate<RequestPesquisarModel> condition, string queryCondition)
        {
            if (condition(model))
            {
                query.Append(queryCondition);
            }
        }

        private void AppendConditionsToQuery(StringBuilder query, RequestPesquisarModel model, ParametrosPesquisarModel parameters)
        {
            // Parameters are filled whether or not the clause was appended. A value with no
            // placeholder in the SQL is simply left unused by the query text.
            CheckCondition(query, model, m => m.Cliente.HasValue, " AND OFP.CLIENTE = :Cliente ");
            parameters.Cliente = model.Cliente;

            CheckCondition(query, model, m => !string.IsNullOrWhiteSpace(m.Chassi), " AND OFS.CHASSI = :Chassi ");
            parameters.Chassi = model.Chassi;

            AppendDataVencimentoLicenciamento(query, model, parameters);
            AppendDataProximoIpva(query, model, parameters);
            AppendDataSeguro(query, model, parameters);
            AppendDataVencimento(query, model, parameters);

            CheckCondition(query, model, m => !string.IsNullOrWhiteSpace(m.Placa), " AND OFS.PLACA = :Placa ");
            parameters.Placa = model.Placa;

            // These three predicates exclude one another, so at most one fine clause is added. If
            // both flags are true, only rows with 'S' or 'N' stay, which drops vehicles with no
            // fine row from the LEFT JOIN. If both are false, no fine filter is added.
            CheckCondition(query, model, m => m.MultasPagas == true && m.MultasNaoPagas == true, " AND (OFM.MULTA_PAGA = 'S' OR OFM.MULTA_PAGA = 'N') ");
            CheckCondition(query, model, m => m.MultasPagas == true && m.MultasNaoPagas == false, " AND OFM.MULTA_PAGA = 'S' ");
            CheckCondition(query, model, m => m.MultasPagas == false && m.MultasNaoPagas == true, " AND OFM.MULTA_PAGA = 'N' ");

            CheckCondition(query, model, m => m.Condutor.HasValue, " AND OFM.CONDUTOR = :Condutor ");
            parameters.Condutor = model.Condutor;

            // The whole list is bound to a single IN placeholder, and ObterLista expands it for
            // the database.
            CheckCondition(query, model, m => m.SituacaoEstoqueVeiculo.IsAny(), " AND VV.SITUACAO IN :SituacaoEstoqueVeiculo ");
            parameters.SituacaoEstoqueVeiculo = model.SituacaoEstoqueVeiculo;
        }

        /// <summary>
        /// Start and end bounds are widened to whole days. For a date-only value D with no end
        /// date, the range becomes D 00:00:00 to D 23:59:59, so one day is matched.
        /// </summary>
        private void AppendDataVencimentoLicenciamento(StringBuilder query, RequestPesquisarModel model, ParametrosPesquisarModel parameters)
        {
            if (model.DataInicioLicenciamento is not null)
            {
                // This clause always uses both placeholders, so the end parameter below is set on
                // every path.
                query.Append(" AND OFP.DTA_VEN_LICENCIAMENT BETWEEN :DataInicioLicenciamento AND :DataFimLicenciamento ");

                parameters.DataInicioLicenciamento = model.DataInicioLicenciamento + new TimeSpan(00, 00, 00);
                if (model.DataFimLicenciamento is not null)
                {
                    parameters.DataFimLicenciamento = model.DataFimLicenciamento + new TimeSpan(23, 59, 59);
                }
                else
                {
                    // With no end date, the start date itself gives the end of the day.
                    parameters.DataFimLicenciamento = model.DataInicioLicenciamento + new TimeSpan(23, 59, 59);
                }
            }
        }

        /// <summary>
        /// Uses the same whole-day widening as the licensing filter, here on the next IPVA date.
        /// </summary>
        private void AppendDataProximoIpva(StringBuilder query, RequestPesquisarModel model, ParametrosPesquisarModel parameters)
        {
            if (model.DataInicioProximoIpva is not null)
            {
                query.Append(" AND OFP.DTA_PROXIMO_IPVA BETWEEN :DataInicioProximoIpva AND :DataFimProximoIpva ");

                parameters.DataInicioProximoIpva = model.DataInicioProximoIpva + new TimeSpan(00, 00, 00);
                if (model.DataFimProximoIpva is not null)
                {
                    parameters.DataFimProximoIpva = model.DataFimProximoIpva + new TimeSpan(23, 59, 59);
                }
                else
                {
                    parameters.DataFimProximoIpva = model.DataInicioProximoIpva + new TimeSpan(23, 59, 59);
                }
            }
        }

        /// <summary>
        /// Insurance start and insurance end are separate ranges. When both are given, both BETWEEN
        /// clauses apply together.
        /// </summary>
        private void AppendDataSeguro(StringBuilder query, RequestPesquisarModel model, ParametrosPesquisarModel parameters)
        {
            if (model.DataInicioInicioSeguro is not null)
            {
                query.Append(" AND OFG.DTA_INICIAL BETWEEN :DataInicioInicioSeguro AND :DataFimInicioSeguro ");

                parameters.DataInicioInicioSeguro = model.DataInicioInicioSeguro + new TimeSpan(00, 00, 00);
                if (model.DataFimInicioSeguro is not null)
                {
                    parameters.DataFimInicioSeguro = model.DataFimInicioSeguro + new TimeSpan(23, 59, 59);
                }
                else
                {
                    parameters.DataFimInicioSeguro = model.DataInicioInicioSeguro + new TimeSpan(23, 59, 59);
                }
            }
            // Uses the same day widening for the insurance end date, with a single date again
            // meaning just that day.
            if (model.DataInicioTerminoSeguro is not null)
            {
                query.Append(" AND OFG.DTA_TERMINO BETWEEN :DataInicioTerminoSeguro AND :DataFimTerminoSeguro ");

                parameters.DataInicioTerminoSeguro = model.DataInicioTerminoSeguro + new TimeSpan(00, 00, 00);
                if (model.DataFimTerminoSeguro is not null)
                {
                    parameters.DataFimTerminoSeguro = model.DataFimTerminoSeguro + new TimeSpan(23, 59, 59);
                }
                else
                {
                    parameters.DataFimTerminoSeguro = model.DataInicioTerminoSeguro + new TimeSpan(23, 59, 59);
                }
            }

            // When VeiculoSemSeguro is set, a row stays if its insurance started before today and
            // ends after today. It also stays if the chassis has no rows at all in
            // OFI_FICHA_SEGURO.
            if (model.VeiculoSemSeguro)
            {
                // The outer parentheses keep the OR inside this clause, so it cannot cancel the
                // AND conditions added before it.
                query.Append(" AND (OFG.DTA_INICIAL < :DataProcessamento AND OFG.DTA_TERMINO > :DataProcessamento ");
                // The subquery counts insurance rows for the outer chassis through the OFS alias.
                // OFS2 is a separate alias for the same table.
                query.Append(" OR (SELECT COUNT(TIPO_SEGURO) FROM OFI_FICHA_SEGURO OFS2 WHERE OFS2.CHASSI = OFS.CHASSI) = 0) ");

                // Today's date at midnight, shared by both comparisons through one parameter.
                parameters.DataProcessamento = DateTime.Today.Date;
            }
        }

        /// <summary>
        /// This filters on the fine due date in OFI_FICHA_MULTA, not on the licensing due date. It
        /// applies the same day widening as the other ranges.
        /// </summary>
        private void AppendDataVencimento(StringBuilder query, RequestPesquisarModel model, ParametrosPesquisarModel parameters)
        {
            if (model.DataInicioVencimento is not null)
            {
                // The filter targets the LEFT JOINed fine table, so vehicles with no fine rows
                // drop out whenever it is applied.
                query.Append(" AND OFM.DTA_VENCIMENTO BETWEEN :DataInicioVencimento AND :DataFimVencimento ");

                parameters.DataInicioVencimento = model.DataInicioVencimento + new TimeSpan(00, 00, 00);
                if (model.DataFimVencimento is not null)
                {
                    parameters.DataFimVencimento = model.DataFimVencimento + new TimeSpan(23, 59, 59);
                }
                else
                {
                    parameters.DataFimVencimento = model.DataInicioVencimento + new TimeSpan(23, 59, 59);
                }
            }
        }
    }
}
