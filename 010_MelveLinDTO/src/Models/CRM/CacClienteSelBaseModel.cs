/*
 * The six key fields of a CacClienteSel row; PastaSelecao and Selecao are long, the rest int, and
 * all read 0 when unset.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacClienteSelBaseModel
    {
        public long PastaSelecao { get; set; }
        public int Cliente { get; set; }
        public long Selecao { get; set; }
        public int Contador { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
