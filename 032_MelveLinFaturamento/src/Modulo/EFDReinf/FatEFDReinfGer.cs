/*
 * Holds two REINF lookups. The first fetches the receipt number of the event one sequence step
 * before a given event ID. The second counts already prepared IR payment rows that match a note
 * and answers "S" or "N". ObterSeNotaJaFoiPreparada may fill the note's tribute through
 * VerificarTributo before building its SQL with ObterInfoPgtoNfPreparadaIr, which formats the date
 * filter for the given database.
 */
using MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4010;
using MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt9005;
using MelveLin.Infra.Modulos;
using System;

namespace MelveLin.Faturamento.Modulo.EFDReinf
{
    public class FatEFDReinfGer : BaseModulo
    {
        #region Buscar Ultimo Recibo

        public string BuscarUltimoRecibo(string idEvento)
        {
            string sql;
            int id;
            string idEventoCompleto;
            string nroRecibo;

            // The ID is read as a 31-character prefix plus a numeric sequence, and this takes the
            // sequence minus one, so prefix + "00012" gives 11. A shorter ID makes Substring
            // throw, and a non-numeric tail makes Convert throw.
            id = Convert.ToInt32(idEvento.Substring(31, idEvento.Length - 31)) - 1;

            // The decremented sequence is padded to at least five digits: 11 becomes "00011",
            // while a longer number keeps all its digits.
            idEventoCompleto = idEvento.Substring(0, 31) + id.ToString().PadLeft(5, '0');

            sql = @"SELECT nrrecarqbase FROM efd_eventos WHERE idevento = :idAnterior";

            nroRecibo = DbContext.ObterScalar<string>(sql, new { idAnterior = idEventoCompleto });

            return nroRecibo;
        }
        #endregion

        private string VerificarTributo(SelectInfoPgto regInfoPgto)
        {
            // Any positive IR amount forces "IR"; zero or a negative amount keeps the existing
            // Tributo, which may itself be blank.
            if (regInfoPgto.VlrIR > 0.00m)
                return "IR";

            return regInfoPgto.Tributo;
        }

        public string ObterSeNotaJaFoiPreparada(SelectInfoPgto regInfoPgto, string bancoDeDados)
        {// Pegar tributo

            // A tribute is derived only when it is blank and OrigemInfo is "F" in either case, and
            // the result is written back into the caller's object.
            if (string.IsNullOrWhiteSpace(regInfoPgto.Tributo) && regInfoPgto.OrigemInfo.ToUpper().Equals("F"))
            {
                regInfoPgto.Tributo = VerificarTributo(regInfoPgto);
            }

            var sql = ObterInfoPgtoNfPreparadaIr(regInfoPgto.DtFg, bancoDeDados);

            new FatEFDReinfLogs().GravarLogSQLeJSON($"[SQL: {sql}], [RegInfoPgto: {regInfoPgto}]", "4010-ObterSeNotaJaFoiPreparada");

            var exiteQtd = DbContext.ObterScalar<long>(sql, new
            {
                NroNFSe = regInfoPgto.NroNFSe,
                SerieNFSe = regInfoPgto.SerieNFSe,
                regInfoPgto.DtFg,
                ValorBruto = regInfoPgto.VlrRendBruto,
                ValorIr = regInfoPgto.VlrIR
            });

            // A count of zero or less answers "N"; any matching prepared row answers "S".
            if (exiteQtd <= 0)
                return "N";

            return "S";
        }

        private static string ObterInfoPgtoNfPreparadaIr(DateTime dtFg, string bancoDeDados)
        {
            // Matches on note number, series, the DtFg date rendered for the given database,
            // tribute IR and NF_PREPARADA 'S' in any case. The gross amount may match VLRBRUTO,
            // VLRRENDBRUTO or VLRBASEIR. Because AND binds tighter than OR, each null check pairs
            // only with its own comparison.
            return $@"SELECT COUNT(INF.ID_INFOPGTO)
                        FROM EFD_INFOPGTO INF
                       WHERE INF.NRONFSE = :NroNfse
                         AND INF.SERIENFSE = :SerieNfse
                         AND {FatEfdReinfUtils.RetonarTipoDeDadoData(bancoDeDados, "INF.DTFG")} = {FatEfdReinfUtils.RetornarPadraoDataPorBancoDeDados(bancoDeDados, dtFg)}
                         AND INF.TRIBUTO = 'IR'
                         AND INF.NF_PREPARADA IS NOT NULL
                         AND UPPER(INF.NF_PREPARADA) = 'S'
                         AND (INF.VLRBRUTO IS NOT NULL AND INF.VLRBRUTO = :ValorBruto
                          OR  INF.VLRRENDBRUTO IS NOT NULL AND INF.VLRRENDBRUTO = :ValorBruto
                          OR  INF.VLRBASEIR IS NOT NULL AND INF.VLRBASEIR = :ValorBruto)";
        }
    }
}
