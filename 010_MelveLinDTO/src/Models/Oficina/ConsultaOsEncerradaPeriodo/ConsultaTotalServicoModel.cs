namespace MelveLin.DTO.Models.Oficina.ConsultaOsEncerradaPeriodo
{
    public class ConsultaTotalServicoModel
    {
        public decimal Quantidade { get; set; }
        public string TipoServicoOs { get; set; }
        public decimal ValDesconto { get; set; }
        public decimal ValUnitario { get; set; }
    }
}
