/*
 * An approval request with requested and approved percentages and values, in a plain form and an
 * Mo form, plus ObservacaoIda and ObservacaoVolta notes of up to 1000 characters each. Clone
 * returns a shallow copy, and GerAprovacaoOrcamentoModel adds NroOrcamento and TipoServicoOs.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Geral
{
    public class GerAprovacaoModel : ICloneable
	{
        public int Empresa { get; set; }
		
        public int Revenda { get; set; }
		
        public long Contato { get; set; }
		
        public long NumeroSolicitacaoAprovacao { get; set; }
		
        public int Funcao { get; set; }
		
        public int? Condicao { get; set; }
		
        public char TipoOperacao { get; set; }
		
        public int UsuarioSolicitante { get; set; }
		
        public int? UsuarioAprovador { get; set; }
		
        public char? Aprovado { get; set; }
		
        public double? PercentualSolicitado { get; set; }
		
        public double? PercentualAprovado { get; set; }
		
        public decimal? ValorSolicitado { get; set; }
		
        public decimal? ValorAprovado { get; set; }
		
        public double? PercentualSolicitadoMo { get; set; }
		
        public double? PercentualAprovadoMo { get; set; }
		
        public decimal? ValorSolicitadoMo { get; set; }
		
        public decimal? ValorAprovadoMo { get; set; }
		
        [MaxLength(1000)]
        public string ObservacaoIda { get; set; }
		
        [MaxLength(1000)]
        public string ObservacaoVolta { get; set; }
		
        /// <summary>
        /// Column maps this property to DTA_INCLUSAO.
        /// </summary>
        [Column("DTA_INCLUSAO")]
        public DateTime? DtaInclusao { get; set; }
		
        public char? SubiuAlcada { get; set; }
		
        public int? NroOs { get; set; }

        /// <summary>
        /// MemberwiseClone copies every field and keeps the runtime type, so cloning a
        /// GerAprovacaoOrcamentoModel yields another GerAprovacaoOrcamentoModel. All fields are
        /// value types or strings, so the copy shares no mutable state.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }

	public class GerAprovacaoOrcamentoModel : GerAprovacaoModel
	{
		public int? NroOrcamento { get; set; }

		public char? TipoServicoOs { get; set; }
	}
}
