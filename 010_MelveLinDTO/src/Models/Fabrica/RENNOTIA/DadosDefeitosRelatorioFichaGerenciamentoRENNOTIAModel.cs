/*
 * Carries one defect row for the management-sheet report. All seven fields, Id included, are
 * unvalidated strings, and any of them may be null.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class DadosDefeitosRelatorioFichaGerenciamentoRENNOTIAModel
    {
        public string Id { get; set; }
        public string Descricao { get; set; }
        public string PecaCausadora { get; set; }
        public string Denominacao { get; set; }
        public string DocumentoTipis { get; set; }
        public string Laudo { get; set; }
        public string MedidaCorretiva { get; set; }

    }
}
