/*
 * Holds retention settings for one severity: days to keep the log and days to keep its details.
 */
using MelveLin.Utils.Enums;

namespace MelveLin.DTO.Models.SisLog
{
    public class SisLogConfigDiasRetencaoModel
    {
        public EnumListaSeveridades Severidade { get; set; }
        /// <summary>
        /// Computed from Severidade on each read and has no setter, so it always follows the
        /// current Severidade.
        /// </summary>
        public string DescricaoSeveridade => Severidade.ObterDescricao();
        public int DiasRetencaoLog { get; set; }
        public int DiasRetencaoDetalhes { get; set; }
    }
}
