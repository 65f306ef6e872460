using MelveLin.Utils.Model;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Brand for the Selrozo integration, scoped to company and dealership, with a 64-bit code.
    /// </summary>
    public class GetMarcaToy
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public Int64 CodigoMarca { get; set; }
        [MaxLength(50)]
        public string NomeMarca { get; set; }

    }
}
