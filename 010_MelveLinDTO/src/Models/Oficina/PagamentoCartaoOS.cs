/*
 * Holds unvalidated data with the same seven identifying fields as OfiFormaPagamentoOsBaseModel
 * plus Valor. Here, however, OS stands in for NroOs and Origem is a string, not a char.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class PagamentoCartaoOS
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int OS { get; set; }
        public string TipoServicoOS { get; set; }
        public string Origem { get; set; }
        public int Condicao { get; set; }
        public int NroDias { get; set; }
        public decimal Valor { get; set; }
    }
}
