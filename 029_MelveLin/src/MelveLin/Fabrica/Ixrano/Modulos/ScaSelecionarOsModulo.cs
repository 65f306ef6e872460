/*
 * Assigns lot numbers to pending transit work orders. LotearOSs first picks each order and
 * movement whose rows have the requested status and keeps only the latest timestamp per pair. It
 * then fetches the full transit rows for each pair through ScaOsTransitoWhiModulo. Every 100 rows
 * share one lot number, which is set on the objects and written back to SCA_OS_TRANSITO_WHI in one
 * batched UPDATE. The rows are returned with their lot already set.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.Infra.Modulos;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    public class ScaSelecionarOsModulo : BaseModulo
    {
        /// <summary>
        /// Supplies the detailed transit rows for each selected order in GetOSData.
        /// </summary>
        private ScaOsTransitoWhiModulo ModuloOsTransito = new ScaOsTransitoWhiModulo();

        /// <summary>
        /// Runs selection, numbering and persistence in that order and returns the same objects it
        /// numbered. All UPDATE statements go to the database in a single Execute call.
        /// </summary>
        public IEnumerable<ScaServicoWHIFiltroTransitoOSResult> LotearOSs(bool reenvio)
        {
            IEnumerable<ScaServicoWHIFiltroTransitoOSResult> osSemLote = GetOSs(reenvio);
            var osComLote = new List<ScaServicoWHIFiltroTransitoOSResult>();

            var inserts = GetInserts(osSemLote, osComLote);

            DbContext.Execute(inserts);
            return osComLote;
        }

        /// <summary>
        /// Fills osComLote as a side effect and returns the concatenated UPDATE statements, one per
        /// row keyed by SEQUENCIA. For example, 250 rows get lot 1 for rows 0–99, lot 2 for rows
        /// 100–199 and lot 3 for rows 200–249.
        /// </summary>
        private string GetInserts(IEnumerable<ScaServicoWHIFiltroTransitoOSResult> osSemLote, List<ScaServicoWHIFiltroTransitoOSResult> osComLote)
        {
            var count = 0;
            int numeroLote = 1;
            string lote = GetLote(numeroLote);
            var strQueryUpdate = new StringBuilder();

            foreach (var os in osSemLote)
            {
                // The count > 0 guard keeps the first row on lot 1 instead of advancing before
                // anything is assigned.
                if (count > 0 && count % 100 == 0)
                    lote = GetLote(++numeroLote);

                // The in-memory value is parsed from the same string that goes into the SQL, so
                // the returned objects match what is stored.
                os.NumeroLote = int.Parse(lote);
                osComLote.Add(os);

                strQueryUpdate.Append($"UPDATE SCA_OS_TRANSITO_WHI SET NUMERO_LOTE = {lote} WHERE SEQUENCIA = {os.Sequencia};");
                count++;
            }

            return strQueryUpdate.ToString();
        }

        private IEnumerable<ScaServicoWHIFiltroTransitoOSResult> GetOSs(bool reenvio)
        {
            var result = new List<ScaServicoWHIFiltroTransitoOSResult>();

            foreach (var os in GetOSsRelevantes(reenvio))
            {
                result.AddRange(GetOSData(os));
            }

            return result;
        }

        private IEnumerable<ScaOSSelecionadaResult> GetOSsRelevantes(bool reenvio)
        {
            // Resend mode selects rows with status 2. Otherwise rows with status 0 are selected.
            int status = reenvio ? 2 : 0;
            string sql = $@"
                SELECT
                    sotw.NUMERO_OS NumeroOs,
                    sotw.MOVIMENTO Movimento,
                    max(sotw.DATA_HORA) AS DataHora
                FROM
                    SCA_OS_TRANSITO_WHI sotw
                WHERE
                    STATUS = {status}
                GROUP BY
                    sotw.NUMERO_OS,
                    sotw.MOVIMENTO
                ORDER BY
                    sotw.NUMERO_OS,
                    sotw.MOVIMENTO;";

            return DbContext.ObterLista<ScaOSSelecionadaResult>(sql);
        }

        /// <summary>
        /// Retorna os dados da OS para determinada linha
        /// </summary>
        /// <param name="os">Número da OS, movimento e data e hora de processamento.</param>
        private IEnumerable<ScaServicoWHIFiltroTransitoOSResult> GetOSData(ScaOSSelecionadaResult os)
        {
            // Start and end dates are both set to the pair's latest DATA_HORA, so the filter is
            // pinned to that single timestamp.
            var request = new ScaServicoWHIFiltroTransitoOSRequest
            {
                DataFinal = os.DataHora,
                DataInicio = os.DataHora,
                NumeroOs = os.NumeroOs,
                Movimento = os.Movimento,
            };
            return ModuloOsTransito.ObterListaFiltroTransitoOs(request);
        }

        private string GetLote(int numeroLote)
        {
            // Gives the current date as yyyyMMdd with the sequence appended without padding. For
            // lot 3 this is the eight date digits followed by 3.
            return $"{DateTime.Now:yyyyMMdd}{numeroLote}";
        }
    }
}
