/*
 * Carries the footer text printed under the report.
 */
namespace MelveLin.DTO.Models.Geral.Compartilhado.Relatorios.Bematech
{
    public class BematechOrcamentoInfAdicionalModel
    {
        public string TextoRodapeOs { get; set; }
    }
}
