/*
 * Shapes the printed final-inspection report into its sections: header data, procedure rows with
 * separate OK and NG columns, solution lines, static and dynamic check rows, and two signatures.
 * Every field is a string except NroOs.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class DadosIniciaisRelatorioInspecaoFinalRENNOTIAModel
    {
        public string NomeFantasia { get; set; }
        public string Placa { get; set; }
        public string CorPrisma { get; set; }
        public int NroOs { get; set; }
    }

    public class ProcedimentoRelatorioFichaGerenciamentoRENNOTIAModel
    {
        public string Descricao { get; set; }
        /// <summary>
        /// OK and NG are two strings rather than one flag, and nothing here stops both from being
        /// set.
        /// </summary>
        public string AcaoItemOk { get; set; }
        public string AcaoItemNG { get; set; }
        public string Observacao { get; set; }
    }

    public class SolucaoRelatorioInspecaoFinalRENNOTIAModel
    {
        public string Descricao { get; set; }
    }

    public class InspecaoEstaticoRelatorioInspecaoFinalRENNOTIAModel
    {
        public string Descricao { get; set; }
        public string AcaoItem { get; set; }
    }

    public class InspecaoDinamicoRelatorioInspecaoFinalRENNOTIAModel
    {
        /// <summary>
        /// Each row holds two description-and-mark pairs, so one row covers two dynamic checks, and
        /// an unused second pair stays null.
        /// </summary>
        public string Descricao1 { get; set; }
        public string AcaoItem1 { get; set; }
        public string Descricao2 { get; set; }
        public string AcaoItem2 { get; set; }
    }

    public class AssinaturasRelatorioInspecaoFinalRENNOTIAModel
    {
        public string AssinaturaTecnico { get; set; }
        public string AssinaturaInspetor { get; set; }
    }
}
