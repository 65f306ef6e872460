/*
 * Wide row for one line of an NroOs, told apart by Tipo and DescricaoTipo. It carries ids, the
 * item code and description, QtdOs and QtdRr, a unit value, and the service and maintenance
 * descriptors.
 */
namespace MelveLin.DTO.Results.Fabrica.Scania
{
	public class ScaDadosGarantiaProdutosPecasServicoResult
	{
        public char Tipo { get; set; }

        public long IdGarantia { get; set; }

        public int? Empresa { get; set; }

        public int? Revenda { get; set; }

        public int NroOs { get; set; }

        public int IdTipoGarantia { get; set; }

        public string? CodItem { get; set; }

        public string? DescItem { get; set; }

        /// <summary>
        /// GoodWill and TipoServicoOs are non-nullable strings without initializers, so they stay
        /// null until set. Empresa and Revenda are nullable here, while
        /// ScaDadosGarantiaFechamentoResult holds them as plain ints.
        /// </summary>
        public string GoodWill { get; set; }

        public int NroLancamento { get; set; }

        public int NroSolicitacao { get; set; }

        public string? DesSolicitacao { get; set; }

        public double? VlrUnitario { get; set; }

        public double? QtdOs { get; set; }

        public double? QtdRr { get; set; }

        public string? DescricaoTipo { get; set; }

        public string TipoServicoOs { get; set; }

        public int CodServicoItem { get; set; }

        public int? IdManutencao { get; set; }

        public string? DescricaoManutencao { get; set; }

        public string? TipoServico { get; set; }

        public string? DesTipoServico { get; set; }

        /// <summary>
        /// ScaContratoManutencao is text here but char? in
        /// ScaDadosGarantiaFechamentoConferenciaResult, so copying it between the two needs a
        /// conversion.
        /// </summary>
        public string? ScaContratoManutencao { get; set; }

        public int NroSolicitacaoServico { get; set; }
    }
}
