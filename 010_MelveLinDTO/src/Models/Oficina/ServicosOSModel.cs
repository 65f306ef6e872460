/*
 * Carries one service line: service code, NroOS, contact, company and revenda, decimal ValServico
 * and Quantidade, optional ValDesconto and PerDesconto, a tax code, and an optional BaseInss with
 * a ReterInss string flag. With no validation attributes, value members default to 0 and strings
 * to null.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class ServicosOSModel
    {
        public int Servico { get; set; }

        public int NroOS { get; set; }

        public long Contato { get; set; }

        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public decimal ValServico { get; set; }

        public string ModeloServico { get; set; }

        public string Maodeobra { get; set; }

        public string MaodeobraPaf { get; set; }

        public string DetalhamentoEngenharia { get; set; }

        public string AdicionalServico { get; set; }

        public string Descricao { get; set; }

        public string AcrescimoDesconto { get; set; }

        public string TipoServico { get; set; }

        public string TipoServicoOS { get; set; }

        public int? Kit { get; set; }

        public decimal Quantidade { get; set; }

        /// <summary>
        /// Both discount forms are nullable and independent, so a line may carry a value, a
        /// percent, both or neither.
        /// </summary>
        public decimal? ValDesconto { get; set; }

        public decimal? PerDesconto { get; set; }

        public int NroLancamento { get; set; }

        public int CodigoTributacao { get; set; }

        /// <summary>
        /// Nullable, so an absent INSS base stays null instead of reading as 0.
        /// </summary>
        public decimal? BaseInss { get; set; }

        public string ReterInss { get; set; }

        public string GarRecallLANRERIA { get; set; }

        public string Corretivo { get; set; }
    }
}
