/*
 * One service line: a char Tipo and double Quantidade, plus nullable TipoServicoOs, ValDesconto
 * and ValUnitario that stay null when absent.
 */
namespace MelveLin.DTO.Models.Oficina.ConsultaOsEncerradaPeriodo
{
    public class ConsultaTotalServicoModel
    {
        public char Tipo { get; set; }
        public double Quantidade { get; set; }
        public char? TipoServicoOs { get; set; }
        public double? ValDesconto { get; set; }
        public double? ValUnitario { get; set; }
    }
}
