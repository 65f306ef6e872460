/*
 * Holds the figures for one parts group, keyed by grupo and desGrupo with a marca. It carries
 * sale, cost, tax, freight, expense and rentabilidade values across the _DIA, _MES and _MA column
 * suffixes. Every property carries a MelveLin.Utils Column tag, and the upper-case column name
 * comes from that tag, not from the property name. The numeric fields are non-nullable doubles
 * that start at 0, while the strings start as null.
 */
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Gerencial.Pecas
{
    public class PecasGrupoModel
    {
        [Column("GRUPO")]
        public int grupo { get; set; }
        [Column("DES_GRUPO")]
        public string desGrupo { get; set; }
        /// <summary>
        /// DES_GRUPO_ORD is kept as its own string beside DES_GRUPO, so its value can differ from
        /// desGrupo.
        /// </summary>
        [Column("DES_GRUPO_ORD")]
        public string desGrupoOrd { get; set; }
        [Column("VENDA_DIA")]
        public double vendaDia { get; set; }
        [Column("CUSTO_DIA")]
        public double custoDia { get; set; }
        /// <summary>
        /// CUSTO_REPOSICAO has only _DIA and _MES forms here, with no _MA counterpart.
        /// </summary>
        [Column("CUSTO_REPOSICAO_DIA")]
        public double custoReposicaoDia { get; set; }
        [Column("IMPOSTOS_DIA")]
        public double impostosDia { get; set; }
        [Column("VENDA_MES")]
        public double vendaMes { get; set; }
        [Column("CUSTO_MES")]
        public double custoMes { get; set; }
        [Column("CUSTO_REPOSICAO_MES")]
        public double custoReposicaoMes { get; set; }
        [Column("IMPOSTOS_MES")]
        public double impostosMes { get; set; }
        [Column("VENDA_MA")]
        public double vendaMa { get; set; }
        [Column("CUSTO_MA")]
        public double custoMa { get; set; }
        [Column("IMPOSTOS_MA")]
        public double impostosMa { get; set; }
        /// <summary>
        /// Two separate families exist, RENTABILIDADE_* here and RENTAB_* further down, each with
        /// its own _PER value; filling one never fills the other.
        /// </summary>
        [Column("RENTABILIDADE_MES")]
        public double rentabilidadeMes { get; set; }
        [Column("RENTABILIDADE_MES_PER")]
        public double rentabilidadeMesPer { get; set; }
        [Column("RENTABILIDADE_MES_ANT")]
        public double rentabilidadeMesAnt { get; set; }
        [Column("RENTABILIDADE_MES_ANT_PER")]
        public double rentabilidadeMesAntPer { get; set; }
        [Column("FRETE_DIA")]
        public double freteDia { get; set; }
        [Column("FRETE_MES")]
        public double freteMes { get; set; }
        [Column("FRETE_MA")]
        public double freteMa { get; set; }
        /// <summary>
        /// FRETE_PF_* is held apart from FRETE_*, and each has its own DIA, MES and MA value.
        /// </summary>
        [Column("FRETE_PF_DIA")]
        public double fretePfDia { get; set; }
        [Column("FRETE_PF_MES")]
        public double fretePfMes { get; set; }
        [Column("FRETE_PF_MA")]
        public double fretePfMa { get; set; }
        [Column("MARCA")]
        public string marca { get; set; }
        [Column("DESPESA_RENT_DIA")]
        public double despesaRentDia { get; set; }
        [Column("DESPESA_RENT_MES")]
        public double despesaRentMes { get; set; }
        [Column("DESPESA_RENT_MA")]
        public double despesaRentMa { get; set; }
        [Column("RENTAB_MES")]
        public double rentabMes { get; set; }
        [Column("RENTAB_MES_PER")]
        public double rentabMesPer { get; set; }
        [Column("RENTAB_MA")]
        public double rentabMa { get; set; }
        [Column("RENTAB_MA_PER")]
        public double rentabMaPer { get; set; }
        /// <summary>
        /// _ORDEMLINHA is a string, so any ordering on it compares text, where "10" sorts before
        /// "9".
        /// </summary>
        [Column("_ORDEMLINHA")]
        public string _ordemLinha { get; set; }
        [Column("VALOR_VENDA")]
        public double valorVenda { get; set; }
        [Column("VAL_DEVERIA")]
        public double valDeveria { get; set; }
        [Column("PRECO_PUBLICO")]
        public double precoPublico { get; set; }
        /// <summary>
        /// RENTABILIDADE_MES_CR and its _PER form are a third rentabilidade pair, and CUSTO_FIN
        /// below holds a cost with no period suffix.
        /// </summary>
        [Column("RENTABILIDADE_MES_CR")]
        public double rentabilidadeMesCr { get; set; }
        [Column("RENTABILIDADE_MES_CR_PER")]
        public double rentabilidadeMesCrPer { get; set; }
        [Column("CUSTO_FIN")]
        public double custoFin { get; set; }
    }
}
