/*
 * Describes the filterable columns of a group-items listing: each property names its result column
 * through Column and gives SQLPaginacaoFiltro an alias-qualified database column. Every property
 * is nullable, so any filter may be left unset.
 */
using MelveLin.Utils.Model;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecGruposItensFiltroModel
    {
        [Column("EMPRESA")]
        [SQLPaginacaoFiltro("FMI.EMPRESA")]
        public int? Empresa { get; set; }

        [Column("REVENDA")]
        [SQLPaginacaoFiltro("FMI.REVENDA")]
        public int? Revenda { get; set; }

        [Column("NUMERO_NOTA_FISCAL")]
        [SQLPaginacaoFiltro("FMI.NUMERO_NOTA_FISCAL")]
        public int? NroNota { get; set; }

        /// <summary>
        /// The qualifier differs by source: company name uses GRE, the date FMC and the group
        /// description PG, while the remaining columns use FMI.
        /// </summary>
        [Column("RAZAO_SOCIAL")]
        [SQLPaginacaoFiltro("GRE.RAZAO_SOCIAL")]
        public string RazaoSocial { get; set; }

        [Column("DTA_ENTRADA_SAIDA")]
        [SQLPaginacaoFiltro("FMC.DTA_ENTRADA_SAIDA")]
        public DateTime? Data { get; set; }

        [Column("DES_GRUPO")]
        [SQLPaginacaoFiltro("PG.DES_GRUPO")]
        public string DescGrupo { get; set; }

        [Column("VAL_PER_REBATE")]
        [SQLPaginacaoFiltro("FMI.VAL_PER_REBATE")]
        public double? PercRebate { get; set; }

        [Column("VAL_TOTAL_NOTA_ITEM")]
        [SQLPaginacaoFiltro("FMI.VAL_TOTAL_NOTA_ITEM")]
        public double? TotalNf { get; set; }

        [Column("VAL_REBATE")]
        [SQLPaginacaoFiltro("FMI.VAL_REBATE")]
        public double? TotalRebate { get; set; }
    }
}
