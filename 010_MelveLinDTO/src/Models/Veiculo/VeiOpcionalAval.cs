/*
 * Company-scoped evaluation optional with a 20-character cap on the name and a nullable
 * one-character InativoConsultas flag.
 */
using MelveLin.Utils.Model;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiOpcionalAval
    {
        public int Empresa { get; set; }
        [MaxLength(20)]
        public string OpcionalAval { get; set; }
        public char? InativoConsultas { get; set; }


    }
}
