/*
 * Lost sales confirmation filter: every field is a string, the period bounds included, except
 * Confirmada, an int that reads 0 when unset.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class ConfirmacaoVendasPerdidasRequest
    {
        public string EmpresaRevenda { get; set; }
        public string Vendedor { get; set; }
        public string Regiao { get; set; }
        public string RegiaoVendas { get; set; }
        public int Confirmada { get; set; }
        public string PeriodoInicio { get; set; }
        public string PeriodoFim { get; set; }
    }
}
