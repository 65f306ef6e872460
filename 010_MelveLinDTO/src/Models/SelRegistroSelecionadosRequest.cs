/*
 * Names a record by Empresa, Revenda and Contato, with Selecionados as a plain string.
 */
namespace MelveLin.DTO.Models
{
    public class SelRegistroSelecionadosRequest
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public long Contato { get; set; }

        public string Selecionados { get; set; }
    }
}
