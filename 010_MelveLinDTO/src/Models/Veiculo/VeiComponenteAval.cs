/*
 * Company-scoped evaluation component name, which MaxLength caps at 20 characters.
 */
using MelveLin.Utils.Model;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiComponenteAval
    {
        public int Empresa { get; set; }
        [MaxLength(20)]
        public string ComponenteAval { get; set; }
    }
}
