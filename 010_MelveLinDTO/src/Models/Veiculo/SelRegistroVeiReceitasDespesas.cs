/*
 * Selection request for revenue and expense records: an Empresa, a Selecionados string, a
 * MultiplaEscolha switch and an Indice.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class SelRegistroVeiReceitasDespesas
    {
        /// <summary>
        /// This check always passes, since an int left unset holds 0 rather than null.
        /// </summary>
        [Required]
        public int Empresa { get; set; }
        public string Selecionados { get; set; }
        public bool MultiplaEscolha { get; set; }
        public int Indice { get; set; }
    }
}
